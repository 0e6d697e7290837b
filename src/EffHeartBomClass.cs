/*
 * Throws a projectile from its spawn point toward the vertical middle of a target along an arched
 * three-point curve, then explodes and, after a short delay, damages the target. InitAttack must
 * run first: it caches the effect manager, the straight distance, the curve and the hit frame, and
 * clears the counters and flag. AddEffectPath optionally sets the extra path handed to the
 * explosion effect, and SetParent sets the damage source. _Proc moves the projectile until the
 * frame counter reaches the hit frame, then runs the explosion and damage sequence.
 */
using UnityEngine;

public class EffHeartBomClass : EffectBaseClass
{
    private EffectManager m_pEffectManager;
    private ModelBase m_pTargetModelBase;
    private Bezier m_pBezierClass;
    private CharaBaseClass m_pParentChara = null;
    private Vector3 m_vStartPos;
    private Vector3 m_vEndPos;
    private Vector3 m_vNormal = new Vector3();
    private Vector3 m_vControlPos;
    /// <summary>
    /// Straight start-to-end distance, fixed in InitAttack and used for the hit frame.
    /// </summary>
    private float m_fLength;
    private float m_fTime;
    private int m_iFrame;
    private int m_iHitFrame;
    private int m_iDamageFrame;
    /// <summary>
    /// Set once the explosion has been spawned or the target was found dead; it gates the delayed
    /// damage.
    /// </summary>
    private bool m_bHitFlag;

    private string m_sAddEffPath;

    public EffHeartBomClass()
    {
    }

    /// <summary>
    /// 攻撃に必要な情報を初期化
    /// </summary>
    /// <param name="obj">攻撃対象がObjの場合</param>
    public override void InitAttack(MonoBehaviour obj)
    {
        GameObject effMngObj = GameObject.Find("EffectManagerObj");
        m_pEffectManager = (EffectManager)effMngObj.GetComponent("EffectManager");

        this.m_pTargetModelBase = (ModelBase)obj;
        this.m_vStartPos = this.GetPosition();
        this.m_vEndPos = this.m_pTargetModelBase.GetPosition();
        this.m_vEndPos.y += this.m_pTargetModelBase.GetModelSize().y / 2;
        this.SetPosition(this.m_vStartPos);

        // 角度を割り出して法線を求める
        float rot = Mathf.Atan2(
                (this.m_vEndPos.y - this.m_vStartPos.y),
                (this.m_vEndPos.x - this.m_vStartPos.x)
                );
        this.m_vNormal.y = Mathf.Sin(rot);
        this.m_vNormal.x = Mathf.Cos(rot);

        // ベクトルの長さを求める
        float difX = Mathf.Abs(this.m_vEndPos.x - this.m_vStartPos.x);
        float difY = Mathf.Abs(this.m_vEndPos.y - this.m_vStartPos.y);
        this.m_fLength = difX * difX + difY * difY;
        this.m_fLength = Mathf.Sqrt(this.m_fLength);

        // 制御点を取る
        this.m_vControlPos = this.GetControlPos();
        this.m_pBezierClass = new Bezier(this.m_vStartPos, this.m_vControlPos, this.m_vEndPos);

        // ヒットするフレームを求める
        this.m_iHitFrame = (int)(this.m_fLength / this.m_fSpeed);
        // The hit frame is distance over speed, truncated, so distance 60 at speed 3 gives 20.
        // Damage follows 10 frames later.
        this.m_iDamageFrame = 10;

        this.m_fTime = 0f;
        this.m_iFrame = 0;
        this.m_bHitFlag = false;

    }

