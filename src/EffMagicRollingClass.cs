/*
 * Drives a rolling magic object as a state machine that steps through None, Fall, Roll, Explosion
 * and End, with Explosion forced once the frame counter reaches the magic's explosion frame.
 * InitAttack must run first: it reads limits and level from the RollingClass passed in, sets the
 * foot offset and capture range, and resets state. While rolling, IsHitWall steers the roll vector
 * at walls and stairs, UpdateGravity handles falls and landings, and UpdateRollUnit and
 * UpdateRollUnitPos capture qualifying characters and parent them to this object. Each move is
 * mirrored into the RollingClass position.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffMagicRollingClass : EffectBaseClass
{
    /// <summary>
    /// Order matters: the forced switch to Explosion applies only to phases numerically below it.
    /// </summary>
    private enum StatusType
    {
        None = 0,
        Fall,
        Roll,
        Explosion,
        End,
        Max,
    }

    /// <summary>
    /// Holds a candidate's block offset along x from the roller and the absolute value of that
    /// offset, used to pick the nearest candidate.
    /// </summary>
    private class TargetClass
    {
        private int iX;
        private int iAbsolute;

        public TargetClass()
        {
        }

        public void Initialize(int x, int absolute)
        {
            this.iX = x;
            this.iAbsolute = absolute;
        }

        public int GetX()
        {
            return this.iX;
        }

        public int GetAbsolute()
        {
            return this.iAbsolute;
        }
    }

    private RollingClass m_pMagicClass;
    private MapManager m_pMapManager;
    private CharacterManager m_pCharacterManager;

    /// <summary>
    /// Roll direction along x, normally 1 or -1. It starts at 1, so the roller heads right unless a
    /// target decides otherwise.
    /// </summary>
    private float m_fRollDir = 1f;
    /// <summary>
    /// Speed gains 0.02 per frame up to this cap, so after a stop it takes 25 frames to reach full
    /// speed.
    /// </summary>
    private float m_fRollSpeedMax = 0.5f;
    private Vector3 m_vRollVector = new Vector3(1, 0, 0);
    /// <summary>
    /// Flat roll vector saved while descending a staircase and restored at the staircase end.
    /// </summary>
    private Vector3 m_vPrevRollVector = new Vector3();
    private Vector3 m_vModelRoll = new Vector3(0, 0, 1);

    private int m_iFrame;
    private int m_iExFrame;
    private int m_iUnitMax;
    private int m_iUnitLevelMax;
    private StatusType m_eStatusType;
    private FacilityBlockPos m_vFallBlockPos;
    private bool m_bFalling;
    /// <summary>
    /// Set when the roller starts inside a wall block; IsHitWall then skips wall checks until the
    /// foot block is no longer a wall type.
    /// </summary>
    private bool m_bOnWall;
    /// <summary>
    /// Distance from the object's position down to the foot point used for every block lookup.
    /// </summary>
    private float m_fOffset;
    /// <summary>
    /// Half-width of the capture window in world units; on stairs it is also the half-height.
    /// </summary>
    private float m_fHitDir;
    private float m_fRollSpeed;
    private float m_fGravity;
    /// <summary>
    /// True while following a staircase. The roll vector is then slanted, and IsHitWall only
    /// watches for arrival at m_vStaircaseEndPos.x.
    /// </summary>
    private bool m_bDown;
    private FacilityBlockPos m_vStaircaseEndPos;

    private List<CharaBaseClass> m_pRollUnitList;
    /// <summary>
    /// Block row recorded when a fall begins during Roll. It is reset to the map height count,
    /// which no in-range row reaches.
    /// </summary>
    private int m_iCheckHeight;

    public EffMagicRollingClass()
    {

    }

    /// <summary>
    /// 攻撃に必要な情報を初期化
    /// </summary>
    /// <param name="obj">攻撃対象がObjの場合</param>
    public override void InitAttack(MonoBehaviour obj)
    {
        //  攻撃に必要な情報をセット
        m_pMagicClass = (RollingClass)obj;
        m_pMapManager = MapManager.Instance;
        m_pCharacterManager = CharacterManager.Instance;
        m_iExFrame = m_pMagicClass.GetExFrame();
        m_iUnitMax = m_pMagicClass.GetUnitMax();
        m_iUnitLevelMax = m_pMagicClass.GetUnitLevelMax();

        m_iFrame = 0;
        m_eStatusType = StatusType.None;
        m_vFallBlockPos = new FacilityBlockPos();

        //  ロールのクラスの情報を渡す
        m_pRollUnitList = new List<CharaBaseClass>();

        // Levels below 1 keep 3 and 1.5, level 1 uses 4.5 and 2.5, and level 2 and up use 5 and 3.
        m_fOffset = 3f;
        m_fHitDir = 1.5f;

        // レベルごとの処理変更
        // 現状最大がLV2までしかないことが分かっているので決め打ち
        if (m_pMagicClass.GetLevel() == 1)
        {
            m_fOffset = 4.5f;
            m_fHitDir = 2.5f;
        }
        else if (2 <= m_pMagicClass.GetLevel())
        {
            m_fOffset = 5f;
            m_fHitDir = 3f;
        }

        //  今いる列の高さを保存
        m_iCheckHeight = m_pMapManager.GetWorldBlockHeightNum();
    }

    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    protected override void _Proc()
    {
        Vector3 pos = GetPosition();

        m_iFrame++;

        //------------------------
        // 爆発状態に遷移する
        //------------------------
        if (m_iExFrame <= m_iFrame)
        {
            // Forces the explosion from None, Fall or Roll once the frame limit is reached.
            // Explosion and End are left alone so each runs once.
            if ((int)m_eStatusType < (int)StatusType.Explosion)
            {
                m_eStatusType = StatusType.Explosion;
            }
        }

        switch (m_eStatusType)
        {
            // なし
            case StatusType.None:
                // Fills the block the fall is tested against, then moves to Fall for the next
                // frame.
                m_pMapManager.GetCharacterFallPos(pos, out m_vFallBlockPos, true, false);
                m_eStatusType = StatusType.Fall;
                break;
            // 落下
            case StatusType.Fall:
                // The landing test uses the foot point with z dropped to 0. On landing, gravity
                // resets, the roll direction is chosen, and the rolling sound starts with its
                // second argument true; it is stopped again in Explosion.
                if (!m_pMapManager.IsCharacterFalling(
                        new Vector3(pos.x, pos.y - m_fOffset),
                        m_vFallBlockPos
                        )
                    )
                {
                    m_fGravity = 0;
                    m_bFalling = false;
                    InitRollVector();
                    m_eStatusType = StatusType.Roll;

                    // ローリングSE
                    SoundManager.Instance.PlaySE(SE_LIST.EFFECT_ROLLING, true);
                }
                else
                {
                    // While the map reports falling, fall speed grows by 0.05 per frame and is
                    // subtracted from y, so three frames drop 0.05 + 0.10 + 0.15 = 0.3.
                    UpdateGravity();

                    // 座標をズラす
                    pos.y -= m_fGravity;

                    SetPosition(pos);
                    m_pMagicClass.SetPosition(pos);
                }
                break;
            // 回転中
            // statusがrollingになるのはstatusがfallingになった後のみ
            case StatusType.Roll:
                // Steering runs first, then gravity and speed, so the move below uses this frame's
                // vector, fall speed and roll speed.
                IsHitWall();

                UpdateGravity();
                UpdateRollSpeed();

                // 座標を進める
                pos = GetPosition() + m_vRollVector * m_fRollSpeed;
                pos.y -= m_fGravity;
                SetPosition(pos);
                m_pMagicClass.SetPosition(pos);

                // モデル回転
                // 移動量*大きさ比*移動方向*回転早さ
                m_vModelRoll.z += 20.0f * m_fRollSpeed * -m_vRollVector.x;
                // Spin is 20 degrees per unit of speed against the x direction, so at full speed
                // 0.5 moving right Z drops 10 degrees per frame.
                transform.localRotation = Quaternion.Euler(m_vModelRoll);

                // Captures new characters, then re-parents all captured ones so they travel and
                // spin with this object.
                UpdateRollUnit();
                UpdateRollUnitPos();
                break;
            // 爆発
            case StatusType.Explosion:
                // オブジェクトと味方をくっつけてるので、解除する
                GameObject charaBaseObj = GameObject.Find("CharaBaseObject");
                CharaBaseClass rollUnitData;
                // Captured characters go back under the object named CharaBaseObject, take damage
                // equal to their maximum hit points and lose their roll flag.
                for (int i = 0; i < m_pRollUnitList.Count; i++)
                {
                    rollUnitData = m_pRollUnitList[i];
                    rollUnitData.transform.parent = charaBaseObj.transform;
                    rollUnitData.AddDamage(rollUnitData.GetMaxHitPoint(), true, null, true);
                    rollUnitData.SetRoll(false);
                }

                EffectManager.Instance.CreateEffect(
                    EffectType.MagicExplosion,
                    pos,
                    true,
                    false,
                    string.Empty
                    );
                // ローリングSEストップ
                SoundManager.Instance.StopSE(SE_LIST.EFFECT_ROLLING);
                SoundManager.Instance.PlaySE(SE_LIST.EFFECT_SHELL, false);
                // End runs on the next frame, flagging this object for destruction and calling
                // MagicDestroy on the RollingClass.
                m_eStatusType = StatusType.End;
                break;
            // 死亡
            case StatusType.End:
                m_bForceDestroy = true;
                m_pMagicClass.MagicDestroy();
                break;
        }
    }

    /// <summary>
    /// 転がる方向を決める
    /// </summary>
    public void InitRollVector()
    {
        // Starts at the map width, which is larger than any offset between two in-map blocks.
        int iHitMinX = m_pMapManager.GetWorldBlockWidthNum();
        int iDifX;
        bool isSkip = false;

        Vector3 vWorldPos;
        TargetClass rollOverlapTarget;
        TargetClass rollTarget;

        List<TargetClass> rollOverlapTargetList = new List<TargetClass>();

        vWorldPos = this.GetPosition();
        vWorldPos.y -= m_fOffset;

        FacilityBlockPos charaBlockPos;
        FacilityBlockPos vBlockPos;
        m_pMapManager.GetWorldPos2BlockPoint(vWorldPos, false, new Vector3(), out vBlockPos);

        //-------------------------
        // 敵チェック
        //-------------------------
        int iCount = m_pCharacterManager.GetCharaCount(CharacterType.CHR_NONE);
        if (0 < iCount)
        {
            CharaBaseClass targetChara;
            for (int i = 0; i < iCount; i++)
            {
                targetChara = m_pCharacterManager.GetChara(CharacterType.CHR_NONE, i);
                charaBlockPos = targetChara.GetBlockPos();

                if (targetChara.IsDead())
                {
                    continue;
                }

                // Only characters on the roller's own block row count. Every live character is
                // considered here, whatever its mode.
                if (vBlockPos.y != charaBlockPos.y)
                {
                    continue;
                }

                iDifX = charaBlockPos.x - vBlockPos.x;

                isSkip = false;
                // Offsets already in the list are skipped, so each x offset appears once.
                for (int j = 0; j < rollOverlapTargetList.Count; j++)
                {
                    rollOverlapTarget = rollOverlapTargetList[j];

                    if (rollOverlapTarget.GetX() == iDifX)
                    {
                        isSkip = true;
                        break;
                    }
                }

                if (isSkip)
                {
                    continue;
                }

                rollOverlapTarget = new TargetClass();
                rollOverlapTarget.Initialize(iDifX, Mathf.Abs(iDifX));
                rollOverlapTargetList.Add(rollOverlapTarget);
            }

            // リストが0より大きい場合
            if (0 < rollOverlapTargetList.Count)
            {
                rollTarget = new TargetClass();

                for (int i = 0; i < rollOverlapTargetList.Count; i++)
                {
                    rollOverlapTarget = rollOverlapTargetList[i];

                    // The strict comparison keeps the earliest of equally near candidates. Offsets
                    // +2 then -2 give +2 and a rightward roll, while offsets -2 and +3 give -2 and
                    // a leftward roll.
                    if (rollOverlapTarget.GetAbsolute() < iHitMinX)
                    {
                        iHitMinX = rollOverlapTarget.GetAbsolute();
                        rollTarget = rollOverlapTarget;
                    }
                }

                if (rollTarget.GetX() < 0)
                {
                    m_fRollDir = -1f;
                }

                //  xを渡して納得したものに変える
                m_vRollVector *= m_fRollDir;
                // The vector starts as (1,0,0), so it stays pointing right or is turned left.
                // Returning here skips the facility search.
                return;
            }
        }

        //-------------------------
        // 施設チェック
        //-------------------------
        iCount = m_pMapManager.GetFacilityCount(FacilityType.None);
        // If neither search finds a candidate, the vector keeps its initial (1,0,0).
        if (0 < iCount)
        {
            FacilityBaseClass targetFacility;
            for (int i = 0; i < iCount; i++)
            {
                targetFacility = (FacilityBaseClass)m_pMapManager.GetFacilityData(i);
                charaBlockPos = targetFacility.GetBlockPos();

                if (targetFacility.IsDead())
                {
                    continue;
                }

                // Facilities are searched on row y - 1 of the foot block, and only FacilityStart
                // and StaircaseR types count. This runs only when no character was found, so the
                // list is empty here.
                if (vBlockPos.y - 1 != charaBlockPos.y)
                {
                    continue;
                }

                if (targetFacility.GetFacilityType() != FacilityType.FacilityStart &&
                        targetFacility.GetFacilityType() != FacilityType.StaircaseR)
                {
                    continue;
                }

                iDifX = charaBlockPos.x - vBlockPos.x;

                isSkip = false;
                for (int j = 0; j < rollOverlapTargetList.Count; j++)
                {
                    rollOverlapTarget = rollOverlapTargetList[j];

                    if (rollOverlapTarget.GetX() == iDifX)
                    {
                        isSkip = true;
                        break;
                    }
                }

                if (isSkip)
                {
                    continue;
                }

                rollOverlapTarget = new TargetClass();
                rollOverlapTarget.Initialize(iDifX, Mathf.Abs(iDifX));
                rollOverlapTargetList.Add(rollOverlapTarget);
            }

            // リストが0より大きい場合
            if (0 < rollOverlapTargetList.Count)
            {
                rollTarget = new TargetClass();

                for (int i = 0; i < rollOverlapTargetList.Count; i++)
                {
                    rollOverlapTarget = rollOverlapTargetList[i];

                    if (rollOverlapTarget.GetAbsolute() < iHitMinX)
                    {
                        iHitMinX = rollOverlapTarget.GetAbsolute();
                        rollTarget = rollOverlapTarget;
                    }
                }

                if (rollTarget.GetX() < 0)
                {
                    m_fRollDir = -1f;
                }

                m_vRollVector *= m_fRollDir;
                return;
            }
        }
    }

    /// <summary>
    /// 回転制御
    /// </summary>
    public void UpdateRollSpeed()
    {
        m_fRollSpeed += 0.02f;
        if (m_fRollSpeedMax <= m_fRollSpeed)
        {
            m_fRollSpeed = m_fRollSpeedMax;
        }
    }

    /// <summary>
    /// 重力制御
    /// </summary>
    public void UpdateGravity()
    {
        FacilityBlockPos vBlockPos;

        // y位置が少しズレてる為くっつける
        Vector3 worldPos = GetPosition();
        worldPos.y -= m_fOffset;
        m_pMapManager.GetWorldPos2BlockPoint(worldPos, false, new Vector3(), out vBlockPos);

        if (m_eStatusType == StatusType.Fall)
        {
            // During Fall the row tested is shifted by one, to y - 1.
            vBlockPos.y -= 1;
        }

        if (m_pMapManager.IsFalling(worldPos, vBlockPos))
        {
            //　落下
            if (!m_bFalling && m_eStatusType == StatusType.Roll)
            {
                // Records the row where a fall begins during Roll.
                m_iCheckHeight = vBlockPos.y;
            }

            m_bFalling = true;

            m_fGravity += 0.05f;
        }
        else
        {
            // 落下状態回転は範囲内なら落下状態維持
            if (m_eStatusType == StatusType.Roll)
            {
                // While rolling, a landing is ignored as long as the foot row is at or past the
                // recorded start row. With the reset value, the map height count, no in-range row
                // qualifies.
                if (m_iCheckHeight <= vBlockPos.y)
                {
                    m_bFalling = true;

                    m_fGravity += 0.05f;

                    return;
                }
            }

            m_fGravity = 0;

            // 今まで落下中だったか
            if (m_bFalling)
            {
                // On a real landing after a fall, snaps to the block's world y plus the foot
                // offset, keeps x, and updates the RollingClass position.
                worldPos = m_pMapManager.GetBlockPoint2WorldPos(vBlockPos);
                worldPos.x = GetPosition().x;
                worldPos.y += m_fOffset;
                SetPosition(worldPos);

                m_bFalling = false;
                m_pMagicClass.SetPosition(worldPos);

                // 高さを更新
                m_iCheckHeight = m_pMapManager.GetWorldBlockHeightNum();
            }
        }
    }

    /// <summary>
    /// 方向転換
    /// </summary>
    public void ChengeDirection()
    {
        // 方向転換
        m_fRollDir = -m_fRollDir;
        // Reversing also drops roll speed to 0, so it ramps up again over 25 frames. Only x of the
        // vector is set.
        m_fRollSpeed = 0f;

        //  xを渡して納得したものに変える
        m_vRollVector.x = m_fRollDir;
    }

    /// <summary>
    /// 障害物との接触判定
    /// </summary>
    public void IsHitWall()
    {
        int a;
        int[,] aTable;
        bool isNone = true;

        float difX;
        float ang;

        Vector3 vCheckPos;
        Vector3 vWorldPos;
        Vector3 vPoint;

        FacilityBlockPos vBlockPos;
        FacilityType eUpFacilityType = FacilityType.None;
        FacilityType eSideFacilityType = FacilityType.None;

        // Integer part of the roll x: 1 or -1 on flat ground, while a slanted vector with |x|
        // below 1 gives 0.
        a = (int)m_vRollVector.x;

        vCheckPos = this.GetPosition();
        vCheckPos.y -= m_fOffset;
        m_pMapManager.GetWorldPos2BlockPoint(vCheckPos, false, new Vector3(), out vBlockPos);

        // Nothing is checked when the foot block lies outside the map or the roller is falling.
        if (0 <= vBlockPos.y && vBlockPos.y < m_pMapManager.GetWorldBlockHeightNum())
        {
        }
        else
        {
            return;
        }

        if (0 <= vBlockPos.x && vBlockPos.x < m_pMapManager.GetWorldBlockWidthNum())
        {
        }
        else
        {
            return;
        }

        if (m_bFalling)
        {
            return;
        }

        aTable = m_pMapManager.GetFacilityTable();

        //----------------------------
        // 横方向
        //----------------------------
        if (m_bDown)
        {
            // During a descent, the flat vector is restored only when the foot block reaches the
            // staircase end column. Until then the check stops here.
            if (this.m_vStaircaseEndPos.x == vBlockPos.x)
            {
                m_bDown = false;
                m_vRollVector = m_vPrevRollVector;
            }
            else
            {
                return;
            }
        }

        if (m_bOnWall)
        {
            // After latching onto a wall, checks stay off until the foot leaves wall-type blocks.
            if (m_pMapManager.IsFacilityWallType((FacilityType)aTable[vBlockPos.y, vBlockPos.x]))
            {
                return;
            }

            m_bOnWall = false;
        }

        eSideFacilityType = (FacilityType)aTable[vBlockPos.y, vBlockPos.x];

        // A wall-type foot block keeps isNone true and sets a to 0, so the wall branch below tests
        // that block itself. Otherwise the block above and the block one step ahead are read, each
        // only when inside the map.
        if (!m_pMapManager.IsFacilityWallType(eSideFacilityType))
        {
            eSideFacilityType = FacilityType.None;
            isNone = false;
        }
        else
        {
            a = 0;
        }

        if (!isNone)
        {
            // マップ表[y-1,y+1][x]
            if (0 <= vBlockPos.y - 1 && vBlockPos.y - 1 < m_pMapManager.GetWorldBlockHeightNum())
            {
                eUpFacilityType = (FacilityType)aTable[vBlockPos.y - 1, vBlockPos.x];
            }

            // マップ表[x][x-1,x+1]
            if (0 <= vBlockPos.x + a && vBlockPos.x + a < m_pMapManager.GetWorldBlockWidthNum())
            {
                eSideFacilityType = (FacilityType)aTable[vBlockPos.y, vBlockPos.x + a];
            }
        }

        // 壁当たり判定
        if (eSideFacilityType == FacilityType.Wall_L || eSideFacilityType == FacilityType.Wall_R)
        {
            vWorldPos = m_pMapManager.GetBlockPoint2WorldPos(new FacilityBlockPos(vBlockPos.x + a, vBlockPos.y));

            // 壁との距離を測る
            difX = GetPosition().x - vWorldPos.x;

            // 初動が壁の場合壁に吸着する
            if (a == 0)
            {
                // Inside a wall block, the roller is sent away from the block's world position, so
                // x 3 units right of it gives a = 1. With a difference of exactly 0, a stays 0.
                if (0 < difX)
                {
                    a = 1;
                }
                else if (difX < 0)
                {
                    a = -1;
                }

                // 方向転換
                m_fRollDir = a;
                m_fRollSpeed = 0f;

                // xを渡して納得したものに変える
                m_vRollVector.x = m_fRollDir;
                m_bOnWall = true;
            }
            else if (-5f <= difX && difX <= 5f)
            {
                // A wall ahead reverses the roll only within 5 world units on x. Farther away the
                // method returns with nothing changed.
                ChengeDirection();
            }
            return;
        }
        // 上判定
        else if (eUpFacilityType == FacilityType.FacilityStart && a == -1)
        {
            // Rolling left under a FacilityStart block starts a descent unless that facility's
            // block x equals the foot column. The target is two columns to the left on row y - 1.
            FacilityBaseClass beforeFacilityData = m_pMapManager.GetFacilityData(vBlockPos.x, vBlockPos.y - 1, true);
            if (beforeFacilityData.GetBlockPos().x == vBlockPos.x)
            {
                return;
            }

            m_bDown = true;
            this.m_vStaircaseEndPos.x = vBlockPos.x - 2;
            this.m_vStaircaseEndPos.y = vBlockPos.y - 1;

            vPoint = m_pMapManager.GetBlockPoint2WorldPos(m_vStaircaseEndPos.x, m_vStaircaseEndPos.y);

            // Angle from the foot point to the target block's world position, plus a fixed 7
            // degrees. The StaircaseR branch subtracts 9 degrees instead.
            ang = Mathf.Atan2(vPoint.y - this.GetPosition().y + m_fOffset, vPoint.x - this.GetPosition().x);
            ang += 7f * (Mathf.PI / 180f);
        }
        else if (eUpFacilityType == FacilityType.StaircaseR && a == 1)
        {
            FacilityBaseClass beforeFacilityData = m_pMapManager.GetFacilityData(vBlockPos.x, vBlockPos.y - 1, true);
            // Rolling right under a StaircaseR block starts a descent unless the facility's block
            // x minus 1 equals the foot column. The target is two columns to the right.
            if (beforeFacilityData.GetBlockPos().x - 1 == vBlockPos.x)
            {
                return;
            }

            m_bDown = true;
            m_vStaircaseEndPos.x = vBlockPos.x + 2;
            m_vStaircaseEndPos.y = vBlockPos.y - 1;

            vPoint = m_pMapManager.GetBlockPoint2WorldPos(m_vStaircaseEndPos.x, m_vStaircaseEndPos.y);

            // 基準点とマップチップ位置の差を割り出す
            ang = Mathf.Atan2(vPoint.y - this.GetPosition().y + m_fOffset, vPoint.x - this.GetPosition().x);
            ang -= 9f * (Mathf.PI / 180f);
        }
        else
        {
            return;
        }

        // 階段に当たった
        {
            // 角度を正規化した値を入れてる
            Vector3 tVec = new Vector3();
            tVec.x = Mathf.Cos(ang);
            tVec.y = Mathf.Sin(ang);

            // 階段を抜けた後に戻す方向を保存
            m_vPrevRollVector = m_vRollVector;

            // xを渡して納得したものに変える
            m_vRollVector = tVec;
        }
    }

    /// <summary>
    /// 巻き込むキャラクターを追加
    /// </summary>
    public void UpdateRollUnit()
    {
        CharaBaseClass charaData;

        int iCount = m_pCharacterManager.GetCharaCount(CharacterType.CHR_NONE);
        FacilityBlockPos charaBlockPosData;

        for (int i = 0; i < iCount; i++)
        {
            // チェック
            charaData = m_pCharacterManager.GetChara(CharacterType.CHR_NONE, i);

            charaBlockPosData = charaData.GetBlockPos();

            if (charaData.IsDead())
            {
                continue;
            }

            if (charaData.IsRoll())
            {
                continue;
            }

            // Skips characters sharing this effect's mode. Also skipped are dead or already
            // rolling characters, hero types, levels above the unit level cap, and everyone once
            // the list holds m_iUnitMax.
            if(m_eCharaMode == charaData.GetCharacterMode())
            {
                continue;
            }

            // レベルやMAXを超える場合
            if (m_pCharacterManager.IsHeroType(charaData.GetCharaType()) ||
                    m_iUnitLevelMax < charaData.GetLevel() ||
                    m_iUnitMax <= m_pRollUnitList.Count)
            {
                continue;
            }

            // pos位置をチェック
            if (CheckPos(charaBlockPosData, charaData.GetPosition()))
            {
                // Captured characters are marked with SetRoll(true), which the Explosion phase
                // clears again.
                m_pRollUnitList.Add(charaData);
                charaData.SetRoll(true);
            }
        }
    }

    /// <summary>
    /// キャラクターとの当たり判定
    /// </summary>
    /// <param name="charaBlockPos">キャラクターのブロック位置</param>
    /// <param name="charaPos">キャラクターのワールド位置</param>
    /// <returns></returns>
    public bool CheckPos(FacilityBlockPos charaBlockPos, Vector3 charaPos)
    {
        float iX, iY;
        Vector3 vBasePos = this.GetPosition();
        vBasePos.y -= m_fOffset;

        FacilityBlockPos vBasePosBlockPos;
        m_pMapManager.GetWorldPos2BlockPoint(vBasePos, false, new Vector3(), out vBasePosBlockPos);

        // On flat ground the character must share the foot block row and be within m_fHitDir on x;
        // at level 1 a foot x of 10 captures x 7.5 to 12.5. On stairs the row test becomes a
        // square of the same half-size in world units.
        iX = vBasePos.x - charaPos.x;
        iY = vBasePos.y - charaPos.y;

        // 平坦状態
        if (!m_bDown)
        {
            if (vBasePosBlockPos.y == charaBlockPos.y && -m_fHitDir <= iX && iX <= m_fHitDir)
            {
                return true;
            }
        }
        // 階段状態
        else
        {
            if (-m_fHitDir <= iY && iY <= m_fHitDir && -m_fHitDir <= iX && iX <= m_fHitDir)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 巻き込んだキャラクター位置情報を更新
    /// </summary>
    public void UpdateRollUnitPos()
    {
        if (m_pRollUnitList.Count <= 0)
        {
            return;
        }

        Vector3 pos;

        CharaBaseClass charaData;
        for (int i = 0; i < m_pRollUnitList.Count; i++)
        {
            charaData = m_pRollUnitList[i];
            // Runs every frame. It re-parents each captured character under this object so it
            // follows the roll and spin, flattens its local z to 0, and holds it in the Wait think
            // state.
            charaData.transform.parent = transform;

            pos = charaData.transform.localPosition;
            pos.z = 0;
            charaData.transform.localPosition = pos;
            charaData.SetThinkState(CharaThinkState.Wait);
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
