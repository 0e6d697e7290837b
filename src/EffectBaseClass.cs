/*
 * Base class for an effect played either by a legacy Animation or by a ParticleSystem on the same
 * object. Initialize chooses which of the two is used. Process is skipped while stopped; otherwise
 * it runs the subclass hook _Proc and then _Update. _Update destroys the object and hands it back
 * to EffectManager, either when forced or when playback has ended with auto-destroy set. The
 * damage, speed, path and mode fields are plain storage for subclasses and callers.
 */
using UnityEngine;

public class EffectBaseClass : MonoBehaviour
{
	// エフェクトタイプ
	protected EffectType m_eType;

	// 停止フラグ
	protected bool m_bStop;

	// 演出が終わったら解放フラグ
	protected bool m_bAutoDestroy;

	// 強制削除フラグ
	protected bool m_bForceDestroy;

	// 終了したら呼び出されるコールバック名
	protected string m_strCallback;

	// 追加ダメージ値
	protected int m_iAddDamage;

	// エフェクトアニメ速度
	protected float m_fSpeed;

	// ファイルパス
	protected string m_sPath;

	// パーティクルシステムを参照しておく
	protected ParticleSystem m_pParticleSystem;

	// キャラモード
	protected CharacterMode m_eCharaMode;
	
	public EffectBaseClass()
	{
	}

	public virtual void InitAttack(MonoBehaviour obj)
	{
	}

	public virtual void SetParent(MonoBehaviour obj)
	{
	}

	// エフェクトの初期化
	public void Initialize(EffectType eType)
	{
		// Animation takes precedence. When an Animation is present, the particle system is not
		// cached, so Stop, Play and RestartAnime leave it alone.
		if (animation != null) {
			animation.playAutomatically = false;
		}else if(particleSystem != null) {
			// アニメーションではなくパーティクルエフェクトの場合
			m_pParticleSystem = this.GetComponent<ParticleSystem>();
		}

		// エフェクトを保存しておく
		m_eType = eType;
	}

	public EffectType GetEffectType()
	{
		return m_eType;
	}

	public void SetPosition(Vector3 pos)
	{
		transform.localPosition = pos;
	}

	public Vector3 GetPosition()
	{
		return transform.localPosition;
	}

	public void SetRotation(Vector3 rot)
	{
		transform.localRotation = Quaternion.Euler(rot);
	}

	public void SetCharacterMode(CharacterMode eCharaMode)
	{
		m_eCharaMode = eCharaMode;
	}


	// 一時停止
	public void Stop()
	{
		if (m_pParticleSystem != null) {
			// Clearing before pausing removes the live particles, so a stopped effect disappears
			// instead of freezing on screen.
			m_pParticleSystem.Clear();
			m_pParticleSystem.Pause();
		}

		m_bStop = true;
	}

	// 再開
	public void Play()
	{
		if (m_pParticleSystem != null) {
			m_pParticleSystem.Play();
		}

		m_bStop = false;
	}

	// 追加ダメージの設定
	public void SetAddDamage(int iValue)
	{
		m_iAddDamage = iValue;
	}

	// 追加ダメージの取得
	public int GetAddDamage()
	{
		return m_iAddDamage;
	}

	// 速度の設定
	public void SetAttackSpeed(float fValue)
	{
		m_fSpeed = fValue;
	}

	// 速度の取得
	public float GetAttackSpeed()
	{
		return m_fSpeed;
	}

	// キャラパスの設定
	public void SetPath(string sPath)
	{
		m_sPath = sPath;
	}

	// キャラパスの取得
	public string GetPath()
	{
		return m_sPath;
	}

	// 自動削除フラグの取得
	public bool GetAutoDestroy()
	{
		return m_bAutoDestroy;
	}

	// 自動削除フラグの設定
	public void SetAutoDestroy( bool bVal )
	{
		m_bAutoDestroy = bVal;
	}

	// 強制削除フラグの設定
	public void SetForceDestroy( bool bVal )
	{
		m_bForceDestroy = bVal;
	}

	// 演出の再始動
	public void RestartAnime()
	{
		// Precondition: this needs the particle path from Initialize, because m_pParticleSystem is
		// null for animation effects.
		m_pParticleSystem.Clear();
		m_pParticleSystem.Play(true);
	}

	// 演出の更新
	public void Process()
	{
		if (m_bStop == true) {
			return;
		}

		// Subclass logic runs before the destroy check on the same frame.
		_Proc();
		_Update();
	}

	// 演出が終了したか
	public bool IsEnd()
	{
		// With neither component present, IsEnd stays false.
		bool bEnd = false;
		if (animation != null)
		{
			bEnd = animation.isPlaying == false;
		}
		else if (particleSystem != null)
		{
			bEnd = particleSystem.isPlaying == false;
		}
		return bEnd;
	}


	// 演出の更新
	protected virtual void _Proc()
	{
	}

	// 演出の更新
	protected void _Update()
	{
		bool bDestroy = false;
		// The force flag destroys the effect regardless of playback. Auto-destroy also requires
		// that playback has stopped.
		if( m_bForceDestroy == true )
		{
			bDestroy = true;
		}
		if (animation != null) {
			if( ( animation.isPlaying == false ) && ( m_bAutoDestroy == true ) )
			{
				bDestroy = true;
			}
		} else if (particleSystem != null) {
			if( ( particleSystem.isPlaying == false ) && ( m_bAutoDestroy == true ) )
			{
				bDestroy = true;
			}
		}
		if (bDestroy) {
			// Destroy is deferred to the end of the frame, so the object is still valid when it is
			// handed to ReleaseEffect.
			Destroy(this.gameObject);
			EffectManager.Instance.ReleaseEffect(this, false);
		}
	}
}