    /// <summary>
    /// 追加するエフェクトのパスを指定(任意)
    /// </summary>
    /// <param name="sAddEffPath"></param>
    public void AddEffectPath(string sAddEffPath)
    {
        this.m_sAddEffPath = sAddEffPath;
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
        float length;
        Vector3 pos = this.GetPosition();

        // ヒット判定
        if (this.m_iFrame++ >= this.m_iHitFrame)
        {
            // 対象が死んでいたら消す
            if (this.m_pTargetModelBase.IsDead())
            {
                // A dead target marks the hit as done and requests destruction, which also skips
                // the explosion below.
                m_bHitFlag = true;
                m_bForceDestroy = true;
            }

            // ヒットしてなかったらパーティクルを出す
            if(!m_bHitFlag)
            {
                m_bHitFlag = true;
                // On the first hit frame only, the projectile hides itself and hands off to the
                // explosion effect at its current position.
                this.gameObject.SetActive(false);
                m_pEffectManager.CreateEffect(
                                    EffectType.HeartBomExplostion,
                                    pos,
                                    true,
                                    false,
                                    m_sAddEffPath
                                    );
            }

            // 演出
            if (this.m_iFrame >= this.m_iHitFrame + this.m_iDamageFrame && m_bHitFlag)
            {
                // The counter keeps climbing in this branch. With hit frame 20, the explosion
                // comes on the call where the counter becomes 21, and the damage comes once it
                // reaches 30, on the tenth call of this branch.
                m_bForceDestroy = true;
                m_pTargetModelBase.AddDamage(
                    m_iAddDamage,
                    false,
                    m_pParentChara,
                    false
                    );

                // The damage effect is placed at the projectile's last position, not on the
                // target.
                m_pEffectManager.CreateEffect(
                                    EffectType.DamageObject,
                                    pos,
                                    true,
                                    false,
                                    string.Empty);

                if (this.m_pTargetModelBase.GetObjType() == ObjType.Facility)
                {
                    FacilityBaseClass target = (FacilityBaseClass)this.m_pTargetModelBase;
                    target.GetResource(this.m_iAddDamage);
                }

                // ヒット音
                SoundManager.Instance.PlaySE(SE_LIST.ACTION_CAST_B, false);
            }
        }
        else
        {
            float difX = Mathf.Abs(this.m_vEndPos.x - this.m_vStartPos.x);
            float difY = Mathf.Abs(this.m_vEndPos.y - this.m_vStartPos.y);
            length = difX * difX + difY * difY;
            length = Mathf.Sqrt(length);
            // Advances the curve parameter; once it passes 1 it wraps back to 0.
            this.m_fTime += this.m_fSpeed / length;
            if (this.m_fTime > 1)
            {
                this.m_fTime = 0;
            }

            //  現在の座標を取得
            pos = this.m_pBezierClass.GetPointAtTime(this.m_fTime);
            // Adds one speed step along the straight start-to-end direction on top of the curve
            // point. The offset is the same every frame because pos is recomputed from the curve
            // each time.
            pos += m_vNormal * m_fSpeed;

            //  座標をセット
            this.SetPosition(pos);
        }
    }

    /// <summary>
    /// 出す座標から予測を出して弧を描くための制御点を割り出す
    /// </summary>
    /// <returns></returns>
    private Vector3 GetControlPos()
    {
        Vector3 cPos, cPosMiddle = new Vector3();

        //  y = f(x) の垂直な補助線を引いて考える

        //  まず、出口と目標のx軸の長さを取る
        float difX = Mathf.Abs(this.m_vEndPos.x - this.m_vStartPos.x);

        //  出口と目標を結ぶベクトルの座標の中心を求める
        cPosMiddle.x = m_vStartPos.x + ((this.m_vEndPos.x - this.m_vStartPos.x) / 2);
        cPosMiddle.y = m_vStartPos.y + ((this.m_vEndPos.y - this.m_vStartPos.y) / 2);

        // Arch height is a quarter of the horizontal gap: start (0,0) and end (40,10) give
        // midpoint (20,5) and control point (20,15) at start z.
        float hDef = (difX / 4);

        //  x軸はベクトルの中心のままで、y軸のみ中心値に補助線の長さを足して、z座標は出口に合わせる
        cPos.x = cPosMiddle.x;
        cPos.y = cPosMiddle.y + hDef;
        cPos.z = m_vStartPos.z;

        return cPos;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
