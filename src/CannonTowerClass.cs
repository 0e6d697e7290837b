/*
 * A facility that fires cannonballs along its own block row, after turning its barrel toward the
 * target with animation clips. _UpdateWatching does three jobs: it swings the barrel while idle,
 * it acquires a target through _IsHitCharacter (stored as an index into the character list), and
 * it steps through the turn clips, timing each with m_iTurnFrame against m_iTurnTime. Once the
 * barrel faces the target, the state becomes Attack. The next _Process call then spawns the
 * cannonball and muzzle effects, plays the sound and returns to Watching with the timer set to the
 * attack interval. In Edit and Viewer scenes the idle swing also runs outside battle.
 */
using UnityEngine;
using System.Collections.Generic;

public class CannonTowerClass : FacilityBaseClass
{
	private CharacterManager	m_pCharaMng;

	private State				m_eState;
	/// <summary>
	/// The facing as this code tracks it. Idle swings set it when a clip starts, and target turns
	/// set it when the CenterToRight or CenterToLeft step completes. Its default is Center.
	/// </summary>
	private Direction			m_eDirState;

	//攻撃を繰り返す時間
	private int					m_iAttackIntervalTimer;
	/// <summary>
	/// -1 means no target. Otherwise it is an index into the CHR_NONE list, and the Attack case
	/// looks the character up again by this index when firing.
	/// </summary>
	private int					m_iCharaIndex = -1;
	//キャラクターを探す間隔
	private int					m_iTimer;

	/// <summary>
	/// Two six-block spans on the tower's row: index 0 to the left, index 1 to the right.
	/// </summary>
	private int[] m_iAttackCollisionSize;

	private int				m_iAddDamage = 20;
	private float			m_fAttackSpeed = 1.0f;
	private int				m_iWaitkIntervalTimer = 30;

	private Vector3			m_vAttackPos_Left;
	private Vector3			m_vAttackPos_Right;
	private bool			m_bAttackEnd;

	/// <summary>
	/// The clip most recently played; the turn logic branches on its name.
	/// </summary>
	private string		    m_sAnimName = string.Empty;
	//回転アニメーションにかかるフレーム数
	private int				m_iTurnTime = 10;
	private int				m_iTurnFrame;

	/// <summary>
	/// The idle swing picks entries of m_sWaitAnim by index, and m_bWaitReturn selects which way it
	/// leaves Center.
	/// </summary>
	private int				m_iWaitAnimIndex;
	private bool			m_bWaitReturn;
	private string[]	    m_sWaitAnim;

	private enum State
	{
		None = 0,

		Watching,
		Attack,
		Caution,
	}

	private enum Direction
	{
		Center = 0,
		Right,
		Left,
	}

