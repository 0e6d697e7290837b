/*
 * Drives a tap-to-start marker made of a mesh and five text meshes. The mesh's texture alternates
 * between two loaded images, and the five text meshes all show the same text. Awake caches the
 * renderer and the texts and fills the texts. Initialize places the object, loads both textures,
 * resets the counters and turns on the animation, which Update skips until then. Disp shows or
 * hides the mesh and all five texts together, and SetText replaces the text on all five.
 */
using UnityEngine;

public class TapIconManager : MonoBehaviour {

	//////////////////////////////////////////////
	//
	//		タップしてスタートを行うテクスチャ
	//
	//

	private bool				m_bInitialize;
	private bool				m_bDispFlag;
	private int					m_iCount;
	private int					m_iDispIndex;

	private Vector3				m_vPos;
	private Texture[]			m_pImage;
	private MeshRenderer		m_pRenderer;
	private TextMesh[]			m_pTextList;

	void Awake(){

		MessageManager pMsg = MessageManager.Instance;

		m_pRenderer = GetComponent<MeshRenderer>();

		//表示Text	
		m_pTextList = new TextMesh[ 5 ];
		m_pTextList[ 0 ] = transform.FindChild( "TapText" ).GetComponent< TextMesh >();
		m_pTextList[ 1 ] = transform.FindChild( "TapText/0" ).GetComponent< TextMesh >();
		m_pTextList[ 2 ] = transform.FindChild( "TapText/1" ).GetComponent< TextMesh >();
		m_pTextList[ 3 ] = transform.FindChild( "TapText/2" ).GetComponent< TextMesh >();
		m_pTextList[ 4 ] = transform.FindChild( "TapText/3" ).GetComponent< TextMesh >();	
		m_pTextList[ 0 ].text = pMsg.GetText( Msg.IFO_TAP_START_LABEL );
		m_pTextList[ 1 ].text = pMsg.GetText( Msg.IFO_TAP_START_LABEL );
		m_pTextList[ 2 ].text = pMsg.GetText( Msg.IFO_TAP_START_LABEL );
		m_pTextList[ 3 ].text = pMsg.GetText( Msg.IFO_TAP_START_LABEL );
		m_pTextList[ 4 ].text = pMsg.GetText( Msg.IFO_TAP_START_LABEL );

		m_bInitialize = false;
	}

	public void Initialize( Vector3 pos ){

		MessageManager pMsg = MessageManager.Instance;
				
		m_vPos = pos;
		// z is forced to 0 whatever the caller passed.
		m_vPos.z = 0.0f;
		transform.localPosition = m_vPos;

		//参照オブジェクト取得
		m_pRenderer = GetComponent<MeshRenderer>();

		//２枚のテクスチャを読み込む
		m_pImage = new Texture[ 2 ];
		m_pImage[ 0 ] = (Texture)Resources.Load( "design/UI/3D/icon_0044" );
		m_pImage[ 1 ] = (Texture)Resources.Load( "design/UI/3D/icon_0045" );

		//初期化
		m_iCount = 0;
		m_iDispIndex = 0;

		//表示Text	
		m_pTextList[ 0 ].text = pMsg.GetText( Msg.IFO_TAP_START_LABEL );
		m_pTextList[ 1 ].text = pMsg.GetText( Msg.IFO_TAP_START_LABEL );
		m_pTextList[ 2 ].text = pMsg.GetText( Msg.IFO_TAP_START_LABEL );
		m_pTextList[ 3 ].text = pMsg.GetText( Msg.IFO_TAP_START_LABEL );
		m_pTextList[ 4 ].text = pMsg.GetText( Msg.IFO_TAP_START_LABEL );
		m_bInitialize = true;		
		// Marks the icon as shown. Only Disp changes the renderers themselves.
		m_bDispFlag = true;
	}

	// Update is called once per frame
	void Update () {

		if( false == m_bInitialize ){
			return;
		}

		//表示切り替え
		m_iCount++;
		// Swaps every 30 frames. The first swap sets image 1, so image 0 first appears at the
		// second swap, and until then the material keeps its starting texture.
		if( m_iCount >= 30 ){
			m_iDispIndex = ( m_iDispIndex == 0 ? 1 : 0 );
			m_pRenderer.material.mainTexture = m_pImage[ m_iDispIndex ];
			m_iCount = 0;
		}
	}

	public bool IsDisp(){
		return m_bDispFlag;
	}
	
	public void Disp( bool bVal ){
		m_bDispFlag = bVal;
		m_pTextList[ 0 ].renderer.enabled = bVal;
		m_pTextList[ 1 ].renderer.enabled = bVal;
		m_pTextList[ 2 ].renderer.enabled = bVal;
		m_pTextList[ 3 ].renderer.enabled = bVal;
		m_pTextList[ 4 ].renderer.enabled = bVal;
		m_pRenderer.enabled = bVal;
	}
	
	public void SetText( string text ){
		m_pTextList[ 0 ].text = text;
		m_pTextList[ 1 ].text = text;
		m_pTextList[ 2 ].text = text;
		m_pTextList[ 3 ].text = text;
		m_pTextList[ 4 ].text = text;
	}
}
