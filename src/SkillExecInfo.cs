/*
 * Wraps one running skill and its optional lead-in effect. With an effect, Process counts down 30
 * calls, destroys the effect and calls StartAction before the skill's own Process ever runs.
 * Without an effect, the skill is processed from the first call. When the skill reports IsEnd, it
 * is queued for removal in SkillManager and its GameObject is destroyed.
 */
using UnityEngine;

public class SkillExecInfo {

	private SkillBaseClass	m_pSkill;			// スキル本体.
	private EffectBaseClass m_pFirstEffect;		// スキル発動までの炎エフェクト.
	private int				m_iFirstEffectCount;// 炎エフェクトの表示SpanFrame.
	
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public SkillExecInfo()
	{	//初期化.
		m_pSkill			= null;
		m_pFirstEffect		= null;
	}

	/// <summary>
	/// クラスの初期化.
	/// </summary>
	public void InitSkillInfo( SkillBaseClass pSkill, EffectBaseClass pEffect )
	{
		m_pSkill		= pSkill;
		m_pFirstEffect	= pEffect;
		// スキル発動までのエフェクト生存フレーム数をセット.
		if ( m_pFirstEffect != null )
		{
			m_iFirstEffectCount	= 30;
		}
	}

	/// <summary>
	/// 更新処理.
	/// </summary>
	public void Process()
	{
		if ( m_iFirstEffectCount > 0 )
		{	// スキル発動前のエフェクトが存在中.
			if ( --m_iFirstEffectCount == 0 )
			{	// エフェクト削除.
				EffectManager.Instance.ReleaseEffect( m_pFirstEffect, false );
				Object.Destroy( m_pFirstEffect.gameObject );
				m_pFirstEffect = null;

				m_pSkill.StartAction();
			}
		}
		else
		{	//nullか.
			if ( m_pSkill )
			{
				//スキル処理.
				m_pSkill.Process();

				if ( m_pSkill.IsEnd() == true )
				{	//スキル消去予約.
					SkillManager.Instance.ReleaseEffect( this );
					//エフェクト削除.
					Object.Destroy( m_pSkill.gameObject );
					m_pSkill = null;
				}
			}
		}
	}
}
