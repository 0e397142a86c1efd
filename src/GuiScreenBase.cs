using UnityEngine;

[AddComponentMenu("TordeRel/GUI/GuiScreenBase")]
public class GuiScreenBase : MonoBehaviour
{
	// Protected data members
	protected Vector2	_ScreenScaleFactor;
	protected Vector2	_ScreenReferenceResolution = new Vector2(1280, 720);
	protected Rect		_ScreenTargetRect;
	protected Rect		_ScreenCenteredFitRect;
	protected float		_GlobalGUIScale = 1.0f;
	protected GuiScaleMode _ScaleMode;

	// Type definitions
	public enum GuiScaleMode
	{
		eBestFit,
		eVertical,
		eHorizontal
	};

	void Start ()
	{
		_ScaleMode = GuiScaleMode.eBestFit;
	}
	
	void Update ()
	{

	}
	
	// Screen coordinates
	float _ScrLeft (float x)
	{
		return x * _ScreenScaleFactor.x + _ScreenTargetRect.x;
	}
	/// <summary>
	/// Mirrors x from the right edge of the target rect: with scale 2 and width 1920, _ScrRight(10)
	/// gives 1900.
	/// </summary>
	float _ScrRight (float x)
	{
		return _ScreenTargetRect.width - _ScreenScaleFactor.x * x + _ScreenTargetRect.x;
	}
	float _ScrTop (float y)
	{
		return y * _ScreenScaleFactor.y + _ScreenTargetRect.y;
	}
	float _ScrBottom (float y)
	{
		return _ScreenTargetRect.height - _ScreenScaleFactor.y * y + _ScreenTargetRect.y;
	}
	Vector2 _ScrPos (Vector2 pos_rel, Vector2 posOffset)
	{
		return new Vector2( _ScreenTargetRect.width * pos_rel.x  + posOffset.x * _ScreenScaleFactor.x + _ScreenTargetRect.x,
							_ScreenTargetRect.height * pos_rel.y + posOffset.y * _ScreenScaleFactor.y + _ScreenTargetRect.y);
	}
	Vector2 _ScrPosRelCentered (Vector2 pos_rel, Vector2 posOffset)
	{
		return new Vector2( _ScreenCenteredFitRect.width * pos_rel.x  + posOffset.x * _ScreenScaleFactor.x + _ScreenCenteredFitRect.x,
							_ScreenCenteredFitRect.height * pos_rel.y + posOffset.y * _ScreenScaleFactor.y + _ScreenCenteredFitRect.y);
	}


	// Get scaled gui size
	public Rect PosAbs (Rect rec)
	{
		return new Rect(rec.x * _ScreenScaleFactor.x + _ScreenCenteredFitRect.x,
						rec.y * _ScreenScaleFactor.y + _ScreenCenteredFitRect.y,
						rec.width * _ScreenScaleFactor.x,
						rec.height * _ScreenScaleFactor.y);
	}
	
	// Centered gui
	// recPos_rel specifies the point relative to the screen rectangle (0,0 = upper left, 0.5,0.5 = middle)
	// recSize specifies the size in pixels
	// posOffset specifies a pixel offset
	public Rect PosRel (Vector2 recPos_rel, Vector2 recSize, Vector2 posOffset)
	{
		// Rescale rect size
		float realSizeX = recSize.x * _ScreenScaleFactor.x;
		float realSizeY = recSize.y * _ScreenScaleFactor.y;

		// Get adjusted targeting sizes
		float adjustedWidth = _ScreenCenteredFitRect.width - realSizeX;
		float adjustedHeight = _ScreenCenteredFitRect.height - realSizeY;

		// Resolve the command
		return new Rect(adjustedWidth * recPos_rel.x + posOffset.x * _ScreenScaleFactor.x + _ScreenCenteredFitRect.x,
						adjustedHeight * recPos_rel.y + posOffset.y * _ScreenScaleFactor.y + _ScreenCenteredFitRect.y,
						realSizeX,
						realSizeY);
	}
	
	public Rect PosRel (Vector2 recPos_rel, Vector2 recSize)
	{
		return PosRel (recPos_rel, recSize, new Vector2(0,0));
	}

	/// <summary>
	/// Same as PosRel, but positions against the full screen rect, so wide layouts can reach the
	/// letterbox margins.
	/// </summary>
	public Rect PosRelWide (Vector2 recPos_rel, Vector2 recSize, Vector2 posOffset)
	{
		// Rescale rect size
		float realSizeX = recSize.x * _ScreenScaleFactor.x;
		float realSizeY = recSize.y * _ScreenScaleFactor.y;
		
		// Get adjusted targeting sizes
		float adjustedWidth = _ScreenTargetRect.width - realSizeX;
		float adjustedHeight = _ScreenTargetRect.height - realSizeY;

		// Resolve the command
		return new Rect(adjustedWidth * recPos_rel.x + posOffset.x * _ScreenScaleFactor.x + _ScreenTargetRect.x,
						adjustedHeight * recPos_rel.y + posOffset.y * _ScreenScaleFactor.y + _ScreenTargetRect.y,
						realSizeX,
						realSizeY);
	}
		
	public Rect PosRelWide (Vector2 recPos_rel, Vector2 recSize)
	{
		return PosRelWide (recPos_rel, recSize, new Vector2(0,0));
	}

	// Set new scale mode and reapply it to the current screen geometry, if one is known.
	public void SetScaleMode(GuiScaleMode mode)
	{
		_ScaleMode = mode;
		// A zero-size rect means no screen size has been set yet, so there is nothing to
		// recompute.
		if (_ScreenTargetRect.width != 0 && _ScreenTargetRect.height != 0)
			UpdateScreenSize(Mathf.RoundToInt(_ScreenTargetRect.width), Mathf.RoundToInt(_ScreenTargetRect.height));
	}
	
	// Update screen size
	public void UpdateScreenSize (int x, int y)
	{
		_ScreenTargetRect = new Rect(0,0,x,y);
		
		// Calculate the screen size conversions
		float scale;
		switch (_ScaleMode)
		{
			// Unknown modes fall back to best fit.
			default:
			case GuiScaleMode.eBestFit:
			// Picks the smaller axis so the reference layout fits entirely: 1920x1200 against a
			// 1280x720 reference gives min(1.667, 1.5) = 1.5.
			scale = Mathf.Min(y / _ScreenReferenceResolution.y, x / _ScreenReferenceResolution.x);
			break;
			case GuiScaleMode.eHorizontal:
			scale = x / _ScreenReferenceResolution.x;
			break;
			case GuiScaleMode.eVertical:
			scale = y / _ScreenReferenceResolution.y;
			break;
		}
		
		// Uniform scaling
		_ScreenScaleFactor.y = scale;
		_ScreenScaleFactor.x = scale;
		
		// Account for global scale
		_ScreenScaleFactor *= _GlobalGUIScale;
		
		// Calculate the rectangle of the screen with the correct scaling
		Vector2 centeredFitSize = new Vector2(_ScreenReferenceResolution.x * _ScreenScaleFactor.x,
											_ScreenReferenceResolution.y * _ScreenScaleFactor.y);
		// Centres the scaled reference area; with 1920x1200 and scale 1.5 the fit size is
		// 1920x1080, offset 0,60.
		_ScreenCenteredFitRect = new Rect((_ScreenTargetRect.width - centeredFitSize.x) / 2,
											(_ScreenTargetRect.height - centeredFitSize.y) / 2,
											centeredFitSize.x,
											centeredFitSize.y);

	}
	
	public Vector2 GetScreenScaleFactor()
	{
		return _ScreenScaleFactor;
	}
}
