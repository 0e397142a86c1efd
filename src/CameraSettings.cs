/*
 * On Awake, sets the camera's depth texture mode from two flags: the normal flag wins over the
 * depth flag, and neither flag gives none.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/CameraSettings")]
public class CameraSettings : MonoBehaviour
{		
	public bool GenerateDepthTexture;
	public bool GenerateNormalTexture;

	private Camera _cam;

	void Awake ()
	{
		_cam = GetComponent<Camera> ();
		if (_cam == null)
		{
			Debug.LogError("CameraDepthNormal can only be added to camera objects!");
		}

		_ApplySettings ();
	}

	/// <summary>
	/// Called only from Awake, so flag changes made later have no effect.
	/// </summary>
	void _ApplySettings()
	{
		if (GenerateNormalTexture) {
			camera.depthTextureMode = DepthTextureMode.DepthNormals;
		} else if (GenerateDepthTexture) {
			camera.depthTextureMode = DepthTextureMode.Depth;
		} else {
			camera.depthTextureMode = DepthTextureMode.None;
		}
	}
}
