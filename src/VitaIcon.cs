/*
 * Builds an icon widget from the Prefab/UI/VitaIcon resource and shows one of eight sprites chosen
 * by Type, each with its own fixed pixel size. Make clones the prefab and then sets the sprite.
 * When the prefab is active, Awake runs during Instantiate, so the child sprite reference is ready
 * before SetType uses it. SetParentAndTransform then attaches the icon under a parent and places
 * it, returning the same instance so calls can be chained.
 */
using UnityEngine;

public class VitaIcon : MonoBehaviour {
	
	//-- 定数定義
	public enum Type {
		//-- アイコン
		ICON_0001,//-- 風
		ICON_0002,//-- 土
		ICON_0003,//-- 水
		ICON_0004,//-- ツール
		ICON_0005,//-- 家具
		ICON_0006,//-- EXPパック
		ICON_0007,//-- ぬののきじ
		ICON_0008,//-- キャンバス
	}
	
	//-- メンバ変数
	private UISprite			m_IconSprite;

	//-- Unity関数
	void Start() {

	}
	
	void Update() {
		
	}
	
	void Awake() {
		// The prefab needs a child named IconSprite that carries a UISprite; without it this
		// lookup throws.
		m_IconSprite = transform.FindChild("IconSprite").gameObject.GetComponent<UISprite>();
	}

	//-- 関数
	public static VitaIcon Make(VitaIcon.Type type) {
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/UI/VitaIcon"));
		VitaIcon vita_icon = obj.GetComponent<VitaIcon>();
		vita_icon.SetType(type);
		return vita_icon;
	}
	
	/// <summary>
	/// Scale defaults to 1 on both axes and z is always 0. bActive switches only the child sprite,
	/// not this object.
	/// </summary>
	public VitaIcon SetParentAndTransform(GameObject parent , float x , float y , float scaleX = 1 , float scaleY = 1 , bool bActive = true) {
		this.transform.parent = parent.transform;
		this.transform.localPosition = new Vector3(x , y , 0);
		this.transform.localScale = new Vector3(scaleX , scaleY , 1);
		this.SetIconActive(bActive);
		return this;
	}
	
	public void SetIconActive(bool bActive) {
		m_IconSprite.gameObject.SetActive(bActive);
	}

	/// <summary>
	/// A Type value not listed here leaves the prefab's sprite name and size unchanged.
	/// </summary>
	void SetType(VitaIcon.Type type) {
		switch (type) {
		case VitaIcon.Type.ICON_0001:
			m_IconSprite.spriteName = "vita_icon_0001";
			m_IconSprite.width = 56;
			m_IconSprite.height = 74;
			break;
		case VitaIcon.Type.ICON_0002:
			m_IconSprite.spriteName = "vita_icon_0002";
			m_IconSprite.width = 27;
			m_IconSprite.height = 27;
			break;
		case VitaIcon.Type.ICON_0003:
			m_IconSprite.spriteName = "vita_icon_0003";
			m_IconSprite.width = 27;
			m_IconSprite.height = 27;
			break;
		case VitaIcon.Type.ICON_0004:
			m_IconSprite.spriteName = "vita_icon_0004";
			m_IconSprite.width = 27;
			m_IconSprite.height = 27;
			break;
		case VitaIcon.Type.ICON_0005:
			m_IconSprite.spriteName = "vita_icon_0005";
			m_IconSprite.width = 27;
			m_IconSprite.height = 27;
			break;
		case VitaIcon.Type.ICON_0006:
			m_IconSprite.spriteName = "vita_icon_0006";
			m_IconSprite.width = 38;
			m_IconSprite.height = 38;
			break;
		case VitaIcon.Type.ICON_0007:
			m_IconSprite.spriteName = "vita_icon_0007";
			m_IconSprite.width = 22;
			m_IconSprite.height = 32;
			break;
		case VitaIcon.Type.ICON_0008:
			m_IconSprite.spriteName = "vita_icon_0008";
			m_IconSprite.width = 22;
			m_IconSprite.height = 32;
			break;
		}
	}
} // public class VitaIcon
