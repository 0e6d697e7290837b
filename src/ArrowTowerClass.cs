/*
 * A facility that, during battle, fires arrow effects at an enemy character standing inside a
 * cross-shaped block area around it. _Initialize reads level stats from FacilityItemManager and
 * sets up renderers, collider and collision, and StartFacility then switches the state to
 * Watching. Each _Process call passes several gates (all-stop, death, battle started, still being
 * built) before running _UpdateWatching. That method counts m_iTimer down, asks _IsHitCharacter
 * for a target and spawns an arrow aimed at it. The widths in m_iAttackCollisionSize drive both
 * the grid marking in CreateAttackZoneZoc and the hit test in _CheckCharacter.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArrowTowerClass : FacilityBaseClass
{
	private CharacterManager	m_pCharaMng;

	private State				m_eState;

	/// <summary>
	/// The last character shot at. _IsHitCharacter keeps returning it while _CheckCharacter still
	/// accepts it, so the tower stays on one target rather than switching to a nearer one.
	/// </summary>
	private CharaBaseClass		m_pAttackCharak;

	/// <summary>
	/// This default is replaced in _Initialize by the item's attack point for the current level.
	/// </summary>
	private int					m_iAddDamage = 10;

	//矢の発射速度
	private float				m_fAttackSpeed = 1.0f;

	//攻撃したあとから待機状態に戻るまでのタイマー
	private int					m_iWaitkIntervalTimer = 30;

	//攻撃したあとから次の攻撃までのタイマー
	private int					m_iAttackIntervalTimer = 60;

	/// <summary>
	/// Frame countdown for _UpdateWatching; it starts at 0, so the first watching update searches
	/// at once.
	/// </summary>
	private int					m_iTimer;

	/// <summary>
	/// Segment widths in blocks: index 0 is the row at y+1, index 1 runs leftward on the tower's
	/// row, index 2 runs rightward on it, and index 3 is the row at y-1.
	/// </summary>
	private int[]				m_iAttackCollisionSize;

	//矢を発射する座標
	private Vector3				m_vAttackPos;

	//最初アニメーションを流してから進めるようにする
	private bool				m_bInitAnime = false;


	private enum State
	{
		None = 0,

		Watching,
		Attack,
		Caution,
	}

	//--------------------------------------------------
	//初期化
	//--------------------------------------------------
	protected override void _Initialize()
	{
		FacilityItem baseItem = FacilityItemManager.Instance.GetItem(FacilityType.ArrowTower);
		FacilityLevelInfo info = FacilityItemManager.Instance.GetLevelInfo(baseItem.GetItemID());

		// With widths 5,6,6,5 the rows above and below span five blocks centred on the tower, and
		// each side of its own row spans six.
		m_iAttackCollisionSize = new int[4]
		{
			5 , 6 , 6 , 5
		};

		m_pCharaMng = CharacterManager.Instance;

		m_pRootObj		= transform.FindChild("offset").gameObject;
		
		GameObject pSkinObj;
		pSkinObj = m_pRootObj.transform.FindChild("chr_skin").gameObject;
		m_pRenderer = new List<Renderer>();
		// Adds the MeshRenderer of each direct child of chr_skin, one entry per child.
		for (int i = 0; i < pSkinObj.transform.childCount; i++)
		{
			MeshRenderer pMesRender = pSkinObj.transform.GetChild(i).GetComponent<MeshRenderer>();
			m_pRenderer.Add(pMesRender);
		}

		m_pCollider		= GetComponent<BoxCollider>();
		// Bounds are read once here in world space, so they reflect the collider at initialisation
		// time.
		m_vCenterPos	= m_pCollider.bounds.center;
		m_vSize			= m_pCollider.bounds.extents;
		m_pAnimation	= pSkinObj.GetComponent<Animation>();

		m_iBlockSize	= baseItem.GetBlockSize();
		m_iZocSize		= baseItem.GetZocSize();
		InitHitPoint(baseItem.GetHP(m_iLevel));

		m_eMenuMode = OperationMenuMode.Default;

		m_iAddDamage = baseItem.GetAttackPoint(m_iLevel);

		// Param2 of the item is used as the frame count between shots.
		m_iAttackIntervalTimer = baseItem.GetParam2();
		

		_initFacilityBase();

		// The collision radius is block size × block width × 0.3; for example, size 2 and width 10
		// give 6.
		initCollision(m_iBlockSize * m_pMapMng.GetBlockWidth() * 0.3f);

		//初期化したら、コリジョン“リスト”に加えて、コリジョンの更新をさせる。
		AddCollision();

		//味方キャラのマスク値を設定。
		SetGroupMask(2);
	}

	//--------------------------------------------------
	//インフォメーションモード用の初期化処理
	//--------------------------------------------------
	protected override void _InitInfomationMode()
	{
	}

	//--------------------------------------------------
	//収納時に同時に収納されるか
	//--------------------------------------------------
	public override bool IsStorageType()
	{
		return true;
	}

	//--------------------------------------------------
	//開始処理
	//--------------------------------------------------
	public override void StartFacility()
	{
		// The launch point is 6 units above GetPosition, added when each arrow is spawned.
		m_vAttackPos = new Vector3(0.0f, 6.0f, 0.0f);

		m_eState = State.Watching;

	}

	//--------------------------------------------------
	//状態更新
	//--------------------------------------------------
	protected override void _Process()
	{
		//全員止まる
		if (m_bAllStop)
		{
			return;
		}
		// This runs before the death and battle checks, so the switch from the Init clip to the
		// Wait clip happens in any scene, and it happens only once.
		if( !m_bInitAnime )
		{
			// 初期チェンジアニメが終わるまで待機
			if (m_pAnimation.IsPlaying("Init") == false)
			{
				_ChengeAnime();
				m_bInitAnime = true;
			}
		}

		// HP0になったら何もしない
		if ( IsDead() )
        {
            return ;
        }
        
		// バトル中ではない
		if (!m_bBattleStart)
		{
			return;
		}
		// 製造中
		if (m_iMakingFlag != 0)
		{
			// 製造中
			return;
		}

		// Only Watching does anything; Attack and Caution are never assigned in this class, and
		// all firing happens inside _UpdateWatching.
		switch (m_eState)
		{
			//待機状態
			case State.Watching:
			{
				_UpdateWatching();
			}
			break;

			//攻撃状態
			case State.Attack:
			{
				
			}
			break;

			//注意
			case State.Caution:
			{

			}
			break;
		}
	}

	//攻撃範囲ZOC作成
	public override void CreateAttackZoneZoc(ref int[,] zocOutTable)
	{
		// Example at block (10,5): row 0 marks x 8..12 at y 6, row 1 marks x 4..9 at y 5, row 2
		// marks x 11..16 at y 5, and row 3 marks x 8..12 at y 4. The tower's own cell is not
		// marked.
		int si, sj, si_num, sj_num, sx, sy;
		sx = sy = 0;

		sj_num = 4;
		for (sj = 0; sj < sj_num; sj++)
		{
			for (si = 0; si < m_iAttackCollisionSize[sj]; si++)
			{
				if (sj == 0)
				{
					sx = m_sBlockPos.x - m_iAttackCollisionSize[sj] / 2 + si;
					sy = m_sBlockPos.y + 1;
				}
				else if (sj == 1)
				{
					sx = m_sBlockPos.x - m_iAttackCollisionSize[sj] + si;
					sy = m_sBlockPos.y;
				}
				else if (sj == 2)
				{
					sx = m_sBlockPos.x + 1 + si;
					sy = m_sBlockPos.y;
				}
				else if (sj == 3)
				{
					sx = m_sBlockPos.x - m_iAttackCollisionSize[sj] / 2 + si;
					sy = m_sBlockPos.y - 1;
				}

				// Cells past the map edge are clamped onto the border, so a border cell can be
				// marked several times instead of being skipped.
				if (sx < 0)
				{
					sx = 0;
				}
				if (sx >= m_pMapMng.GetWorldBlockWidthNum())
				{
					sx = m_pMapMng.GetWorldBlockWidthNum() - 1;
				}
				if (sy < 0)
				{
					sy = 0;
				}
				if (sy >= m_pMapMng.GetWorldBlockHeightNum())
				{
					sy = m_pMapMng.GetWorldBlockHeightNum() - 1;
				}
				
				zocOutTable[sy, sx] = 1;
			}
		}
	}

	//攻撃範囲ZOC破棄
	public override void ReleaseAttackZoneZoc()
	{
	}

	void _UpdateWatching()
	{
		if (m_eSceneType != FactorySceneType.Battle)
		{
			return;
		}

		// The post-decrement compares before it subtracts, so after the timer is set to 60 the
		// next search happens on the 61st update.
		if (m_iTimer-- <= 0)
		{
			CharaBaseClass pCharaBase;
			if (_IsHitCharacter(out pCharaBase))
			{
				// The arrow starts at the tower position plus m_vAttackPos, and it gets its speed
				// and damage before InitAttack hands it the target.
				EffectBaseClass pAttackeffect = m_pEffMng.CreateEffect(EffectType.Arrow, GetPosition() + m_vAttackPos, false, false, string.Empty);
				pAttackeffect.SetAttackSpeed		(m_fAttackSpeed);
				pAttackeffect.SetAddDamage			(m_iAddDamage);
				pAttackeffect.InitAttack			(pCharaBase);
				m_pAttackCharak = pCharaBase;
				
				// 攻撃音再生
				PlayAttackSE();

				m_iTimer = m_iAttackIntervalTimer;
			}
			else
			{
				//プレイヤーが居なければ、30Fタイマーが切れるまで待機
				m_iTimer = m_iWaitkIntervalTimer;
			}
		}
	}

	//キャラクターがヒットしたのか
	bool _IsHitCharacter( out CharaBaseClass retCharaBase )
	{
		int				si, si_num;
		float			sop1, sop2, sop3, sdist;
		CharaBaseClass	pCharaBase;
		CharaBaseClass  pRetCharaBase = null;

		// The starting best value of 50000 means only characters whose squared distance is under
		// 50000 can be chosen.
		sdist = 50000.0f;

		// 前回ヒット状態を持ってくる
		if (m_pAttackCharak != null)
		{
			if ( _CheckCharacter(m_pAttackCharak))
			{
				retCharaBase = m_pAttackCharak;
				return true;
			}
		}
		// 前回の情報を破棄
		m_pAttackCharak = null;

		// Scans every character of type CHR_NONE and keeps the one nearest in the x/y plane.
		// Because the test is a strict <, a tie goes to the lower index.
		si_num = m_pCharaMng.GetCharaCount(CharacterType.CHR_NONE);

		for (si = 0; si < si_num; si++)
		{
			pCharaBase = m_pCharaMng.GetChara(CharacterType.CHR_NONE, si);
			if (_CheckCharacter( pCharaBase ))
			{
				sop1 = Mathf.Abs(pCharaBase.GetPosition().x - GetPosition().x);
				sop2 = Mathf.Abs(pCharaBase.GetPosition().y - GetPosition().y);
				sop3 = sop1 * sop1 + sop2 * sop2;
				if (sop3 < sdist)
				{
					sdist = sop3;
					pRetCharaBase = pCharaBase;
				}
			}
		}

		retCharaBase = pRetCharaBase;

		// Returns false only when no character passed _CheckCharacter, and in that case
		// retCharaBase is null.
		if (pRetCharaBase == null)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// A character is rejected if it is dead, shares this tower's group mask, or is off the ground.
	/// Otherwise its block is tested against the four segments. Rows y±1 cover x-2..x+2, and the
	/// tower's own row covers x-6..x and x..x+6, so unlike the ZOC marking the tower's own column
	/// also counts.
	/// </summary>
	bool _CheckCharacter(CharaBaseClass charaBase)
	{
		// 死んでいる
		if (charaBase.IsDead())
		{
			return false;
		}
		// 敵では無い
		if( GetGroupMask() == charaBase.GetGroupMask() )
		{
			return false;
		}

		// 地表ではない時の対応
		if (!charaBase.IsOnGround())
		{
			return false;
		}

		int				si, sj, sx, sdx;
		FacilityBlockPos	sBlockPos;

		charaBase.CulcBlockPos(out sBlockPos);
		
		// The segments are tested in order and the first one that matches returns true.
		for (si = 0, sj = 4; si < sj; si++)
		{
			if (si == 0)
			{
				if (sBlockPos.y == m_sBlockPos.y + 1)
				{
					sx = m_sBlockPos.x - (m_iAttackCollisionSize[si] / 2);
					sdx = m_sBlockPos.x + (m_iAttackCollisionSize[si] / 2);
					if (sx <= sBlockPos.x && sdx >= sBlockPos.x)
					{
						return true;
					}
				}
			}
			else if (si == 1)
			{
				if (sBlockPos.y == m_sBlockPos.y)
				{
					sx = m_sBlockPos.x - (m_iAttackCollisionSize[si]);
					sdx = m_sBlockPos.x;
					if (sx <= sBlockPos.x && sdx >= sBlockPos.x)
					{
						return true;
					}
				}
			}
			else if (si == 2)
			{
				if (sBlockPos.y == m_sBlockPos.y)
				{
					sx = m_sBlockPos.x;
					sdx = m_sBlockPos.x + (m_iAttackCollisionSize[si]);
					if (sx <= sBlockPos.x && sdx >= sBlockPos.x)
					{
						return true;
					}
				}
			}
			else if (si == 3)
			{
				if (sBlockPos.y == m_sBlockPos.y - 1)
				{
					sx = m_sBlockPos.x - (m_iAttackCollisionSize[si] / 2);
					sdx = m_sBlockPos.x + (m_iAttackCollisionSize[si] / 2);
					if (sx <= sBlockPos.x && sdx >= sBlockPos.x)
					{
						return true;
					}
				}
			}
		}

		return false;
	}


	void _ChengeAnime()
	{
		m_pAnimation.Play("Wait");
	}

	// 攻撃音再生
	public override void PlayAttackSE()
	{
		SoundManager.Instance.PlaySE(SE_LIST.ACTION_ARCHER, false);
	}

    /// <summary>
    /// SetAttackPower changes m_iAddDamage, which later arrows receive through SetAddDamage.
    /// </summary>
    public override float GetAttackSpeed()
    {
        return m_fAttackSpeed;
    }

    public override int GetAttackPower()
    {
        return m_iAddDamage;
    }
    public override void SetAttackPower(int Value)
    {
        m_iAddDamage = Value;
    }
}
