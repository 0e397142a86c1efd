/*
 * Plays a full-screen transition by animating a shader float from 0 to 1 over time. Transition
 * stores the material and resets progress to 0. The next Update shows the quad, then each frame
 * adds deltaTime times speed and pushes the value into the shader. Once progress reaches 1, a
 * later Update notifies the listener and can hide the quad and disable the component.
 */
using UnityEngine;

[AddComponentMenu("TordeRel/Gfx/ScreenTransitionFX")]
[RequireComponent (typeof (ScreenQuad))]
public class ScreenTransitionFX : MonoBehaviour {
	private const string _transitionValueName = "_transitionValue";
	
	public delegate void TransitionFinishedNotifyDelegate();
	
	public float speed = 1.0f;
	public bool disableBehaviourIfInactive = true;
	public bool disableAtEndOfTransition = true;
	
	public TransitionFinishedNotifyDelegate notifyTransitionFinished;
	
	private bool reverse = false;
	
	/// <summary>
	/// Starts at 1, so the component counts as finished until Transition is called.
	/// </summary>
	private float _currentTransitionValue = 1.0f;
	
	private Material _material;
	
	private bool _screenQuadEnabled {
		get {
			return renderer.enabled;
		}
		set {
			renderer.enabled = value;
		}
	}

	void Awake () {
		_screenQuadEnabled = false;
		
		this.enabled = false;
	}
	
	void Update () {
		// Progress is 0 right after Transition, so the quad becomes visible on the first frame of
		// a run.
		if (_currentTransitionValue == 0)
		{
			_screenQuadEnabled = true;
		}
		
		if (!IsTransitionFinished())
		{
			_currentTransitionValue += Time.deltaTime * speed;
			if (_currentTransitionValue > 1)
			{
				_currentTransitionValue = 1;
			}
			
			_UpdateMaterial();
		}
		else
		{
			_currentTransitionValue = 1;
			
			if (notifyTransitionFinished != null)
			{
				notifyTransitionFinished();
			}
			
			if (disableAtEndOfTransition)
			{
				_screenQuadEnabled = false;
				if (disableBehaviourIfInactive)
				{
					this.enabled = false;
				}
			}
		}
		
	}
	
	public bool IsTransitionFinished()
	{
		return _currentTransitionValue >= 1;
	}
	
	void _UpdateMaterial()
	{
		// When reversed, progress 0.25 is sent as 0.75, so the shader value runs from 1 down to 0.
		_material.SetFloat (_transitionValueName, reverse ? 1-_currentTransitionValue : _currentTransitionValue);
	}
	
	public void Transition (Material mat, bool reverse = false)
	{
		if (mat == null)
		{
			Debug.LogError("Material parameter must not be null!");
			return;
		}
		this.reverse = reverse;
		
		if (disableBehaviourIfInactive)
		{
			this.enabled = true;
		}
		
		_currentTransitionValue = 0;
		
		_SetMaterial (mat);
		
	}
	
	private void _SetMaterial(Material mat)
	{
		if (!mat.HasProperty(_transitionValueName))
		{
			Debug.LogError ("Shader does not have float property "+_transitionValueName);
		}
		
		this._material = mat;
		
		renderer.material = this._material;
		
		_UpdateMaterial();
	}
}