	//--------------------------------------------------
	//初期化
	//--------------------------------------------------
	protected override void _Initialize()
	{
		FacilityItem baseItem = FacilityItemManager.Instance.GetItem(FacilityType.CannonTower);
		FacilityLevelInfo info = FacilityItemManager.Instance.GetLevelInfo(baseItem.GetItemID());

		m_iAttackCollisionSize = new int[2]
		{
			6 , 6
		};

		m_pCharaMng = CharacterManager.Instance;

		// Unlike the arrow tower, the root is chr_skin itself, and children without a MeshRenderer
		// are skipped.
		m_pRootObj		= transform.FindChild("offset/chr_skin").gameObject;
		m_pRenderer		= new List<Renderer>();
		for ( int i = 0 ; i < m_pRootObj.transform.childCount ; ++i )
		{
			MeshRenderer pMesRender = m_pRootObj.transform.GetChild(i).GetComponent<MeshRenderer>();
			if ( pMesRender == null )
			{
				continue;
			}
			m_pRenderer.Add( pMesRender );
		}

		m_pCollider		= GetComponent<BoxCollider>();
		m_vCenterPos	= m_pCollider.bounds.center;
		m_vSize			= m_pCollider.bounds.extents;
		m_pAnimation	= transform.FindChild("offset/chr_skin").GetComponent<Animation>();

		m_iBlockSize	= baseItem.GetBlockSize();
		m_iZocSize		= baseItem.GetZocSize();
		InitHitPoint(baseItem.GetHP(m_iLevel));

		m_eMenuMode = OperationMenuMode.Default;

		m_iAddDamage = baseItem.GetAttackPoint(m_iLevel);

		m_iAttackIntervalTimer = baseItem.GetParam2();


		_initFacilityBase();

		//初期化したら、コリジョン“リスト”に加えて、コリジョンの更新をさせる。
		initCollision(m_iBlockSize * m_pMapMng.GetBlockWidth() * 0.3f);

		AddCollision();

		//味方キャラのマスク値を設定。
		SetGroupMask(2);

		// chr_skin needs children named fire_l and fire_r. Their local positions are read once and
		// later added to GetPosition.
		m_vAttackPos_Left = m_pRootObj.transform.FindChild("fire_l").transform.localPosition;
		m_vAttackPos_Right = m_pRootObj.transform.FindChild("fire_r").transform.localPosition;

		m_iWaitAnimIndex = 0;
		m_bWaitReturn = false;
		// The order matters: _UpdateWatching uses indexes 0 to 3 and infers the facing from them.
		m_sWaitAnim = new string[4]{
			"CenterToRight","RightToCenter","CenterToLeft","LeftToCenter"
		};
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

		m_eState = State.Watching;
	}

