using UnityEngine;

/// <summary>
/// 魔法基本クラス.
/// </summary>
public class MagicBaseClass : MonoBehaviour
{
    /// <summary>
    /// IsEnd returns this flag. MagicExecInfo destroys the object once it is true.
    /// </summary>
    protected bool m_bAllEnd;               // 実行終了！

    protected string m_strCallback;         // メッセージ.

    /// <summary>
    /// The block is set by MagicManager.CreateMagic to one row below the cast position.
    /// </summary>
    protected FacilityBlockPos m_sBlockPos; // ブロック座標.

    protected int m_iAddDamage;             // 追加ダメージ.

    protected ParticleSystem m_pParticleSystem;

    protected CharacterMode m_eCharaMode;   // 誰の魔法か.

    protected MagicType m_eMagicType;           // 魔法のタイプ.

    /// <summary>
    /// The level is stored as given, so it can be -1 only if the caller passed it through.
    /// </summary>
    protected int m_iLevel;

    /// <summary>
    /// 初期化
    /// </summary>
    public virtual void InitAttack(MonoBehaviour obj) 
    {
    }

    /// <summary>
    /// ペアレントのセット
    /// </summary>
    public virtual void SetParent(MonoBehaviour obj) 
    {
    }

    /// <summary>
    /// ブロック座標をセットします.
    /// </summary>
    public virtual void SetBlockPos(FacilityBlockPos blockPos) 
    {
        m_sBlockPos = blockPos;
    }

    /// <summary>
    /// ブロック座標を取得します.
    /// </summary>
    public FacilityBlockPos GetBlockPos() 
    {
        return m_sBlockPos;
    }
    /// <summary>
    /// 魔法の種類を登録.
    /// </summary>
    public void SetMagicType(MagicType eType)
    {
        m_eMagicType = eType;
    }

    /// <summary>
    /// 魔法の種類を取得.
    /// </summary>
    public MagicType GetMagicType()
    {
        return m_eMagicType;
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Initialize()
    {
        // パーティクルを走らせているだけ.
        if (animation != null) 
        {
            // アニメーション再生不可能.
            animation.playAutomatically = false;
        }
        else if(particleSystem != null)
        {
            // パーティクルの場合.
            m_pParticleSystem = GetComponent<ParticleSystem>();
            // 停止させておく.
            m_pParticleSystem.Pause();
        }
    }
    /// <summary>
    /// ポジションのセット.
    /// </summary>
    /// <param name='pos'>
    /// Position.
    /// </param>
    public void SetPosition(Vector3 pos)
    {
        // Position and rotation are local, so they are relative to any parent that SetParent
        // attaches.
        transform.localPosition = pos;
    }

    /// <summary>
    /// ポジションの取得.
    /// </summary>
    /// <returns>
    /// The position.
    /// </returns>
    public Vector3 GetPosition()
    {
        return transform.localPosition;
    }

    /// <summary>
    /// キャラクターのローテーションを決める.
    /// </summary>
    /// <param name='rot'>
    /// Rot.
    /// </param>
    public void SetRotation(Vector3 rot)
    {
        transform.localRotation = Quaternion.Euler(rot);
    }

    /// <summary>
    /// SetEffectPosition.
    /// </summary>
    public virtual void SetEffectPosition(Vector3 pos)
    {
    }

    /// <summary>
    /// 魔法の追加ダメージをセットします.
    /// </summary>
    public void SetAddDamage(int iValue)
    {
        m_iAddDamage = iValue;
    }

    /// <summary>
    /// 魔法の追加ダメージを取得します.
    /// </summary>
    public int GetAddDamage()
    {
        return m_iAddDamage;
    }

    public void SetLevel(int iLevel)
    {
        m_iLevel = iLevel;
    }

    public int GetLevel()
    {
        return m_iLevel;
    }

    /// <summary>
    /// 自分が発動させた魔法のモードを入れます.
    /// </summary>
    /// <param name='eCharaMode'>
    /// モード.
    /// </param>
    public void SetCharacterMode(CharacterMode eCharaMode)
    {
        m_eCharaMode = eCharaMode;
    }

    /// <summary>
    /// アクション開始.
    /// </summary>
    public virtual void StartAction()
    {
    }

    /// <summary>
    /// 更新。
    /// </summary>
    public virtual void Process()
    {
        // The base Process only calls the empty _Update. Subclasses override Process to do their
        // work.
        _Update();
    }

    /// <summary>
    /// 終了.
    /// </summary>
    public bool IsEnd()
    {
        return m_bAllEnd;
    }

    /// <summary>
    /// 更新.
    /// </summary>
    protected void _Update()
    {
    }
}
