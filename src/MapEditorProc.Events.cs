/*
 * Handles the map editor's event-driven work: it syncs a facility or character after a change,
 * filters button clicks and resolves the selected button while a tutorial runs, and reacts to the
 * app being paused or resumed. It also decides when special-event or tutorial sequences start,
 * places and removes tutorial arrows, builds the stage height limit display, and writes
 * achievement progress. Most methods read shared state from m_pGlobalVal, m_pTutorialMng and
 * m_pMapMng, and queue server work through m_pAutoUploadProc. UpdateFacility ties several of these
 * together: it queues the sync, records achievements and ends by checking whether the magic-lab
 * tutorial should begin.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using LitJson;
public partial class MapEditorProc : MonoBehaviour
{
    /// <summary>
    /// Call after a facility has been placed, upgraded or changed. bSendPlayerData also queues a
    /// player save-data sync, and bRemakeRequest asks for construction to be restarted. The max
    /// mana, gold, resource and player-level values are refreshed on every call, whatever the
    /// making flag is.
    /// </summary>
    public void UpdateFacility(FacilityBaseClass baseClass,bool bSendPlayerData = false,bool bRemakeRequest = false)
    {
        // The world position is only used to place the upgrade-complete effect further down.
        Vector3 position = baseClass.GetPosition();

        FacilityBlockPos pos = baseClass.GetBlockPos();
        // For the object currently being placed, the block position is rolled back to its old
        // block and the world position is rebuilt from that block, so both the sync and the effect
        // use the old spot instead of wherever it was being dragged.
        if (baseClass == m_pNewObjectBaseClass)
        {
            pos = baseClass.GetOldBlockPos();
            baseClass.SetBlockPos(pos);
            position = m_pMapMng.GetBlockPoint2WorldPos(pos);
        }

        // 新規オブジェクトの場合はサーバーにデータを要求しない
        if (baseClass.GetMakingFlag() != 2)
        {
            // サーバー内部にデータが存在していない可能性を考慮して再度要求を行う
            if (baseClass.IsCompleteData()) { baseClass.ResetMakingFlag(); }

            // 設置施設データ同期予約
            m_pAutoUploadProc.AddSyncData(SYNC_DATA_TYPE.UPDATE, pos, baseClass);

            // プレイヤーセーブデータ同期予約
            if (bSendPlayerData == true)
            {
                m_pAutoUploadProc.AddSyncPlayerSaveData();
            }
        }

        // ステータス値の取得タイミング変更
        m_pGlobalVal.UpdateMaxManaValue();
        m_pGlobalVal.UpdateMaxGoldValue();
        m_pGlobalVal.UpdateMaxResourceValue();
        m_pGlobalVal.UpdatePlayerLevelValue();

        // 通常の実績更新
        m_pAutoUploadProc.AddSyncAchievementData(false);

        // The completion effect is skipped when the making flag is 0, and also while the
        // upgrade-cancel menu is open, because no completion effect should appear after a cancel.
        if ((baseClass.GetMakingFlag() != 0) && (m_eState != MapEditorState.UpgradeCanselMenu))
        {
            EffectManager.Instance.CreateEffect(EffectType.UpgradeComp, position, true, false);
        }

        // 工事再要求
        if (bRemakeRequest == true)
        {
            // For the object being placed, its worker is reset and the menu is closed right away.
            // Any other facility is queued in m_pRemakeFacilityList, which is handled somewhere
            // else.
            if (baseClass == m_pNewObjectBaseClass)
            {
                CharaBaseClass workerObj = _GetUseWorker(m_pNewObjectBaseClass);
                if (workerObj != null)
                {
                    workerObj.InitWorkerState();
                }
                
                _CloseMenuWindow();
            }
            else
            {
                m_pRemakeFacilityList.Add(baseClass);
            }
        }

        // 実績更新
        _SetUpgradeFctAchievementProgress(baseClass.GetFacilityType(), baseClass.GetLevel());

        // 実績更新
        _SetCreateFctAchievementProgress(baseClass.GetFacilityType());

        // 施設設置チェック
        _CheckNewMagicLabo();
    }
    
    /// <summary>
    /// キャラクターデータ更新
    /// </summary>
    public void UpdateCharacter(CharacterType eType)
    {
        // キャラクター実績データ更新
        _SetUpgradeCharaAchievementProgress(eType);

        // Only the achievement sync is queued here; unlike UpdateFacility, no facility or player
        // save data is queued.
        m_pAutoUploadProc.AddSyncAchievementData(false);
    }

    /// <summary>
    /// Maps a clicked GameObject to m_eSelectButton by finding its index in m_pButtonList, which is
    /// read as TouchObject values up to TouchObject.Max. Every early return leaves m_eSelectButton
    /// unchanged. Only a click that matches no listed button resets it to None.
    /// </summary>
    public void InuOnButtonClick(GameObject go)
    {
        // While the tutorial is showing frames, speech bubbles or talk, or is waiting on its OK
        // button or a money or mana pickup, every click is ignored.
        if (m_pTutorialMng.GetNowAction() == TutorialAction.MAID_FRAME_IN ||
            m_pTutorialMng.GetNowAction() == TutorialAction.MAID_FRAME_OUT ||
            m_pTutorialMng.GetNowAction() == TutorialAction.FUKIDASHI_IN ||
            m_pTutorialMng.GetNowAction() == TutorialAction.FUKIDASHI_OUT ||
            m_pTutorialMng.GetNowAction() == TutorialAction.KNIGHT_FRAME_IN ||
            m_pTutorialMng.GetNowAction() == TutorialAction.KNIGHT_FRAME_OUT ||
            m_pTutorialMng.GetNowAction() == TutorialAction.KNIGHT_FUKIDASHI_IN ||
            m_pTutorialMng.GetNowAction() == TutorialAction.KNIGHT_FUKIDASHI_OUT ||
            m_pTutorialMng.GetNowAction() == TutorialAction.TALK ||
            m_pTutorialMng.GetNowAction() == TutorialAction.KNIGHT_TALK ||
            m_pTutorialMng.GetNowAction() == TutorialAction.DISP_OK_BTN ||
            m_pTutorialMng.GetNowParam() == TutorialParam.OK_BUTTON ||
            m_pTutorialMng.GetNowParam() == TutorialParam.GET_MONEY ||
            m_pTutorialMng.GetNowParam() == TutorialParam.GET_MANA
           )
        {
            return;
        }

        // An open sub menu or side button takes the input, so the click is dropped and the current
        // selection stays as it is.
        if (m_pSubEditorMenuMng.IsSubMenu() || m_pSubEditorMenuMng.IsSideBtn())
        {
            return;
        }
        else
        {
            // チュートリアル中はクリック制限
            for (int ii = 0; ii < (int)TouchObject.Max; ii++)
            {
                if (m_pButtonList[ii] == go)
                {
                    // In the shop step only the shop, get, purchase, purchase-all and
                    // cancel-confirm buttons get through. For example, a BattleBtn click returns
                    // here without selecting anything.
                    if (m_pTutorialMng.GetNowParam() == TutorialParam.SHOP_BTN)
                    {
                        if (ii != (int)TouchObject.ShopBtn && 
                            ii != (int)TouchObject.Menu_Get && 
                            ii != (int)TouchObject.Purchase &&
                            ii != (int)TouchObject.Purchase_All &&
                            ii != (int)TouchObject.UpgradeCanselMenuYes)
                        {
                            return;
                        }
                    }
                    else if (m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE)
                    {
                        // The tavern-placement step allows the same buttons as the shop step, plus
                        // Menu_Up.
                        if (ii != (int)TouchObject.ShopBtn &&
                            ii != (int)TouchObject.Menu_Get &&
                            ii != (int)TouchObject.Purchase &&
                            ii != (int)TouchObject.Purchase_All &&
                            ii != (int)TouchObject.UpgradeCanselMenuYes &&
                            ii != (int)TouchObject.Menu_Up)
                        {
                            return;
                        }
                    }
                    else if (m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_BTN)
                    {
                        if (ii != (int)TouchObject.BattleBtn)
                        {
                            return;
                        }
                    }
                    else if (m_pTutorialMng.GetNowParam() == TutorialParam.SINGLE_BTN)
                    {
                        if (ii != (int)TouchObject.SinglePlayBtn)
                        {
                            return;
                        }
                    }
                    else if (m_pTutorialMng.GetNowParam() == TutorialParam.LEFT_BLOCK_MODEL ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_MODEL ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_MODEL ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_MODEL ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_MODEL ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_MODEL ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.SLIME_MODEL ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.CAMP_MODEL ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_MODEL ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_BLOCK_MODEL )
                    {
                        // While the tutorial points at a model on the map, no UI button can be
                        // selected at all.
                        return;
                    }
                    else if (m_pTutorialMng.GetNowParam() == TutorialParam.REPLAY_BTN)
                    {
                        // リプレイボタン以外は押せない
                        if (ii != (int)TouchObject.ReplayBtn)
                        {
                            return;
                        }
                    }

                    // The help button is blocked for the whole time a tutorial is running,
                    // whatever tutorial step is active.
                    if (ii == (int)TouchObject.HelpBtn && m_pTutorialMng.IsProcess())
                    {
                        return;
                    }

                    // The loop index is cast straight to TouchObject, so m_pButtonList must stay
                    // in TouchObject order.
                    m_eSelectButton = (TouchObject)ii;
                    SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER);
                    return;
                }

            }
            m_eSelectButton = TouchObject.None;
        }
    }

    // モバイルの中断処理
    void OnApplicationPause(bool isPause)
    {
        // Runs both when the app pauses and when it resumes, so the badge is reset and pending
        // uploads are flushed in both cases.
        SocialManager.Instance.ResetBadge();

        // 待機中にサーバーに投げられるものは、全て送ってしまう
        m_pAutoUploadProc.SendAllData();

        m_pGlobalVal.ResetTime();

        // 特殊条件外になるまで時間計測とゲームの一時停止を行う
        if (isPause == true)
        {
            // The pause moment is stored in UTC so the resume branch can measure how long the app
            // was in the background.
            m_tWaitStartTime = m_pGlobalVal.GetNowUtcTime();
        }
        else
        {

            // 施設購入ウィンドウを開いている＆オープンチェストの時間が狂った場合のみは処理を行わない
            if (m_eState == MapEditorState.FacilityMenu && m_pFacilityMenuMng.IsPurchaseProc() == true)
            {
                // While a facility purchase is in progress, the resume is treated as another
                // pause. The wait start is reset and the purchase window is told to pause, so no
                // timeout check runs here.
                m_tWaitStartTime = m_pGlobalVal.GetNowUtcTime();
                m_pFacilityMenuMng.SetPauseState();
                m_pGlobalVal.ResetTime();
                return;
            }

            // Example: the app pauses at t and resumes at t+45s, giving 45 seconds and no timeout.
            // A resume at t+90s gives 90 seconds, which reaches the 60-second limit and ends the
            // session.
            System.DateTime awakeTime = m_pGlobalVal.GetNowUtcTime();

            System.TimeSpan span = awakeTime.Subtract(m_tWaitStartTime);
            if (span.TotalSeconds >= 60.0)
            {
                m_pAutoUploadProc.SetSessionTimeout();
            }
            // 端末時間変更チェック、2分で不正チェックを行う
            if (m_tWaitStartTime > awakeTime)
            {
                // If the wait start is later than the resume time, the device clock has gone
                // backwards. Example: a start 150 seconds after the resume time gives 150 seconds,
                // which is at least 120, so the session times out. A 30-second gap is allowed.
                System.TimeSpan checkSpan = m_tWaitStartTime.Subtract(awakeTime);
                if (checkSpan.TotalSeconds >= 120.0f)
                {
                    m_pAutoUploadProc.SetSessionTimeout();
                }
            }
        }

        // The timer is reset again once the resume checks are done.
        m_pGlobalVal.ResetTime();
    }

    /// <summary>
    /// Starts the Recovery tutorial once a magic lab exists and is complete. It is skipped while
    /// another tutorial is running. It is also skipped when Recovery is in progress but Recovery2
    /// is not.
    /// </summary>
    private void _CheckNewMagicLabo()
    {
        if (m_pTutorialMng.IsProcess())
        {
            return;
        }
        // 魔造兵団(宮殿)のチュートリアルが終わっていない。
        if (m_pGlobalVal.GetPlayerInfo().IsTutorialProgress(Tutorial.Recovery) == true)
        {
            // 魔造兵団(相殿)のチュートリアルが終わっていない。
            if (m_pGlobalVal.GetPlayerInfo().IsTutorialProgress(Tutorial.Recovery2) == false)
            {
                return;
            }
        }

        // 魔造所を取得
        FacilityBaseClass magicLabo = m_pMapMng.GetFacilityData(FacilityType.MagicLabo);

        // 魔造兵団所未設置ならreturn
        if (magicLabo == null) { return; }

        // 施設完了のみ実行
        if (magicLabo.IsCompleteData() == true)
        {
            // The tutorial starts with the yellow maid and both extra parameters set to 0, then
            // moves to its first step right away.
            m_pTutorialMng.InitMode(Tutorial.Recovery, MaidColor.Yellow, 0, 0);
            m_pTutorialMng.NextStep();
        }
    }

    /// <summary>
    /// Shows the special-event UI when at least one special event exists and the player's tutorial
    /// index is 7 or more. Nothing happens while a tutorial is running.
    /// </summary>
    public void CheckSpecialEvent()
    {
        if (m_pTutorialMng.IsProcess())
        {
            return;
        }
        if (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() < 7)
        {
            return;
        }

        if (m_pGlobalVal.GetSpecialEventNum() > 0)
        {
            // Sets m_bSpEvent and turns on the stamina timer, the event ribbon and the stamina UI.
            // Nothing in this method turns them off, so they stay on after later calls.
            m_bSpEvent = true;
            m_pStaminaTimeObj.SetActive(true);
            m_pEventRibon.SetActive(true);
            m_pInfomationMenuMng.ShowStaminaUI();
            for (int ii = 0; ii < m_pGlobalVal.GetSpecialEventNum(); ii++)
            {
                SpecialEventItem item = m_pGlobalVal.GetSpecialEvent(ii);
                // IsEventFlag returns -1 for an event version the player has no flag for yet. That
                // version is then given a flag of 0, so each event is set up only once.
                if (m_pGlobalVal.GetPlayerInfo().IsEventFlag(item.GetEventVer()) == -1)
                {
                    m_pGlobalVal.GetPlayerInfo().SetFreeEventFlag(0, item.GetEventVer());
                }
            }
            // At 3 or more stamina the recovery timer is hidden and its text cleared. Below 3, the
            // label shows the recovery-time message followed by GetStaminaMaxTime.
            if (m_pGlobalVal.GetPlayerInfo().GetStaminaNum() >= 3)
            {
                m_pStaminaTimeObj.SetActive(false);
                m_pStaminaTimeLabel.text = "";
            }
            else
            {
                m_pStaminaTimeObj.SetActive(true);
                m_pStaminaTimeLabel.text = m_pMsg.GetText(Msg.DLG_STAMINA_RECOVERY_TIME) +
                                            m_pGlobalVal.GetStaminaMaxTime();
            }
        }
    }

    /// <summary>
    /// Returns true, with iEventVer set to that event's version, for the first special event whose
    /// start flag is still 0. It uses the same tutorial gates as CheckSpecialEvent. Otherwise it
    /// returns false and iEventVer stays -1.
    /// </summary>
    private bool _CheckSpecialEventStartManzaiFlag(out int iEventVer)
    {
        iEventVer = -1;
        if (m_pTutorialMng.IsProcess())
        {
            return false;
        }
        if (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() < 7)
        {
            return false;
        }

        if (m_pGlobalVal.GetSpecialEventNum() > 0)
        {
            for (int ii = 0; ii < m_pGlobalVal.GetSpecialEventNum(); ii++)
            {
                SpecialEventItem item = m_pGlobalVal.GetSpecialEvent(ii);
                // Events are checked in list order, so when several events are still waiting, the
                // one with the lowest index wins.
                if (m_pGlobalVal.GetPlayerInfo().GetEventFlag(item.GetEventVer(), TutorialManager.SpEventStartID) == 0)
                {
                    iEventVer = item.GetEventVer();
                    return true;
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// Works like the start check, but matches the end flag against
    /// TutorialManager.SpEventEndStartFlag instead of 0. It returns the first event found in list
    /// order, and -1 with false when none match.
    /// </summary>
    private bool _CheckSpecialEventEndManzaiFlag(out int iEventVer)
    {
        iEventVer = -1;
        if (m_pTutorialMng.IsProcess())
        {
            return false;
        }
        if (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() < 7)
        {
            return false;
        }

        if (m_pGlobalVal.GetSpecialEventNum() > 0)
        {
            for (int ii = 0; ii < m_pGlobalVal.GetSpecialEventNum(); ii++)
            {
                SpecialEventItem item = m_pGlobalVal.GetSpecialEvent(ii);
                if (m_pGlobalVal.GetPlayerInfo().GetEventFlag(item.GetEventVer(), TutorialManager.SpEventEndID) == TutorialManager.SpEventEndStartFlag)
                {
                    iEventVer = item.GetEventVer();
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Shows a pointer for one tutorial step. UI targets get a new 2D arrow (or a badge)
    /// instantiated under a named child object. Map targets move the shared 3D arrow over a
    /// facility, a block or a slime. The chosen step is stored in m_pMapArrowTutorial, and
    /// ReleaseTutorialArrow undoes it.
    /// </summary>
    public void InitTutorialArrow(TutorialParam eTutorialParam)
    {
        // The 3D arrow is moved back to its own parent first, because the slime step parents it to
        // a slime. Without this, later steps would place the arrow relative to that slime.
        m_pTutorialArrow.transform.parent = m_pTutorialArrowParentObj.transform;
        m_pTutorialArrow.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        m_pTutorialArrow.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

        if (eTutorialParam == TutorialParam.SHOP_BTN)
        {
            // The prefab is loaded by resource path. The sprite depth is set to 10, and the arrow
            // sits 124 units above the shop button in local space.
            GameObject prefab = Resources.Load("Prefab/UI/TutorialArrow2D") as GameObject;
            m_pTutorialArrow2D = (GameObject)GameObject.Instantiate(prefab);
            m_pTutorialArrow2D.transform.FindChild("Sprite").GetComponent<UISprite>().depth = 10;
            m_pTutorialArrow2D.transform.parent = m_pTopMenuObj.transform.FindChild("ShopBtn");
            m_pTutorialArrow2D.transform.localPosition = new Vector3(0.0f, 124.0f, 0.0f);
            m_pTutorialArrow2D.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        else if (eTutorialParam == TutorialParam.GARNESTONE)
        {
            GameObject prefab = Resources.Load("Prefab/UI/TutorialArrow2D") as GameObject;
            m_pTutorialArrow2D = (GameObject)GameObject.Instantiate(prefab);
            m_pTutorialArrow2D.transform.FindChild("Sprite").GetComponent<UISprite>().depth = 10;
            m_pTutorialArrow2D.transform.parent = m_pInfomationUiObj.transform.FindChild("CrystalNumUI");
            m_pTutorialArrow2D.transform.localPosition = new Vector3(-58f,-120.0f, 0.0f);
            m_pTutorialArrow2D.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            // Turned 180 degrees around Z so it points in the opposite direction to the default
            // arrow.
            m_pTutorialArrow2D.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 180.0f);
        }
        else if (eTutorialParam == TutorialParam.REPLAY_BTN)
        {
            GameObject prefab = Resources.Load("Prefab/UI/TutorialArrow2D") as GameObject;
            m_pTutorialArrow2D = (GameObject)GameObject.Instantiate(prefab);
            m_pTutorialArrow2D.transform.FindChild("Sprite").GetComponent<UISprite>().depth = 10;
            m_pTutorialArrow2D.transform.parent = m_pTopMenuObj.transform.FindChild("ReplayBtn");
            m_pTutorialArrow2D.transform.localPosition = new Vector3(124.0f, 0.0f, 0.0f);
            // Turned -90 degrees around Z and moved 124 units along local X, so it sits beside the
            // replay button instead of above it.
            m_pTutorialArrow2D.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, -90.0f);
            m_pTutorialArrow2D.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        else if (eTutorialParam == TutorialParam.SETTING_BTN)
        {
            GameObject prefab = Resources.Load("Prefab/UI/TutorialArrow2D") as GameObject;
            m_pTutorialArrow2D = (GameObject)GameObject.Instantiate(prefab);
            m_pTutorialArrow2D.transform.FindChild("Sprite").GetComponent<UISprite>().depth = 10;
            // The parent path goes through IconMenu to the 3_Option child of the sub editor menu.
            m_pTutorialArrow2D.transform.parent = m_pSubEditorMenuObj.transform.FindChild("IconMenu/3_Option");
            m_pTutorialArrow2D.transform.localPosition = new Vector3(0.0f, 124.0f, 0.0f);
            m_pTutorialArrow2D.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            m_pTutorialArrow2D.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        else if (eTutorialParam == TutorialParam.BRIDGE_MODEL)
        {
            // Uses the fixed block coordinate (18, 1). If GetBlockData returns null there, the
            // arrow stays hidden and is not moved.
            FacilityBaseClass touchObject = m_pMapMng.GetBlockData(18, 1);
            if (touchObject != null)
            {
                Vector3 position = touchObject.transform.position;
                m_pTutorialArrow.transform.position = position;
                m_pTutorialArrow.SetActive(true);
            }
        }
        else if (eTutorialParam == TutorialParam.LEFT_BLOCK_MODEL)
        {
            FacilityBaseClass touchObject = m_pMapMng.GetBlockData(16, 1);
            if (touchObject != null)
            {
                Vector3 position = touchObject.transform.position;
                m_pTutorialArrow.transform.position = position;
                m_pTutorialArrow.SetActive(true);
            }
        }
        else if (eTutorialParam == TutorialParam.GOLDPOMP_MODEL)
        {
            FacilityBaseClass touchObject = m_pMapMng.GetFacilityData(FacilityType.GoldPomp);
            // A placed gold pump is tried first. GetTouchObject is only the fallback; if both are
            // null, no arrow is shown.
            if (touchObject == null) { touchObject = GetTouchObject(FacilityType.GoldPomp); }
            if (touchObject != null)
            {
                Vector3 position = touchObject.transform.position;
                position.y += 10.0f;
                m_pTutorialArrow.transform.position = position;
                m_pTutorialArrow.SetActive(true);
            }
        }
        else if (eTutorialParam == TutorialParam.MONEY_FUKIDASHI)
        {
            FacilityBaseClass touchObject = m_pMapMng.GetFacilityData(FacilityType.GoldPomp);
            if (touchObject == null) { touchObject = GetTouchObject(FacilityType.GoldPomp); }
            if (touchObject != null)
            {
                Vector3 position = touchObject.transform.position;
                // The speech-bubble steps lift the arrow 11 units instead of 10 and set z to 0, so
                // it lines up with the bubble rather than the model.
                position.y += 11.0f;
                position.z = 0.0f;
                m_pTutorialArrow.transform.position = position;
                m_pTutorialArrow.SetActive(true);
            }
        }
        else if (eTutorialParam == TutorialParam.MANA_FUKIDASHI)
        {
            FacilityBaseClass touchObject = m_pMapMng.GetFacilityData(FacilityType.ManaPomp);
            if (touchObject == null) { touchObject = GetTouchObject(FacilityType.ManaPomp); }
            if (touchObject != null)
            {
                Vector3 position = touchObject.transform.position;
                position.y += 11.0f;
                position.z = 0.0f;
                m_pTutorialArrow.transform.position = position;
                m_pTutorialArrow.SetActive(true);
            }
        }
        else if (eTutorialParam == TutorialParam.MANAPOMP_MODEL)
        {
            FacilityBaseClass touchObject = m_pMapMng.GetFacilityData(FacilityType.ManaPomp);
            if (touchObject == null) { touchObject = GetTouchObject(FacilityType.ManaPomp); }
            if (touchObject != null)
            {
                Vector3 position = touchObject.transform.position;
                position.y += 10.0f;
                m_pTutorialArrow.transform.position = position;
                m_pTutorialArrow.SetActive(true);
            }
        }
        else if (eTutorialParam == TutorialParam.SAKABA_MODEL)
        {
            FacilityBaseClass touchObject = m_pMapMng.GetFacilityData(FacilityType.Inn);
            if (touchObject == null) { touchObject = GetTouchObject(FacilityType.Inn); }
            if (touchObject != null)
            {
                Vector3 position = touchObject.transform.position;
                position.y += 10.0f;
                m_pTutorialArrow.transform.position = position;
                m_pTutorialArrow.SetActive(true);
            }
        }
        else if (eTutorialParam == TutorialParam.CAMP_MODEL)
        {
            FacilityBaseClass touchObject = m_pMapMng.GetFacilityData(FacilityType.GuardCamp);
            if (touchObject == null) { touchObject = GetTouchObject(FacilityType.GuardCamp); }
            if (touchObject != null)
            {
                Vector3 position = touchObject.transform.position;
                position.y += 10.0f;
                m_pTutorialArrow.transform.position = position;
                m_pTutorialArrow.SetActive(true);
            }
        }
        else if (eTutorialParam == TutorialParam.ARCHERTOWER_MODEL)
        {
            FacilityBaseClass touchObject = m_pMapMng.GetFacilityData(FacilityType.ArrowTower);
            if (touchObject == null) { touchObject = GetTouchObject(FacilityType.ArrowTower); }
            if (touchObject != null)
            {
                Vector3 position = touchObject.transform.position;
                position.y += 10.0f;
                m_pTutorialArrow.transform.position = position;
                m_pTutorialArrow.SetActive(true);
            }
        }
        else if (eTutorialParam == TutorialParam.ARCHERTOWER_BLOCK_MODEL)
        {
            FacilityBaseClass touchObject = m_pMapMng.GetFacilityData(FacilityType.ArrowTower);
            if (touchObject == null) { touchObject = GetTouchObject(FacilityType.ArrowTower); }
            if (touchObject != null)
            {
                Vector3 position = touchObject.transform.position;
                // The block variant of the archer tower step puts the arrow at the tower's own
                // position, with no height offset.
                m_pTutorialArrow.transform.position = position;
                m_pTutorialArrow.SetActive(true);
            }
        }
        else if (eTutorialParam == TutorialParam.BATTLE_BTN)
        {
            GameObject prefab = Resources.Load("Prefab/UI/TutorialArrow2D") as GameObject;
            m_pTutorialArrow2D = (GameObject)GameObject.Instantiate(prefab);
            m_pTutorialArrow2D.transform.FindChild("Sprite").GetComponent<UISprite>().depth = 10;
            m_pTutorialArrow2D.transform.parent = m_pTopMenuObj.transform.FindChild("BattleBtn");
            m_pTutorialArrow2D.transform.localPosition = new Vector3(0.0f, 124.0f, 0.0f);
            m_pTutorialArrow2D.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        else if (eTutorialParam == TutorialParam.SINGLE_BTN)
        {
            // This step uses a badge prefab at (32, 32) on the single-play button instead of an
            // arrow. It is stored in m_pTutorialArrow2D, so ReleaseTutorialArrow destroys it in
            // the same way.
            GameObject prefab = Resources.Load("Prefab/UI/BadgeButton") as GameObject;
            m_pTutorialArrow2D = (GameObject)GameObject.Instantiate(prefab);
            m_pTutorialArrow2D.transform.parent = m_pTopMenuObj.transform.FindChild("SinglePlayBtn");
            m_pTutorialArrow2D.transform.localPosition = new Vector3(32.0f, 32.0f, 0.0f);
            m_pTutorialArrow2D.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            m_pTutorialArrow2D.GetComponent<BadgeButtonClass>().Initialize((int)GetBadgeGroupID.NONE);
        }
        else if (eTutorialParam == TutorialParam.HEROBASE_MODEL)
        {
            FacilityBaseClass touchObject = m_pMapMng.GetFacilityData(FacilityType.HeroBase);
            if (touchObject == null) { touchObject = GetTouchObject(FacilityType.HeroBase); }
            if (touchObject != null)
            {
                Vector3 position = touchObject.transform.position;
                position.y += 10.0f;
                m_pTutorialArrow.transform.position = position;
                m_pTutorialArrow.SetActive(true);
            }
        }
        else if (eTutorialParam == TutorialParam.SLIME_MODEL)
        {
            // Makes sure a blue slime exists at block (19, 0). If none exists, one is added with
            // rank 1 and the blue capture coefficient, then looked up again. If one exists, it is
            // made to fall onto that block from a height of 5.
            slime touchObject = GetSlime(SlimeType.Blue);
            FacilityBlockPos pos = new FacilityBlockPos(19, 0);
            Vector3 cPoint = m_pMapMng.GetBlockPoint2WorldPos(pos);
            if (touchObject == null)
            {
                SlimeRetentionInfo info = new SlimeRetentionInfo();
                info.fConf = m_pGlobalVal.GetSlimeGetCoefficient(SlimeType.Blue);
                info.iRank = 1;
                _AddSlime(SlimeType.Blue, pos, info);
                touchObject = GetSlime(SlimeType.Blue);
            }
            else
            {
                cPoint.y = 5.0f;
                touchObject.InitFallState(cPoint, pos);
            }
            // Wait flag is initialised on the slime after either branch, so the newly added slime
            // and the existing one end up in the same state.
            touchObject.InitSlimeWaitFlag();

            m_pTutorialArrow.transform.parent = touchObject.transform;
            m_pTutorialArrow.transform.localPosition = new Vector3(0.0f, 5.0f, 0.0f);
            m_pTutorialArrow.SetActive(true);
            // The camera is moved 10 above the block point and 10 back on Z. In the falling branch
            // that gives y = 15 (5 + 10). _UpdateCameraControl then runs so the camera limits see
            // the new position.
            cPoint.y += 10.0f;
            cPoint.z = -10.0f;
            Camera.main.transform.position = cPoint;
            _UpdateCameraControl();
        }
        else if (eTutorialParam == TutorialParam.SHIELD_ICON)
        {
            GameObject prefab = Resources.Load("Prefab/UI/TutorialArrow2D") as GameObject;
            m_pTutorialArrow2D = (GameObject)GameObject.Instantiate(prefab);
            m_pTutorialArrow2D.transform.FindChild("Sprite").GetComponent<UISprite>().depth = 10;
            m_pTutorialArrow2D.transform.parent = m_pInfomationUiObj.transform.FindChild("ShieldTimeUI");
            m_pTutorialArrow2D.transform.localPosition = new Vector3(-8.0f, -4.0f, 0.0f);
            m_pTutorialArrow2D.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 180.0f);
            m_pTutorialArrow2D.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        else if (eTutorialParam == TutorialParam.MAINBASE_MODEL)
        {
            FacilityBaseClass touchObject = m_pMapMng.GetFacilityData(FacilityType.Fortress);
            if (touchObject == null) { touchObject = GetTouchObject(FacilityType.Fortress); }
            if (touchObject != null)
            {
                Vector3 position = touchObject.transform.position;
                position.y += 10.0f;
                m_pTutorialArrow.transform.position = position;
                m_pTutorialArrow.SetActive(true);
            }
        }
        m_pMapArrowTutorial = eTutorialParam;
    }

    /// <summary>
    /// Hides the 3D arrow but keeps it for reuse, while the 2D arrow or badge is destroyed and its
    /// field cleared. The operation menu's pointer object is also released, and the step resets to
    /// None.
    /// </summary>
    public void ReleaseTutorialArrow()
    {
        if (m_pTutorialArrow != null)
        {
            m_pTutorialArrow.SetActive(false);
        }
        if (m_pTutorialArrow2D != null)
        {
            GameObject.Destroy(m_pTutorialArrow2D);
        }
        m_pTutorialArrow2D = null;
        m_pOparationMenuMng.ReleaseYajirushiObject();

        m_pMapArrowTutorial = TutorialParam.None;
    }

    /// <summary>
    /// Works out how many block rows the player may build on, using the hero's max value. When the
    /// world is taller than that limit, it shows a limit line plus labels for up to three rows
    /// starting at the limit. The width limit is turned on and set up on every call.
    /// </summary>
    public void SetStageLimit()
    {
        int rank;
        int baseLimit = 0;
        int point = 0;
        int i;
        bool bOn = true;

        rank = m_pGlobalVal.GetHeroValue().GetMaxValue();
        baseLimit = m_pFacilityItemMng.GetStageLimit(rank);
        point = m_pFacilityItemMng.GetStagePoint(rank);

        // When the world has no more rows than the limit, the whole height can be used and the
        // limit object is hidden. Initalize still receives the z position.
        if (m_pMapMng.GetWorldBlockHeightNum() <= baseLimit)
        {
            bOn = false;
        }

        // Example: a block height of 4 with a base limit of 10 puts the limit line at z = 40.
        float zPoint = m_pMapMng.GetBlockHeight() * (float)baseLimit;

        m_pStageLimitObj.SetActive(bOn);
        m_pStageLimitMng.Initalize(zPoint);
        if (bOn == true)
        {
            for (i = 0; i < 3; i++)
            {
                if (i == 0)
                {
                    zPoint = m_pMapMng.GetBlockHeight() * (float)baseLimit;
                }
                // Labels only go on rows that exist. With 12 rows and a limit of 10, labels are
                // set for rows 10 and 11, and the third label is left unchanged.
                if ((baseLimit + i) < m_pMapMng.GetWorldBlockHeightNum())
                {
                    m_pStageLimitMng.SetText(i, m_pFacilityItemMng.GetStageLimitFromHeight(baseLimit + i).ToString());
                }
            }
        }
        // The row limit is stored in m_iLimit for other code to read.
        m_iLimit = baseLimit;

        m_pWidthLimitObj.SetActive(true);
        m_pWidthLimitMng.Initialize();
    }



    /// <summary>
    /// Sends the hero's current max value to all three hero-point achievements. Each achievement
    /// compares the value with its own target.
    /// </summary>
    private void _SetAchievementProgress()
    {
        m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_HEROPOINT_1,
            m_pGlobalVal.GetHeroValue().GetMaxValue());
        m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_HEROPOINT_2,
            m_pGlobalVal.GetHeroValue().GetMaxValue());
        m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_HEROPOINT_3,
            m_pGlobalVal.GetHeroValue().GetMaxValue());
    }

    /// <summary>
    /// キャラクター実績データ更新
    /// </summary>
    private void _SetUpgradeCharaAchievementProgress(CharacterType eType)
    {
        // For each supported unit, the level plus one is sent to that unit's three level
        // achievements. Example: a knight at unit level 2 gives progress 3, which meets the
        // LEVEL_3 target. Character types without a case here are ignored.
        CharacterManager charaMng = CharacterManager.Instance;

        // 施設の種類に応じて実績アップデート
        switch (eType)
        {
            case CharacterType.PC_KNIGHT:
                // 研究兵団(剣士)の実績
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_KNIGHT_LEVEL_3, charaMng.GetUnitLevel(CharacterType.PC_KNIGHT) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_KNIGHT_LEVEL_5, charaMng.GetUnitLevel(CharacterType.PC_KNIGHT) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_KNIGHT_LEVEL_8, charaMng.GetUnitLevel(CharacterType.PC_KNIGHT) + 1);
                break;
            case CharacterType.PC_GOLEM:
                // 研究兵団(荷物持ちゴーレム)の実績
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_GOLEM_LEVEL_3, charaMng.GetUnitLevel(CharacterType.PC_GOLEM) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_GOLEM_LEVEL_5, charaMng.GetUnitLevel(CharacterType.PC_GOLEM) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_GOLEM_LEVEL_7, charaMng.GetUnitLevel(CharacterType.PC_GOLEM) + 1);
                break;
            case CharacterType.PC_FAIRY:
                // 研究兵団(回復の妖精)の実績
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_FAIRY_LEVEL_2, charaMng.GetUnitLevel(CharacterType.PC_FAIRY) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_FAIRY_LEVEL_3, charaMng.GetUnitLevel(CharacterType.PC_FAIRY) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_FAIRY_LEVEL_5, charaMng.GetUnitLevel(CharacterType.PC_FAIRY) + 1);
                break;
        }
    }

    /// <summary>
    /// 施設実績データ更新
    /// </summary>
    private void _SetUpgradeFctAchievementProgress(FacilityType eType, int iLevel)
    {
        // 施設の種類に応じて実績アップデート
        switch (eType)
        {
            // For these four facility types, GetFacilityMaxLevel for the type and the given level,
            // plus one, is sent to three rank achievements. Example: a value of 4 from
            // GetFacilityMaxLevel gives progress 5. Every other facility type leaves the
            // achievements unchanged.
            case FacilityType.Fortress:
                // 施設レベルによる実績を更新
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_MAINBASE_RANK_3,
                    m_pMapMng.GetFacilityMaxLevel(FacilityType.Fortress, iLevel) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_MAINBASE_RANK_5,
                    m_pMapMng.GetFacilityMaxLevel(FacilityType.Fortress, iLevel) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_MAINBASE_RANK_10,
                    m_pMapMng.GetFacilityMaxLevel(FacilityType.Fortress, iLevel) + 1);
                break;
            case FacilityType.GoldPomp:
                // 金ポンプの実績
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_GOLDPOMP_RANK_2,
                    m_pMapMng.GetFacilityMaxLevel(FacilityType.GoldPomp, iLevel) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_GOLDPOMP_RANK_5,
                    m_pMapMng.GetFacilityMaxLevel(FacilityType.GoldPomp, iLevel) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_GOLDPOMP_RANK_10,
                    m_pMapMng.GetFacilityMaxLevel(FacilityType.GoldPomp, iLevel) + 1);
                break;
            case FacilityType.ManaPomp:
                // 魔力ポンプの実績
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_MANAPOMP_RANK_2,
                    m_pMapMng.GetFacilityMaxLevel(FacilityType.ManaPomp, iLevel) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_MANAPOMP_RANK_5,
                    m_pMapMng.GetFacilityMaxLevel(FacilityType.ManaPomp, iLevel) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_MANAPOMP_RANK_10,
                    m_pMapMng.GetFacilityMaxLevel(FacilityType.ManaPomp, iLevel) + 1);
                break;
            case FacilityType.HeroBase:
                // 英雄参謀所の実績
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_HEROBASE_RANK_3,
                    m_pMapMng.GetFacilityMaxLevel(FacilityType.HeroBase, iLevel) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_HEROBASE_RANK_5,
                    m_pMapMng.GetFacilityMaxLevel(FacilityType.HeroBase, iLevel) + 1);
                m_pGlobalVal.GetPlayerInfo().SetAchievementProgress((int)Achieve.ACH_HEROBASE_RANK_7,
                    m_pMapMng.GetFacilityMaxLevel(FacilityType.HeroBase, iLevel) + 1);

                break;
        }
    }
}
