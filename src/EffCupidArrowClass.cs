/*
 * Moves an effect from its spawn point to the vertical middle of a target model along a
 * three-point curve and applies one hit of damage. InitAttack must run first: it fixes start and
 * end, builds the curve with an arched control point from GetControlPos, and resets the counters
 * _Proc advances. SetParent supplies the damage source. AddEffect supplies an effect that follows
 * the projectile and is flagged for destruction on hit.
 */
using UnityEngine;

public class EffCupidArrowClass : EffectBaseClass
{
    private EffectManager m_pEffMng;
    private EffectBaseClass m_pAddEffect;
    private CharaBaseClass m_pParentChara;
    private ModelBase m_pModelBaseClass;
    private Bezier m_pBezierClass;
    private int m_iFrame;
    private int m_iHitFrame;
    private Vector3 m_vStartPos;
    private Vector3 m_vEndPos;
    private Vector3 m_vPos;
    private Vector3 m_vControlPos;
    /// <summary>
    /// Curve parameter from 0 to 1, advanced each frame by speed divided by the straight
    /// start-to-end distance.
    /// </summary>
    private float m_fTime;
    private Vector3 m_vNormal = new Vector3();

    public EffCupidArrowClass()
    {
    }

    /// <summary>
    /// 攻撃に必要な情報を初期化
    /// </summary>
    /// <param name="obj">攻撃対象がObjの場合</param>
    public override void InitAttack(MonoBehaviour obj)
    {
        // Looks the manager up by object name; if no such object exists, GetComponent is called on
        // null and throws.
        GameObject effMngObj = GameObject.Find("EffectManagerObj");
        m_pEffMng = (EffectManager)effMngObj.GetComponent("EffectManager");

        this.m_pModelBaseClass = (ModelBase)obj;
        this.m_vStartPos = this.GetPosition();
        this.m_vPos = this.m_vStartPos;
        this.m_vEndPos = this.m_pModelBaseClass.GetPosition();
        this.m_vEndPos.y += this.m_pModelBaseClass.GetModelSize().y / 2;

        // 角度を割り出して法線を求める
        float rot = Mathf.Atan2(
                (this.m_vEndPos.y - this.m_vStartPos.y),
                (this.m_vEndPos.x - this.m_vStartPos.x)
                );
        this.m_vNormal.y = Mathf.Sin(rot);
        this.m_vNormal.x = Mathf.Cos(rot);

        // 進行方向に向ける
        this.SetRotation(new Vector3(0f, 0f, rot * Mathf.Rad2Deg + 180f));

        // 制御点を取る
        this.m_vControlPos = this.GetControlPos();
        // Built once from fixed points, so target movement after this call does not change where
        // the projectile lands.
        this.m_pBezierClass = new Bezier(this.m_vStartPos, this.m_vControlPos, this.m_vEndPos);

        this.m_fTime = 0f;
        this.m_iFrame = 0;
    }

    /// <summary>
    /// 追従するエフェクトを追加
    /// </summary>
    /// <param name="eType">エフェクトの種類</param>
    public void AddEffect(EffectType eType)
    {
        this.m_pAddEffect = m_pEffMng.CreateEffect(eType, this.GetPosition(), true, false, string.Empty);
    }

