/*
 * Attaches a heal effect to a target model: InitAttack parents it to the target's transform and
 * places it at half the model's height with local Z 1, and SetParent does nothing.
 */
using UnityEngine;

public class EffHealClass : EffectBaseClass
{
    private ModelBase m_pModelBaseClass;
    private int m_iFrame = 10;

    public EffHealClass()
    {
    }

    /// <summary>
    /// 攻撃に必要な情報を初期化
    /// </summary>
    /// <param name="obj">攻撃対象がObjの場合</param>
    public override void InitAttack(MonoBehaviour obj)
    {
        m_pModelBaseClass = (ModelBase)obj;
        this.transform.parent = (m_pModelBaseClass.transform);
        this.SetPosition(
            new Vector3(
                0f,
                m_pModelBaseClass.GetModelSize().y * 0.5f,
                1f
                ));
    }

    /// <summary>
    /// 親モデルを指定
    /// </summary>
    /// <param name="obj"></param>
    public override void SetParent(MonoBehaviour obj)
    {
    }

    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    protected override void _Proc()
    {
        // Counts down from 10. On reaching 0 it is set to int.MaxValue and nothing else happens.
        m_iFrame--;
        if(m_iFrame <= 0)
        {
            m_iFrame = int.MaxValue;
        }

    }
}
