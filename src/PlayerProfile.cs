using UnityEngine;

/// <summary>
/// The player's profile. It reads the game's config file when it wakes.
/// </summary>
[AddComponentMenu("TordeRel/PlayerProfile")]
public class PlayerProfile : SingletonMonoBehaviour<PlayerProfile> {

    public bool		allLevelsUnlocked = false;

    protected override void Awake() {
        base.Awake();
        new BridgeGameCfgFile();
    }
}
