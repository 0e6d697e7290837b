/*
 * Registers its game object as NGUI's fall-through receiver while enabled, so UICamera sends it
 * the input events that no other UI object takes. Every handler is empty, so that input arrives
 * here and does nothing.
 */
using UnityEngine;

public class NGUIFallThroughCatcher : MonoBehaviour {

	void Awake (){
		
		// Keeps this object across scene loads so it stays the fall-through target.
		DontDestroyOnLoad( this );
	}
	
	///<summary>マウス入力情報受け取りを有効化時の処理</summary>
	void OnEnable()
	{
		UICamera.fallThrough = gameObject;
	}

	///<summary>マウス入力情報受け取りを無効化時の処理</summary>
	void OnDisable()
	{
		// Clearing the static field stops UICamera from sending events to this object while it is
		// disabled.
		UICamera.fallThrough = null;
	}
	
	///<summary>マウスホバー時の処理</summary>
	void OnHover( bool isOver )
	{
	}
	///<summary>マウス押下フラグ情報受け取り時の処理</summary>
	void OnPress( bool pressed )
	{
		if( pressed == false && UICamera.currentTouch.current )
		{
		}
	}
	
	///<summary>クリック時の処理</summary>
	void OnClick()
	{
	}
	///<summary>ダブルクリック時の処理</summary>
	void OnDoubleClick()
	{
	}
	///<summary>選択時の処理</summary>
	void OnSelect( bool selected )
	{
	}

	///<summary>ドラッグ時の処理</summary>
	void OnDrag( Vector2 delta )
	{
		if( UICamera.currentTouch.current )
		{
		}
	}
	///<summary>ドロップ時の処理</summary>
	void OnDrop( GameObject go )
	{
	}
	///<summary>入力時の処理</summary>
	void OnInput( string text )
	{
	}
	///<summary>Returnキー押下時の処理</summary>
	void OnSubmit()
	{
	}
	///<summary>マウスのスクロールホイール回転時の処理</summary>
	void OnScroll( float delta )
	{
	}
}
