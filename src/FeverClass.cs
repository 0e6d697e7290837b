/*
 * Sends chains of hits climbing up stacks of enemy facilities from the cast point and ends each
 * chain with an area blast. InitAttack picks the nearest enemy facility on the cast row and starts
 * PramB chains on it. Process fires a wave every m_iHitFrame frames, hitting that base once on the
 * first wave and then moving each unfinished chain to the nearest free facility one row up. A
 * chain with nowhere to climb is marked fevered, and if it climbed at least once UpdateFever
 * damages the other side across a strip that widens with its climb count; the magic ends when
 * every chain is counted.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// フィーバークラス
/// </summary>
public class FeverClass : MagicBaseClass
{

    private MapManager m_pMapManager;
    private CharacterManager m_pCharacterManager;

    MagicTypeLevelInfo m_pMagicTypeLevelInfo;

    List<FeverInfo> m_pFeverList;

    int m_iHitFrame = 15;       //攻撃間隔
    int m_iCheckWidth = 2;      //左右の確認幅
    int m_iHeight;
    int m_iHeightMax;

    int m_iFrame;
    int m_iHitCount;
    int m_iFeverCount;
    int m_iFeverMax;            //フィーバー回数
    int m_iCheckWidthMax;       //調べにいく幅の最大値
    int m_iStunFrame;           //スタン時間(秒)→(フレーム)
    int m_iMaxDamage;           //フィーバー時の攻撃力

    public FeverClass()
	{
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void InitAttack(MonoBehaviour obj)
    {
        m_pMapManager = MapManager.Instance;
        FacilityBaseClass pFacilityBaseClass;
        MagicManager tMagicManager = MagicManager.Instance;
        m_pCharacterManager = CharacterManager.Instance;
        MagicType tType = MagicType.Fever;
        int iLevel = GetLevel();
        MagicTypeInfo tMagicTypeInfo = tMagicManager.GetMagicTypeInfo(tType);
        m_pMagicTypeLevelInfo = tMagicTypeInfo.GetMagicTypeLevelInfo(iLevel);

        m_iHeight = m_sBlockPos.y;
        m_iHeightMax = m_pMapManager.GetWorldBlockHeightNum();
        // Starting at m_iHitFrame makes the first Process call fire a wave at once.
        m_iFrame = m_iHitFrame;

        // PramA is the area blast damage, PramB the chain count, PramC the cap on the blast
        // half-width and PramD the stun length in seconds.
        m_iMaxDamage = m_pMagicTypeLevelInfo.GetPramA();
        m_iFeverMax = m_pMagicTypeLevelInfo.GetPramB();
        m_iCheckWidthMax = m_pMagicTypeLevelInfo.GetPramC();
        m_iStunFrame = (int)(m_pMagicTypeLevelInfo.GetPramD() * (int)FPS_VALUE.Value);   //30フレームで１秒

        m_pFeverList = new List<FeverInfo>();

        // Only the cast row is searched here; with no facility found the list stays empty and
        // Process ends the magic on its first call.
        if (GetFacility(m_sBlockPos,out pFacilityBaseClass))
        {
            FeverInfo tFever = new FeverInfo();
            tFever.Initialize(0, pFacilityBaseClass);
            m_pFeverList.Add(tFever);
        }

        if (m_pFeverList.Count <= 0)
        {//ブロックが存在しない場合セット解除するので後の処理は行わない
            return;
        }
        // Every extra chain starts on the same base facility as the first, so PramB 3 gives three
        // chains sharing one base that split apart as they climb.
        for (int i = 1; i < m_iFeverMax; ++i)
        {
            FeverInfo tFever = new FeverInfo();
            FeverInfo tOldFever = m_pFeverList[0];
            tFever.Initialize(i, tOldFever.GetFacilityBaseClass());
            m_pFeverList.Add(tFever);
        }

    }

    /// <summary>
    /// 更新処理
    /// </summary>
    public override void Process()
    {
        // After a wave the counter restarts at zero, so later waves come every m_iHitFrame calls,
        // 15 by default.
        m_iFrame++;

        if (m_iHitFrame <= m_iFrame)
        {
            for (int i = 0; i < m_pFeverList.Count; ++i)
            {
                FeverInfo tFever = m_pFeverList[i];
                FacilityBaseClass tFacility = tFever.GetFacilityBaseClass();
                Vector3 tPos = tFacility.GetPosition();
                EffectType tEffectType;
                if (tFever.GetFever())
                {//フィーバー状態になっているブロックはスキップ
                    continue;
                }
                // Wave zero hits only the shared base, once, whichever chains sit on it, and adds
                // to no chain's hit count.
                if (m_iHitCount == 0)
                {
                    tFacility.AddDamage(GetAddDamage(), false);
                    tFacility.SetStun(m_iStunFrame);
                    tFacility.GetResource(GetAddDamage());
                    i = m_pFeverList.Count;                 //初期値に戻してはならないので最後に飛ばす
                    tEffectType = EffectType.MagicFever01;
                    SoundManager.Instance.PlaySE(SE_LIST.EFFECT_FEVER_A);
                }
                else
                {
                    FacilityBlockPos tBlockPos = tFacility.GetBlockPos();
                    // Climbs one row: GetFacility looks on the row above the chain's current
                    // facility, within m_iCheckWidth columns either side.
                    tBlockPos.y += 1;

                    FacilityBaseClass tNewFacility;
                    if (GetFacility(tBlockPos, out tNewFacility))
                    {
                        tFacility = tNewFacility;
                        tFacility.AddDamage(GetAddDamage(), false);
                        tFacility.SetStun(m_iStunFrame);
                        // The chain's facility is updated before the next chain searches, so
                        // GetFacility excludes it and two chains never climb onto the same
                        // facility.
                        tFever.SetFacilityBaseClass(tFacility);
                        tFever.AddHitCount();
                        tFacility.GetResource(GetAddDamage());
                        tPos = tFacility.GetPosition();
                        tEffectType = EffectType.MagicFever01;
                        SoundManager.Instance.PlaySE(SE_LIST.EFFECT_FEVER_A);
                    }
                    else
                    {
                        tFever.SetFever(true);
                        // A chain that never climbed past its base ends quietly, without the area
                        // blast, but is still counted toward the end.
                        if (tFever.GetHitCount() <= 1)
                        {//一番下で縦に展開しない
                            m_iFeverCount++;
                            continue;
                        }
                        tEffectType = EffectType.MagicFever02;
                        // The blast width comes from this chain's hit count, capped by PramC; see
                        // CheckPos.
                        UpdateFever(i);
                        m_iFeverCount++;
                        SoundManager.Instance.PlaySE(SE_LIST.EFFECT_FEVER_B);
                    }
                }

                // Raises the effect 5 units above the hit facility's position.
                tPos.y += 5f;
                EffectManager.Instance.CreateEffect(tEffectType, tPos, true, false);
            }

            // Counts waves, not hits; only its zero value matters, to pick the base-hit branch.
            m_iHitCount++;
            m_iFrame = 0;
        }

        // Ends when every chain has burst, or at once when there are none; a chain stopped by the
        // rule above is counted as well.
        if (m_pFeverList.Count <= m_iFeverCount || m_pFeverList.Count <= 0)
        {
            m_bAllEnd = true;
        }
    }

    /// <summary>
    /// 施設情報返還
    /// </summary>
    public bool GetFacility(FacilityBlockPos vBlockPos, out FacilityBaseClass facilityBaseClass)
    {
        int tCount;                                                 //登録数
        int w, h, wMax, hMax;
        bool tFeverCheck = false;                                   //すでにフィーバー管理の中に登録されているか
        FeverInfo tCheckFever;
        FacilityBlockPos tCheckPos;
        // Gathers every live enemy facility in the window not already held by a chain, then keeps
        // the one nearest vBlockPos.x.
        List<FacilityBaseClass> tFacilityList = new List<FacilityBaseClass>();

        facilityBaseClass = null;

        //調べる最初の位置
        wMax = vBlockPos.x - m_iCheckWidth;
        hMax = vBlockPos.y;

        //ブロックのチェック
        for (int i = 0; i < m_iCheckWidth * 2 + 1; ++i)
        {
            w = wMax + i;
            h = hMax;
            tCheckPos = new FacilityBlockPos(w, h);

            tCount = m_pMapManager.GetFacilityCount(FacilityType.None);
            for (int j = 0; j < tCount; ++j)
            {
                tFeverCheck = false;
                FacilityBaseClass tFacility = m_pMapManager.GetFacilityData(j);
                if (tFacility.IsDead())
                {//すでにダメージ受けて死んでいたらスキップ
                    continue;
                }
                if (m_eCharaMode == tFacility.GetCharacterMode())
                {//フィーバーの効果を受けるかどうか？同じ動物を避ける
                    continue;
                }
                // A facility matches only when its block position equals the scanned cell exactly.
                if(tCheckPos != tFacility.GetBlockPos())
                {
                    continue;
                }
                if (tFacility.GetFacilityType() == FacilityType.FacilityStart || tFacility.GetFacilityType() == FacilityType.StaircaseR)
                {
                    continue;
                }

                // Compares against every chain, fevered or not, so a facility held by any chain
                // cannot be picked again.
                for (int h2 = 0; h2 < m_pFeverList.Count; h2++)
                {
                    tCheckFever = m_pFeverList[h2];
                    if (tCheckFever.GetFacilityBaseClass() == tFacility)
                    {//すでに候補が存在していたら
                        tFeverCheck = true;
                    }
                }

                if (!tFeverCheck)
                {
                    tFacilityList.Add(tFacility);
                }
            }
        }

        //X座標が最も近い建物のクラスを返還
        int tCheck = m_iCheckWidth + 1;
        // The strict comparison keeps the first candidate on a tie, and the scan runs from the
        // left, so the left one wins: at vBlockPos.x 5, facilities at 4 and 6 both have distance 1
        // and 4 is chosen. tCheck starts at m_iCheckWidth+1, so any candidate qualifies and the
        // out value is set whenever this returns true.
        for (int i = 0; i < tFacilityList.Count; ++i)
        {
            FacilityBaseClass tFacilityBase = tFacilityList[i];
            int tWidth = vBlockPos.x - tFacilityBase.GetBlockPos().x;
            tWidth = Mathf.Abs(tWidth);
            if (tWidth < tCheck)
            {
                tCheck = tWidth;
                facilityBaseClass = tFacilityBase;
            }
        }

        if(0 < tFacilityList.Count)
        {
            return true;
        }

        return false;       //もし引っかからなかった場合
    }


    /// <summary>
    /// フィーバー発動時の動き
    /// </summary>
    public void UpdateFever(int iIndex)
    {

        // Characters are damaged with no on-ground check; facilities below are also stunned and
        // passed to GetResource.
        int num = m_pCharacterManager.GetCharaCount(CharacterType.CHR_NONE);
        for (int j = 0; j < num; ++j)
        {
            CharaBaseClass pObj = m_pCharacterManager.GetChara(CharacterType.CHR_NONE, j);
            FacilityBlockPos Pos = pObj.GetBlockPos();
            if (pObj.IsDead())
            {//死亡時、処理スキップ
                continue;
            }

            if (pObj.GetCharacterMode() == m_eCharaMode)
            {//攻撃モードが同じ時
                continue;
            }

            if (!CheckPos(iIndex, Pos))
            {
                continue;
            }
            // Uses the fixed PramA damage, not GetAddDamage.
            pObj.AddDamage(m_iMaxDamage, true,null);
        }

        int tCount = m_pMapManager.GetFacilityCount(FacilityType.None);

        for (int i = 0; i < tCount; ++i)
        {
            FacilityBaseClass pObj = m_pMapManager.GetFacilityData(i);
            FacilityBlockPos Pos = pObj.GetBlockPos();
            if (pObj.IsDead())
            {//死亡時、処理スキップ
                continue;
            }
            //横方向の範囲チェック
            if (!CheckPos(iIndex, Pos))
            {
                continue;
            }
            if (pObj.GetCharacterMode() == m_eCharaMode)
            {//攻撃モードが同じ時
                continue;
            }

            if (pObj.GetFacilityType() == FacilityType.FacilityStart || pObj.GetFacilityType() == FacilityType.StaircaseR)
            {
                continue;
            }

            pObj.AddDamage(m_iMaxDamage, false,null);

            pObj.SetStun(m_iStunFrame);
            pObj.GetResource(m_iMaxDamage);

        }
    }

    /// <summary>
    /// 横方向の範囲チェック
    /// </summary>
    public bool CheckPos(int iIndex, FacilityBlockPos blockPos)
    {
        int w, h, wMax, hMax;

        FeverInfo pFever = m_pFeverList[iIndex];

        FacilityBlockPos blockPos2 = pFever.GetFacilityBaseClass().GetBlockPos();
        // The half-width equals the chain's hit count, capped at m_iCheckWidthMax: a chain that
        // climbed three times has count 4, and with PramC 3 the strip is x-3 to x+3 on the row of
        // its top facility.
        int hitCount = pFever.GetHitCount();

        if(m_iCheckWidthMax < hitCount)
        {//指定の最大値を超えていたら
            hitCount = m_iCheckWidthMax;
        }

        //調べる最初の位置
        wMax = blockPos2.x - hitCount;
        hMax = blockPos2.y;

        // Walks each cell of the strip and tests it for equality with blockPos, so the position
        // must match a cell exactly.
        for (int i = 0; i < hitCount * 2 + 1; ++i)
        {

            w = wMax + i;
            h = hMax;
            FacilityBlockPos Pos = new FacilityBlockPos(w, h);
            if (Pos == blockPos)
            {
                return true;
            }
        }

        return false;
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Per-chain state: the facility it currently sits on, its hit count starting at 1, and whether
    /// it has finished.
    /// </summary>
    private class FeverInfo
    {
        int m_iIndex;
        int m_iHitCount;
        bool m_bFever;
        FacilityBaseClass m_pFacilityBaseClass;

        public FeverInfo()
        {
        }

        public void Initialize(int iIndex, FacilityBaseClass facilityBaseClass)
        {
            m_iIndex = iIndex;
            m_iHitCount = 1;
            m_bFever = false;
            m_pFacilityBaseClass = facilityBaseClass;
        }

        public void SetFacilityBaseClass(FacilityBaseClass facilityBaseClass)
        {
            m_pFacilityBaseClass = facilityBaseClass;
        }

        public FacilityBaseClass GetFacilityBaseClass()
        {
            return m_pFacilityBaseClass;
        }

        public void AddHitCount()
        {
            m_iHitCount++;
        }

        public int GetHitCount()
        {
            return m_iHitCount;
        }

        public void SetFever(bool bFlag)
        {
            m_bFever = bFlag;
        }

        public bool GetFever()
        {
            return m_bFever;
        }
    }
}
