/*
 * Shop menu button that keeps which ShopMenuItem it stands for and forwards Awake and Update to
 * ButtonBaseClass.
 */
using UnityEngine;

//ボタン処理
//ボタン押したときのイベント
public class ShopMenuBtn : ButtonBaseClass {

	private ShopMenuItem m_eItem;

	//ボタンの種類
	public ShopMenuItem GetShopItemID(){
		return m_eItem;
	}

	//ボタンの種類を指定
	public void SetShopItemID(ShopMenuItem eItem){
		m_eItem = eItem;
	}

	public void Awake(){
		_Awake();
	}

	void Update(){
		_Update();
	}
}
