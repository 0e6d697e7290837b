/*
 * Builds and updates on-stage markers for two sides, five per side, each cloned from the hidden
 * child named offset and made of a line, an icon and a level text. Awake creates the markers and
 * works out which block columns each one checks. SetDisp checks the map for removable obstacles at
 * those columns, records a flag per marker, and sets alpha so markers fade outward from the first
 * flagged one. Initialize fills each marker's level text from the stage-width items and shows or
 * hides it by the flags, so it reflects the latest SetDisp call.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * ステージ横幅制限表示マネージャクラス
 */
public class WidthLimitManager : MonoBehaviour {

	/// <summary>
	/// Holds one marker's cloned root and its Icon, Line and Text children, found by name in Awake.
	/// </summary>
	private class LimitItem {
		public GameObject pOffsetObj;
		public GameObject pIconObj;
		public GameObject pLineObj;
		public TextMesh pText;

	}//private class LimitItem

	private GameObject pOffsetObj;
	private GameObject[] pSideObj;
	private List<LimitItem>[] LimitList;

	private int[,] blockPosX;
	private bool[,] dispFlag;

	void Awake() {

		pOffsetObj	= transform.FindChild("offset").gameObject;
		// The template is hidden so that only the clones made below are visible.
		pOffsetObj.SetActive(false);

		pSideObj	= new GameObject[ 2 ];
		LimitList	= new List<LimitItem>[ 2 ];

		Vector3[] vSidePos	= new Vector3[ 2 ]{
			new Vector3( -132.0f , -30.0f , 10.0f ),
			new Vector3(  -71.5f , -30.0f , 10.0f ),
		};

		// 各サイド横5ブロック相当の表示幅
		blockPosX	= new int[ 2 , 5 ];
		for( int iType = 0 ; iType < 2 ; iType++ ) {
			for( int ii = 0 ; ii < 5 ; ii++ ) {
				// Left side (type 0) columns step down from 12 by 2: 12, 10, 8, 6, 4. The right
				// side steps up from 26: 26, 28, 30, 32, 34.
				blockPosX[ iType , ii ]	= ( ( iType == 0 ) ? 12 : 26 ) + ( ( iType == 0 ) ? -2 : 2 ) * ii;
			}
		}

		dispFlag	= new bool[ 2 , 5 ];
		for( int iType = 0 ; iType < 2 ; iType++ ) {
			for (int ii = 0; ii < 5; ii++ ) {
				dispFlag[ iType , ii ]	= false;
			}
		}

		for( int ii = 0 ; ii < 2 ; ii++ ) {
			string szName	= "LeftObj";
			if ( ii == 1 ) {
				szName	= "RightObj";
			}

			GameObject obj	= new GameObject( szName );
			obj.transform.parent	= transform;
			obj.transform.localPosition	= vSidePos[ ii ];
			pSideObj[ ii ]	= obj;

			LimitList[ ii ]	= new List<LimitItem>();
			for( int jj = 0 ; jj < 5 ; jj++ ) {
				LimitItem li	= new LimitItem();

				li.pOffsetObj		= ( GameObject )Instantiate( pOffsetObj );
				li.pOffsetObj.SetActive( true );
				li.pIconObj			= li.pOffsetObj.transform.FindChild("Icon").gameObject;
				li.pLineObj			= li.pOffsetObj.transform.FindChild("Line").gameObject;
				li.pText			= li.pIconObj.transform.FindChild("Text").GetComponent< TextMesh >();

				li.pIconObj.transform.localPosition	= new Vector3( ( ii == 0 ) ? -7.5f : 2.6f , 15.0f , 0.0f );

				li.pOffsetObj.name						= "item" + jj.ToString( "d3" );
				li.pOffsetObj.transform.parent			= obj.transform;
				// Markers sit 10 units apart, going leftward on the left side and rightward on the
				// right, starting at the side root.
				li.pOffsetObj.transform.localPosition	= new Vector3( ( ii == 0 ) ? -10 : 10 , 0.0f , 0.0f ) * jj;
				li.pOffsetObj.transform.localScale		= new Vector3( 1.0f , 1.0f , 1.0f );



				Vector3 vLocalPos	= li.pIconObj.transform.localPosition;
				// This overrides the y of 15 set above, so icons end at y 20 with the
				// side-specific x.
				vLocalPos.y			= 20.0f;
				li.pIconObj.transform.localPosition	= vLocalPos;

				LimitList[ ii ].Add( li );
			}
		}

	}//void Awake()

	public void Initialize() {
		LimitItem li;

		StageBlockWidthItem widthItem;
		for(int type = 0; type < 2; type++){
			for(int ii = 0; ii < 5; ii++){
				widthItem = FacilityItemManager.Instance.GetStageBlockWidthItem(ii);
				li = LimitList[type][ii];
				// A missing width item skips the marker, leaving its text and active state as they
				// were.
				if(widthItem == null)
					continue;
				li.pText.text = "Lv" + (widthItem.GetIndex() + 1).ToString();
				li.pOffsetObj.SetActive(dispFlag[type, ii]);
			}
		}
	}


	public void SetDisp() {
		int blockPosX;
		FacilityType type;
		LimitItem li;
		Color col;

		for(int iType = 0 ; iType < 2 ; iType++){
			for(int ii = 0; ii < 5; ii++){
				blockPosX = this.blockPosX[iType, ii];
				dispFlag[iType, ii] = false;
				// Each marker covers two adjacent block columns at row 0; a removable obstacle in
				// either column sets its flag.
				for(int jj = 0; jj < 2; jj++){
					type = MapManager.Instance.GetBlockPosToFacilityType(blockPosX + jj, 0);
					if(MapManager.Instance.IsRemovalObstacleType(type)){
						dispFlag[iType, ii] = true;
						break;
					}
				}	
				li = LimitList[iType][ii];

				// Every marker's text, icon and line alpha is first reset to full, which clears
				// fades left by an earlier call.
				col = li.pText.color;
				col.a = 1.0f;
				li.pText.color = col;

				col = li.pIconObj.renderer.material.color;
				col.a = 1.0f;
				li.pIconObj.renderer.material.color = col;
				col = li.pLineObj.renderer.material.color;
				col.a = 1.0f;
				li.pLineObj.renderer.material.color = col;
			}
		}

		int left = 0;
		float subAlpha = 1.0f;
		// 表示設定
		for(int iType = 0 ; iType < 2 ; iType++){
			left = 0;
			subAlpha = 1.0f;
			for(int ii = 0; ii < 5; ii++){
				if(dispFlag[iType, ii]) {
					// left is the first flagged index; if no marker is flagged it stays 0, so the
					// fade starts at the first marker.
					left = ii;
					break;
				}
			}
			for(int ii = left; ii < 5; ii++){
				if(ii >= 5) break;
				li = LimitList[iType][ii];

				col = li.pText.color;
				col.a = subAlpha;
				li.pText.color = col;

				col = li.pIconObj.renderer.material.color;
				col.a = subAlpha;
				li.pIconObj.renderer.material.color = col;
				col = li.pLineObj.renderer.material.color;
				col.a = subAlpha;
				li.pLineObj.renderer.material.color = col;

				// Alpha drops by 0.4 per marker starting from left: 1, 0.6, 0.2, then 0 for the
				// rest. Markers before left keep full alpha from the reset above.
				subAlpha -= 0.4f;
				if(subAlpha <= 0.0f) {
					subAlpha = 0.0f;
				}
			}
		}
			
	}

}//public class WidthLimitManager : MonoBehaviour