    /// <summary>
    ///  親モデルを設定
    /// </summary>
    /// <param name="obj">親モデルを指定する</param>
    public override void SetParent(MonoBehaviour obj)
    {
        this.m_pParentChara = (CharaBaseClass)obj;
    }

    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    protected override void _Proc()
    {
        float difX = Mathf.Abs(this.m_vEndPos.x - this.m_vStartPos.x);
        float difY = Mathf.Abs(this.m_vEndPos.y - this.m_vStartPos.y);
        float length = difX * difX + difY * difY;
        length = Mathf.Sqrt(length);
        // Example: start (0,0) and end (30,40) give length 50; with speed 2 the parameter grows by
        // 0.04 per frame. Once it passes 1 it wraps back to 0.
        this.m_fTime += this.m_fSpeed / length;
        if (this.m_fTime > 1)
        {
            this.m_fTime = 0;
        }

        //  現在の座標を取得
        Vector3 pos = this.m_pBezierClass.GetPointAtTime(this.m_fTime);
        // Length over speed, truncated: 25 for the numbers above. The check below compares the
        // counter before its increment.
        this.m_iHitFrame = (int)(1f / (this.m_fSpeed / length));

        //  座標をセット
        this.SetPosition(pos);
        if (this.m_pAddEffect != null)
        {
            this.m_pAddEffect.SetPosition(pos);
        }

        // 前回の座標から向きを求める
        float rot = Mathf.Atan2(pos.y - this.m_vPos.y, pos.x - this.m_vPos.x);
        // The heading runs from last frame's point to this one, so the sprite follows the arc; the
        // 180 degrees matches the offset set in InitAttack.
        float angle = rot * Mathf.Rad2Deg + 180f;
        this.SetRotation(new Vector3(0f, 0f, angle));
        this.m_vPos = pos;

        // ヒット判定
        if (this.m_iFrame++ >= this.m_iHitFrame)
        {
            EffectType eDamageType = EffectType.DamageUnit;
            if (this.m_pModelBaseClass.GetObjType() == ObjType.Facility)
            {
                eDamageType = EffectType.DamageObject;
            }

            Vector3 damagePos = this.m_pModelBaseClass.GetPosition();
            // The hit effect sits at three quarters of the target's height with Z fixed at 1. It
            // is spawned only if the target still has hit points after the damage.
            damagePos.y += this.m_pModelBaseClass.GetModelSize().y * 0.75f;
            damagePos.z = 1f;

            m_bForceDestroy = true;
            m_pModelBaseClass.AddDamage(
                m_iAddDamage,
                false,
                m_pParentChara,
                false
                );

            if (this.m_pModelBaseClass.GetObjType() == ObjType.Facility)
            {
                FacilityBaseClass target = (FacilityBaseClass)this.m_pModelBaseClass;
                // Facilities also receive the damage amount through GetResource.
                target.GetResource(this.m_iAddDamage);
            }

            if (this.m_pModelBaseClass.GetHitPoint() > 0)
            {
                m_pEffMng.CreateEffect(
                                    eDamageType,
                                    damagePos,
                                    true,
                                    false,
                                    string.Empty);
            }

            if (this.m_pAddEffect != null)
            {
                this.m_pAddEffect.SetForceDestroy(true);
            }

            SoundManager.Instance.PlaySE(SE_LIST.ACTION_ARCHER_B, false);
        }
    }

    /// <summary>
    /// 出す座標から予測を出して弧を描くための制御点を割り出す
    /// </summary>
    /// <returns></returns>
    private Vector3 GetControlPos()
    {
        Vector3 cPos, cPosMiddle = new Vector3();

        //  まず、出口と目標のx軸の長さを取る
        float difX = Mathf.Abs(this.m_vEndPos.x - this.m_vStartPos.x);

        //  出口と目標を結ぶベクトルの座標の中心を求める
        cPosMiddle.x = m_vStartPos.x + ((this.m_vEndPos.x - this.m_vStartPos.x) / 2);
        cPosMiddle.y = m_vStartPos.y + ((this.m_vEndPos.y - this.m_vStartPos.y) / 2);

        // Arch height is a third of the horizontal gap: start (0,0) and end (30,40) give midpoint
        // (15,20) and control point (15,30). Equal x gives no arch.
        float hDef = (difX / 3);

        //  x軸はベクトルの中心のままで、y軸のみ中心値に補助線の長さを足して、z座標は出口に合わせる
        cPos.x = cPosMiddle.x;
        cPos.y = cPosMiddle.y + hDef;
        cPos.z = m_vStartPos.z;

        return cPos;
    }
}