	//--------------------------------------------------
	//状態更新
	//--------------------------------------------------
	protected override void _Process()
	{		
		if (m_bAllStop)
		{
			return;
		}

		if (IsDead())
		{
			return;
		}

		// In Edit and Viewer scenes the idle swing runs every frame before the battle check.
		// In Edit, no target is ever found and the interval is five times longer.
		if( m_eSceneType == FactorySceneType.Edit || m_eSceneType == FactorySceneType.Viewer)
		{
			// If the battle has also started, _UpdateWatching is called again in the switch below
			// during the same frame.
			_UpdateWatching();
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
				// The target is fetched again by the index stored during the turn.
				Vector3 pTesPos;
				CharaBaseClass pCharaBase;
				pCharaBase = m_pCharaMng.GetChara(CharacterType.CHR_NONE, m_iCharaIndex);

				// When facing Right the fire_l point is used; when facing Center or Left the
				// fire_r point is used.
				pTesPos = m_vAttackPos_Right;
				if (m_eDirState == Direction.Right)
				{
					pTesPos = m_vAttackPos_Left;
				}

				EffectBaseClass pAttackeffect = m_pEffMng.CreateEffect(EffectType.Cannonball, GetPosition() + pTesPos, false, false, string.Empty);
				pAttackeffect.SetAttackSpeed		(m_fAttackSpeed);
				pAttackeffect.SetAddDamage			(m_iAddDamage);
				pAttackeffect.SetCharacterMode		(m_eCharaMode);
				pAttackeffect.InitAttack			(pCharaBase);

				m_pEffMng.CreateEffect(EffectType.Muzzle, GetPosition() + pTesPos , true, false, string.Empty);
				
				// 攻撃音再生
				PlayAttackSE();

				// Clearing the index and restarting the timer with the attack interval makes the
				// next shot need a fresh search.
				m_eState = State.Watching;
				m_iCharaIndex = -1;
				m_iTimer = m_iAttackIntervalTimer;
			}
			break;

			//注意
			case State.Caution:
			{
			}
			break;
		}
	}

	//待機更新
	void _UpdateWatching()
	{
		// Turn sequence. Example: facing Left with the target to the right, LeftToCenter is
		// playing. After m_iTurnTime (10) calls it becomes CenterToRight, and after 10 more the
		// state becomes Attack with the facing set to Right.
		if (m_iCharaIndex != -1)
		{//攻撃キャラが決まっている
			++m_iTurnFrame;
			if (m_iTurnTime <= m_iTurnFrame)
			{
				// Finishing a clip that moves away from Center means the barrel now faces the
				// target, so firing is queued.
				if (m_sAnimName == "CenterToRight" || m_sAnimName == "CenterToLeft")
				{
					m_eState = State.Attack;
					if (m_sAnimName == "CenterToRight")
					{
						m_eDirState = Direction.Right;
					}
					else
					{
						m_eDirState = Direction.Left;
					}
					return;
				}
				else if (m_sAnimName == "RightToCenter" || m_sAnimName == "LeftToCenter")
				{
					if (m_sAnimName == "RightToCenter")
					{
						m_sAnimName = "CenterToLeft";
					}
					else
					{
						m_sAnimName = "CenterToRight";
					}
				}
				// Any other name replays the current clip and restarts the frame count.
				m_pAnimation.Play(m_sAnimName);
				m_iTurnFrame = 0;
			}

			return;
		}

		// The post-decrement works as in the arrow tower: with a timer of 30, the search happens
		// on the 31st call.
		if (m_iTimer-- <= 0 && m_iCharaIndex == -1)
		{
			// The out parameter writes straight into m_iCharaIndex, which becomes -1 when nothing
			// is found.
			if (_IsHitCharacter(out m_iCharaIndex))
			{
				CharaBaseClass pCharaBase;
				pCharaBase = m_pCharaMng.GetChara(CharacterType.CHR_NONE, m_iCharaIndex);
				
				// Target to the right: fire at once if already facing Right. From Center play
				// CenterToRight; from Left play LeftToCenter first. The left side mirrors this,
				// and an equal x fires without turning.
				if (GetPosition().x < pCharaBase.GetPosition().x)
				{
					if (m_eDirState == Direction.Right)
					{
						m_eState = State.Attack;
					}
					else
					{
						m_sAnimName = "LeftToCenter";
						if (m_eDirState == Direction.Center)
						{
							m_sAnimName = "CenterToRight";
						}
						m_pAnimation.Play(m_sAnimName);
					}
				}
				else if (GetPosition().x > pCharaBase.GetPosition().x)
				{
					if (m_eDirState == Direction.Left)
					{
						m_eState = State.Attack;
					}
					else
					{
						m_sAnimName = "RightToCenter";
						if (m_eDirState == Direction.Center)
						{
							m_sAnimName = "CenterToLeft";
						}
						m_pAnimation.Play(m_sAnimName);
					}
				}
				else
				{
					m_eState = State.Attack;
				}
			}
			else
			{
				// With no target, a new idle clip starts only after the current one has finished.
				// Starting from Center the cycle is CenterToLeft, LeftToCenter, CenterToRight,
				// RightToCenter, so the barrel sweeps left, back, right, back.
				if ( !m_pAnimation.IsPlaying(m_sAnimName) )
				{
					if (m_eDirState == Direction.Right)
					{
						m_iWaitAnimIndex = 1;
					}
					else if(m_eDirState == Direction.Left)
					{
						m_iWaitAnimIndex = 3;
					}
					else
					{
						m_iWaitAnimIndex = m_bWaitReturn ? 0 : 2;
					}

					m_sAnimName = m_sWaitAnim[m_iWaitAnimIndex];
					m_pAnimation.Play(m_sAnimName);

					if (m_iWaitAnimIndex == 0)
					{
						m_eDirState = Direction.Right;
					}
					else if(m_iWaitAnimIndex == 2)
					{
						m_eDirState = Direction.Left;
					}
					else
					{
						m_eDirState = Direction.Center;
					}

					m_bWaitReturn = false;
					if (m_iWaitAnimIndex == 3)
					{
						m_bWaitReturn = true;
					}
				}
			}

			// The timer resets after every search, hit or miss. In Edit it is five times longer,
			// 150 with the default 30.
			m_iTimer = m_iWaitkIntervalTimer;
			m_iTurnFrame = 0;
			if (m_eSceneType == FactorySceneType.Edit)
			{
				m_iTimer = m_iWaitkIntervalTimer * 5;
			}
		}		
	}

	//攻撃範囲ZOC作成
	public override void CreateAttackZoneZoc(ref int[,] zocOutTable)
	{
		int si, sj, sj_num, sx, sy;
		sx = sy = 0;

		sj_num = 2;
		for (sj = 0; sj < sj_num; sj++)
		{
			for (si = 0; si < m_iAttackCollisionSize[sj]; si++)
			{
				if (sj == 0)
				{
					// Example at x=10: the left span marks x 4..9 and the right span marks x
					// 11..16, both on row y. Out-of-map cells are clamped to the border.
					sx = m_sBlockPos.x - m_iAttackCollisionSize[sj] + si;
					sy = m_sBlockPos.y;
				}
				else if (sj == 1)
				{
					sx = m_sBlockPos.x + 1 + si;
					sy = m_sBlockPos.y;
				}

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

	//キャラクターがヒットしたのか
	bool _IsHitCharacter(out int index)
	{
		int				si, si_num;
		float			sop1, sop2, sop3, sdist;
		int				retIndex = -1;

		sdist = 50000.0f;

		// Edit scenes never acquire targets.
		if (m_eSceneType == FactorySceneType.Edit)
		{
			index = retIndex;
			return false;
		}

		// Unlike the arrow tower, this search has no on-ground check and never prefers the
		// previous target. A same-row block from x-6 to x+6, including the tower's own column,
		// counts as a hit.
		int				sxf, sxd, sj, sj_num;

		{
			si_num = m_pCharaMng.GetCharaCount(CharacterType.CHR_NONE);

			for (si = 0; si < si_num; si++)
			{
				CharaBaseClass pCharaBase = m_pCharaMng.GetChara(CharacterType.CHR_NONE, si);

				// 死んでいる
				if (pCharaBase.IsDead())
				{
					continue;
				}

				// 敵では無い
				if (GetGroupMask() == pCharaBase.GetGroupMask())
				{
					continue;
				}

				FacilityBlockPos		sBlockPos;
				pCharaBase.CulcBlockPos(out sBlockPos);

				bool bCheck = false;

				sj_num = 2;
				for (sj = 0; sj < sj_num; sj++)
				{
					if (sj == 0)
					{
						if (sBlockPos.y == m_sBlockPos.y)
						{
							sxf = m_sBlockPos.x - (m_iAttackCollisionSize[sj]);
							sxd = m_sBlockPos.x;
							if (sxf <= sBlockPos.x && sxd >= sBlockPos.x)
							{
								bCheck = true;
								break;
							}
						}
					}
					else if (sj == 1)
					{
						if (sBlockPos.y == m_sBlockPos.y)
						{
							sxf = m_sBlockPos.x;
							sxd = m_sBlockPos.x + (m_iAttackCollisionSize[sj]);
							if (sxf <= sBlockPos.x && sxd >= sBlockPos.x)
							{
								bCheck = true;
								break;
							}
						}
					}
					
				}

				if (bCheck)
				{
					sop1 = Mathf.Abs(pCharaBase.GetPosition().x - GetPosition().x);
					sop2 = Mathf.Abs(pCharaBase.GetPosition().y - GetPosition().y);
					sop3 = sop1 * sop1 + sop2 * sop2;
					// Nearest by squared x/y distance, which must be under 50000. Because the test
					// is a strict <, a tie keeps the lower index.
					if (sop3 < sdist)
					{
						sdist = sop3;
						retIndex = si;
					}
				}

			}
		}

		index = retIndex;

		if (retIndex == -1)
		{
			return false;
		}

		return true;
	}

	// 攻撃音再生
	public override void PlayAttackSE()
	{
		SoundManager.Instance.PlaySE(SE_LIST.EFFECT_CANNON, false);
	}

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
