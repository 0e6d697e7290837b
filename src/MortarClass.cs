/*
 * Runs a mortar facility that, during battle, fires at the nearest grounded, non-flying enemy
 * inside a 5×5 block area around itself. After the gates in _Process, UpdateWatching counts
 * frames. At m_iAttackIntervalTimer it picks a target and starts the attack animation, and 30
 * frames later it spawns the bomb and muzzle effects. IsHitCharacter keeps the previous target
 * while _CheckCharacter still accepts it, and otherwise scans CharacterManager for the closest
 * valid one. CheckPos and CreateAttackZoneZoc walk the same 5×5 pattern, the first for hit tests
 * and the second for the zone-of-control table.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 迫撃砲クラス
/// </summary>
public class MortarClass : FacilityBaseClass
{



	//基本
	int m_iAttackAnimTimingTime = 30;//攻撃アニメタイミング時間

	CharacterManager m_pCharacterManager = null;
	/// <summary>
	/// Last chosen target; IsHitCharacter reuses it while it stays valid, and it is handed to the
	/// bomb at fire time.
	/// </summary>
	CharaBaseClass m_pAttackCharak = null;//攻撃対象

	/// <summary>
	/// Name of the last clip started through ChengeAnime, used to avoid restarting the same clip.
	/// </summary>
	string m_sAnimName = "Init";					//アニメーション名

	/// <summary>
	/// Sets HP, damage and interval from the item data at the current level.
	/// </summary>
	protected override void _Initialize()
	{
		m_pCharacterManager = CharacterManager.Instance;


		FacilityItem pItem = FacilityItemManager.Instance.GetItem( FacilityType.Mortar );
		FacilityLevelInfo pLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());
        Transform pOffset = transform.FindChild("offset");

        m_pRootObj = pOffset.gameObject;

		m_pRenderer = new System.Collections.Generic.List<Renderer>();

		GameObject pSkinObj = pOffset.FindChild("chr_skin").gameObject;
		// Children without a MeshRenderer are skipped, so the list holds only real renderers.
		for (int i = 0; i < pSkinObj.transform.childCount; i++)
		{
			MeshRenderer pMesh = pSkinObj.transform.GetChild(i).GetComponent<MeshRenderer>();
			if (pMesh == null)
				continue;
			m_pRenderer.Add(pMesh);
		}


        m_pCollider = GetComponent<BoxCollider>();
        m_vCenterPos = m_pCollider.bounds.center;
        m_vSize = m_pCollider.bounds.extents;

        m_pAnimation = pSkinObj.GetComponent<Animation>();

		m_iBlockSize = pItem.GetBlockSize();
		m_iZocSize = pItem.GetZocSize();

        InitHitPoint(pItem.GetHP(m_iLevel));

		m_eMenuMode = OperationMenuMode.Default;

        m_iAddDamage = pItem.GetAttackPoint(m_iLevel);
        // Subtracting the 30-frame animation lead makes the shot come at the item's full interval:
        // with Param2 = 120, the search runs at frame 90 and the bomb spawns at frame 120.
        m_iAttackIntervalTimer = pItem.GetParam2() - m_iAttackAnimTimingTime;
		//フィールドの施設基礎パラメータ初期化
		_initFacilityBase();

        initCollision(m_iBlockSize * m_pMapMng.GetBlockWidth() * 0.3f);

        //算出された点をコリジョンマネージャに登録
        AddCollision();

        SetGroupMask(2);


        // Muzzle offset read from the skin's fire child; it is added to GetPosition when spawning
        // effects.
        m_vFirePos = pSkinObj.transform.FindChild("fire").transform.localPosition;
	}

	public override bool IsStorageType()
	{
		return true;
	}

	int m_iFrame = 0;
	int m_iAddDamage = 0;
	int m_iAttackIntervalTimer = 0;
	bool m_bInitAnime = false;
	/// <summary>
	/// Each gate returns before the frame counter advances, so the attack cycle pauses while
	/// stopped, dead, before battle start, or while m_iMakingFlag is non-zero.
	/// </summary>
	protected override void _Process (){

        if (m_bAllStop)
            return;

        if (IsDead())
            return;

        if (!m_bBattleStart)
            return;

		// Records when the Init clip has stopped playing.
		if( !m_bInitAnime )
		{
			if ( !m_pAnimation.IsPlaying("Init"))
			{
				m_bInitAnime = true;
			}
		}

        if (m_iMakingFlag != 0)
			return;

		UpdateWatching();
	}

    public override void PlayAttackSE()
    {
        SoundManager.Instance.PlaySE(SE_LIST.EFFECT_CANNON);
    }


	/// <summary>
	/// Plays a clip only when it differs from the last one requested through this method.
	/// </summary>
	public void ChengeAnime( string sAnimName )
	{
		if( m_sAnimName != sAnimName )
		{
			m_sAnimName = sAnimName;
			m_pAnimation.Play( m_sAnimName );
		}
	}

    bool m_bAttack = false;
    Vector3 m_vFirePos;
    /// <summary>
    /// 見張り時の更新
    /// </summary>
    public void UpdateWatching()
    {
        //戦闘シーンチェック
        if (m_eSceneType != FactorySceneType.Battle) return;

        // m_iFrame counts frames since the last reset; it returns to zero after a miss, after a
        // shot, or after overrunning the fire point.
        m_iFrame++;
        // Search point. On a hit, the attack clip starts and the count keeps running toward the
        // fire point. On a miss, the count restarts at zero, so the next search is a full interval
        // away.
        if( m_iAttackIntervalTimer == m_iFrame )//攻撃
        {
            CharaBaseClass pChara = null;
            //敵キャラがいたら
            if (IsHitCharacter(out pChara))
            {
                m_bAttack = true;
				m_pAnimation.Play("Attack");
                m_pAttackCharak = pChara;//攻撃するため
            }
            else
            {
                m_iFrame = 0;
                m_bAttack = false;
            }
        }
        else if( m_iFrame == m_iAttackIntervalTimer + m_iAttackAnimTimingTime )
        {
            // Fire point, 30 frames after the search. The bomb gets this facility's damage and
            // character mode and is set up with the target chosen at the search.
            if (m_bAttack)
            {
                EffectBaseClass pBullet = EffectManager.Instance.CreateEffect(EffectType.MortarBom, GetPosition() + m_vFirePos, false, false, string.Empty);
                pBullet.SetAddDamage(m_iAddDamage);
                pBullet.SetCharacterMode(m_eCharaMode);
                pBullet.InitAttack(m_pAttackCharak);
                EffectManager.Instance.CreateEffect(EffectType.Muzzle, GetPosition() + m_vFirePos, true, false, string.Empty);
            }

            m_iFrame = 0;
            m_bAttack = false;
        }
        else if( m_iAttackIntervalTimer + m_iAttackAnimTimingTime < m_iFrame )
        {
            // Resets the cycle when the count has passed the fire point without matching it.
            m_iFrame = 0;
            m_bAttack = false;
        }
    }

    /// <summary>
    /// 索敵
    /// </summary>
    public bool IsHitCharacter( out CharaBaseClass retCharaBase )
    {
        //すでに狙っているキャラがいるなら
        if (m_pAttackCharak != null)
        {
            //攻撃できるかチェック
            if (_CheckCharacter(m_pAttackCharak))
            {
                // The current target is kept even if a closer character has appeared.
                retCharaBase = m_pAttackCharak;
                return true;
            }
        }
        //範囲の中心位置から
        //ターゲットキャラの配列を取得-> CharacterMng
        CharaBaseClass pRetChara = null;

		//キャラ総数
		int iCharaNum = m_pCharacterManager.GetCharaCount(CharacterType.CHR_NONE);

		// Initial best squared distance, so a character is chosen only if its squared x/y distance
		// is below 50000, about 223.6 units.
		const float BIG_NUM = 50000;
        float fDist = BIG_NUM;


		for ( int i = 0; i < iCharaNum; ++i )
		{
			CharaBaseClass pChara = m_pCharacterManager.GetChara(CharacterType.CHR_NONE, i);

			//近くのキャラを攻撃キャラとする
			if (_CheckCharacter(pChara))
			{
				float fLen = Mathf.Abs(pChara.GetPosition().x - GetPosition().x);
				float fHei = Mathf.Abs(pChara.GetPosition().y - GetPosition().y);
				// Squared distance gives the same ordering without a square root; z is ignored.
				float fMyDist = fLen * fLen + fHei * fHei;

				if (fMyDist < fDist)
				{
					pRetChara = pChara;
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
	/// Accepts a character only if it is alive, on the ground, in a different group, inside
	/// CheckPos's area and not flying.
	/// </summary>
	private bool _CheckCharacter(CharaBaseClass baseClass)
	{
		//キャラの生存確認
		if (baseClass.IsDead())
			return false;

		//地上キャラか？
		if (!baseClass.IsOnGround())
			return false;

		//敵同士
		if (GetGroupMask() == baseClass.GetGroupMask())
			return false;

		//迫撃砲の攻撃範囲
        if (!CheckPos(baseClass.GetBlockPos()))
			return false;

		//空飛んでいない
        if (baseClass.GetSkyMode() == CharaGaitType.Fly)
			return false;

		return true;
	}

    /// <summary>
    /// 迫撃砲の範囲にいるか調べる
    /// </summary>
    public bool CheckPos(FacilityBlockPos vBlockPos)
    {
        // Scans the 5×5 square centred on the facility's block, e.g. at (10,5) x runs 8..12 and y
        // runs 3..7. Cells below the facility in its own column, (10,3) and (10,4), are skipped,
        // which leaves 23 cells. Rows with negative y are skipped too.
        int iLeft = GetBlockPos().x - 2;	//施設自体の座標から攻撃範囲を引いた座標が攻撃範囲の左限
        int iBottom = GetBlockPos().y - 2;	//施設自体の座標から攻撃範囲を引いた座標が攻撃範囲の下限

        for (int i = 0; i < 5; ++i)
        {
            for (int j = 0; j < 5; ++j)
            {
                int iX = iLeft + j;
                int iY = iBottom + i;

                if (iY < 0)
                    continue;

                if (iY < GetBlockPos().y)
                {
                    if (iX == GetBlockPos().x)
                        continue;
                }

                // Each candidate cell is built and compared with the target position using ==.
                FacilityBlockPos pPos = new FacilityBlockPos(iX, iY);

                if (pPos == vBlockPos)
                    return true;

            }

        }

        return false;
    }

    //攻撃範囲ゾック情報
    public override void CreateAttackZoneZoc(ref int[,] zocOutTable)
    {
        // Marks the same 5×5 pattern in zocOutTable, indexed [y, x]. Out-of-map coordinates are
        // clamped onto the nearest edge row or column rather than skipped.
        int iLeft = GetBlockPos().x - 2;
        int iBottom = GetBlockPos().y - 2;

        for (int i = 0; i < 5; ++i)
        {
            for (int j = 0; j < 5; ++j)
            {
                int iX = iLeft + j;
                int iY = iBottom + i;

                if (iX < 0)
                    iX = 0;
                if (iX >= m_pMapMng.GetWorldBlockWidthNum())
                    iX = m_pMapMng.GetWorldBlockWidthNum() - 1;
                

                if (iY < 0)
                    iY = 0;
                if (iY >= m_pMapMng.GetWorldBlockHeightNum())
                    iY = m_pMapMng.GetWorldBlockHeightNum() - 1;


                if( iY < GetBlockPos().y )
                {
                    if( iX == GetBlockPos().x )
                        continue;
                }
        
                zocOutTable[iY , iX] = 1;
             }
        }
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
