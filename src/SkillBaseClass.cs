using UnityEngine;

/// <summary>
/// Base for every skill component; subclasses override InitSkill, StartAction and Process, and the
/// owner polls IsEnd to know when to destroy the object.
/// </summary>
public class SkillBaseClass : MonoBehaviour {

	protected int				m_iLevel;			/// スキルのレベルデータ.

	protected bool				m_bPlayEnd;			/// スキルの動作が終了したか.
	protected bool				m_bSkillEnd;		/// 発動中のスキルの処理がすべて終了したか.
	protected ParticleSystem	m_pParticleSystem;	/// 再生するエフェクト.

	protected FacilityBlockPos	m_sBlockPos;		/// 発動ブロック位置.
	protected CharacterMode		m_eHeroMode;		/// スキル発動Mode.
	protected int				m_iAttackValue;		/// スキルの攻撃量.

	/// <summary>
	/// SkillBase初期化.
	/// </summary>
	public virtual void InitSkill( MonoBehaviour obj )
	{
	}

	/// <summary>
	/// BaseClass初期化.
	/// </summary>
	public void Initialize()
	{
		//アニメーションが設定されているか.
		if ( GetComponent<Animation>() != null )
		{	//自動再生OFF.
			// Animated skills must not start on their own; playback waits for the lead-in effect
			// to finish.
			GetComponent<Animation>().playAutomatically = false;
		}
		else if ( GetComponent<ParticleSystem>() != null )
		{	//パーティクルの場合最初は停止.
			// Particle skills are paused here for the same reason, so nothing is visible before
			// StartAction.
			m_pParticleSystem = GetComponent<ParticleSystem>();
			m_pParticleSystem.Pause();
		}
	}

	/// <summary>
	/// 処理.
	/// </summary>
	public virtual void Process()
	{
		_Update();
	}

	/// <summary>
	/// Class内更新処理.
	/// </summary>
	protected void _Update()
	{
	}

	/// <summary>
	/// アクション開始処理.
	/// </summary>
	public virtual void StartAction()
	{
	}

	/// <summary>
	/// スキル終了登録.
	/// </summary>
	public void SetEnd()
	{
		// Once set, SkillExecInfo destroys this object on its next update.
		m_bSkillEnd = true;
	}

	/// <summary>
	/// スキル終了フラグ取得.
	/// </summary>
	public bool IsEnd()
	{
		return m_bSkillEnd;
	}

	/// <summary>
	/// 位置設定.
	/// </summary>
	public void SetPosition( Vector3 vPos )
	{
		transform.localPosition = vPos;
	}

	/// <summary>
	/// 位置取得.
	/// </summary>
	public Vector3 GetPosition()
	{
		return transform.localPosition;
	}

	/// <summary>
	/// 座標参照位置設定.
	/// </summary>
	public void SetBlockPos( FacilityBlockPos sBlockPos )
	{
		m_sBlockPos = sBlockPos;
	}

	/// <summary>
	/// ブロック参照位置取得.
	/// </summary>
	public FacilityBlockPos GetBlockPos()
	{
		return m_sBlockPos;
	}

	/// <summary>
	/// レベル設定.
	/// </summary>
	public void SetSkillLevel( int iLevel )
	{
		m_iLevel = iLevel;
	}

	/// <summary>
	/// レベル取得.
	/// </summary>
	public int GetSkillLevel()
	{
		return m_iLevel;
	}

	/// <summary>
	/// Mode設定.
	/// </summary>
	public void SetHeroMode( CharacterMode eMode )
	{	//スキル発動者のMode設定.
		m_eHeroMode = eMode;
	}

	/// <summary>
	/// Mode取得.
	/// </summary>
	public CharacterMode GetHeroMode()
	{
		return m_eHeroMode;
	}

	/// <summary>
	/// Attack設定.
	/// </summary>
	public void SetAttackPoint( int iAttack )
	{
		// Mode must be set before this call, because the bonus below depends on it.
		m_iAttackValue = iAttack;

		//攻撃力増加スキル発動中か.
		if ( m_eHeroMode == CharacterMode.Player )
		{	//自分のスキルに関しては攻撃力増加をかける.
			// The bonus value is read as a percentage, for example 20 turns an attack of 150 into
			// 150 + 30 = 180.
			int iSkillUp = SpecialDecoManager.Instance.GetSpDecoEffectValue( SpecialDecoType.HeroSkillUp );
			float fRateAttack = (float)iSkillUp;
			float fTempValue = (float)(iAttack) * ( fRateAttack / 100f );

			// The cast to int drops the fraction, so 15 at 10 percent gives 15 + 1 = 16.
			m_iAttackValue = iAttack + (int)fTempValue;
		}
	}

	/// <summary>
	/// Attack取得.
	/// </summary>
	public int GetAttackPoint()
	{
		return m_iAttackValue;
	}
	
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
