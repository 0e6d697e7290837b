/*
 * Blinks a UISprite between two sprite names, swapping every 20 frames, after Awake sets its depth
 * to 20.
 */
using UnityEngine;

public class TapIcon2D_Manager : MonoBehaviour {

	private int					m_iIndex;
	private int					m_iCount = 20;	//切り替えスピード
	private UISprite			m_pSprite;
	
	void Awake(){
		m_pSprite = GetComponent< UISprite >();
		m_pSprite.depth = 20;
	}

	// Update is called once per frame
	void Update () {
	
		if( 0 >= --m_iCount ){
			m_iIndex = ( m_iIndex == 0 ? 1 : 0 );
			
			if( m_iIndex == 0 ){
				m_pSprite.spriteName = "icon_0044";
			}
			else if( m_iIndex == 1 ){
				m_pSprite.spriteName = "icon_0045";
			}
			
			m_iCount = 20;
		}
	}
}
