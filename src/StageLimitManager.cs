/*
 * Builds three copies of its "offset" child in Awake, stacks them 12 units apart, and then hides
 * the template. Each copy has an icon, a line and a text mesh tinted the same light blue at a
 * fading opacity. Initalize moves the whole group to a given height and hides all three copies.
 * SetText shows one copy by index and sets its text.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageLimitManager : MonoBehaviour {

	private GameObject					m_pOffsetObj;
	private List< LimitItem >			m_pLimitList;

	void Awake(){
		
		// Alpha for each copy in order: the first is opaque and the later ones are fainter.
		float[] fValue = { 1.0f, 0.4f, 0.12f };

		m_pOffsetObj = transform.FindChild( "offset" ).gameObject;

		m_pLimitList = new List< LimitItem >();
		for( int i = 0; i < 3; i++ ){
			LimitItem	pItem = new LimitItem();
			pItem.m_pOffsetObj = (GameObject)Instantiate( m_pOffsetObj );
			pItem.m_pIconObj = pItem.m_pOffsetObj.transform.FindChild( "Icon" ).gameObject;
			pItem.m_pLineObj = pItem.m_pOffsetObj.transform.FindChild( "Line" ).gameObject;
			pItem.m_pText = pItem.m_pIconObj.transform.FindChild( "Text" ).GetComponent<TextMesh>();
			pItem.m_pOffsetObj.name = "item" + i.ToString( "d3" );
			pItem.m_pOffsetObj.transform.parent = transform;
			// Copy i sits 12*i units up, giving heights of 0, 12 and 24.
			pItem.m_pOffsetObj.transform.localPosition = new Vector3( 0.0f, ( 12 * i ), 0.0f );
			pItem.m_pOffsetObj.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
			pItem.m_pIconObj.GetComponent<MeshRenderer>().material.color = new Color( 0.73f, 0.93f, 1.0f, fValue[i] );
			pItem.m_pLineObj.GetComponent<MeshRenderer>().material.color = new Color( 0.73f, 0.93f, 1.0f, fValue[i] );
			pItem.m_pText.GetComponent<TextMesh>().color = new Color( 0.73f, 0.93f, 1.0f, fValue[i] );

			m_pLimitList.Add( pItem );
		}
		
		m_pOffsetObj.SetActive( false );
	}

	public void Initalize( float fY ){

		Vector3	pos = transform.localPosition;
		pos.y = fY;
		pos.z = 39.5f;
		transform.localPosition = pos;

		for( int i = 0; i < 3; i++ ){
			m_pLimitList[ i ].m_pOffsetObj.SetActive( false );
		}
	}

	public void SetText( int index, string sText ){
		// index must be 0 to 2. Other values make the list indexer throw.
		m_pLimitList[ index ].m_pOffsetObj.SetActive( true );
		m_pLimitList[ index ].m_pText.text = sText;
	}

	// Update is called once per frame
	void Update (){
	}

	private class LimitItem {
		public GameObject	m_pOffsetObj;
		public GameObject	m_pIconObj;
		public GameObject	m_pLineObj;
		public TextMesh		m_pText;
	}
}
