using UnityEngine;

//---------------------------------------------------------------------------
// @class UIRootScale
// @brief UIルートのスケール ("UI" オブジェクト)
// Scales the UI root so that a screen of manualWidth x manualHeight UI units fits
// the screen whole. The UI camera shows 2 world units of height (orthographic size 1),
// so manualHeight units fill the screen height; on a screen narrower than the manual
// aspect the width fills it instead, and the UI gets more height.
//---------------------------------------------------------------------------
public class UIRootScale : MonoBehaviour
{
	public int manualWidth = 1136;		// UIの横幅
	public int manualHeight = 640;		// UIの縦幅

	void Awake()
	{
		_UpdateScale();
	}

	void Update()
	{
		_UpdateScale();
	}

	private void _UpdateScale()
	{
		// 画面の縦に収まるUIの縦幅
		float fHeight = (float)manualHeight;
		if( (long)Screen.width * manualHeight < (long)manualWidth * Screen.height )
		{
			// 横幅に合わせる
			fHeight = (float)manualWidth * Screen.height / Screen.width;
		}

		float fScale = 2.0f / fHeight;
		transform.localScale = new Vector3( fScale, fScale, fScale );
	}
}
