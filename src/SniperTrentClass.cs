/*
 * Runs a tree facility that, once StartFacility sets the Watching state, drops a projectile from
 * above onto an enemy up to two rows upward and four columns to each side. _Process gates on stop,
 * death, battle start and construction, and only Watching does work. _UpdateWatching counts a
 * timer down. When it runs out, _IsHitCharacter keeps the previous target if _CheckCharacter still
 * accepts it, or picks the nearest valid character. A hit spawns the effect and restarts the timer
 * with the attack interval; a miss restarts it with 30 frames. CreateAttackZoneZoc marks the range
 * in the zone-of-control table.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// スナイパートレントクラス
/// </summary>
public class SniperTrentClass : FacilityBaseClass
{

    /// <summary>
    /// Only Watching has behaviour. None is the state before StartFacility, and Attack and Caution
    /// do nothing in _Process.
    /// </summary>
    enum State
    {
        None,
        Watching,       //見張り
        Attack,         //攻撃
        Caution,        //警戒
    }

    /// <summary>
    /// Frames to wait after a search finds no target.
    /// </summary>
    int m_iWaitkIntervalTimer = 30;			//考えるまでの時間
    /// <summary>
    /// Frames between shots; replaced by the item's Param2 in _Initialize.
    /// </summary>
    int m_iAttackIntervalTimer = 90;		//攻撃待ち時間

    /// <summary>
    /// Column reach to the left (index 0) and right (index 1) of the facility, set to 4 each in
    /// _Initialize.
    /// </summary>
    int[] m_iAttackCollisionSize = null;	//攻撃範囲
    
    CharacterManager m_pCharaMng = null;	//キャラクター管理マネージャー

    State m_eState = State.None;	//状態

    /// <summary>
    /// Countdown for _UpdateWatching; it starts at 0, so the first Watching frame searches
    /// immediately.
    /// </summary>
    int m_iTimer = 0;					//タイマー
    CharaBaseClass m_pAttackCharak = null;//攻撃対象
	int m_iAddDamage = 20;//攻撃力加算

    /// <summary>
    /// Passed to each projectile and reported by GetAttackSpeed; this class never changes it.
    /// </summary>
    float m_fAttackSpeed = 1.0f;//攻撃速度

    protected override void _Initialize()
    {
        m_iAttackCollisionSize = new int[]{4,4};


        FacilityItem pItem = FacilityItemManager.Instance.GetItem(FacilityType.SniperTrent);
        FacilityLevelInfo pLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());

        //施設ルート
        Transform pOffset = transform.FindChild("offset");

        m_pRootObj = pOffset.gameObject;

        m_pRenderer = new System.Collections.Generic.List<Renderer>();

        GameObject pSkinObj = pOffset.FindChild( "chr_skin" ).gameObject;
        for (int i = 0; i < pSkinObj.transform.childCount; i++)
        {
            MeshRenderer pMesh = pSkinObj.transform.GetChild(i).GetComponent<MeshRenderer>();
            m_pRenderer.Add(pMesh);
        }

        //コリジョンのサイズ決定
        m_pCollider = GetComponent<BoxCollider>();
        m_vCenterPos = m_pCollider.bounds.center;
        m_vSize = m_pCollider.bounds.extents;

        m_pAnimation = pSkinObj.GetComponent<Animation>();

        m_iBlockSize = pItem.GetBlockSize();
        m_iZocSize = pItem.GetZocSize();

        InitHitPoint(pItem.GetHP(m_iLevel));

        m_eMenuMode = OperationMenuMode.Default;

        m_iAddDamage = pItem.GetAttackPoint(m_iLevel);

        m_iAttackIntervalTimer = pItem.GetParam2();

        //フィールドの施設基礎パラメータ初期化
        _initFacilityBase();

        initCollision(m_iBlockSize * m_pMapMng.GetBlockWidth() * 0.3f);

        //算出された点をコリジョンマネージャに登録
        AddCollision();

        SetGroupMask(2);


        m_pCharaMng = CharacterManager.Instance;

    }

	public override bool IsStorageType()
	{
		return true;
	}

    /// <summary>
    /// バトル開始時
    /// </summary>
    public override void StartFacility()
    {
        // Until this runs, the state stays None and _Process does nothing.
        m_eState = State.Watching;
    }

    /// <summary>
    /// ゲームのプロセス関数
    /// </summary>

    protected override void _Process()
    {
        if (m_bAllStop) return;

        if (IsDead())
            return;

        if (!m_bBattleStart)
            return;

        if (m_iMakingFlag != 0)
            return;

        switch (m_eState)
        {
            case State.Watching:
                _UpdateWatching();
                break;
            case State.Attack:
                break;
            case State.Caution:
                break;
            default:
                break;
        }
    }

    private void _UpdateWatching()
    {
        //戦闘シーンチェック
        if (m_eSceneType != FactorySceneType.Battle) return;


        // The post-decrement compares the old value, so after the timer is set to N the next
        // search happens on the (N+1)th call: with Param2 = 90 that is the 91st frame, and after a
        // miss the 31st.
        if (m_iTimer-- <= 0)
        {
            CharaBaseClass pChara = null;
            //敵キャラがいたら
            if (_IsHitCharacter(out pChara))
            {
                //上から飛んでくる弾を設置
                Vector3 vPos = GetPosition();
                // The projectile starts 5 units above the facility.
                vPos.y += 5.0f;

                EffectBaseClass pEffBase = m_pEffMng.CreateEffect(global::EffectType.ThreeNuts, vPos, false, false, string.Empty);
                pEffBase.SetAttackSpeed(m_fAttackSpeed);//攻撃速度追加
				pEffBase.SetAddDamage(m_iAddDamage);//ダメージ追加
				pEffBase.SetCharacterMode(m_eCharaMode);//キャラのモードをセット
				pEffBase.InitAttack( pChara );

                // Stored so the next search keeps this target while it stays valid.
                m_pAttackCharak = pChara;//攻撃するため

                m_pAnimation.Play("Attack");
                PlayAttackSE();

                m_iTimer = m_iAttackIntervalTimer;
            }
            else
            {
                m_iTimer = m_iWaitkIntervalTimer;
            }

        }
    }

    //攻撃範囲ゾック情報
    public override void CreateAttackZoneZoc(ref int[,] zocOutTable)
    {
        // Marks rows y to y+2 of zocOutTable, indexed [y, x]. On each row, four cells to the left
        // (x-4..x-1) and four to the right (x+1..x+4) are marked, clamped onto the map edges. For
        // example, at (10,5), rows 5..7 get columns 6..9 and 11..14.
        int x, y, count;
        x = y = 0;
        count = 2;

        //この施設のブロック位置
        for (int i = 0; i < 3; ++i)
        {
			// The facility's own column is marked only on the rows above it, and those rows are
			// skipped rather than clamped when they fall past the map height.
			if( 1 <= i )
			{
				if(  i + m_sBlockPos.y < m_pMapMng.GetWorldBlockHeightNum() )
				{
                     zocOutTable[m_sBlockPos.y + i, m_sBlockPos.x] = 1;
				}
			}


            for (int y2 = 0; y2 < count; ++y2)
            {
                for (int i2 = 0; i2 < m_iAttackCollisionSize[y2]; ++i2)
                {
                    if (y2 == 0)
                    {
                        x = m_sBlockPos.x - m_iAttackCollisionSize[y2] + i2;
                        y = m_sBlockPos.y + i;
                    }
                    else if (y2 == 1)
                    {
                        x = m_sBlockPos.x + 1 + i2;
                        y = m_sBlockPos.y + i;
                    }

                    if (x < 0)
                        x = 0;
                    if (x >= m_pMapMng.GetWorldBlockWidthNum())
                        x = m_pMapMng.GetWorldBlockWidthNum() - 1;


                    if (y < 0)
                        y = 0;
                    if (y >= m_pMapMng.GetWorldBlockHeightNum())
                        y = m_pMapMng.GetWorldBlockHeightNum() - 1;


                    zocOutTable[y, x] = 1;
                }
            }


        }

    }

    //攻撃範囲ゾック情報削除
    public override void ReleaseAttackZoneZoc()
    {
    }


    /// <summary>
    /// 攻撃範囲にキャラがいるか
    /// </summary>
    private bool _IsHitCharacter( out CharaBaseClass retCharaBase )
    {


        //すでに狙っているキャラがいるなら
        if (m_pAttackCharak != null)
        {
            //攻撃できるかチェック
            if (_CheckCharacter(m_pAttackCharak))
            {
                // A still-valid target is kept in preference to a closer one.
                retCharaBase = m_pAttackCharak;
                return true;
            }
        }
        //範囲の中心位置から
        //ターゲットキャラの配列を取得-> CharacterMng
        CharaBaseClass pRetChara = null;

        int iCount = m_pCharaMng.GetCharaCount( CharacterType.CHR_NONE );

        // Candidates need a squared x/y distance below 50000, about 223.6 units. The closest wins,
        // and ties keep the earlier index.
        const float BIG_NUM = 50000;
        float fDist = BIG_NUM;

        for( int i = 0; i < iCount; ++i )
        {
            CharaBaseClass pCharaBase = m_pCharaMng.GetChara( CharacterType.CHR_NONE, i );

            //近くのキャラを攻撃キャラとする
            if (_CheckCharacter(pCharaBase))
            {
                float fLen = Mathf.Abs(pCharaBase.GetPosition().x - GetPosition().x);
                float fHei = Mathf.Abs(pCharaBase.GetPosition().y - GetPosition().y);
                float fMyDist = fLen * fLen + fHei * fHei;


                if (fMyDist < fDist)
                {
                    pRetChara = pCharaBase;
                    fDist = fMyDist;
                }
            }
        }



        retCharaBase = pRetChara;

        if (retCharaBase == null)
            return false;

        return true;
    }

    /// <summary>
    /// 攻撃範囲内にいるか確認
    /// </summary>
    private bool _CheckCharacter(CharaBaseClass charaBase)
    {
        //キャラの生存確認
        if (charaBase.IsDead())
            return false;

        //地上キャラか？
        if (!charaBase.IsOnGround())
            return false;

        //敵同士
        if (GetGroupMask() == charaBase.GetGroupMask())
            return false;

        //空飛んでいないと、圏内判定いらない
        if (charaBase.GetSkyMode() != CharaGaitType.Fly)
            return false;

        // Only a character that is alive, on the ground, in another group and whose gait is Fly
        // gets this far.
        int count, maxX, minX;

        FacilityBlockPos pCharaBlockPos;
        // Uses the character's computed block position, not its world position.
        charaBase.CulcBlockPos(out pCharaBlockPos);

        // Rows y to y+2 are tested, stopping at the map height. On a matching row, the spans
        // x-4..x and x..x+4 together cover x-4..x+4 inclusive, e.g. columns 6..14 for a facility
        // at x = 10.
        for (int y3 = 0; y3 < 3; ++y3)
        {
            if (m_sBlockPos.y + y3 >= m_pMapMng.GetWorldBlockHeightNum())
                break;

            count = 2;

            if (pCharaBlockPos.y == m_sBlockPos.y + y3)
            {
                for (int i4 = 0; i4 < count; ++i4)
                {
                    if (i4 == 0)
                    {
                        minX = m_sBlockPos.x - m_iAttackCollisionSize[i4];
                        maxX = m_sBlockPos.x;

                        if (minX <= pCharaBlockPos.x && maxX >= pCharaBlockPos.x)
                            return true;

                    }
                    else if (i4 == 1)
                    {
                        minX = m_sBlockPos.x;
                        maxX = m_sBlockPos.x + m_iAttackCollisionSize[i4];

                        if (minX <= pCharaBlockPos.x && maxX >= pCharaBlockPos.x)
                            return true;
                    }

                }
            }
        }

        return false;
    }

    public override void PlayAttackSE()
    {
        SoundManager.Instance.PlaySE(SE_LIST.EFFECT_CANNON);
    }

	public override float GetAttackSpeed()
	{
		return m_fAttackSpeed;
	}

	//攻撃力取得
	public override int GetAttackPower()
	{
		return m_iAddDamage;
	}
	//攻撃力セット
	public override void SetAttackPower(int Value)
	{
        m_iAddDamage = Value;
	}
}
