/*
 * Fills one row of the ranking list from a RankingData record: rank with a change sprite, hero
 * icon, rank and points, player name and level, defence and attack, and the player ID used by the
 * info button. Awake caches the child widgets, and Initialize then writes the record into them.
 * Every numeric field goes through int.Parse, so an empty or non-integer string throws. Initialize
 * hides the Facebook icon, so DispFaceBookIcon must be called after it, and Release unloads the
 * icon texture Initialize loaded.
 */
using UnityEngine;

public class RankingListItem : MonoBehaviour
{
	private GameObject		m_pNamePlate;
	private GameObject		m_pInfoButton;
	private GameObject		m_pFBIcon;

	private UILabel			m_pRankNum;
	private UISprite		m_pRankType;
	private UISprite		m_pRankSameType;
	private UITexture		m_pHeroIcon;
	private UILabel			m_pHeroRank;
	private UILabel			m_pHeroLevel;
	private UILabel			m_pPlayerName;
	private UILabel			m_pPlayerLevel;
	private UILabel			m_pDefenceNum;
	private UILabel			m_pOffenseNum;

	private string			m_sPlayerID = string.Empty;

	// 各ボタンの管理情報
	private enum ButtonList
	{
		BTN_INFO = 0,		//	情報表示
		BTN_REGIST,			//	フレンド登録
		BTN_ERASE,			//	フレンド削除

		/// <summary>
		/// Max equals 3, the number of buttons listed before it.
		/// </summary>
		Max,				// ボタンの種類の数
	};

	void Awake()
	{
		MessageManager cMsgMng = MessageManager.Instance; // メッセージ管理インスタンス

		// オブジェクト取得
		m_pNamePlate  = transform.FindChild("PlayerPlate").gameObject;
		m_pInfoButton = transform.FindChild("InfoButton").gameObject;
		m_pFBIcon     = transform.FindChild("FBIcon").gameObject;

		m_pRankNum       = transform.FindChild("Rank/Num").GetComponent<UILabel>();
		m_pRankType      = transform.FindChild("Rank/Type").GetComponent<UISprite>();
		m_pRankSameType  = transform.FindChild("Rank/Same").GetComponent<UISprite>();
		m_pHeroIcon      = transform.FindChild("HeroIcon").GetComponent<UITexture>();
		m_pHeroRank      = transform.FindChild("HeroIcon/Label").GetComponent<UILabel>();
		m_pHeroLevel     = transform.FindChild("HeroLevel/Level").GetComponent<UILabel>();
		m_pPlayerName    = transform.FindChild("PlayerPlate/Name").GetComponent<UILabel>();
		m_pPlayerLevel   = transform.FindChild("PlayerPlate/Level").GetComponent<UILabel>();
		m_pDefenceNum    = transform.FindChild("Hero/Defence/Num").GetComponent<UILabel>();
		m_pOffenseNum    = transform.FindChild("Hero/Offense/Num").GetComponent<UILabel>();
	}

	public void Initialize( RankingMenuType eMenuType, RankingData pData )
	{
		int prank = int.Parse(pData.rank);
		int orank = int.Parse(pData.oldrank);

		m_pRankNum.text  = pData.rank;
		// Equal ranks show the "same" sprite; otherwise rank 5 against an old rank of 3 gets
		// icon_0031, and rank 2 against 4 gets icon_0032.
		if( prank == orank ) {
			m_pRankSameType.enabled = true;
			m_pRankType.enabled     = false;
		}
		else {
			m_pRankSameType.enabled = false;
			m_pRankType.enabled     = true;
			if( prank > orank ) {
				m_pRankType.spriteName = "icon_0031";
			}
			else if( prank < orank ) {
				m_pRankType.spriteName = "icon_0032";
			}
		}
			
		// The displayed rank is unitrank plus one, so "0" shows as "1"; the raw value still picks
		// the icon file below.
		m_pHeroRank.text = ( int.Parse(pData.unitrank) + 1 ).ToString();
		// Only the MENU_ALL ranking puts "+" before the hero points, so 12 is shown as "+12" there
		// and as "12" elsewhere.
		m_pHeroLevel.text = ( eMenuType == RankingMenuType.MENU_ALL ? "+" : string.Empty ) + CheckData(pData.heropoint);
		// The name arrives Base64-encoded and is decoded before display.
		m_pPlayerName.text = GlobalVariable.Instance.ConvertBase64ToString( pData.name );
		// The level is raised by one and then clamped, so "9" shows as "10" and "-5" as "0".
		m_pPlayerLevel.text = CheckData( (int.Parse(pData.lv)+1).ToString() );
		m_pDefenceNum.text = CheckData(pData.def);
		m_pOffenseNum.text = CheckData(pData.atk); 
		m_sPlayerID = pData.pid;

		string sCharaIconFileName;
		Texture2D texIcon;
		// キャラIDからキャラクター種類を取得
		CharacterType iCharacterType = (CharacterType)(int.Parse(pData.unitid));

		sCharaIconFileName = CharacterManager.Instance.CreateIconFileName( iCharacterType, int.Parse(pData.unitrank) );
		texIcon = (Texture2D)Resources.Load("design/UI/CharaIcon/" + sCharaIconFileName);
		m_pHeroIcon.mainTexture = texIcon;

		// Hidden on every Initialize so a reused row does not keep the icon from an earlier
		// record.
		m_pFBIcon.SetActive( false );	
	}

	public void DispFaceBookIcon()
	{
		m_pFBIcon.SetActive( true );	
	}

	/// <summary>
	/// Parses and clamps negatives to zero, so "-3" gives "0" and "007" gives "7"; a non-integer
	/// string throws.
	/// </summary>
	public string CheckData(string data)
	{
		int num = int.Parse(data);
		if( num < 0 ) {
			num = 0; // 負の数が入ってたら0に変換
		}
		return num.ToString();
	}

	public GameObject GetNamePlate()
	{
		return( m_pNamePlate );
	}

	public GameObject GetInfoBtn()
	{
		return( m_pInfoButton );
	}

	public string GetPlayerID()
	{
		return( m_sPlayerID );
	}

	/// <summary>
	/// Unloads the texture and clears the reference, leaving the row without an icon until
	/// Initialize runs again.
	/// </summary>
	public void Release()
	{
		Resources.UnloadAsset(m_pHeroIcon.mainTexture);
		m_pHeroIcon.mainTexture = null;
	}

}
