using UnityEngine;

[AddComponentMenu("TordeRel/Gfx/ScreenQuad")]
public class ScreenQuad : MonoBehaviour {
	/// <summary>
	/// Runs in LateUpdate so the quad follows the camera after it has moved this frame.
	/// </summary>
	void LateUpdate ()
	{
		Camera cam = Camera.main;
		
		if (cam == null)
			return;
		
		Vector3 camPos = cam.transform.position;
		Vector3 camForward = cam.transform.forward;
		
		float depthFactor = 0.999f; // setting this to 1.0f causes the quad to be culled by the main camera, so its invisible
		// Places the quad just past the near plane, so it sits in front of the rest of the scene and
		// still stays inside the frustum.
		float depth = cam.near * depthFactor + cam.far * (1.0f - depthFactor);
		
		transform.position = camPos + camForward * depth;
		transform.rotation = cam.transform.rotation;
		
		Vector3 scale;
		
		if (cam.orthographic)
		{
			scale = new Vector3(cam.orthographicSize * cam.aspect * 2,
			                    cam.orthographicSize * 2,
			                    1);
		}
		else
		{
			// Frustum height at that depth, so the quad exactly covers the view; at a 60 degree
			// FOV and depth 100 this is about 115.5.
			float frustHeight = Mathf.Tan(cam.fieldOfView * Mathf.Deg2Rad * 0.5f) * depth * 2;
			scale = new Vector3(frustHeight * cam.aspect,
			                    frustHeight,
			                    1);
		}
		
		transform.localScale = scale;
	}

}
