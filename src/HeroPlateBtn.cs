/*
 * Fills one plate in the hero rental list from a HeroListInfo entry. Initialize parses the string
 * fields into the owner's id and name, the hero type and the level. It then works out the rental
 * cost and any friend discount, and sets every label, icon and friend or non-friend window. The
 * full cost and the discounted cost are kept apart and read back through GetCost and GetOffCost.
 * Every numeric field goes through int.Parse, so a field that is not an integer string throws a
 * FormatException.
 */
using UnityEngine;

/// <summary>
/// ヒーロー貸出し時のプレートボタン.
/// </summary>
public class HeroPlateBtn : ButtonBaseClass
{
    #region メンバ変数.
    private int             m_iIndex;       //!< インデックス.

    /// <summary>
    /// Cost after any friend discount; this is the number shown on the button and checked against
    /// the player's resources.
    /// </summary>
    private int             m_iUseStoneNum; //!< 割引価格

    private string          m_strUserID;    //!< ユーザーのプレイヤーID.
    private string          m_strUserName;  //!< ユーザー名.
    private CharacterType   m_eHeroType;    //!< ヒーローのエネミータイプ.
    private int             m_iLevel;       //!< ヒーロー自体のレベル

    /// <summary>
    /// Full rental price before any discount; only the tutorial case below sets it to 0.
    /// </summary>
    private int             m_iCostNum;     //!< 消費石の量.
    private bool            m_bFriend;      //!< フレンドフラグ.

    #endregion

    #region メンバ関数.

    /// <summary>
    /// モノビヘイビア初期化時関数.
    /// </summary>
    public void Awake()
    {
        _Awake();
    }

