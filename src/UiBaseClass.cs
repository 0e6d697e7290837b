/*
 * Scales a GUITexture's pixel inset in Awake by screen width against a 1136-pixel reference and
 * keeps it centred.
 */
using UnityEngine;

public class UiBaseClass : MonoBehaviour {

	private float		m_fDefaultWidth = 1136.0f;
	
	protected Rect ResizeRect( GUITexture tex ){
		
		var	rect = new Rect();
		
		//現在の値を保存
		float fWidth = tex.pixelInset.width;
		float fHeight = tex.pixelInset.height;

		//サイズ計算
		float fParam = (float)Screen.width / m_fDefaultWidth;
		// For example, a 200x100 inset on a 568-pixel-wide screen gives a factor of 0.5, which
		// yields a 100x50 rect starting at (-50,-25).
		fWidth *= fParam;
		fHeight *= fParam;

		//更新
		rect = new Rect( -( fWidth * 0.5f ), -( fHeight * 0.5f ), fWidth, fHeight );
		tex.pixelInset = rect;

		return rect;
	}
	
	protected Rect ResizeText( GUIText text ){
		return new Rect();
	}
	
	//位置の更新
	public void SetPosition( Vector3 pos ){
		
		transform.localPosition = pos;

	}

	private void Awake(){
		
		GUITexture	tex = (GUITexture)GetComponent( "GUITexture" );
		if( tex ){
			ResizeRect( tex );
		}

	}
}
