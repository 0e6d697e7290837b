/*
 * Shows a "+N" text or a model that rises a little each frame, fades over its last frames, then
 * destroys its own object. One of the two Initialize overloads must run before the first Update,
 * because Update reads the text list or renderer that the overload sets. The text overload also
 * needs children named 0 to 3, each with a TextMesh; they get the same text drawn in black behind
 * the main one.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpNumberClass : MonoBehaviour {
	// 状態
	enum State
	{
		TextMeshMode = 0,	// 文字のテキストメッシュ
		ModelMode,			// 文字がモデルデータ

		Max
	};
	
	private State m_eState = State.TextMeshMode;

	private int					m_iDispMaxCount			= 45;	// 表示しておくフレーム数
	private int					m_iFadeCount			= 30;	// 何フレーム後にフェードさせるか

	// クラスメンバ
	private int						m_iDispCount;			// 経過フレーム
	private Color					m_iColor;				// 文字の色
	private Vector3					m_vPos;					// 位置
	private List<TextMesh>			m_pTextMeshList;		// テキストメッシュリスト
	private MeshRenderer			m_pModelRenderer;		// モデル描画情報

	
	// 初期化
	public void Initialize(int iNum, Color col, Vector3 pos)
	{
		// 文字列を設定
		string sText = "+" + iNum.ToString();

		TextMesh TextMesh		= GetComponent<TextMesh>();

		m_eState				= State.TextMeshMode;

		TextMesh.text			= sText;

		// The colour is kept so Update can fade its alpha; only the main text uses it, while the
		// child copies are drawn black.
		TextMesh.color			= m_iColor		= col;
		m_vPos					= pos;
		
		// Text starts 10 units above the given point, the model one unit below, and z is forced to
		// 0 in both cases.
		m_vPos.y				+= 10.0f;
		m_vPos.z				= 0.0f;
		
		this.transform.position	= m_vPos;

		m_iDispCount			= 0;

		m_pTextMeshList			= new List<TextMesh>();

		m_pTextMeshList.Add(TextMesh);

		//background
		TextMesh				= this.transform.FindChild("0").GetComponent<TextMesh>();
		m_pTextMeshList.Add(TextMesh);
		
		TextMesh				= this.transform.FindChild("1").GetComponent<TextMesh>();
		m_pTextMeshList.Add(TextMesh);

		TextMesh				= this.transform.FindChild("2").GetComponent<TextMesh>();
		m_pTextMeshList.Add(TextMesh);
		
		TextMesh				= this.transform.FindChild("3").GetComponent<TextMesh>();
		m_pTextMeshList.Add(TextMesh);


		for(int ii = 0; ii < m_pTextMeshList.Count; ii++){
			m_pTextMeshList[ii].text = sText;
		}
	}

	public void Initialize(Vector3 pos)
	{
		m_pModelRenderer	= GetComponent<MeshRenderer>();

		m_eState			= State.ModelMode;

		m_iColor		= new Color(1.0f, 1.0f, 1.0f, 1.0f);

		m_pModelRenderer.material.color = m_iColor;
		
		m_vPos = pos;
		
		m_vPos.y--;
		m_vPos.z				= 0.0f;
		
		this.transform.position	= m_vPos;
		
		m_iDispCount			= 0;
	}

	void Update () {
		Color BgCol = new Color(0.0f, 0.0f, 0.0f, 1.0f);

		// The counter is incremented before the test, so with 45 display frames the object is
		// destroyed in its 45th Update.
		if(++m_iDispCount >= m_iDispMaxCount){
			Destroy(gameObject);

			return;
		}

		if(m_iDispCount >= m_iFadeCount){
			int iSubCount = m_iDispCount - m_iFadeCount;
			// Alpha falls linearly over the last 15 frames: at count 30 it is 1, and at 40 it is 1
			// - 10/15, about 0.33. The black copies get the same alpha.
			BgCol.a = m_iColor.a = 1.0f - ((float)iSubCount / (float)(m_iDispMaxCount - m_iFadeCount));
		}

		// At 0.175 units per frame, the object rises about 7.7 units over 44 visible frames.
		m_vPos.y += 0.175f;
		transform.position = m_vPos;

		switch(m_eState){
			case State.TextMeshMode:
									m_pTextMeshList[0].color = m_iColor;

									for(int ii = 1; ii < m_pTextMeshList.Count; ++ii){
										m_pTextMeshList[ii].color = BgCol;
									}
									break;

			case State.ModelMode:
									m_pModelRenderer.material.color = m_iColor;

									break;
		}
	}
}//UpNumberClass