    /// <summary>
    /// 初期化処理.
    /// </summary>
    /// <param name="index">ボタンの番号.</param>
    /// <param name="pHeroInfo">ヒーロー情報.</param>
    /// <returns>処理が成功したかの判定.</returns>
    public bool Initialize( int index, HeroListInfo pHeroInfo )
    {
        m_iIndex            = index;

        // ヒーロー以外のタイプだったら置き換える.
        CharacterType eUnitType = (CharacterType)( int.Parse( pHeroInfo.unitid ) );
        // A unit id that is not a hero type is overwritten in the passed entry with 16 before
        // anything else reads it, so the type, cost lookup and icon below all use the replaced id.
        if ( !CharacterManager.Instance.IsHeroType( eUnitType ) )
        {
            pHeroInfo.unitid = 16.ToString();
        }

        // ユーザー情報を一時保存.
        m_strUserID     = pHeroInfo.pid;
        m_strUserName   = GlobalVariable.Instance.ConvertBase64ToString( pHeroInfo.name );
        m_eHeroType     = (CharacterType)( int.Parse( pHeroInfo.unitid ) );
        m_iLevel        = int.Parse( pHeroInfo.unitrank );
        m_bFriend       = int.Parse( pHeroInfo.friendflg ) == 0 ? false : true;

        // 料金算出
        {
            // ヒーローの貸し出し料金情報の格納.
            HeroLevelDataInfo   dataInfo    = CharacterManager.Instance.GetHeroLevelInfo( m_eHeroType );
            // The price comes from the rental-money entry for this hero's level in its level
            // table.
            m_iCostNum                      = dataInfo.GetHeroLevelItem( m_iLevel ).GetRentalMoney();
 
            m_iUseStoneNum = m_iCostNum;

            // チュートリアルで１体目の時は、祝石0.
            if ( GlobalVariable.Instance.GetPlayerInfo().GetTutorialIndex() == 6 && index == 0 )
            {
                // At tutorial index 6 the first plate (index 0) is free, both before and after the
                // discount.
                m_iCostNum = m_iUseStoneNum = 0;
            }
        }

        // 名前.
        {
            UILabel pLabel      = transform.FindChild( "Name/Title" ).GetComponent<UILabel>();
            pLabel.text         = GlobalVariable.Instance.ConvertBase64ToString( pHeroInfo.name );

            // ランク.
            pLabel              = transform.FindChild( "Name/Num" ).GetComponent<UILabel>();
            // Levels are stored zero-based and shown one-based, so lv 0 appears as 1.
            pLabel.text         = ( int.Parse( pHeroInfo.lv ) + 1 ).ToString();

            // レンタル回数.
            pLabel              = transform.FindChild( "Rental/Title" ).GetComponent<UILabel>();
            pLabel.text         = MessageManager.Instance.GetText( Msg.RTL_RENTAL );

            pLabel              = transform.FindChild( "Rental/Num" ).GetComponent<UILabel>();
            pLabel.text         = pHeroInfo.borrownum;

            GameObject offVall = transform.FindChild("CostOff").gameObject;
            offVall.SetActive(false);
            
            int offNum = int.Parse(pHeroInfo.borrownum);
            // A discount applies only to a friend who has been borrowed at least once.
            if(0 < offNum && m_bFriend)
            {
                int costOff = 0;
                int num = FacilityItemManager.Instance.GetRentalCostDataNum();
                // Walks the cost table in order, keeps the last entry whose rental count is at
                // most offNum, and stops at the first larger one. With entries at 1, 5 and 10 and
                // offNum 7, the entry for 5 wins, so the table must be sorted by rental count.
                for(int i = 0;i < num;i++)
                {
                    RentalCostDataItem RentalCostData = FacilityItemManager.Instance.GetRentalCostDataItem(i);
                    if(RentalCostData.GetRentalNum() <= offNum)
                    {
                        costOff = RentalCostData.GetCostOffValue();
                    }
                    else
                    {
                        break;
                    }
                }

                if(0 < costOff)
                {
                    float offpar = costOff / 100.0f;
                    // The discount is taken off the price and truncated toward zero: 100 at 15%
                    // loses 15 and becomes 85, while 99 loses (int)14.85 = 14 and also becomes 85.
                    m_iUseStoneNum -= (int)(m_iUseStoneNum * offpar);

                    offVall = transform.FindChild("CostOff").gameObject;
                    offVall.SetActive(true);
                    pLabel              = offVall.transform.FindChild( "Num" ).GetComponent<UILabel>();
                    pLabel.text         = MessageManager.Instance.GetText( Msg.RTL_COST_OFF_LABEL, costOff.ToString() );
                }
            }
            
            // 消費石.
            pLabel              = transform.FindChild( "Btn/Num" ).GetComponent<UILabel>();
            pLabel.text         = m_iUseStoneNum.ToString();
            pLabel.color        = new Color( 1, 1, 1 );

            // The cost is drawn in red when the player's resources cannot cover the discounted
            // price.
            if ( GlobalVariable.Instance.IsSufficientAssetCost( AssetCostKind.Resource, m_iUseStoneNum ) == false )
            {
                pLabel.color    = new Color( 1, 0, 0, 1 );
            }

            // アイコンテクスチャの取得.
            string      strFileName = CharacterManager.Instance.CreateIconFileName( (CharacterType)( int.Parse( pHeroInfo.unitid ) ), 1 );
            // The icon file name is always built with level 1, whatever the hero's rank.
            Texture2D   pIcon       = (Texture2D)Resources.Load( "design/UI/CharaIcon/" + strFileName );

            // アイコンテクスチャの変更.
            UITexture pTexture  = transform.FindChild( "Hero/Image" ).GetComponent<UITexture>();
            pTexture.mainTexture = (Texture)pIcon;

            // ランク.
            pLabel              = transform.FindChild( "Hero/Rank/Num" ).GetComponent<UILabel>();
            pLabel.text         = ( int.Parse( pHeroInfo.unitrank ) + 1 ).ToString();

            GameObject windowObj = transform.FindChild("FriendWindow").gameObject;
            // Friend and non-friend plates differ only in which window, rental cost sprite and
            // friend icon are active.
            windowObj.SetActive(m_bFriend);
            windowObj = transform.FindChild("Window").gameObject;
            windowObj.SetActive(!m_bFriend);

            UISprite windowCost = transform.FindChild("Rental/Window").GetComponent<UISprite>();
            windowCost.spriteName = "plt_0124";

            if (!m_bFriend)
            {
                windowCost.spriteName = "plt_0125";
            }

            transform.FindChild("FriendIcon/Icon00").gameObject.SetActive(m_bFriend);
            transform.FindChild("FriendIcon/Icon01").gameObject.SetActive(!m_bFriend);
        }

        return true;
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        _Update();
    }
    
    /// <summary>
    /// ユーザーIDの取得.
    /// </summary>
    public string GetUserID()
    {
        return m_strUserID;
    }
    /// <summary>
    /// ユーザー名の取得.
    /// </summary>
    public string GetUserName()
    {
        return m_strUserName;
    }
    /// <summary>
    /// ヒーローのエネミータイプ取得.
    /// </summary>
    public CharacterType GetHeroType()
    {
        return m_eHeroType;
    }
    /// <summary>
    /// ヒーローのレベル取得.
    /// </summary>
    public int GetLevel()
    {
        return m_iLevel;
    }
    /// <summary>
    /// 消費石の量を取得.
    /// </summary>
    public int GetCost()
    {
        return m_iCostNum;
    }

    public int GetOffCost()
    {
        return m_iUseStoneNum;
    }

    /// <summary>
    /// フレンド状態の取得
    /// </summary>
    public bool GetFriendFlag()
    {
        return m_bFriend;
    }
    #endregion
}
