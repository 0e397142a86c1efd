using UnityEngine;

/// <summary>
/// The engine's Mono runtime came without trusted root certificates, so the game's HTTPS requests
/// needed a workaround. The runtime here checks certificates itself, so this component has
/// nothing left to do.
/// </summary>
[AddComponentMenu("TordeRel/MonoHttpsWorkaround")]
public class MonoHttpsWorkaround : MonoBehaviour
{
}
