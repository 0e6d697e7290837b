/*
 * Drives the map editor scene one frame at a time: a block of checks runs on every frame, then a
 * switch on m_eState acts as a state machine. The per-frame block does several jobs: it counts
 * down the zone display, raises timeout, upload and play-time-limit errors, and rebuilds
 * facilities queued for remaking. It also advances tutorial steps once their build or hire goals
 * are met, and refills stamina over time while the special event flag is set. Each state polls a
 * menu, dialog or fade manager and, when that manager reports a result, sets m_eState for the next
 * frame; m_ePrevState and m_pPrevObj record where nested menus return to. Leaving the scene goes
 * through Fade or ErrorFade and then a scene load or application quit, and camera input runs last,
 * only in the standby and object-editing states.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class MapEditorProc : MonoBehaviour {
    /// <summary>
    /// Unity calls this once per frame. Many early returns call m_pGlobalVal.ResetTime first, and a
    /// frame that reaches the end calls it too. A few exits skip it: the error exits near the top,
    /// the full edit and obstacle-tap returns in Standby, and the application quit.
    /// </summary>
    void Update() {
        //==============================================================================
        // フレーム共通処理
        //==============================================================================
        //--------------------------------------------
        // ゾック表示時間
        if (m_iDispZocTime > 0) {
            // Pre-decrement, then test: a value of 3 hides the zone display on the third Update
            // after it was set. Zero or a negative value means no hide is pending, and the display
            // is left as it is.
            if (--m_iDispZocTime <= 0) {
                m_pMapMng.DispZoc(false);
            }
        }
        //--------------------------------------------
        // エラー通知
        if (m_eState != MapEditorState.Error && m_eState != MapEditorState.ErrorFade) {
            // A timeout is acted on only while no dialog box is open. Uploads are stopped and
            // their queue cleared before the error dialog appears. This branch does not return, so
            // the upload and time-limit checks below still run in the same frame.
            if (m_pGlobalVal.CheckTimeOut() && (m_pGlobalVal.GetDialogBoxManager() == null)) {
                m_pAutoUploadProc.StopAutoUpdate();
                m_pAutoUploadProc.ClearData();
                m_pAutoUploadProc.SetErrorState();
                m_eState = MapEditorState.Error;
                m_pGlobalVal.ShowErrorDialog("0528", string.Empty);
            }
            // An upload error stops and clears the upload queue and puts the scene in Error. When
            // the processor marks the error as skippable, a one-second black fade starts and the
            // frame ends in ErrorFade with no dialog. Otherwise a dialog is raised unless one is
            // already open, and the Error case waits for its OK.
            if (m_pAutoUploadProc.IsError()){
                m_eState = MapEditorState.Error;
                m_pAutoUploadProc.StopAutoUpdate();
                m_pAutoUploadProc.ClearData();
                if (m_pAutoUploadProc.IsErrorSkip()){
                    m_pFadeMng.StartBlackFadeOut(1.0f);
                    m_eState = MapEditorState.ErrorFade;
                    return;
                }
                else{
                    if (m_pGlobalVal.GetDialogBoxManager() == null){
                        m_pGlobalVal.ShowErrorDialog("0001", string.Empty);
                    }
                }
            }
            // Reaching the play time limit closes any open menus, halts uploads and shows the
            // limit dialog. Returning here skips the rest of the frame, including the state
            // machine, camera control and ResetTime.
            if (m_pGlobalVal.CheckGameTimeLimit()){
                _CloseMenuWindow();
                m_pAutoUploadProc.StopAutoUpdate();
                m_pAutoUploadProc.ClearData();
                m_pGlobalVal.ShowErrorDialog("0599", string.Empty);
                m_eState = MapEditorState.Error;
                return;
            }
            // チュートリアル中で操作できない
            if (m_pTutorialMng.IsNotTouch()) {
                // While the tutorial blocks touches, the idle timer is reset and the frame stops
                // here. The remake queue, the tutorial goal checks, stamina, the state machine and
                // camera control all wait until touches are allowed again.
                m_pGlobalVal.ResetTime();
                return;
            }
        }


        //--------------------------------------------------------------------------
        // リメイク対象の施設のリメイク
        if (m_pRemakeFacilityList.Count > 0) {
            // This flag is set when one of the queued facilities is the one the player is holding,
            // so that open menus are closed once the whole queue has been rebuilt.
            bool bChildProc = false;
            // The loop walks backwards so that removing the current entry from the list inside the
            // loop does not shift entries that are still to be visited.
            for (int i = m_pRemakeFacilityList.Count - 1; i >= 0; --i) {
                FacilityBaseClass pclFacility = m_pRemakeFacilityList[i];
                // When the queued facility is the held object, every held reference and the saved
                // JSON snapshot are dropped first. The arrow and X-mark markers are unparented,
                // because Unity destroys child objects with their parent and the old GameObject is
                // destroyed below.
                if (m_pNewObjectBaseClass == pclFacility) {
                    //------------------------------------
                    // 手に持っているオブジェクトを外す
                    m_pNewObject = null;
                    m_pNewObjectBaseClass = null;
                    m_pNewObjectArrow.transform.parent = null;
                    m_pNewObjectXmark.transform.parent = null;
                    m_strOldFacilityJsonString = null;
                    bChildProc = true;
                }
                // オブジェクトの取り出し
                if (pclFacility != null) {
                    // 削除
                    m_pMapMng.DeleteFacility(pclFacility.gameObject, false);
                    // 新たしく作成
                    FacilityBaseClass pclBase = m_pMapMng.CreateFacility(pclFacility.gameObject, false);
                    // The replacement is built from the old GameObject after DeleteFacility has
                    // removed the old one from the map manager. It gets the general init, edit
                    // mode and group mask 1, and DataTransfer then copies the old instance's data
                    // into it.
                    pclBase.InitFacility();
                    pclBase.InitEditMode();
                    pclBase.SetGroupMask(1);
                    pclBase.DataTransfer(pclFacility);
                    // The old GameObject is destroyed only after DataTransfer has read from it.
                    Destroy(pclFacility.gameObject);
                    // リストから削除
                    m_pRemakeFacilityList.Remove(pclFacility);
                }
            }
            // Clear also drops any null entries the loop skipped, so the queue is empty after any
            // frame that found it non-empty.
            m_pRemakeFacilityList.Clear();
            // The close happens after the loop, so menus are closed once even if several queued
            // facilities matched the held object.
            if (bChildProc) {
                _CloseMenuWindow();
            }
            //-----------------------------------
            // バッヂの表示更新
            UpdateBadgeValue();
        }
        //------------------------------------------------
        // チュートリアル進行判定(毎フレームチェック)
        if (m_pTutorialMng.IsProcess()){
           // Each tutorial type has its own goal checks. Most of them fire only while the tutorial
           // is waiting (TutorialAction.WAIT) on one of the parameters that belong to that goal.
           // On success they jump to a fixed step with SetStep, then NextStep advances from that
           // step and YajirushiOff hides the guide arrow.
           if (m_pTutorialMng.IsTutorialProgress(Tutorial.Edit)) {
               // 金精製機の建造
               if (((m_pTutorialMng.GetNowAction() == TutorialAction.WAIT)&&
                    ((m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_MODEL)||
                     (m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_CRYSTAL_BTN) ||
                     (m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_DIALOG_YES_BTN) ))){
                   // A gold pump already on the map is used when one exists. Otherwise the held
                   // facility is tested instead, whatever its type. As soon as IsCompleteData
                   // reports it complete, the tutorial jumps to step 148 and advances.
                   FacilityBaseClass pclFacility = null;
                   pclFacility = m_pMapMng.GetFacilityData(FacilityType.GoldPomp);
                   // 金精製機がリストに存在しない場合
                   if (pclFacility == null) {
                       // 手に持っているのが金精製機の場合
                       pclFacility = m_pNewObjectBaseClass;
                   }
                   // 金精製機が建築もしくはアップグレードしている場合
                   if ((pclFacility != null) && (pclFacility.IsCompleteData())) {
                       m_pTutorialMng.SetStep(148);
                       m_pTutorialMng.NextStep();
                       m_pTutorialMng.YajirushiOff();
                   }
               }
               // 魔精製機の建造
               if (((m_pTutorialMng.GetNowAction() == TutorialAction.WAIT)&&
                    ((m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_MODEL)||
                     (m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_CRYSTAL_BTN) ||
                     (m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_DIALOG_YES_BTN) ))){
                   // The mana pump goal follows the same pattern as the gold pump. It falls back
                   // to the held facility and jumps to step 183 once that facility is complete.
                   FacilityBaseClass pclFacility = m_pMapMng.GetFacilityData(FacilityType.ManaPomp);
                   // 魔精製機がリストに存在しない場合
                   if (pclFacility == null) {
                       // 手に持っているのが魔精製機の場合
                       pclFacility = m_pNewObjectBaseClass;
                   }
                   // 魔精製機が建築もしくはアップグレードしている場合
                   if ((pclFacility != null) && (pclFacility.IsCompleteData())) {
                       m_pTutorialMng.SetStep(183);
                       m_pTutorialMng.NextStep();
                       m_pTutorialMng.YajirushiOff();
                   }
               }
               // 酒場施設系の配置(宿屋とガード小屋の両方を作成)
               if (m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE) {
                   // These flags track the placement goal: enough blocks, inn finished, inn
                   // present but unfinished, guard camp finished, and guard camp present but
                   // unfinished.
                   bool bBodyCheck      = false;
                   bool bInnCheck       = false;
                   bool bInnCreate      = false;
                   bool bGuardCheck     = false;
                   bool bGuardCreate    = false;
                   
                   // 施設数のチェック
                   if (m_pMapMng.GetBlockNum() >= 25) {
                       // Twenty-five or more blocks on the map satisfy the block part of this
                       // goal; a count of 24 does not.
                       bBodyCheck = true;
                   }
                   // 酒場施設系の配置チェック
                   if ((m_pMapMng.GetFacilityDataNum(FacilityType.Inn, true) > 0)) {
                       // An inn that exists but is not complete sets bInnCreate. Once it is
                       // complete, bInnCheck is set instead and the guide arrow in slot 0 is
                       // destroyed and nulled, so later frames skip the Destroy call.
                       FacilityBaseClass pclFacility = m_pMapMng.GetFacilityData(FacilityType.Inn);
                       if (pclFacility == null){ pclFacility = m_pNewObjectBaseClass;}
                       if (pclFacility != null){
                           bInnCreate = true;
                           if (pclFacility.IsCompleteData()) {
                               bInnCreate   = false;
                               bInnCheck = true;
                               if (m_pSakabaTutorialArrow[0]!=null){
                                   Destroy(m_pSakabaTutorialArrow[0]);
                               }
                               m_pSakabaTutorialArrow[0] = null;
                           }
                       }
                   }
                   if ((m_pMapMng.GetFacilityDataNum(FacilityType.GuardCamp, true) > 0)) {
                       // The guard camp is handled the same way as the inn, using arrow slot 1.
                       FacilityBaseClass pclFacility = m_pMapMng.GetFacilityData(FacilityType.GuardCamp);
                       if (pclFacility == null){ pclFacility = m_pNewObjectBaseClass;}
                       if (pclFacility != null){
                           bGuardCreate = true;
                           if (pclFacility.IsCompleteData()) {
                               bGuardCreate   = false;
                               bGuardCheck = true;
                               if (m_pSakabaTutorialArrow[1]!=null){
                                   Destroy(m_pSakabaTutorialArrow[1]);
                               }
                               m_pSakabaTutorialArrow[1] = null;
                           }
                       }
                   }
                   // When neither building is under construction, the guide arrow is pointed at
                   // the shop button. The comparison with m_pMapArrowTutorial skips the call when
                   // the arrow already targets that button. Example: a finished inn with no guard
                   // camp yet leaves both create flags false, so the shop arrow is set.
                   if ((bInnCreate == false)&&(bGuardCreate==false)&&(m_pMapArrowTutorial != TutorialParam.SHOP_BTN)){
                       InitTutorialArrow(TutorialParam.SHOP_BTN);
                   }
                   // The step completes only when all three parts hold together: at least 25
                   // blocks, a finished inn and a finished guard camp.
                   if (bBodyCheck && bInnCheck && bGuardCheck) {
                       m_pTutorialMng.YajirushiOff();
                       m_pTutorialMng.NextStep();
                   }               
               }
               // 酒場の配置       
               if (((m_pTutorialMng.GetNowAction() == TutorialAction.WAIT)&&
                    ((m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_MODEL)||
                     (m_pTutorialMng.GetNowParam() == TutorialParam.KOYOU_BTN)))){
                    // Having three or more hired knights, counted by GetEmploymentUnitCount with
                    // false, jumps the Edit tutorial to step 244 and advances it.
                    if (m_pGlobalVal.GetEmploymentUnitCount(CharacterType.PC_KNIGHT,false) >= 3) {
                        m_pTutorialMng.YajirushiOff();
                        m_pTutorialMng.SetStep(244);
                        m_pTutorialMng.NextStep();
                    }
               }
           }else if (m_pTutorialMng.IsTutorialProgress(Tutorial.ReEmploy)){
               // 酒場の配置       
               if (((m_pTutorialMng.GetNowAction() == TutorialAction.WAIT)&&
                    ((m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_MODEL)||
                     (m_pTutorialMng.GetNowParam() == TutorialParam.KOYOU_BTN)))){                    
                    // The re-employ tutorial's hiring goal counts archers instead of knights.
                    // Reaching three archers jumps it to step 20.
                    if (m_pGlobalVal.GetEmploymentUnitCount(CharacterType.PC_ARCHER,false) >= 3) {
                        m_pTutorialMng.YajirushiOff();
                        m_pTutorialMng.SetStep(20);
                        m_pTutorialMng.NextStep();
                    }
               }
               //ヒーロー研究所の建造
               if ((m_pTutorialMng.GetStep() < 49) &&
                  ((m_pTutorialMng.GetNowAction() == TutorialAction.WAIT)&&
                      ((m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_MODEL)||
                       (m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_CRYSTAL_BTN) ||
                       (m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_DIALOG_YES_BTN) ))){
                   // This check is only considered before step 49, so it stops firing once the
                   // jump to step 49 has happened. Unlike the Edit tutorial goals, success here
                   // also closes any open menu window.
                   FacilityBaseClass pclFacility = m_pMapMng.GetFacilityData(FacilityType.HeroBase);
                   // ヒーロー研究所がリストに存在しない場合
                   if (pclFacility == null) {
                       // 手に持っているのが建造物だった場合
                       pclFacility = m_pNewObjectBaseClass;
                   }
                   // 建造物が建築もしくはアップグレードしている場合
                   if ((pclFacility != null) && (pclFacility.IsCompleteData())) {
                       m_pTutorialMng.SetStep(49);
                       m_pTutorialMng.NextStep();
                       m_pTutorialMng.YajirushiOff();
                       _CloseMenuWindow();
                   }
               }
           }else if (m_pTutorialMng.IsTutorialProgress(Tutorial.PreMulti)){
               // Steps 23 to 31 wait for the heroes to leave their wait time. The loop visits
               // every hero entry, and any hero still waiting keeps bHeroWait true, which blocks
               // the jump to step 33.
               if ((23 <= m_pTutorialMng.GetStep()) && (m_pTutorialMng.GetStep() < 32)) {
                   bool bHeroWait = false;
                   for (int i = m_pGlobalVal.GetHeroDataNum() - 1; i >= 0; --i) {
                       HeroInfo pclHeroInfo = m_pGlobalVal.GetHeroData(i);
                       if (CharacterManager.Instance.IsHeroWaitTime(pclHeroInfo.GetCharacterType())) {
                           bHeroWait = true;
                       }
                   }
                   if (bHeroWait == false) {
                       m_pTutorialMng.SetStep(33);
                       m_pTutorialMng.NextStep();
                       m_pTutorialMng.YajirushiOff();
                       _CloseMenuWindow();
                   }
               }else{

                   //砦の建造
                   if ((86 <= m_pTutorialMng.GetStep()) && (m_pTutorialMng.GetStep() < 92) &&
                      ((m_pTutorialMng.GetNowAction() == TutorialAction.WAIT)&&
                       ((m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_MODEL)||
                        (m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_CRYSTAL_BTN) ||
                        (m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_DIALOG_YES_BTN) ))){
                       // The fortress goal applies only in steps 86 to 91 and jumps to step 92.
                       // The checks form an else-if chain, so a step in that range with a
                       // different parameter falls through to the step 130 and 176 tests, which
                       // cannot match it.
                       FacilityBaseClass pclFacility = m_pMapMng.GetFacilityData(FacilityType.Fortress);
                       // 砦がリストに存在しない場合
                       if (pclFacility == null) {
                           // 手に持っているのが建造物だった場合
                           pclFacility = m_pNewObjectBaseClass;
                       }
                       // 建造物が建築もしくはアップグレードしている場合
                       if ((pclFacility != null) && (pclFacility.IsCompleteData())) {
                           m_pTutorialMng.SetStep(92);
                           m_pTutorialMng.NextStep();
                           m_pTutorialMng.YajirushiOff();
                           _CloseMenuWindow();
                       }
                   }else if ((m_pTutorialMng.GetStep() == 130) || (m_pTutorialMng.GetStep() == 131)){
                       // Steps 130 and 131 wait for at least two workers, then jump to step 140
                       // and close any open menu.
                       if (m_pGlobalVal.GetWorkerNum() >= 2){
                           m_pTutorialMng.YajirushiOff();
                           m_pTutorialMng.SetStep(140);
                           m_pTutorialMng.NextStep();
                           _CloseMenuWindow();
                       }
                   }else if ((176 <= m_pTutorialMng.GetStep()) && (m_pTutorialMng.GetStep() < 181) &&
                      ((m_pTutorialMng.GetNowAction() == TutorialAction.WAIT)&&
                       ((m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_MODEL)||
                        (m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_CRYSTAL_BTN) ||
                        (m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_DIALOG_YES_BTN) ))){
                       // The archer tower goal is checked in steps 176 to 180. Once the tower is
                       // complete, the tutorial jumps to step 182.
                       FacilityBaseClass pclFacility = m_pMapMng.GetFacilityData(FacilityType.ArrowTower);
                       // アーチャータワーがリストに存在しない場合
                       if (pclFacility == null) {
                           // 手に持っているのが建造物だった場合
                           pclFacility = m_pNewObjectBaseClass;
                       }
                       // 建造物が建築もしくはアップグレードしている場合
                       if ((pclFacility != null) && (pclFacility.IsCompleteData())) {
                           m_pTutorialMng.SetStep(182);
                           m_pTutorialMng.NextStep();
                           m_pTutorialMng.YajirushiOff();
                           _CloseMenuWindow();
                       }
                   }
               }
           }
        }
        // ---------------------------------------------
        // こころ回復時間
        if (m_bSpEvent) {
            // Stamina only refills while m_bSpEvent is set. Below 3, one point is gained for each
            // full four hours since the stored last time, and the countdown label is shown. At 3
            // or more the countdown is hidden instead.
            int nStaminaNum = m_pGlobalVal.GetPlayerInfo().GetStaminaNum();
            // 最大数以上持てない
            if (nStaminaNum < 3) {
                // 回復時間更新
                long lStaminaLastDate = 0;
                DateTime clStaminaTime;
                // The last recovery time is stored as the decimal string of a DateTime.ToBinary
                // value. When the string cannot be parsed, the current time is both used and
                // stored, which starts a fresh four-hour period.
                if (Int64.TryParse(m_pGlobalVal.GetPlayerInfo().GetStaminaLastTime(), out lStaminaLastDate)) {
                    clStaminaTime = DateTime.FromBinary(lStaminaLastDate);
                } else {
                    clStaminaTime = m_pGlobalVal.GetNowTime();
                    m_pGlobalVal.GetPlayerInfo().UpdateStaminaLastTime(clStaminaTime);
                }
                TimeSpan clTimeSpan = m_pGlobalVal.GetNowTime().Subtract(clStaminaTime);
                if (clTimeSpan.TotalHours >= 4) {
                    // Only whole four-hour periods count. Example: last time 10:00 and now 19:30
                    // gives 9.5 hours, so 2 points are added and the stored time moves to 18:00.
                    // The 1.5 hours already elapsed then count toward the next point.
                    int iChgValue = (int)(clTimeSpan.TotalHours / 4);
                    DateTime clRecovryTime = clStaminaTime.Add(new TimeSpan(4 * iChgValue, 0, 0));
                    // This keeps the stored recovery time from ever being later than the current
                    // time.
                    if (clRecovryTime > m_pGlobalVal.GetNowTime()){
                        clRecovryTime = m_pGlobalVal.GetNowTime();
                    }
                    m_pGlobalVal.GetPlayerInfo().AddStaminaNum(iChgValue);
                    m_pGlobalVal.GetPlayerInfo().UpdateStaminaLastTime(clRecovryTime);
                    // The stamina change is queued for the next upload.
                    m_pAutoUploadProc.AddStaminaUpdate();
                }
                // 表示
                if (m_pStaminaTimeObj.activeSelf == false) {
                    m_pStaminaTimeObj.SetActive(true);
                }
                // The label is rebuilt on every frame while stamina is below 3, from the localized
                // prefix and the text that GetStaminaMaxTime returns.
                m_pStaminaTimeLabel.text = m_pMsg.GetText(Msg.DLG_STAMINA_RECOVERY_TIME) + m_pGlobalVal.GetStaminaMaxTime();
            }else{
                if (m_pStaminaTimeObj.activeSelf == true) {
                    m_pStaminaTimeObj.SetActive(false);
                }
            }
        }

        //==============================================================================
        // 状態により処理を分ける
        //==============================================================================
        switch (m_eState) {
        // First frame of the scene. Sleep timeout and display scaling are applied here. Coming
        // from the title screen, the stored notice counts are applied and loading starts at once.
        // Coming from any other scene, the player data is downloaded first, and the Download state
        // starts loading when that finishes.
        case MapEditorState.None:      //!< 初期化
            // スリープ時間設定
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            // Androidの場合の拡大率の読み込みはここで行う
            GlobalVariable.Instance.DisplayScaling();
            if (GlobalVariable.Instance.LastSceneMode == SceneMode.Title){
                // サーバー通知の値を反映
                ServerNoticeValue clNoticeValue = m_pGlobalVal.GetNoticeValue();
                // The battle, present and capture counts go in through one SetValue overload and
                // the friend count through another.
                m_pServerNoticeValue.SetValue(clNoticeValue.GetBattleValue(), clNoticeValue.GetPresentValue(), clNoticeValue.GetCaptureValue());
                m_pServerNoticeValue.SetValue(clNoticeValue.GetFriendValue());
                // ロード処理開始
                _StartLoad();
                m_eState = MapEditorState.Load;
            }else{
                // サーバーからプレイヤーの情報を取得
                _ServerPlayerDataDownload();
                m_eState = MapEditorState.Download;
            }
            break;
        // _ServerPlayerDataDownloadProc is polled once per frame and must return true before
        // _StartLoad runs.
        case MapEditorState.Download://!< サーバーからプレイヤー情報取得中
            if (_ServerPlayerDataDownloadProc()){
                // ロード処理開始
                _StartLoad();
                m_eState = MapEditorState.Load;
            }
            break;
        // This method never moves the scene out of Load by itself; m_eState has to be changed from
        // outside this switch.
        case MapEditorState.Load: //!< ロード中
            break;
        // A one-frame setup before StandbyWait: map touches are enabled again, the operation
        // menu's facility name is cleared and the battle menu UI is hidden.
        case MapEditorState.StandbyInit: //!< 通常状態初期化
            m_eState = MapEditorState.StandbyWait;
            // コリジョン操作 : ON
            m_pMapMng.SetCollectButtonTouch(true);
            // 操作メニューの名称消去
            m_pOparationMenuMng.SetFacilityName(null);
            // バトルレベル選択タイトル消去
            _SetBattleMenuUI(false);
            break;
        // The top-level UI is shown, and the battle level, rental hero and battle log menus are
        // reset and hidden. Then the screen transition is ended and FadeIn waits for it.
        // BroadcastMessage with DontRequireReceiver sends inuOnResetMessage to the object and its
        // children without failing when no component handles it.
        case MapEditorState.StandbyWait:  //!< 通常状態警備
            m_pInfomationUiObj.SetActive(true);
            m_pTopMenuObj.SetActive(true);
            m_pSubEditorMenuObj.SetActive(true);
            // バトルレベル選択
            m_pBattleLevelSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
            m_pBattleLevelSelMenuObj.SetActive(false);
            // レンタルヒーロー選択
            m_pRentalHeroSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
            m_pRentalHeroSelMenuObj.SetActive(false);
            // リプレイ
            m_pRentalHeroSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
            m_pRentalHeroSelMenuObj.SetActive(false);
            m_pBattleLogMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
            m_pBattleLogMenuObj.SetActive(false);
            // コリジョン操作 : ON
            m_pMapMng.SetCollectButtonTouch(true);
            // フェードイン開始
            m_pFadeMng.EndTransition();
            m_eState = MapEditorState.FadeIn;
            break;
        // This runs once the fade has finished. It sets Standby and may override it in the same
        // frame with the first popup that applies: notice page (first visit only), defense result,
        // ranking announcement, tutorial resume, special event ending, then the new magic lab
        // check.
        case MapEditorState.FadeIn: //!< フェードイン
            if (m_pFadeMng.IsFade() == false) {
                // インフォメーション表示
                m_pTopMenuObj.SetActive(true);
                // 操作関連
                m_pSubEditorMenuObj.SetActive(true);
                m_pSubEditorMenuMng.Initialize();
                // Broken facilities are repaired ten seconds after the fade ends. The Standby case
                // compares the current time with m_tRecoveryFacilityTime and performs the repair.
                if (m_pMapMng.IsBrokenFacility()){
                    TimeSpan pclTimeSpan = new TimeSpan(0,0,10);
                    m_tRecoveryFacilityTime = GlobalVariable.Instance.GetNowTime().Add(pclTimeSpan);
                    m_bIsRecoveryFacility = true;
                }
                // コリジョン制御 : ON
                m_pMapMng.SetCollectButtonTouch(true);
                // 次の処理
                m_eState = MapEditorState.Standby;
                // m_bFirstFlag limits the notice page to the first standby after entering the
                // scene. It is cleared when the defense and ranking popups finish, or when the
                // notice or present menu closes without opening another popup.
                if (m_bFirstFlag) {
                    //お知らせ表示
                    if ((m_pGlobalVal.ForceNoticeFlag == true) || ((m_pGlobalVal.GetSystemData().showInfo == 1) && (m_pGlobalVal.GetDispInfomationFlag() == false))) {
                        // The notice page is shown when it is forced, or when the system data
                        // enables it (showInfo equals 1) and it has not been shown yet. Its
                        // address carries the player UID and server SID as query values. The break
                        // skips the later popups; NewsInfo resumes the chain when the page closes.
                        string strURL = m_pGlobalVal.NoticeURL + "?uid=" + m_pGlobalVal.GetPlayerUID() + "&sid=" + m_pGlobalVal.GetServerSID();
                        // 各メニュー非表示
                        _MenuAllDispOFF();
                        m_pNewsMenuObj.SetActive(true);
                        m_pNewsMenuMng.Initialize(WebViewStyle.Startup, strURL);
                        m_pGlobalVal.SetDispInfomationFlag();
                        m_eState = MapEditorState.NewsInfo;
                        break;
                    }
                }
                /// 防衛情報表示
                if (m_pGlobalVal.IsDefenseInfo()) {
                    // The defense result takes priority over the ranking announcement. When the
                    // defense menu closes, the DefenseInfo case goes on to the ranking
                    // announcement if one is pending.
                    m_pGlobalVal.ShowDefenseResultMenu();
                    m_eState = MapEditorState.DefenseInfo;
                }/// ランキング通知
                else if (m_pGlobalVal.IsRankingAnnounce()) {
                    m_pGlobalVal.ShowRankingAnnounceMenu();
                    m_eState = MapEditorState.RankingAnnounce;
                }//チュートリアルメッセージ開始
                else if (m_pTutorialMng.IsProcess() == false) {
                    // A saved tutorial index of PreMulti, Multi, Single1, Edit, ReEmploy or
                    // Single2 resumes that tutorial. Any other index moves on to the special event
                    // checks instead.
                    if ((m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.PreMulti)||
                        (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Multi) ||
                        (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Single1) ||
                        (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Edit) ||
                        (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.ReEmploy) ||
                        (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Single2)) {
                        // Multi and ReEmploy always restart from step 0. The other tutorials
                        // continue from their saved step.
                        if ((m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Multi)||
                            (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.ReEmploy)) {
                            m_pGlobalVal.GetPlayerInfo().SetTutorialStep(0);
                        }
                        // InitMode is called with the yellow colour and zeros for the last two
                        // arguments. The saved step is then applied, and NextStep advances from
                        // it.
                        m_pTutorialMng.InitMode((Tutorial)m_pGlobalVal.GetPlayerInfo().GetTutorialIndex(),MaidColor.Yellow,0,0);
                        m_pTutorialMng.SetStep(m_pGlobalVal.GetPlayerInfo().GetTutorialStep());
                        m_pTutorialMng.NextStep();
                        m_pInfomationMenuMng.Reflesh();
                    }
                    else{
                        // プレイヤースペシャルイベントの開始フラグを確認
                        // スペシャルイベントの開始フラグが立っているかチェック
                        CheckSpecialEvent();
                        // When a special event ending scene is due, the single play map menu opens
                        // with that scene's ID. Otherwise the new magic lab check runs.
                        int nSpManzaiID;
                        // スペシャルイベント漫才
                        if (_CheckSpecialEventEndManzaiFlag(out nSpManzaiID)){
                            // Offence capacity, the facility table and the employ unit, magic and
                            // special decoration lists are refreshed before the single play menu
                            // opens. These are the same rebuilds the battle selection runs before
                            // leaving the editor.
                            GlobalVariable.Instance.UpdateOffenceCapacity();
                            m_pMapMng.CreateFaciiltyTable();
                            UnitManager.Instance.CreateEmployUnitList();
                            MagicManager.Instance.CreateEmployMagicList();
                            SpecialDecoManager.Instance.UpdateSpdDecoList();
                            // 各メニュー非表示
                            _MenuAllDispOFF();
                            m_pSingleMapMenuObj.SetActive(true);
                            m_pSingleMapMenuMng.Initialize(nSpManzaiID);
                            m_eState = MapEditorState.SingleMapMenu;
                            SoundManager.Instance.StopBGM();
                            SoundManager.Instance.PlayBGM(BGM_LIST.SELECT_01, true);
                        }
                        else{
                            _CheckNewMagicLabo();
                        }
                    }
                }
            }
            break;
        // Skip-tutorial dialog. OK stops and clears uploads and starts the skip request. Any other
        // close restores the editor UI and advances the tutorial by one step. Either way the
        // dialog object is hidden once it has closed.
        case MapEditorState.TutorialSkipDlg://!< スキップダイアログ
            if (m_pDialogBoxMng.IsClose()) {
                if (m_pDialogBoxMng.IsOk()) {
                    // AutoUpdate:強制停止
                    m_pAutoUploadProc.StopAutoUpdate();
                    m_pAutoUploadProc.ClearData();
                    _TutorialSkipWait();
                    m_eState = MapEditorState.TutorialSkipWait;
                } else {
                    // インフォメーション表示
                    m_pInfomationUiObj.SetActive(true);
                    m_pTopMenuObj.SetActive(true);
                    // 操作関連
                    m_pSubEditorMenuObj.SetActive(true);
                    m_pTutorialMng.NextStep();
                    m_eState = MapEditorState.Standby;
                }
                m_pDialogBoxObj.SetActive(false);
            }
            break;
        case MapEditorState.TutorialSkipWait://!< スキップウェイト
            // The skip request is polled on each frame. When it completes, the transition starts
            // and TutorialSkipFade reloads the scene.
            if (_TutorialSkipWaitProc()) {
                // フェードアウトここから
                m_pFadeMng.StartTransitionIn();
                m_eState = MapEditorState.TutorialSkipFade;
            }
            break;
        case MapEditorState.TutorialSkipFade://!< スキップゲーム開始
            // After the transition, dialogs, effects, character resources and facility data are
            // released and the MapEditor scene is loaded again. Because LastSceneMode is
            // MapEditor, the new scene's None state takes the download path.
            if (m_pFadeMng.IsFade() == false) {
                GlobalVariable.Instance.CloseDialog();
                m_pEffMng.ReleaseEffect();
                CharacterManager.Instance.DestroyCharaResource();
                m_pMapMng.ReleaseFacilityData();
                SoundManager.Instance.StopSE();
                m_pGlobalVal.LastSceneMode = SceneMode.MapEditor;
                Application.LoadLevel("MapEditor");
            }
            break;
        // Battle selection menu. bExit requests a close. bWindowFlag stays true unless a play
        // button started its flow, and only while it is true can this case fall back to Standby at
        // its end.
        case MapEditorState.BattleSelectMenu: //!< 戦闘開始選択メニュー
            {
                // 退出ボタンが押されているかどうか
                bool bExit = false;
                // ウィンドウは開いているかどうか？
                bool bWindowFlag = true;
                int nManzai = 0;
                // 戻る
                if (m_pGlobalVal.IsPressBackKey()) {
                    // The back key counts as a close request, the same as tapping outside the
                    // menu.
                    bExit = true;
                }
                // A play button is acted on only once the employ list is fully closed. The first
                // frame hides the list and returns, and later frames keep returning until IsClose
                // reports true.
                if (m_eSelectButton == TouchObject.SinglePlayBtn ||
                    m_eSelectButton == TouchObject.MultiPlayBtn) {
                    // 傭兵リストが開いている場合
                    if (m_pEmployItemListMng.IsDisp()) {
                        // 傭兵リストを閉じる
                        m_pEmployItemListMng.SetDisp(false);
                        m_pGlobalVal.ResetTime();
                        return;
                    } else if (!m_pEmployItemListMng.IsClose()) {
                        // 傭兵リストが閉じきっていない場合
                        m_pGlobalVal.ResetTime();
                        return;
                    }

                    // Before leaving the editor, offence capacity, the facility table and the
                    // employ unit, magic and decoration lists are rebuilt, and all pending upload
                    // data is sent.
                    GlobalVariable.Instance.UpdateOffenceCapacity();
                    m_pMapMng.CreateFaciiltyTable();
                    UnitManager.Instance.CreateEmployUnitList();
                    MagicManager.Instance.CreateEmployMagicList();
                    SpecialDecoManager.Instance.UpdateSpdDecoList();

                    // 同期信号で操作情報も同期する
                    m_pAutoUploadProc.SendAllData();

                    m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pTopMenuObj.SetActive(false);
                    m_pSubEditorMenuObj.SetActive(false);
                    // 押されているボタンによって処理を分ける
                    switch (m_eSelectButton) {
                    case TouchObject.SinglePlayBtn: // シングルプレイボタンが押された
                        // 各メニュー非表示
                        _MenuAllDispOFF();
                        // In the tutorial step that waits on the single play button, the tutorial
                        // advances and the menu opens normally. Otherwise, a pending special event
                        // opening scene starts the Sp1_begin tutorial and switches to
                        // SpEventManzai, which opens the menu when that tutorial ends. The break
                        // skips opening it here.
                        if (m_pTutorialMng.GetNowParam() == TutorialParam.SINGLE_BTN){
                            m_pTutorialMng.NextStep();
                            m_pTutorialUI.YajirushiOff();
                        }else if (_CheckSpecialEventStartManzaiFlag(out nManzai)){ 
                            
                            m_pTutorialMng.InitMode(Tutorial.Sp1_begin, MaidColor.Red, nManzai, TutorialManager.SpEventStartID);
                            m_pTutorialMng.NextStep();
                            m_eState = MapEditorState.SpEventManzai;
                            break;
                        }
                        m_pSingleMapMenuObj.SetActive(true);
                        m_pSingleMapMenuMng.Initialize();
                        m_eState = MapEditorState.SingleMapMenu;
                        SoundManager.Instance.StopBGM();
                        SoundManager.Instance.PlayBGM(BGM_LIST.SELECT_01, true);
                        break;
                    case TouchObject.MultiPlayBtn:  // マルチプレイボタンが押された
                        // マッチングに必要な金があるか確認する
                        if (m_pGlobalVal.IsSufficientAssetCost(AssetCostKind.Gold,FacilityItemManager.Instance.GetMatchingCost()) == false){
                            // Without enough gold for the matching cost, an OK-only dialog opens
                            // and the state becomes BattleSelectMenuError. Returning here skips
                            // the close handling at the end of this case.
                            m_pDialogBoxObj.SetActive(true);
                            m_pDialogBoxMng.Initialize(BtnType.OkBtn, m_pMsg.GetText(Msg.DLG_MALTIPLAY_TITLE),
                                m_pMsg.GetText(Msg.DLG_MATCHING_ERROR_MSG), false, 0, BtnItemType.Crystal,string.Empty);
                            m_eSelectButton = TouchObject.None;
                            m_eState = MapEditorState.BattleSelectMenuError;
                            m_pGlobalVal.ResetTime();  
                            return;
                        }
                        // With a shield active, the player is asked first, because OK in
                        // BattleSelectDialog ends the shield by setting its end time to now. With
                        // no shield, the flow goes straight to the rental hero menu.
                        if (GlobalVariable.Instance.IsShieldTime()) {
                            m_pDialogBoxObj.SetActive(true);
                            m_pDialogBoxMng.Initialize(BtnType.SelectBtn, m_pMsg.GetText(Msg.DLG_SHIELD_TITLE),
                                m_pMsg.GetText(Msg.DLG_SHIELD_LABEL), false, 0, BtnItemType.Crystal,string.Empty);
                            m_eSelectButton = TouchObject.None;
                            m_eState = MapEditorState.BattleSelectDialog;
                        } else {
                            m_eState = MapEditorState.RentalHeroSelMenuInit;
                        }
                        break;
                    default:
                        break;
                    }
                    // bWindowFlag false keeps the close check at the end of this case from sending
                    // the scene back to Standby on the same frame the play flow started.
                    bWindowFlag = false;
                    m_eSelectButton = TouchObject.None;
                } else {
                    switch (m_eSelectButton) {
                    // With no button pressed, a shop request from the dialog box hides the battle
                    // menu UI and opens the shop on its treasure tab.
                    case TouchObject.None:
                        // ショップボタンが押された場合
                        if (m_pDialogBoxMng.IsShop()) {
                            _SetBattleMenuUI(false);
                            // ショップボタンが押されたので、各処理へ以降する
                            m_eSelectButton = TouchObject.None;
                            m_eDispShopType = ShopMenuDisp.ShopTreasure;
                            m_eState = MapEditorState.ShopMenuInit;
                            m_eSelectButton = TouchObject.None;
                            m_pDialogBoxObj.SetActive(false);
                            m_pDialogBoxMng.AllFlagOff();
                        }
                        break;
                    // Any other button pressed while this menu is open counts as a close request.
                    default:
                        // 違うボタンを押された
                        bExit = true;
                        break;
                    }
                }

                // メニュー外のタッチまたは戻る
                if (((m_pInputMng.IsTouchGUI() == false) && (m_pInputMng.GetState() == InputManager.State.Ended)) || (bExit)) {
                    // チュートリアル中は閉じない
                    if (m_pTutorialMng.IsProcess()){
                        // The tutorial step that waits on the single play button keeps the menu
                        // open against outside taps and the back key.
                        if (m_pTutorialMng.GetNowParam() == TutorialParam.SINGLE_BTN){
                            m_pGlobalVal.ResetTime();  
                            return;
                        }
                    }
                    // 傭兵リストを閉じる
                    if (!m_pEmployItemListMng.IsTouch()) {
                        // The employ list is told to close unless it is being touched. The actual
                        // return to Standby waits for the check below to see the list fully
                        // closed.
                        m_pEmployItemListMng.SetDisp(false);
                    }
                }
                // バトルメニューを閉じる処理が行われいているか
                if (!m_pEmployItemListMng.IsDisp() && m_pEmployItemListMng.IsClose() && bWindowFlag) {
                    // The menu closes only when the list reports both not displayed and fully
                    // closed, and no play flow started in this frame.
                    _SetBattleMenuUI(false);
                    // ボタンが押されたフラグをクリア
                    m_eSelectButton = TouchObject.None;
                    // 待機状態へ移行
                    m_eState = MapEditorState.Standby;
                    m_pMapMng.SetCollectButtonTouch(true);
                }
            }
            break;
        case MapEditorState.BattleSelectDialog: //!< 戦闘開始選択警備ダイアログ
            // OK ends the shield by storing the current time as its end time in ToBinary string
            // form. It then queues the shield sync and refreshes the info panel before the rental
            // hero menu. OK is tested before IsClose, so a dialog that reports both takes this
            // branch.
            if (m_pDialogBoxMng.IsOk()) {
                m_pGlobalVal.SetShieldEndTime(m_pGlobalVal.GetNowTime().ToBinary().ToString());
                m_pAutoUploadProc.AddSyncShieldTime(m_pGlobalVal.GetNowTime());
                m_pInfomationMenuMng.Reflesh();
                // ボタンが押されたフラグをクリア
                m_eSelectButton = TouchObject.None;
                m_eState = MapEditorState.RentalHeroSelMenuInit;
                m_pDialogBoxObj.SetActive(false);
                m_pDialogBoxMng.AllFlagOff();
            } else if (m_pDialogBoxMng.IsClose()) {
                // Cancelling brings the editor menus back and returns to Standby without starting
                // a match.
                _SetBattleMenuUI(false);
                m_pTopMenuObj.SetActive(true);
                m_pSubEditorMenuObj.SetActive(true);
                m_pDialogBoxObj.SetActive(false);
                m_pDialogBoxMng.AllFlagOff();
                _SetBattleMenuUI(false);
                // ボタンが押されたフラグをクリア
                m_eSelectButton = TouchObject.None;
                m_eState = MapEditorState.Standby;
            }
            break;
        case MapEditorState.BattleSelectMenuError: //!< 戦闘開始選択メニューダイアログ
            // Either button dismisses the not-enough-gold dialog and returns to Standby with map
            // touches enabled again.
            if (m_pDialogBoxMng.IsOk() || m_pDialogBoxMng.IsClose()) {
                m_pTopMenuObj.SetActive(true);
                m_pSubEditorMenuObj.SetActive(true);
                m_pDialogBoxObj.SetActive(false);
                m_pDialogBoxMng.AllFlagOff();
                _SetBattleMenuUI(false);
                // ボタンが押されたフラグをクリア
                m_eSelectButton = TouchObject.None;
                m_eState = MapEditorState.Standby;
                MapManager.Instance.SetCollectButtonTouch(true);
            }
            break;
        case MapEditorState.EndMessage://アプリ終了確認ダイアログ
            // Quitting sends all pending data and starts a black fade. Fade then saves the map
            // data and switches to End, where m_bAppliQuit makes it call Application.Quit instead
            // of loading a scene.
            if (m_pDialogBoxMng.IsOk()) {
                m_pAutoUploadProc.SendAllData();
                // アプリケーション終了
                m_bAppliQuit = true;
                m_pDialogBoxMng.AllFlagOff();
                // フェードアウトここから
                m_pFadeMng.StartBlackFadeOut(1f);
                m_eState = MapEditorState.Fade;
            } else if (m_pDialogBoxMng.IsClose()) {
                // Cancelling the quit dialog just hides it and returns to Standby.
                m_pDialogBoxMng.AllFlagOff();
                m_pDialogBoxObj.SetActive(false);
                m_eState = MapEditorState.Standby;
            }
            break;
        // Both popups share this case, and m_eState decides which manager to poll and which stored
        // data to clear.
        case MapEditorState.DefenseInfo:       //!< 防衛情報メニュー
        case MapEditorState.RankingAnnounce:   //!< ランキング通知表示メニュー
            bool bMenuClose = false;
            if (m_eState == MapEditorState.DefenseInfo) {
                // The defense menu is reached through GlobalVariable's manager; the ranking menu
                // is checked through a GlobalVariable method.
                bMenuClose = m_pGlobalVal.GetDefenseMenuManager().IsClose();
            } else if (m_eState == MapEditorState.RankingAnnounce) {
                bMenuClose = m_pGlobalVal.IsCloseRankingAnnounceMenu();
            }
            // メニューが閉じた
            if (bMenuClose)
            {
                if (m_eState == MapEditorState.DefenseInfo) {
                    m_pGlobalVal.CloseDefenseMenu();
                    // 存在していたら防衛結果を削除
                    m_pGlobalVal.SetDefenseInfo(null);
                }
                else if (m_eState == MapEditorState.RankingAnnounce) {
                    m_pGlobalVal.ReleaseRankingAnnounceMenu();
                    // 存在していたらランキング通知を削除
                    m_pGlobalVal.SetRankingAnnounceItem(null);
                }
                // 待機状態
                m_eState = MapEditorState.Standby;
                // Clearing m_bFirstFlag here stops a later notice or present close from running
                // the first-visit chain again. A closed defense menu can still be followed by a
                // pending ranking announcement in the same frame. After that, the tutorial resume
                // and special event checks run as in FadeIn.
                m_bFirstFlag = false;
                {   /// ランキング通知
                    if (m_pGlobalVal.IsRankingAnnounce()) {
                        m_pGlobalVal.ShowRankingAnnounceMenu();
                        m_eState = MapEditorState.RankingAnnounce;
                    } else if (m_pTutorialMng.IsProcess() == false) {
                        if ((m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.PreMulti)||
                            (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Multi) ||
                            (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Single1) ||
                            (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Edit) ||
                            (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.ReEmploy) ||
                            (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Single2)) {
                            if ((m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Multi)||
                                (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.ReEmploy)) {
                                m_pGlobalVal.GetPlayerInfo().SetTutorialStep(0);
                            }
                            m_pTutorialMng.InitMode((Tutorial)m_pGlobalVal.GetPlayerInfo().GetTutorialIndex(),MaidColor.Yellow,0,0);
                            m_pTutorialMng.SetStep(m_pGlobalVal.GetPlayerInfo().GetTutorialStep());
                            m_pTutorialMng.NextStep();
                            m_pInfomationMenuMng.Reflesh();
                        }
                        else{
                            // プレイヤースペシャルイベントの開始フラグを確認
                            // スペシャルイベントの開始フラグが立っているかチェック
                            CheckSpecialEvent();
                            int nSpManzaiID;
                            // スペシャルイベント漫才
                            if (_CheckSpecialEventEndManzaiFlag(out nSpManzaiID)){
                                GlobalVariable.Instance.UpdateOffenceCapacity();
                                m_pMapMng.CreateFaciiltyTable();
                                UnitManager.Instance.CreateEmployUnitList();
                                MagicManager.Instance.CreateEmployMagicList();
                                SpecialDecoManager.Instance.UpdateSpdDecoList();
                                // 各メニュー非表示
                                _MenuAllDispOFF();
                                m_pSingleMapMenuObj.SetActive(true);
                                m_pSingleMapMenuMng.Initialize(nSpManzaiID);
                                m_eState = MapEditorState.SingleMapMenu;
                                SoundManager.Instance.StopBGM();
                                SoundManager.Instance.PlayBGM(BGM_LIST.SELECT_01, true);
                            }
                            else{
                                _CheckNewMagicLabo();
                            }
                        }
                    }
                }
            }
            break;
        // Notice page. When it closes, the editor UI returns. On the first visit, the chain
        // continues: defense result, ranking, tutorial resume or special event. The breaks that
        // open another popup leave m_bFirstFlag set, and that popup's own close handling decides
        // what follows.
        case MapEditorState.NewsInfo:  //!< お知らせ表示
            // メニュー終了確認
            if (m_pNewsMenuMng.IsClose())
            {
                m_pNewsMenuObj.SetActive(false);
                m_pInfomationUiObj.SetActive(true);
                m_pTopMenuObj.SetActive(true);
                m_pSubEditorMenuObj.SetActive(true);
                m_pMapMng.SetCollectButtonTouch(true);
                // 待機状態
                m_eState = MapEditorState.Standby;
                if (m_bFirstFlag) {
                    /// 防衛結果表示
                    if (m_pGlobalVal.IsDefenseInfo()) {
                        m_pGlobalVal.ShowDefenseResultMenu();
                        m_eState = MapEditorState.DefenseInfo;
                        break;
                    } /// ランキング通知
                    else if (m_pGlobalVal.IsRankingAnnounce()) {
                        m_pGlobalVal.ShowRankingAnnounceMenu();
                        m_eState = MapEditorState.RankingAnnounce;
                        break;
                    }//チュートリアルメッセージ開始
                    else if (m_pTutorialMng.IsProcess() == false) {
                        if ((m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.PreMulti)||
                            (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Multi) ||
                            (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Single1) ||
                            (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Edit) ||
                            (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.ReEmploy) ||
                            (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Single2)) {
                            if ((m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Multi)||
                                (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.ReEmploy)) {
                                m_pGlobalVal.GetPlayerInfo().SetTutorialStep(0);
                            }
                            m_pTutorialMng.InitMode((Tutorial)m_pGlobalVal.GetPlayerInfo().GetTutorialIndex(),MaidColor.Yellow,0,0);
                            m_pTutorialMng.SetStep(m_pGlobalVal.GetPlayerInfo().GetTutorialStep());
                            m_pTutorialMng.NextStep();
                            m_pInfomationMenuMng.Reflesh();
                        }
                        else{
                            // プレイヤースペシャルイベントの開始フラグを確認
                            // スペシャルイベントの開始フラグが立っているかチェック
                            CheckSpecialEvent();
                            int nSpManzaiID;
                            // スペシャルイベント漫才
                            if (_CheckSpecialEventEndManzaiFlag(out nSpManzaiID)){
                                GlobalVariable.Instance.UpdateOffenceCapacity();
                                m_pMapMng.CreateFaciiltyTable();
                                UnitManager.Instance.CreateEmployUnitList();
                                MagicManager.Instance.CreateEmployMagicList();
                                SpecialDecoManager.Instance.UpdateSpdDecoList();
                                // 各メニュー非表示
                                _MenuAllDispOFF();
                                m_pSingleMapMenuObj.SetActive(true);
                                m_pSingleMapMenuMng.Initialize(nSpManzaiID);
                                m_eState = MapEditorState.SingleMapMenu;
                                SoundManager.Instance.StopBGM();
                                SoundManager.Instance.PlayBGM(BGM_LIST.SELECT_01, true);
                                break;
                            }
                            else{
                                _CheckNewMagicLabo();
                            }
                        }
                    }
                    // Reached unless a defense, ranking or special event menu was opened above, so
                    // the first-visit chain ends here.
                    m_bFirstFlag = false;
                }
            }
            break;
        // Closing the present menu mirrors the notice close, but its first-visit chain has no
        // ranking announcement step.
        case MapEditorState.PresentMenu: //!< プレゼント選択メニュー
            // メニュー終了確認
            if (m_pPresentMenuMng.IsClose()) {
                m_pPresentMenuObj.SetActive(false);
                m_pInfomationUiObj.SetActive(true);
                m_pTopMenuObj.SetActive(true);
                m_pSubEditorMenuObj.SetActive(true);
                m_pMapMng.SetCollectButtonTouch(true);
                // 待機状態
                m_eState = MapEditorState.Standby;
                /// 防衛結果表示
                if (m_bFirstFlag) {
                    if (m_pGlobalVal.IsDefenseInfo()) {
                        m_pGlobalVal.ShowDefenseResultMenu();
                        m_eState = MapEditorState.DefenseInfo;
                        break;
                    }//チュートリアルメッセージ開始
                    else if (m_pTutorialMng.IsProcess() == false) {
                        if ((m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.PreMulti)||
                            (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Multi) ||
                            (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Single1) ||
                            (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Edit) ||
                            (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.ReEmploy) ||
                            (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Single2)) {
                            if ((m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Multi)||
                                (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.ReEmploy)) {
                                m_pGlobalVal.GetPlayerInfo().SetTutorialStep(0);
                            }
                            m_pTutorialMng.InitMode((Tutorial)m_pGlobalVal.GetPlayerInfo().GetTutorialIndex(),MaidColor.Yellow,0,0);
                            m_pTutorialMng.SetStep(m_pGlobalVal.GetPlayerInfo().GetTutorialStep());
                            m_pTutorialMng.NextStep();
                            m_pInfomationMenuMng.Reflesh();
                        }
                        else{
                            // プレイヤースペシャルイベントの開始フラグを確認
                            // スペシャルイベントの開始フラグが立っているかチェック
                            CheckSpecialEvent();
                            int nSpManzaiID;
                            // スペシャルイベント漫才
                            if (_CheckSpecialEventEndManzaiFlag(out nSpManzaiID)){
                                GlobalVariable.Instance.UpdateOffenceCapacity();
                                m_pMapMng.CreateFaciiltyTable();
                                UnitManager.Instance.CreateEmployUnitList();
                                MagicManager.Instance.CreateEmployMagicList();
                                SpecialDecoManager.Instance.UpdateSpdDecoList();
                                // 各メニュー非表示
                                _MenuAllDispOFF();
                                m_pSingleMapMenuObj.SetActive(true);
                                m_pSingleMapMenuMng.Initialize(nSpManzaiID);
                                m_eState = MapEditorState.SingleMapMenu;
                                SoundManager.Instance.StopBGM();
                                SoundManager.Instance.PlayBGM(BGM_LIST.SELECT_01, true);
                                break;
                            }
                            else{
                                _CheckNewMagicLabo();
                            }
                        }
                    }
                    // Reached unless a defense or special event menu was opened above.
                    m_bFirstFlag = false;
                }
            }
            break;
        case MapEditorState.DetailWindow: //!< 資金詳細メニュー
            // A touch released anywhere closes the resource detail popup. The popup is destroyed,
            // the reference is nulled and map touches are allowed again.
            if (m_pInputMng.GetState() == InputManager.State.Ended) {
                // ボタン押した枠消去
                GameObject.Destroy(m_pDetailWindowObj);
                m_pDetailWindowObj = null;
                m_pMapMng.SetCollectButtonTouch(true);
                m_eState = MapEditorState.Standby;
            }
            break;
        case MapEditorState.StaminaDlg: //!< こころ回復ダイアログ
            // The stamina dialog's chosen button becomes 1, 2 or 3 points. The price table is
            // zero-based, so 1 point reads entry 0. With no choice, the state stays Standby and
            // only the dialog is destroyed.
            if (m_pStaminaDlgMng.IsClose()) {
                //------------------------------
                // 行動決定
                int iRecoveryValue = 0;
                m_eState = MapEditorState.Standby;
                m_pMapMng.SetCollectButtonTouch(true);
                if (m_pStaminaDlgMng.GetSelectBtn() == StaminaDialogBtnType.One) {
                    iRecoveryValue = 1;
                }else if (m_pStaminaDlgMng.GetSelectBtn() == StaminaDialogBtnType.Tow) {
                    iRecoveryValue = 2;
                }else if (m_pStaminaDlgMng.GetSelectBtn() == StaminaDialogBtnType.Three) {
                    iRecoveryValue = 3;
                }
                //----------------------------
                // 回復値があるかどうか
                if (iRecoveryValue > 0) {
                    // 数量をセット
                    int iSalePrice = m_pFacilityItemMng.GetStaminaData(iRecoveryValue -1);
                    // SetResorceBuy keeps the chosen amount in the dialog box manager, so
                    // AddStamina can read it back through GetResourceBuyValue.
                    string strWord = m_pMsg.GetText(Msg.DLG_STAMINA_BUY_DIALOG_MSG,iSalePrice.ToString(),iRecoveryValue.ToString());
                    // 購入確認ダイアログ
                    m_pDialogBoxObj.SetActive(true);
                    m_pDialogBoxMng.Initialize(BtnType.CrystalBtn, m_pMsg.GetText(Msg.DLG_STAMINA_DIALOG_TITLE),
                        strWord, false, iSalePrice, BtnItemType.Crystal,string.Empty);
                    m_pDialogBoxMng.SetResorceBuy(iRecoveryValue,true,false);
                    m_eState = MapEditorState.AddStamina;
                }
                // ゲームオブジェクトで廃棄
                GameObject.Destroy(m_pStaminaDlgObj);
                // The stamina dialog object and its manager are released on every close, whatever
                // was chosen.
                m_pStaminaDlgObj = null;
                m_pStaminaDlgMng = null;
            }
            break;
        case MapEditorState.AddStamina: //!< こころ回復
            // On crystal confirmation, the price is looked up again from the amount stored in the
            // dialog and charged only if enough crystals are held. Stamina is then added, and both
            // the stamina change and the crystal use are queued for upload.
            if (m_pDialogBoxMng.IsCrystal()) {
                // 購入数を取得
                int iRecoveryValue = m_pDialogBoxMng.GetResourceBuyValue();
                //-------------------------------
                // 購入
                int iSalePrice = m_pFacilityItemMng.GetStaminaData(iRecoveryValue -1);
                // クリスタルの支払いが可能か
                if (m_pGlobalVal.IsSufficientAssetCost(AssetCostKind.Crystal, iSalePrice)) {
                    // クリスタルの支払を行う
                    m_pGlobalVal.UseAssetCost(AssetCostKind.Crystal, iSalePrice);
                    m_pGlobalVal.GetPlayerInfo().AddStaminaNum(iRecoveryValue);
                    // こころ回復時間のリフレッシュが必要。
                    m_pAutoUploadProc.AddStaminaUpdate();
                    // クリスタルの使用状況を送る
                    m_pAutoUploadProc.AddSyncUseCrystal(iSalePrice);

                    //-------------------------------
                    // ウィンドウ削除
                    m_pDialogBoxMng.AllFlagOff();
                    _CloseMenuWindow();
                } else {// クリスタルの支払いが出来ない場合
                    // ショップ用の購入物があるため、ショップ表示に変更する
                    m_pDialogBoxObj.SetActive(true);
                    // Short of crystals, the same dialog is reinitialised as a shop prompt, and
                    // UpgradeGotoShopWindow handles its buttons.
                    m_pDialogBoxMng.Initialize(BtnType.ShopBtn, m_pMsg.GetText(Msg.DLG_GOTO_SHOP_TITLE),
                        m_pMsg.GetText(Msg.DLG_GOTO_SHOP_MSG_01,m_pMsg.GetText(Msg.IFO_CRYSTAL_NAME)), false, 0, BtnItemType.Crystal,string.Empty);
                    m_eState = MapEditorState.UpgradeGotoShopWindow;
                }
            } else if (m_pDialogBoxMng.IsClose()) {
                // ウィンドウ削除
                m_pDialogBoxMng.AllFlagOff();
                _CloseMenuWindow();
            }
            break;
        case MapEditorState.Standby: //!< 編集スタンバイ
            // 戦闘時間上昇表示
            if (IsTimeUpMessage()) {
                // The battle time table is indexed by level, so a level 5 fortress compares
                // entries 4 and 5. The message appears only when the two values differ, and the
                // flag is cleared either way.
                int iTimeNo = FacilityItemManager.Instance.GetBattleTime(m_pMapMng.GetFacilityData(FacilityType.Fortress).GetLevel()-1);
                int iTimeNext = FacilityItemManager.Instance.GetBattleTime(m_pMapMng.GetFacilityData(FacilityType.Fortress).GetLevel());
                if (iTimeNo != iTimeNext) {
                    // Table values divided by 30 give seconds for the message; for example, 5400
                    // becomes 180 seconds. Integer division drops any remainder.
                    TimeSpan tBefTimeSpan = new TimeSpan(0, 0, iTimeNo / 30);
                    TimeSpan tAftTimeSpan = new TimeSpan(0, 0, iTimeNext / 30);
                    string sBefTime = m_pGlobalVal.GetTimeStr(tBefTimeSpan, m_pGlobalVal.IsDispTimeSecond(tBefTimeSpan));
                    string sAftTime = m_pGlobalVal.GetTimeStr(tAftTimeSpan, m_pGlobalVal.IsDispTimeSecond(tAftTimeSpan));
                    m_pMessageBoxMng.InitMessage(m_pMsg.GetText(Msg.DLG_BATTLE_TIME_UP_MSG,sBefTime,sAftTime));
                }
                SetTimeUpMessage(false);
            }
            // 壊れた施設の回復時間
            if (m_bIsRecoveryFacility) {
                DateTime tNowTime = GlobalVariable.Instance.GetNowTime();
                // Broken facilities are repaired once the time set in FadeIn has passed, and
                // clearing the flag prevents a second repair.
                if (tNowTime >= m_tRecoveryFacilityTime) {
                    m_pMapMng.RecoveryFacility();
                    m_bIsRecoveryFacility = false;
                }
            }
            // 各サブメニュー
            if (m_pSubEditorMenuMng.IsSubMenu() || m_pSubEditorMenuMng.IsSideBtn()) {
                // Opening a sub menu disables map touches and returns, so no other standby
                // handling runs in this frame.
                m_pSubEditorMenuMng.Reset(this);
                m_eState = MapEditorState.SubEditorMenu;
                m_pGlobalVal.ResetTime();
                m_pMapMng.SetCollectButtonTouch(false);
                return;
            }
            // 戻るボタン
            if (m_pGlobalVal.IsPressBackKey()) {
                // The back key in standby asks whether to quit the app, and EndMessage handles the
                // answer.
                m_pDialogBoxObj.SetActive(true);
                m_pDialogBoxMng.Initialize(BtnType.SelectBtn, MessageManager.Instance.GetText(Msg.IFO_GAME_END_TITLE),
                    MessageManager.Instance.GetText(Msg.IFO_GAME_END_MSG), false, 0, BtnItemType.Crystal,string.Empty);
                m_eState = MapEditorState.EndMessage;
                m_pGlobalVal.ResetTime();
                return;
            }
            // ボタンが押された
            if (m_eSelectButton != TouchObject.None) {
                // 押されたボタンに行う
                switch (m_eSelectButton) {
                // Each button branch ends by clearing m_eSelectButton, resetting the idle timer
                // and returning. Storage polling and touch handling therefore run only on frames
                // with no pending button.
                case TouchObject.ShopBtn:       //!< ショップボタン
                    m_eDispShopType = ShopMenuDisp.ShopTopMenu;
                    m_eState = MapEditorState.ShopMenuInit;
                    m_eSelectButton = TouchObject.None;
                    m_pMapMng.SetCollectButtonTouch(false);
                    break;
                case TouchObject.BattleBtn:     //!< バトルへボタン
                    // This clears the button at once. The message branch below clears it again,
                    // which has no further effect.
                    m_eSelectButton = TouchObject.None;
                    // チュートリアル用の傭兵がいない場合は追加する
                    if (m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_BTN){
                        if (m_pTutorialMng.GetTutorialType() == Tutorial.Single1){
                            // In the battle button tutorial step, Single1 adds three knights when
                            // none is hired. Single2 adds three archers when none is hired and
                            // sets every owned hero's wait time to now.
                            EmploymentUnitInfo knightData = GlobalVariable.Instance.GetEmploymentUnit(CharacterType.PC_KNIGHT);
                            if (knightData == null){
                                GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_KNIGHT);
                                GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_KNIGHT);
                                GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_KNIGHT);
                            }
                        }else if (m_pTutorialMng.GetTutorialType() == Tutorial.Single2){
                            EmploymentUnitInfo knightData = GlobalVariable.Instance.GetEmploymentUnit(CharacterType.PC_ARCHER);
                            if (knightData == null){
                                GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_ARCHER);
                                GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_ARCHER);
                                GlobalVariable.Instance.AddEmploymentUnit(CharacterType.PC_ARCHER);
                            }
                            for (int i = 0; i < GlobalVariable.Instance.GetPossessHeroDataNum(); i++){
                                GlobalVariable.Instance.GetPossessHeroData(i).SetWaitTime(GlobalVariable.Instance.GetNowTime());
                            }
                        }
                    }
                    // Capacity and the employ list are rebuilt first, so the unit count includes
                    // any units just added. With zero units, a message asks the player to hire,
                    // and the battle menu does not open.
                    GlobalVariable.Instance.UpdateOffenceCapacity();
                    UnitManager.Instance.CreateEmployUnitList();
                    if (UnitManager.Instance.GetEmployAllUnitNum() <= 0) {
                        m_pMessageBoxMng.InitMessage(m_pMsg.GetText(Msg.DLG_PLEASE_EMPLOY_MSG));
                        m_eSelectButton = TouchObject.None;
                    }else{
                        if (m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_BTN){
                            m_pTutorialUI.YajirushiOff();
                            m_pTutorialMng.NextStep();
                        }
                        // コリジョン制御 : OFF
                        m_pMapMng.SetCollectButtonTouch(false);
                        _SetBattleMenuUI(true);
                        // マルチチュートリアル中
                        if (m_pGlobalVal.GetPlayerInfo().IsTutorialProgress(Tutorial.Multi)){
                            // 傭兵選択ボタン起動
                            m_pButtonList[7].GetComponent<UISprite>().spriteName = "icon_0048";
                            // During the Multi tutorial, button 7 is first restored to one sprite
                            // with its collider and scale effect on. It is then switched to
                            // another sprite and disabled when the saved tutorial index is between
                            // 1 and 5.
                            m_pButtonList[7].GetComponent<Collider>().enabled = true;
                            m_pButtonList[7].GetComponent<UIButtonScale>().enabled = true;
                            if ((1 <= m_pGlobalVal.GetPlayerInfo().GetTutorialIndex())&&(m_pGlobalVal.GetPlayerInfo().GetTutorialIndex()<= 5)){
                                m_pButtonList[7].GetComponent<UISprite>().spriteName = "tutorial_06";
                                m_pButtonList[7].GetComponent<Collider>().enabled = false;
                                m_pButtonList[7].GetComponent<UIButtonScale>().enabled = false;
                            }
                        }
                        m_eState = MapEditorState.BattleSelectMenu;
                        break;
                    }
                    break;
                // Replay hides the top menus, sends pending data and opens the battle log. If the
                // tutorial was waiting on the replay button, it advances.
                case TouchObject.ReplayBtn:    //!< リプレイボタン
                    m_eSelectButton = TouchObject.None;
                    m_pInfomationUiObj.SetActive(false);
                    m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pTopMenuObj.SetActive(false);
                    m_pBattleLevelSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pBattleLevelSelMenuObj.SetActive(false);
                    m_pSubEditorMenuObj.SetActive(false);
                    m_pAutoUploadProc.SendAllData(); //リプレイを見る際に同期信号を飛ばす
                    m_pBattleLogMenuObj.SetActive(true);
                    m_pBattleLogMenuMng.Initialize();
                    m_pMapMng.SetCollectButtonTouch(false);
                    if ((m_pTutorialMng.GetNowAction() == TutorialAction.WAIT)&&
                        (m_pTutorialMng.GetNowParam() == TutorialParam.REPLAY_BTN)){
                        m_pTutorialMng.YajirushiOff();
                        m_pTutorialMng.NextStep();
                    }  m_eState = MapEditorState.BattleLogMenu;
                    break;
                case TouchObject.FriendBtn:     //!< フレンドボタン
                // The friend and ranking buttons share one menu, and the pressed button picks the
                // tab it opens on.
                case TouchObject.RankingBtn:     //!< ランキング表示
                    m_pInfomationUiObj.SetActive(false);
                    m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pTopMenuObj.SetActive(false);
                    m_pBattleLevelSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pBattleLevelSelMenuObj.SetActive(false);
                    m_pSubEditorMenuObj.SetActive(false);
                    m_pAutoUploadProc.SendAllData(); //同期信号を飛ばす
                    // フレンドランキングメニュー
                    FriendRankingMenuType eRankingType = FriendRankingMenuType.Ranking;
                    if (m_eSelectButton == TouchObject.FriendBtn) {
                        eRankingType = FriendRankingMenuType.Friend;
                    }
                    m_pFriendRankingMenuObj.SetActive(true);
                    m_pFriendRankingMenuMng.Initialize(eRankingType);
                    m_eState = MapEditorState.FriendRankingMenu;
                    m_pMapMng.SetCollectButtonTouch(false);
                    break;
                case TouchObject.StorageMenuBtn: //!< 倉庫ボタン
                    {
                        // This counts items across all storage entries. The storage menu opens
                        // only when the total is above zero. While it is open, m_bStorageMenu
                        // tracks it and m_eState stays Standby.
                        int nTotalNum = 0;
                        for (int i = 0; i < m_pGlobalVal.GetStorageItemNum(); i++) {
                            StorageSaveItem pclItem = m_pGlobalVal.GetStorageItem(i);
                            nTotalNum += pclItem.GetNum();
                        }
                        // 保存されている数が0以上なら倉庫表示する
                        if (0 < nTotalNum) {
                            m_pInfomationUiObj.SetActive(false);
                            m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                            m_pTopMenuObj.SetActive(false);
                            m_pBattleLevelSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                            m_pBattleLevelSelMenuObj.SetActive(false);
                            m_pSubEditorMenuObj.SetActive(false);
                            m_pStorageMenuObj.SetActive(true);
                            m_pStorageMenuMng.Initialize();
                            m_bStorageMenu = true;
                        }
                    }
                    break;
                case TouchObject.ProfileBtn:    //!< プロフィールボタン
                    m_pInfomationUiObj.SetActive(false);
                    m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pTopMenuObj.SetActive(false);
                    m_pBattleLevelSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pBattleLevelSelMenuObj.SetActive(false);
                    m_pSubEditorMenuObj.SetActive(false);
                    m_pProfileMenuObj.SetActive(true);
                    m_pProfileMenuMng.Initialize(PageType.MyPage, "");
                    m_eState = MapEditorState.Profile;
                    m_pMapMng.SetCollectButtonTouch(false);
                    break;
                case TouchObject.AddCrystalBtn: //!< 宝石ボタン
                    m_eDispShopType = ShopMenuDisp.ShopTreasure;
                    m_eState = MapEditorState.ShopMenuInit;
                    m_eSelectButton = TouchObject.None;
                    m_pMapMng.SetCollectButtonTouch(false);
                    break;
                case TouchObject.GoldDetail:
                case TouchObject.ManaDetail:
                case TouchObject.ResourceDetail:
                    {
                        GameObject pclButtonObj;
                        AssetCostKind eCostType = AssetCostKind.Gold;
                        // Gold uses button 32 by default, while mana and resource use buttons 33
                        // and 34. The detail popup is parented to that button at local (-20, -130,
                        // 0) with unit scale.
                        pclButtonObj = m_pButtonList[32];
                        if (m_eSelectButton == TouchObject.ManaDetail) {
                            eCostType = AssetCostKind.Mana;
                            pclButtonObj = m_pButtonList[33];
                        } else if (m_eSelectButton == TouchObject.ResourceDetail) {
                            eCostType = AssetCostKind.Resource;
                            pclButtonObj = m_pButtonList[34];
                        }
                        // ボタンを押した枠の設定
                        m_pDetailWindowObj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/UI/DetailWindow"));
                        m_pDetailWindowObj.GetComponent<DetailWindowManager>().Initialize(eCostType);
                        m_pDetailWindowObj.transform.parent = pclButtonObj.transform;
                        m_pDetailWindowObj.transform.localPosition = new Vector3(-20, -130, 0);
                        m_pDetailWindowObj.transform.localScale = new Vector3(1, 1, 1);
                        m_eState = MapEditorState.DetailWindow;
                        m_eSelectButton = TouchObject.None;
                        m_pMapMng.SetCollectButtonTouch(false);
                        break;
                    }
                case TouchObject.AddStamina: //!< スタミナ回復ボタン
                    // The stamina dialog is created only while stamina is below 3; otherwise this
                    // button does nothing.
                    if (m_pGlobalVal.GetPlayerInfo().GetStaminaNum() < 3) {
                        m_pStaminaDlgObj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/UI/StaminaDialogBox"));
                        m_pStaminaDlgObj.transform.parent = m_pAnchorObj.transform;
                        m_pStaminaDlgObj.transform.localPosition = new Vector3(0, 0, 0);
                        m_pStaminaDlgObj.transform.localScale = new Vector3(1, 1, 1);
                        m_pStaminaDlgMng = m_pStaminaDlgObj.GetComponent<StaminaDialogBoxManager>();
                        m_pStaminaDlgMng.Initialize();
                        m_eState = MapEditorState.StaminaDlg;
                        m_pMapMng.SetCollectButtonTouch(false);
                    }
                    break;
                default:
                    break;
                }
                m_eSelectButton = TouchObject.None;
                m_pGlobalVal.ResetTime();
                return;
            }
            // 倉庫メニュー
            if (m_bStorageMenu) {
                // Storage menu polling runs only on frames without a button press.
                if (m_pStorageMenuMng.IsClose()) {
                    m_bStorageMenu = false;
                    _CloseMenuWindow();
                    m_pGlobalVal.ResetTime();
                    return;
                } else {
                    // 全体編集モードへ
                    if (m_pStorageMenuMng.IsFullEditMode()) {
                        // Full edit mode goes through Fade, and End then loads the MapFullEditMode
                        // scene because m_bFullEditMode is set.
                        m_bFullEditMode = true;
                        m_eState = MapEditorState.Fade;
                        _StartTransitionIn();
                        return;
                    } else if (m_pStorageMenuMng.IsSelect()) {
                        // Placing from storage: the chosen entry's index, type, time and monument
                        // type are kept in fields for the placement states. The facility is
                        // spawned at the world point under the screen centre.
                        float fPosY = 0.0f;
                        float fPosZ = -5.0f;
                        OperationMenuMode eMode = OperationMenuMode.Create;
                        m_iStorageIndex = m_pStorageMenuMng.GetSelectFacilityIndex();
                        m_eStorageFctType = m_pStorageMenuMng.GetSelectFacilityType();
                        int iLevel = m_pStorageMenuMng.GetSelectFacilityLevel();
                        m_tStorageFctTime = m_pStorageMenuMng.GetSelectFacilityTime();
                        m_eStorageMonument = m_pStorageMenuMng.GetSelectMonumentType();
                        //-----------------------------
                        // Lv制限初期化
                        m_pWidthLimitMng.SetDisp();
                        //--------------------
                        // 画面中央のワールド座標
                        Vector3 oTouchPos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, m_vCameraPos.z);
                        // ScreenToWorldPoint uses m_vCameraPos.z as the depth of the screen point.
                        Vector3 oObjPos = Camera.main.ScreenToWorldPoint(oTouchPos);
                        //------------------------
                        // 物を生み出す
                        m_pNewObject = m_pMapMng.CreateFacility(oObjPos.x, oObjPos.y, m_eStorageFctType, iLevel);
                        m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
                        // ブロックなら
                        if (m_pMapMng.IsBlockType(m_eStorageFctType)) {
                            m_pNewObjectBaseClass.Initialize(m_eStorageFctType, iLevel);
                            m_pNewObjectBaseClass.InitFacility();
                            m_pNewObjectBaseClass.InitEditMode();
                            m_pNewObjectBaseClass.SetBlockType(m_eStorageFctType);
                            // Blocks set fPosY to the block height minus 2, traps use 4 and other
                            // facilities 0. The markers are placed 10 minus fPosY above the object
                            // at z -5. Example: a block height of 12 gives fPosY 10 and a marker
                            // offset of 0.
                            fPosY = m_pMapMng.GetBlockHeight() - 2.0f;
                            m_pOparationMenuMng.SetStairsBtn(true);
                            SetStageLimit();
                        } else if (m_pNewObjectBaseClass.IsTrapObject()) {
                            fPosY = 4.0f;
                            // A trap taken from storage keeps the used state recorded in its
                            // storage entry.
                            m_pNewObjectBaseClass.SetTrapUse(m_pStorageMenuMng.IsUse());
                            m_pNewObjectBaseClass.DispTrap();
                        }
                        // Every placed facility gets the general init and edit-waiting mode after
                        // any type-specific setup; for blocks this follows their block init.
                        m_pNewObjectBaseClass.InitFacility();
                        m_pNewObjectBaseClass.InitEditWaitingMode();
                        Vector3 oFacilityPos = new Vector3(0.0f, 10.0f - fPosY, fPosZ);
                        // The arrow and X mark become children of the new object so they move with
                        // it. The X mark is shown and the arrow hidden.
                        m_pNewObjectArrow.transform.parent = m_pNewObject.transform;
                        m_pNewObjectXmark.transform.parent = m_pNewObject.transform;
                        m_pNewObjectArrow.transform.position = m_pNewObject.transform.position + oFacilityPos;
                        m_pNewObjectXmark.transform.position = m_pNewObject.transform.position + oFacilityPos;
                        m_pNewObjectArrow.SetActive(false);
                        m_pNewObjectXmark.SetActive(true);
                        // メニュー非表示
                        m_pFacilityMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                        m_pFacilityMenuObj.SetActive(false);
                        // 操作メニュー
                        m_pInfomationUiObj.SetActive(true);
                        m_pOparationMenuObj.SetActive(true);
                        m_pOparationMenuMng.SetMenuMode(eMode);
                        m_pOparationMenuMng.SetFacilityName(m_pNewObjectBaseClass);
                        m_pOparationMenuMng.SetMenuMode(m_pTutorialMng.GetNowParam(),m_pNewObjectBaseClass);
                        // Attack zones are shown while placing, and the operation menu switches to
                        // create mode with its tutorial-specific buttons before the state becomes
                        // CreateObj.
                        m_pMapMng.DispAttackZoc(true);
                        m_pNewObjectBaseClass.ChangeZocType(true);
                        m_bCanNotMove = false;
                        m_pMapMng.SetCollectButtonTouch(true);
                        m_eState = MapEditorState.CreateObj;
                        m_pStorageMenuObj.SetActive(false);
                    }
                }
            }
            // 画面にタッチがされた
            if (m_pInputMng.IsTouchGUI() == false) {
                //-----------------------------------------
                // 開始
                if (m_pInputMng.GetState() == InputManager.State.Begin) {
                    // A touch start may pick up a free-walking maid. The maid selection is cleared
                    // first, and a ray of up to 100 units from the touch point decides whether the
                    // hit collider belongs to such a maid, which then switches to MaidMove.
                    if (m_pTutorialMng.IsNotTouch()) {
                        break;
                    }
                    // 椅子に座ったメイドを操作している場合があるのでクリアしてからチェックする
                    m_bMaidMoveMode = false;
                    m_pTouchMaidObject = null;
                    m_pTouchMaidClass = null;
                    Vector3 oTouchPos = m_pInputMng.GetTouchPos();
                    oTouchPos.z = -10.0f;
                    Ray oRay = Camera.main.ScreenPointToRay(oTouchPos);
                    if (Physics.Raycast(oRay, out m_Hit, 100) &&
                        m_pDdmrManager.GetFreeWalkMaid(m_Hit.collider.gameObject)) {
                        m_vTouchMaidPos = m_pInputMng.GetTouchPos();
                        m_pTouchMaidObject = m_Hit.collider.gameObject;
                        m_pTouchMaidClass = m_pTouchMaidObject.GetComponent<maid>();
                        m_eState = MapEditorState.MaidMove;
                    }
                //-----------------------------------------
                // 終わった
                } else if (m_pInputMng.GetState() == InputManager.State.Ended) {
                    // A touch release with the camera idle and no storage menu open selects
                    // whatever collider the ray hits. A release outside an open storage window
                    // closes that menu instead.
                    if (m_pTutorialMng.IsNotTouch()) {
                        break;
                    }
                    // カメラ操作
                    if ((m_eCameraState == MapEditorCameraState.None) && (!m_bStorageMenu)) {
                        // オブジェクトが存在するかどうか
                        m_pTouchObject = null;
                        // ベースから抜いた施設クラスを初期化
                        m_pTouchModelBaseClass = null;
                        Vector3 oTouchPos = m_pInputMng.GetTouchPos();
                        oTouchPos.z = -10.0f;
                        Ray oRay = Camera.main.ScreenPointToRay(oTouchPos);
                        // Objectがタッチされた
                        if (Physics.Raycast(oRay, out m_Hit, 100)) {
                            m_pNewObject = m_Hit.collider.gameObject;
                            m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
                            //----------------------------------------
                            // 障害物なら
                            if (m_pNewObjectBaseClass && (m_pMapMng.IsBlockOnRemovalObstacle(m_pNewObjectBaseClass))) {
                                // A facility for which IsBlockOnRemovalObstacle is true is not
                                // selected. The held references are cleared and the frame ends.
                                m_pNewObject = null;
                                m_pNewObjectBaseClass = null;
                                return;
                            }
                            TouchSelectObject(m_Hit.collider.gameObject);
                        }
                    // 倉庫メニュー外のタッチ
                    } else if ((m_eCameraState == MapEditorCameraState.None) && (m_bStorageMenu) && (!m_pStorageMenuMng.IsWindowTouch())) {
                        m_pStorageMenuMng.CloseButtonClick();
                    }
                }
            }
            break;
        case MapEditorState.ShopMenuInit: //!< ショップメニュー初期化
            // The shop opens on the tab in m_eDispShopType and hides the other menus. If the
            // tutorial was waiting on the shop button, it advances and the 2D guide arrow is
            // destroyed.
            m_pShopMenuObj.SetActive(true);
            m_pShopMenuMng.Reset(m_eDispShopType);
            m_pInfomationUiObj.SetActive(false);
            m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
            m_pTopMenuObj.SetActive(false);
            m_pFacilityMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
            m_pFacilityMenuObj.SetActive(false);
            m_pSubEditorMenuObj.SetActive(false);
            m_eState = MapEditorState.ShopMenu;
            if (m_pTutorialMng.GetNowParam() == TutorialParam.SHOP_BTN){
                m_pTutorialMng.NextStep();
                Destroy(m_pTutorialArrow2D);
                m_pTutorialArrow2D = null;
            }
            break;
        case MapEditorState.ShopMenu: //!< ショップメニュー
            if (m_pShopMenuMng.IsEnd()) {
                // Each shop category stores its facility kind and opens the facility list on the
                // next frame. Close, or any item not listed, returns to Standby and resets the
                // default tab to the top menu.
                switch (m_pShopMenuMng.GetMenuItem()) {
                case ShopMenuItem.Treasure:     //!< 宝石
                    m_eShopMenuKind = FacilityAssetMenuKind.Treasure;
                    m_eState = MapEditorState.FacilityMenuInit;
                    break;
                case ShopMenuItem.Factory:      //!< 工場
                    m_eShopMenuKind = FacilityAssetMenuKind.Factory;
                    m_eState = MapEditorState.FacilityMenuInit;
                    break;
                case ShopMenuItem.Decoration:   //!< 装飾
                    m_eShopMenuKind = FacilityAssetMenuKind.Decoration;
                    m_eState = MapEditorState.FacilityMenuInit;
                    break;
                case ShopMenuItem.Offense:      //!< 攻撃施設
                    m_eShopMenuKind = FacilityAssetMenuKind.Offense;
                    m_eState = MapEditorState.FacilityMenuInit;
                    break;
                case ShopMenuItem.Defense:      //!< 防衛施設
                    m_eShopMenuKind = FacilityAssetMenuKind.Defense;
                    m_eState = MapEditorState.FacilityMenuInit;
                    break;
                case ShopMenuItem.Shield:       //!< シールド
                    m_eShopMenuKind = FacilityAssetMenuKind.Shield;
                    m_eState = MapEditorState.FacilityMenuInit;
                    break;
                case ShopMenuItem.Close:        //!< 終了
                default:
                    // ショップメニュー削除
                    m_pShopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pShopMenuObj.SetActive(false);
                    // マップ編集メニューに戻る
                    m_pInfomationUiObj.SetActive(true);
                    m_pTopMenuObj.SetActive(true);
                    m_pSubEditorMenuObj.SetActive(true);
                    // 初期化する値
                    m_eDispShopType = ShopMenuDisp.ShopTopMenu;
                    m_pMapMng.SetCollectButtonTouch(true);
                    m_eState = MapEditorState.Standby;
                    break;
                }
            }
            break;
        case MapEditorState.FacilityMenuInit: //!< アイテムメニュー初期化
            // The facility list is filled for m_eShopMenuKind, and the shop menu is reset and
            // hidden.
            m_pFacilityMenuObj.SetActive(true);
            m_pFacilityMenuMng.Reset(m_eShopMenuKind);
            // ショップメニュー削除
            m_pShopMenuObj.BroadcastMessage("inuOnResetMessage",SendMessageOptions.DontRequireReceiver);
            m_pShopMenuObj.SetActive(false);
            m_eState = MapEditorState.FacilityMenu;
            break;
        case MapEditorState.FacilityMenu: //!< アイテムメニュー
            if (m_pFacilityMenuMng.IsEnd()) {
                // The selected entry is resolved to an item before the button checks. A null item
                // sends the flow to the final branch, which closes the menus.
                m_eNewItemID = m_pFacilityItemMng.GetItem(m_eShopMenuKind, m_pFacilityMenuMng.GetSelectItem());
                // 戻るボタンが押された
                if (m_pFacilityMenuMng.IsBack()) {
                    m_eDispShopType = ShopMenuDisp.ShopTopMenu;
                    m_eState = MapEditorState.ShopMenuInit;
                } else if (m_pFacilityMenuMng.IsRestart()) {
                    // A restart request from the facility menu stops uploads and fades to the
                    // title scene through ErrorFade.
                    m_pAutoUploadProc.StopAutoUpdate();
                    m_pAutoUploadProc.ClearData();
                    // フェードアウトここから
                    m_pFadeMng.StartBlackFadeOut(1f);
                    m_eState = MapEditorState.ErrorFade;
                } else if (m_pFacilityMenuMng.GetSelectItem() == "Worker") {
                    // The worker entry is bought directly rather than placed. A worker is added,
                    // upgrade icons are refreshed, menus close and all data is sent. The tutorial
                    // advances if it was waiting on the buy-worker button.
                    _AddWorker();
                    m_pMapMng.UpdateFacilityUpgradeIcon();
                    // メニュー非表示
                    m_pFacilityMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pFacilityMenuObj.SetActive(false);
                    m_pInfomationUiObj.SetActive(true);
                    m_pTopMenuObj.SetActive(true);
                    m_pSubEditorMenuObj.SetActive(true);
                    m_pInfomationMenuMng.Reflesh();
                    m_pMapMng.SetCollectButtonTouch(true);
                    m_eState = MapEditorState.Standby;
                    if (TutorialManager.Instance.GetNowParam() == TutorialParam.BUY_WORKER_BTN){
                        m_pTutorialMng.YajirushiOff();
                        m_pTutorialMng.NextStep();
                    }
                    m_pAutoUploadProc.SendAllData();
                } else if (m_eNewItemID != null) {                                       
                    // A newly bought facility is created at level 0 at the screen centre, and the
                    // monument flag passed to CreateFacility comes from the facility menu.
                    float fPosY = 0.0f;
                    float fPosZ = -5.0f;
                    OperationMenuMode eMode = OperationMenuMode.Create;
                    // Normally the X mark is shown and the arrow hidden; the pinned tutorial
                    // placements below swap the two.
                    bool bArrowActComp = false;
                    bool bXMarkActComp = true;
                    //-----------------------------
                    // Lv制限初期化
                    m_pWidthLimitMng.SetDisp();
                    // 画面中央のワールド座標
                    Vector3 oTouchPos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, m_vCameraPos.z);
                    Vector3 oObjPos = Camera.main.ScreenToWorldPoint(oTouchPos);
                    // 物を生み出す
                    m_pNewObject = m_pMapMng.CreateFacility(oObjPos.x, oObjPos.y, m_eNewItemID.GetFacilityType(), 0,false,m_pFacilityMenuMng.IsVitaMonument());
                    m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
                    // ブロックなら
                    if (m_pMapMng.IsBlockType(m_eNewItemID.GetFacilityType())) {
                        // Blocks use the CreateStairs menu mode. Both staircase types also get a
                        // child named Staircase, built as a FacilityStart facility at local (0,
                        // -11, -1) with its collider turned off.
                        eMode = OperationMenuMode.CreateStairs;
                        m_pNewObjectBaseClass.Initialize(m_eNewItemID.GetFacilityType(), 0);
                        m_pNewObjectBaseClass.InitFacility();
                        m_pNewObjectBaseClass.InitEditMode();
                        m_pNewObjectBaseClass.SetBlockType(m_eNewItemID.GetFacilityType());
                        fPosY = m_pMapMng.GetBlockHeight() - 2.0f;
                        m_pOparationMenuMng.SetStairsBtn(true);                        
                        // 階段の場合は専用の表示を作る
                        if ((m_eNewItemID.GetFacilityType() == FacilityType.BlockStaircaseL)||
                            (m_eNewItemID.GetFacilityType() == FacilityType.BlockStaircaseR)){
                            GameObject staircaseRoot = MapManager.Instance.CreateFacility(0,0,FacilityType.FacilityStart,0,true,false);
                            staircaseRoot.name = "Staircase";
                            staircaseRoot.transform.parent = m_pNewObjectBaseClass.transform;
                            staircaseRoot.transform.localPosition = new Vector3(0,-11,-1);
                            staircaseRoot.transform.localScale = new Vector3(1,1,1);
                            staircaseRoot.GetComponent<FacilityBaseClass>().InitFacility();
                            staircaseRoot.GetComponent<FacilityBaseClass>().InitEditMode();
                            staircaseRoot.GetComponent<FacilityBaseClass>().SetCollider(false);
                        }
                        SetStageLimit();
                        // 罠なら
                    } else if (m_pNewObjectBaseClass.IsTrapObject()) {
                        fPosY = 4.0f;
                    }else if (m_pNewObjectBaseClass.IsMonumentObject()){
                        // A monument takes its type from the facility menu and then creates its
                        // ball.
                        MonumentClass pclMonument = (MonumentClass)m_pNewObjectBaseClass;
                        // モニュメントの種類
                        pclMonument.SetMonumentType(m_pFacilityMenuMng.GetMonumentType());
                        // 玉を出す
                        pclMonument.SetMonumentBall();
                    }
                    //-----------------------------
                    // チュートリアル中は配置位置を固定する
                    if (m_pTutorialMng.IsProcess()){
                        // Tutorial placements are pinned. The right block and the mana pump go to
                        // block point (21, 1); the left block and the gold pump go to (16, 1).
                        // Each is shifted right by half a block width.
                        if ((m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_RIGHT_BLOCK_BTN)&&(m_eNewItemID.GetFacilityType() == FacilityType.Block)){
                            Vector3 facilityPos = m_pMapMng.GetBlockPoint2WorldPos(21,1);
                            facilityPos.x += m_pMapMng.GetBlockWidth()*0.5f;
                            m_pNewObject.transform.localPosition = facilityPos;
                            m_pNewObjectBaseClass.SetBlockPos(21,1);
                            bArrowActComp = true;
                            bXMarkActComp = false;

                        }else if ((m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_LEFT_BLOCK_BTN)&&(m_eNewItemID.GetFacilityType() == FacilityType.Block)){
                            Vector3 facilityPos = m_pMapMng.GetBlockPoint2WorldPos(16,1);
                            facilityPos.x += m_pMapMng.GetBlockWidth()*0.5f;
                            m_pNewObject.transform.localPosition = facilityPos;
                            m_pNewObjectBaseClass.SetBlockPos(16,1);
                            bArrowActComp = true;
                            bXMarkActComp = false;
                        }else if ((m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_BTN)&&(m_eNewItemID.GetFacilityType() == FacilityType.GoldPomp)){
                            Vector3 facilityPos = m_pMapMng.GetBlockPoint2WorldPos(16,1);
                            facilityPos.x += m_pMapMng.GetBlockWidth()*0.5f;
                            m_pNewObject.transform.localPosition = facilityPos;
                            m_pNewObjectBaseClass.SetBlockPos(16,1);
                            bArrowActComp = true;
                            bXMarkActComp = false;
                        }else if ((m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_BTN)&&(m_eNewItemID.GetFacilityType() == FacilityType.ManaPomp)){
                            Vector3 facilityPos = m_pMapMng.GetBlockPoint2WorldPos(21,1);
                            facilityPos.x += m_pMapMng.GetBlockWidth()*0.5f;
                            m_pNewObject.transform.localPosition = facilityPos;
                            m_pNewObjectBaseClass.SetBlockPos(21,1);
                            bArrowActComp = true;
                            bXMarkActComp = false;
                        }

                    }
                    
                    //------------------------
                    m_pNewObjectBaseClass.Initialize(m_eNewItemID.GetFacilityType(), 0);
                    // The general init and edit-waiting mode run for every new facility after the
                    // type-specific setup above.
                    m_pNewObjectBaseClass.InitFacility();
                    m_pNewObjectBaseClass.InitEditWaitingMode();
                    Vector3 oFacilityPos = new Vector3(0.0f, 10.0f - fPosY, fPosZ);
                    m_pNewObjectArrow.transform.parent = m_pNewObject.transform;
                    m_pNewObjectXmark.transform.parent = m_pNewObject.transform;
                    m_pNewObjectArrow.transform.position = m_pNewObject.transform.position + oFacilityPos;
                    m_pNewObjectXmark.transform.position = m_pNewObject.transform.position + oFacilityPos;
                    m_pNewObjectArrow.SetActive(bArrowActComp);
                    m_pNewObjectXmark.SetActive(bXMarkActComp);
                    // メニュー非表示
                    m_pFacilityMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pFacilityMenuObj.SetActive(false);
                    // 操作メニュー
                    m_pInfomationUiObj.SetActive(true);
                    m_pOparationMenuObj.SetActive(true);
                    m_pOparationMenuMng.SetMenuMode(eMode);
                    m_pOparationMenuMng.SetFacilityName(m_pNewObjectBaseClass);
                    m_pOparationMenuMng.SetMenuMode(m_pTutorialMng.GetNowParam(),m_pNewObjectBaseClass);
                    m_pMapMng.DispAttackZoc(true);
                    m_pNewObjectBaseClass.ChangeZocType(true);
                    m_bCanNotMove = false;
                    //-------------------------------------
                    // チュートリアル中ならば金精製機,魔精製機をカメラ移動不可
                    if (m_pTutorialMng.IsProcess()){
                        // m_bCanNotMove is set for the same four pinned tutorial placements and
                        // cleared for any other creation.
                        if ((m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_RIGHT_BLOCK_BTN)&&(m_eNewItemID.GetFacilityType() == FacilityType.Block)){
                             m_bCanNotMove = true;
                        }else if ((m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_LEFT_BLOCK_BTN)&&(m_eNewItemID.GetFacilityType() == FacilityType.Block)){
                             m_bCanNotMove = true;
                        }else if ((m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_BTN)&&(m_eNewItemID.GetFacilityType() == FacilityType.GoldPomp)){
                             m_bCanNotMove = true;
                        }else if ((m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_BTN)&&(m_eNewItemID.GetFacilityType() == FacilityType.ManaPomp)){
                             m_bCanNotMove = true;
                        }
                    }
                    m_pMapMng.SetCollectButtonTouch(true);
                    m_eState = MapEditorState.CreateObj;
                } else {
                    // お金が足りない時や期間限定施設のアイテムを選んだ時
                    // メニューを閉じて戻る
                    _CloseMenuWindow();
                    // メニュー非表示
                    m_pFacilityMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pFacilityMenuObj.SetActive(false);
                    m_pInfomationUiObj.SetActive(true);
                    m_pTopMenuObj.SetActive(true);
                    m_pSubEditorMenuObj.SetActive(true);
                    m_pMapMng.SetCollectButtonTouch(true);
                    m_eState = MapEditorState.Standby;
                }
                // ReleaseButton runs after every end result handled above.
                m_pFacilityMenuMng.ReleaseButton();
            } else if (m_pFacilityMenuMng.IsShop()) {
                // A shop request from the facility menu closes it and opens the shop on its
                // treasure tab.
                _CloseMenuWindow();
                m_eDispShopType = ShopMenuDisp.ShopTreasure;
                m_eState = MapEditorState.ShopMenuInit;
            } break;
        // A one-frame setup before the rental hero menu opens. In the Multi tutorial, the saved
        // step is reset to 0 and the tutorial restarted here.
        case MapEditorState.RentalHeroSelMenuInit: //!< レンタルヒーロー選択メニュー初期化
            // 遅延状態に実行
            m_eState = MapEditorState.RentalHeroSelMenuInitWait;
            // チュートリアルのNextはここでだす
            if (m_pGlobalVal.GetPlayerInfo().GetTutorialIndex() == (int)Tutorial.Multi){
                m_pGlobalVal.GetPlayerInfo().SetTutorialStep(0);
                m_pTutorialMng.InitMode((Tutorial)m_pGlobalVal.GetPlayerInfo().GetTutorialIndex(),MaidColor.Yellow,0,0);
                m_pTutorialMng.SetStep(m_pGlobalVal.GetPlayerInfo().GetTutorialStep());
                m_pTutorialMng.NextStep();
                m_pInfomationMenuMng.Reflesh();
            }
            // チュートリアルの編成画面
            if (TutorialManager.Instance.GetNowParam() == TutorialParam.MULTIPLAY_BTN){
               TutorialManager.Instance.NextStep();
            }
            break;
        case MapEditorState.RentalHeroSelMenuInitWait: //!< レンタルヒーロー選択メニュー初期化
            // チュートリアル中の場合でレンタル選択画面以外の画面になったら何もしない
            if (m_pTutorialMng.IsProcess() && (m_pTutorialMng.GetNowParam() != TutorialParam.HERO_RENTAL_MENU)) {
                m_pGlobalVal.ResetTime();
                return;
            }
            // BGMの切替
            SoundManager.Instance.StopBGM();
            SoundManager.Instance.PlayBGM(BGM_LIST.SELECT_01, true);
                    
            m_pRentalHeroSelMenuObj.SetActive(true);
            m_pRentalHeroSelMenuMng.Reset();
            m_pInfomationUiObj.SetActive(false);
            m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
            m_pTopMenuObj.SetActive(false);
            m_pBattleLevelSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
            m_pBattleLevelSelMenuObj.SetActive(false);
            m_pSubEditorMenuObj.SetActive(false);
            m_eState = MapEditorState.RentalHeroSelMenuFadeIn;
            break;
        case MapEditorState.RentalHeroSelMenuFadeIn: //!< レンタルヒーロー選択フェードイン
            // A single pass-through frame before the menu is polled.
            m_eState = MapEditorState.RentalHeroSelMenu;
            break;
        case MapEditorState.RentalHeroSelMenu: //!< レンタルヒーロー選択メニュー
            if (m_pRentalHeroSelMenuMng.IsEnd()) {
                // 選択されている場合は強制的に開始
                if (m_pRentalHeroSelMenuMng.GetSelectID() != 65535) {
                    // 戦闘モードをレンタル戦へ
                    GlobalVariable.Instance.SetEventID(-1);
                    // Any ID other than 65535 counts as a choice. The battle is set up as a
                    // normal-level multiplayer match with event ID -1, the matching cost is
                    // recorded and charged in gold, and Fade leads to End, which loads the Battle
                    // scene. Without a choice, standby reinitialises and the edit music resumes.
                    GlobalVariable.Instance.SetBattlePlayType(BattlePlayType.Multiplaye);
                    GlobalVariable.Instance.SetBattleLevel(BattleLevel.Normal);
                    GlobalVariable.Instance.SetMatchingCost(m_pFacilityItemMng.GetMatchingCost());
                    GlobalVariable.Instance.UseAssetCost(AssetCostKind.Gold,m_pFacilityItemMng.GetMatchingCost());
                    m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pTopMenuObj.SetActive(false);
                    m_pSubEditorMenuObj.SetActive(false);
                    SoundManager.Instance.StopSE();
                    m_eState = MapEditorState.Fade;
                    _StartTransitionIn();
                } else {
                    m_eState = MapEditorState.StandbyInit;
                    // BGMの切替
                    SoundManager.Instance.StopBGM();
                    SoundManager.Instance.PlayBGM(BGM_LIST.EDIT_01, true);
                }
            } else if (m_pRentalHeroSelMenuMng.IsShop()) {
                _CloseMenuWindow();
                m_eDispShopType = ShopMenuDisp.ShopTreasure;
                m_eState = MapEditorState.ShopMenuInit;
            }
            break;
        case MapEditorState.BattleLevelSelMenuInit: //!< レベル選択メニュー初期化
            // Level selection is reset, and the rental hero menu is reset and hidden.
            m_pBattleLevelSelMenuObj.SetActive(true);
            m_pBattleLevelSelMenuMng.Reset();
            m_pRentalHeroSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
            m_pRentalHeroSelMenuObj.SetActive(false);
            m_eState = MapEditorState.BattleLevelSelMenu;
            break;
        case MapEditorState.BattleLevelSelMenu: //!< レベル選択メニュー
            if (m_pBattleLevelSelMenuMng.IsEnd()) {
                // 選択されている場合は強制的に開始
                if (m_pBattleLevelSelMenuMng.GetSelectID() != 65535) {
                    // A choice other than 65535 starts the battle transition. Without one the
                    // editor reinitialises, and Back returns to the rental hero menu.
                    m_eState = MapEditorState.Fade;
                    _StartTransitionIn();
                    m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pTopMenuObj.SetActive(false);
                    m_pSubEditorMenuObj.SetActive(false);
                } else {
                    m_eState = MapEditorState.StandbyInit;
                }
            } else if (m_pBattleLevelSelMenuMng.IsBack()) {
                m_eState = MapEditorState.RentalHeroSelMenuInit;
            }
            break;
        case MapEditorState.EmployMenu: //!< 雇用メニュー
            // Closing the employ menu returns to standby, or to the shop when its shop button was
            // used. A knight or archer hire confirmation in the tutorial advances it.
            if (m_pUnitProductionMenuMng.IsEnd()) {
                _CloseMenuWindow();
                if (m_pUnitProductionMenuMng.IsShop()) { //!< ショップボタンが押された
                    m_eDispShopType = ShopMenuDisp.ShopTreasure;
                    m_eState = MapEditorState.ShopMenuInit;
                }
                if ((m_pTutorialMng.GetNowParam() == TutorialParam.KOYOU_KNIGHT_DIALOG_YES_BTN)||
                    (m_pTutorialMng.GetNowParam() == TutorialParam.KOYOU_ARCHER_DIALOG_YES_BTN)){
                    m_pTutorialUI.YajirushiOff();
                    m_pTutorialMng.NextStep();
                }
            }else if (m_pUnitProductionMenuMng.IsInfo()) { //!< 情報を見るが押された
                    // 雇用メニューOFF
                    m_pUnitProductionMenuObj.SetActive(false);
                    // Viewing unit info hides the employ menu and records it and this state in
                    // m_pPrevObj and m_ePrevState, which the AdvancedInfoMenu back button
                    // restores.
                    CharacterType eType = m_pUnitProductionMenuMng.GetSelectCharaType();
                    int iCharaLevel = CharacterManager.Instance.GetUnitLevel(eType);
                    // 強化情報を表示
                    GlobalVariable.Instance.ShowAdvancedMenu(eType, MagicType.None,iCharaLevel);
                    m_pPrevObj = m_pUnitProductionMenuObj;
                    m_ePrevState = m_eState;
                    m_pUnitProductionMenuMng.SelectReset();
                    m_eState = MapEditorState.AdvancedInfoMenu;
            }
            break;
        case MapEditorState.GuardCampMenu: //!< 雇用メニュー
            if (m_pGuardCampMenuMng.IsEnd()) {
                // The held facility is cast to a guard camp, and its walking unit list is reset
                // when the menu ends.
                GuardCampClass pclGuardCamp = (GuardCampClass)m_pNewObjectBaseClass;
                if (pclGuardCamp != null){
                    pclGuardCamp.ResetWalkAroundUnitList();
                }
                _CloseMenuWindow();
                if (m_pUnitProductionMenuMng.IsShop()) { //!< ショップボタンが押された
                    m_eDispShopType = ShopMenuDisp.ShopTreasure;
                    m_eState = MapEditorState.ShopMenuInit;
                }

                // Only the knight hire confirmation advances the tutorial here.
                if (m_pTutorialMng.GetNowParam() == TutorialParam.KOYOU_KNIGHT_DIALOG_YES_BTN){
                    m_pTutorialUI.YajirushiOff();
                    m_pTutorialMng.NextStep();
                }
            }else if (m_pGuardCampMenuMng.IsInfo()) { //!< 情報を見るが押されて
                    // 雇用メニューOFF
                    m_pGuardCampMenuObj.SetActive(false);
                    // Viewing info from the guard camp menu records it as the return target, the
                    // same way the employ menu does.
                    CharacterType eType = m_pGuardCampMenuMng.GetSelectCharaType();
                    int iCharaLevel = CharacterManager.Instance.GetUnitLevel(eType);
                    GlobalVariable.Instance.ShowAdvancedMenu(eType, MagicType.None,iCharaLevel);
                    m_pPrevObj = m_pGuardCampMenuObj;
                    m_ePrevState = m_eState;
                    m_pGuardCampMenuMng.SelectReset();
                    m_eState = MapEditorState.AdvancedInfoMenu;
            }
            break;
        case MapEditorState.HeroMenu: //!< ヒーロー選択メニュー
            // Choosing a hero opens its info page in WAIT, REST or SET mode, matching the hero's
            // status. In WAIT status, the tutorial step waiting on the hero item button also
            // advances.
            if (m_pHeroMenuMng.IsClose()) {
                _CloseMenuWindow();
            } else if (m_pHeroMenuMng.IsSelect()) {
                // メニューOFF
                m_pHeroMenuObj.SetActive(false);
                // ヒーローインフォメニューON
                m_pHeroInfoMenuObj.SetActive(true);
                // ヒーローベースクラスを取得
                HeroBaseClass pclHeroBaseClass = (HeroBaseClass)m_pNewObjectBaseClass;
                // キャラタイプを取得
                CharacterType eCharaType = m_pHeroMenuMng.GetCharacterType();
                if (m_pHeroMenuMng.GetHeroStatus() == HeroStatusType.WAIT) {
                    // 次のチュートリアル
                    if (m_pTutorialMng.GetNowParam() == TutorialParam.HERO_ITEM_BTN){
                        m_pTutorialMng.NextStep();
                    }

                    m_pHeroInfoMenuMng.Initialize(pclHeroBaseClass, eCharaType, HeroBaseMenuType.WAIT, -1);
                } else if (m_pHeroMenuMng.GetHeroStatus() == HeroStatusType.REST) {
                    // 休憩モード
                    m_pHeroInfoMenuMng.Initialize(pclHeroBaseClass, eCharaType, HeroBaseMenuType.REST, -1);
                } else if (m_pHeroMenuMng.GetHeroStatus() == HeroStatusType.SET) {
                    // 配置モード
                    m_pHeroInfoMenuMng.Initialize(pclHeroBaseClass, eCharaType, HeroBaseMenuType.SET, -1);
                }
                m_eState = MapEditorState.HeroInfoMenu;
            }
            break;
        case MapEditorState.HeroInfoMenu: //!< ヒーローインフォメーションメニュー
            if (m_pHeroInfoMenuMng.IsClose()) {
                // When an info-only page closes, the return target it would have used is
                // discarded.
                _CloseMenuWindow();
                // 情報を見る場合は戻り先を解除
                if (m_pHeroInfoMenuMng.GetMenuType() == HeroBaseMenuType.INFO) {
                    m_pPrevObj = null;
                    m_ePrevState = MapEditorState.None;
                }

                if (m_pHeroInfoMenuMng.IsShop()) { //!< ショップボタンが押された
                    m_eDispShopType = ShopMenuDisp.ShopTreasure;
                    m_eState = MapEditorState.ShopMenuInit;
                }

                // Tutorial steps waiting on the hero purchase button or on the dormant hero
                // confirmation advance when this page closes.
                if (m_pTutorialMng.GetNowParam() == TutorialParam.HERO_BUY_BTN){
                    m_pTutorialMng.NextStep();
                }else if ((m_pTutorialMng.GetNowAction() == TutorialAction.WAIT)&&
                    (m_pTutorialMng.GetNowParam() == TutorialParam.DORMANT_HERO_DIALOG_YES_BTN)){
                    m_pTutorialMng.YajirushiOff();
                    m_pTutorialMng.NextStep();
                }
            } else if (m_pHeroInfoMenuMng.IsBack()) {
                // 情報を見る場合は直接終了させる
                if (m_pHeroInfoMenuMng.GetMenuType() != HeroBaseMenuType.INFO) {
                    // ヒーローインフォメーションOFF
                    m_pHeroMenuObj.SetActive(true);
                    // Back from a status page returns to the hero list; if the tutorial was
                    // waiting on the purchase button, it is hidden and stepped back. Back from an
                    // info-only page returns to whatever m_pPrevObj and m_ePrevState recorded.
                    m_pHeroInfoMenuObj.SetActive(false);
                    // ヒーローベースクラスを取得
                    HeroBaseClass pclHeroBaseClass = (HeroBaseClass)m_pNewObjectBaseClass;
                    // チュートリアル中に戻った場合はステップを戻す
                    if ((m_pTutorialMng.GetNowAction() == TutorialAction.WAIT)&&
                        (m_pTutorialMng.GetNowParam() == TutorialParam.HERO_BUY_BTN)){
                        m_pTutorialMng.DispOff();
                        m_pTutorialMng.BackStep();
                    }
                    m_pHeroMenuMng.Initialize(pclHeroBaseClass);
                    m_eState = MapEditorState.HeroMenu;
                } else {
                    // 各メニューOFF
                    m_pHeroInfoMenuObj.SetActive(false);
                    m_pPrevObj.SetActive(true);
                    m_eState = m_ePrevState;
                }
            }
            break;
        case MapEditorState.HeroBaseInfoMenu: //!< ヒーロー情報メニュー
            if (m_pHeroBaseInfoMenuMng.IsClose()) {
                _CloseMenuWindow();
            } else if (m_pHeroBaseInfoMenuMng.IsUpgrade() ||
                       m_pHeroBaseInfoMenuMng.IsUpgradeDis()) {
                // ヒーローベースクラスを取得
                HeroBaseClass pclHeroBaseClass = (HeroBaseClass)m_pNewObjectBaseClass;
                // ヒーローのアップグレード用の情報を取得
                UpgradeHeroData oUpdata = pclHeroBaseClass.GetUpgradeData();
                // The hero base's cost for the next level is read before deciding how to upgrade.
                FacilityItem pclFacilityItem = m_pFacilityItemMng.GetItem(FacilityType.HeroBase);
                FacilityLevelInfo pclLevelInfo = m_pFacilityItemMng.GetLevelInfo(pclFacilityItem.GetItemID());
                FacilityLevelItem pclLevelItem = pclLevelInfo.GetItem(pclHeroBaseClass.GetLevel()+1);
                // Heroes with pending upgrades must be confirmed in a dialog first. The DialogBox
                // case then cancels their upgrades and starts the facility upgrade.
                if (oUpdata.GetUpgradeHeroNum() > 0) {
                    m_pHeroBaseInfoMenuObj.SetActive(false);
                    m_pDialogBoxObj.SetActive(true);
                    // 切り替えるヒーロー選んでからお金を支払う
                    m_pDialogBoxMng.Initialize(BtnType.SelectBtn, m_pMsg.GetText(Msg.DLG_HEROBASE_CHANGE_UP_TITLE),
                        m_pMsg.GetText(Msg.DLG_HEROBASE_CHANGE_UP_MSG), false, 0, BtnItemType.Crystal,string.Empty);
                    m_eState = MapEditorState.DialogBox;

                } else if (m_pHeroBaseInfoMenuMng.IsUpgrade()) {
                    // 資源を消費
                    int[] iResource = pclLevelItem.GetCostNum();
                    // Every non-None cost of the next level is paid. The upgrade is then flagged,
                    // and its end time is set to now plus the build time for the next level.
                    AssetCostKind[] eAssetType = pclLevelItem.GetCostKind();
                    for (int i = 0; i < eAssetType.Length; i++) {
                        if (eAssetType[i] != AssetCostKind.None) {
                            GlobalVariable.Instance.UseAssetCost(eAssetType[i], iResource[i],true);
                        }
                    }
                    // 施設にアップグレードフラグを立てる
                    pclHeroBaseClass.SetUpgradeFlag(true);
                    m_eNewItemID = m_pFacilityItemMng.GetItem(m_pNewObjectBaseClass.GetFacilityType());
                    DateTime dtAftTime = GlobalVariable.Instance.GetNowTime().Add(m_eNewItemID.CreateTimeSpan(m_pNewObjectBaseClass.GetLevel() + 1));
                    // Only when SetUpgradeTime returns true is a free worker, if there is one,
                    // assigned to the facility and the info panel refreshed.
                    if (m_pNewObjectBaseClass.SetUpgradeTime(dtAftTime,false))
                    {
                        CharaBaseClass tWorker = _GetFreeWorker();
                        if (tWorker != null)
                        {
                            tWorker.InitWorkerState(m_pNewObjectBaseClass);
                        }
                        m_pInfomationMenuMng.Reflesh();
                    }
                    _CloseMenuWindow();
                } else if (m_pHeroBaseInfoMenuMng.IsUpgradeDis()) {
                    // 不足分のクリスタル
                    int iValue = 0;
                    // This loop finds the cost to top up with crystals. For each non-None cost,
                    // the shortfall is the cost minus the amount held. With more than one short
                    // cost, the top-up is capped at the storage room, and a cost with no room is
                    // skipped. Example: cost 5000, held 3000, maximum 4000 gives 2000, capped to
                    // 1000.
                    int iValueMax = 0;
                    int iDecValue = 0;
                    int iChgNum = 0;
                    bool bDecOk = false;
                    string strName = string.Empty;
                    AssetCostKind eCostType = AssetCostKind.None;
                    // ヒーロー情報表示メニューでアップグレードの費用が足りない場合のみダイアログ表示
                    for (int i = 0,iNum = m_pHeroBaseInfoMenuMng.GetUpgradeCostType().Length; i < iNum; i++) {
                        // お金の消費量
                        iDecValue = m_pHeroBaseInfoMenuMng.GetUpgradeCostvalue()[i];
                        eCostType = m_pHeroBaseInfoMenuMng.GetUpgradeCostType()[i];
                        if (m_pHeroBaseInfoMenuMng.GetUpgradeCostType()[i] == AssetCostKind.None) continue;
                        // 魔力
                        if (m_pHeroBaseInfoMenuMng.GetUpgradeCostType()[i] == AssetCostKind.Mana) {
                            strName = m_pMsg.GetText(Msg.IFO_MANA_NAME);
                            iValue = m_pGlobalVal.GetManaValue().GetValue();
                            iValueMax = m_pGlobalVal.GetManaValue().GetMaxValue();
                            // 金
                        } else if (m_pHeroBaseInfoMenuMng.GetUpgradeCostType()[i] == AssetCostKind.Gold) {
                            strName = m_pMsg.GetText(Msg.IFO_GOLD_NAME);
                            iValue = m_pGlobalVal.GetGoldValue().GetValue();
                            iValueMax = m_pGlobalVal.GetGoldValue().GetMaxValue();
                            // 資源
                        } else if (m_pHeroBaseInfoMenuMng.GetUpgradeCostType()[i] == AssetCostKind.Resource) {
                            strName = m_pMsg.GetText(Msg.IFO_RESOURCE_NAME);
                            iValue = m_pGlobalVal.GetResourceInfoValue().GetValue();
                            iValueMax = m_pGlobalVal.GetResourceInfoValue().GetMaxValue();
                        }
                        // 支払えるかのチェック
                        bDecOk = false;
                        iChgNum = iDecValue - iValue;
                        // 小屋アップグレードは複数支払い対応
                        if (1 < m_pHeroBaseInfoMenuMng.GetEnoughCostCount()) {
                            // 現在の値が最大になる場合
                            if (iValueMax < (iValue + iChgNum)) {
                                // 現在の値と最大値との差を支払う値とする
                                iChgNum = iValueMax - iValue;
                            }
                            // 0以下になる場合処理しない
                            if (iChgNum <= 0) {
                                // 処理しないのでフラグを立てる
                                bDecOk = true;
                                // 次の支払いへ
                                continue;
                            }
                        }
                        // When GetEnoughCostCount is 1 or less, the loop stops at the first
                        // non-None cost and uses its shortfall uncapped.
                        break;
                    }
                    // 支払う必要がある場合
                    if (!bDecOk) {
                        // The crystal price of the shortfall and its resource kind are stored in
                        // the crystal manager, so the DialogBox crystal branch can charge the
                        // price and add the resource. The hero base menu is hidden and recorded as
                        // the return target.
                        int iAddCrystal = m_pCrystalManager.GetCrystal(iChgNum, eCostType);
                        m_pCrystalManager.SetLastCrystal(iAddCrystal);
                        m_pCrystalManager.SetLastCost(eCostType);
                        // 不足している場合購入を勧める
                        m_pDialogBoxObj.SetActive(true);
                        m_pDialogBoxMng.Initialize(BtnType.CrystalBtn, m_pMsg.GetText(Msg.DLG_GOTO_SHOP_TITLE_01),
                            m_pMsg.GetText(Msg.DLG_RESOURCE_BUY_MSG, strName, m_pGlobalVal.NumberSpacing(iChgNum), m_pGlobalVal.NumberSpacing(iAddCrystal)), false, iAddCrystal, BtnItemType.Crystal,string.Empty);
                        m_pDialogBoxMng.SetResorceBuy(iChgNum, true, false);
                        m_ePrevState = m_eState;
                        m_eState = MapEditorState.DialogBox;
                        m_pHeroBaseInfoMenuObj.SetActive(false);
                        m_pPrevObj = m_pHeroBaseInfoMenuObj;
                    } else {
                        // コストが足りなかった場合、メッセージを表示する
                        m_pDialogBoxObj.SetActive(true);
                        // If every short cost had no storage room left, buying cannot cover the
                        // upgrade, so an OK-only message is shown instead.
                        m_pDialogBoxMng.Initialize(BtnType.OkBtn, m_pMsg.GetText(Msg.DLG_GOTO_SHOP_TITLE_01),
                            m_pMsg.GetText(Msg.DLG_RESOURECE_NOT_ENOUGH), false, 0, BtnItemType.Crystal,string.Empty);
                        m_pDialogBoxMng.SetResorceBuy(0, true, false);
                        m_ePrevState = m_eState;
                        m_eState = MapEditorState.DialogBox;
                        m_pHeroBaseInfoMenuObj.SetActive(false);
                        m_pPrevObj = m_pHeroBaseInfoMenuObj;
                    }
                }
            } else if (m_pHeroBaseInfoMenuMng.IsCrystal()) {
                // Crystal speed-up hides the hero base menu and moves to the shortening dialog.
                m_eState = MapEditorState.UpgradeShorteningMenuInit;
                m_pHeroBaseInfoMenuObj.SetActive(false);
                // クリスタル使用するのでメニューは終了させない
            } else if (m_pHeroBaseInfoMenuMng.IsWorker()) {
                // With fewer than 5 workers, a shop prompt opens on the ShopShield tab. With 5 or
                // more, an OK-only message reports the maximum.
                int iWorker = GlobalVariable.Instance.GetWorkerNum();
                BtnType eStyle;
                string strTitle;
                string strMsg;
                if (iWorker < 5) {
                    eStyle = BtnType.ShopBtn;
                    strTitle = m_pMsg.GetText(Msg.DLG_MAID_ERROR_TITLE);
                    strMsg = m_pMsg.GetText(Msg.DLG_MAID_VALUE_ERROR_MSG);
                    m_eDispShopType = ShopMenuDisp.ShopShield;
                } else {
                    eStyle = BtnType.OkBtn;
                    strTitle = m_pMsg.GetText(Msg.DLG_MAID_ERROR_TITLE);
                    strMsg = m_pMsg.GetText(Msg.DLG_MAID_MAX_VALUE_ERROR_MSG);
                }
                m_pHeroBaseInfoMenuObj.SetActive(false);
                m_pDialogBoxObj.SetActive(true);
                m_pDialogBoxMng.Initialize(eStyle, strTitle, strMsg, false, 0, BtnItemType.Crystal,string.Empty);
                m_eState = MapEditorState.DialogBox;
            }
            break;
        case MapEditorState.MagicProductionMenu: //!< 魔法生産メニュー
            // Closing magic production returns to standby, or to the shop when its shop button was
            // used.
            if (m_pMagicProductionMng.IsClose()) {
                _CloseMenuWindow();
                if (m_pMagicProductionMng.IsShop()) {
                    //!< ショップボタンが押された
                    m_eDispShopType = ShopMenuDisp.ShopTreasure;
                    m_eState = MapEditorState.ShopMenuInit;
                }
            }else if (m_pMagicProductionMng.IsInfo()) { //!< 情報を見るが押された
                    // Viewing magic info records this menu and state for AdvancedInfoMenu to
                    // return to.
                    m_pMagicProductionObj.SetActive(false);
                    MagicType eType = m_pMagicProductionMng.GetSelectMagicType();
                    int iMagicLevel = MagicManager.Instance.GetMagicLevel(eType);
                    // 強化情報を表示
                    GlobalVariable.Instance.ShowAdvancedMenu(CharacterType.CHR_NONE, eType,iMagicLevel);
                    m_ePrevState = m_eState;
                    m_pPrevObj = m_pMagicProductionObj;
                    m_pMagicProductionMng.SelectReset();
                    m_eState = MapEditorState.AdvancedInfoMenu;
            }
            break;
        case MapEditorState.LaboMenu: //!< 生産施設の傭兵や魔法のレベルアップ
            if (m_pLaboMenuMng.IsEnd()) {
                // An end with no selected item closes the lab. Otherwise the advanced menu opens,
                // either for research (IsSelect) or as a read-only view built from the item's
                // character, magic and level (IsInfo).
                if (m_pLaboMenuMng.GetSelectItem() == null) {
                    _CloseMenuWindow();
                    break;
                } else {
                    // 各メニュー切替
                    m_pLaboMenuObj.SetActive(false);
                    m_pLaboAdvancedMenuObj.SetActive(true);
                    // 研究施設のベースクラスを取得
                    TrainingClass pclTrainingClass = (TrainingClass)m_pNewObjectBaseClass;
                    if (m_pLaboMenuMng.IsSelect()) {
                        m_pLaboAdvancedMenuMng.Initialize(m_pLaboMenuMng.GetSelectItem(),pclTrainingClass);
                    } else if (m_pLaboMenuMng.IsInfo()) {
                        m_pLaboAdvancedMenuMng.Initialize(m_pLaboMenuMng.GetSelectItem().GetCharacterType(), m_pLaboMenuMng.GetSelectItem().GetMagicType(), m_pLaboMenuMng.GetSelectItem().GetLevel());
                    }
                    m_eState = MapEditorState.LaboAdvancedMenu;
                    break;
                }
            }
            break;
        case MapEditorState.LaboAdvancedMenu: // キャラの能力上昇選択
            if (m_pLaboAdvancedMenuMng.IsEnd()) {
                //-------------------------
                // キャラクターとレベル値を削除する
                m_pLaboAdvancedMenuMng.Release();
                // Release runs both when the menu ends and when it goes back. Back reopens the lab
                // list at the held facility's level.
                _CloseMenuWindow();
                // ショップへ移る場合
                if (m_pLaboAdvancedMenuMng.IsShop()) {
                    m_eDispShopType = ShopMenuDisp.ShopTreasure;
                    m_eState = MapEditorState.ShopMenuInit;
                }
            } else if (m_pLaboAdvancedMenuMng.IsBack()) {
                // キャラクターとレベル値を削除する
                m_pLaboAdvancedMenuMng.Release();
                m_pLaboAdvancedMenuObj.SetActive(false);
                m_pLaboMenuObj.SetActive(true);
                m_pLaboMenuMng.Initialize(m_pNewObjectBaseClass.GetLevel());
                m_eState = MapEditorState.LaboMenu;
            }
            break;
        case MapEditorState.AdvancedInfoMenu: //!< 能力上昇情報を示す
            // The advanced info menu is owned by GlobalVariable. Closing releases it and drops the
            // return target. Back shows m_pPrevObj again and restores m_ePrevState, as recorded by
            // the menu that opened it.
            LaboAdvanceMenuManager pclAdvancedManager = GlobalVariable.Instance.GetLaboAdvanceMenuManager();
            // 閉じるボタンが押されたかどうか
            if (pclAdvancedManager.IsEnd()) {
                _CloseMenuWindow();
                // 強化メニュー消去
                pclAdvancedManager.Release();
                GlobalVariable.Instance.CloseLaboAdvanceMenu();
                m_pPrevObj = null;
                m_ePrevState = MapEditorState.None;
                //!< 戻るボタンが押された
            } else if (pclAdvancedManager.IsBack()) {
                m_pPrevObj.SetActive(true);
                m_eState = m_ePrevState;
                // 強化メニュー消去
                pclAdvancedManager.Release();
                GlobalVariable.Instance.CloseLaboAdvanceMenu();
            }
            break;
        case MapEditorState.BattleLogMenu: //!< 戦闘ログ選択
            // Battle log results: recovery saves an achievement backup and opens the recovery
            // menu. Replay fades out toward End. Info opens the player's profile with the log as
            // return target. Anything else reinitialises standby.
            if (m_pBattleLogMenuMng.IsEnd()) {
                if (m_pBattleLogMenuMng.IsRecoveryFlag()) {
                    // 回復メニューへ
                    m_eState = MapEditorState.Fade;
                    m_pGlobalVal.SaveAchieveBackup();
                    m_pBattleLogMenuObj.SetActive(false);
                    m_pRecoveryMenuObj.SetActive(true);
                    m_pRecoveryMenuMng.Initialize();
                    m_eState = MapEditorState.RecoveryMenu;
                } else if (m_pBattleLogMenuMng.IsReplayFlag()) {
                    // リプレイ
                    m_eState = MapEditorState.Fade;
                    // フェードアウトここから
                    _StartTransitionIn();
                } else if (m_pBattleLogMenuMng.IsInfoFlag()) {
                    m_pBattleLogMenuObj.SetActive(false);
                    m_pProfileMenuObj.SetActive(true);
                    m_pProfileMenuMng.Initialize(PageType.UserPage, m_pBattleLogMenuMng.GetUserID());
                    m_pPrevObj = m_pBattleLogMenuObj;
                    m_ePrevState = MapEditorState.BattleLogMenu;
                    m_eState = MapEditorState.Profile;
                } else {
                    // メニュー終了が選択された場合
                    m_eState = MapEditorState.StandbyInit;
                }
            }
            break;
        case MapEditorState.FactoryInfomationMenuInit: //!< 工場選択メニュー
        case MapEditorState.FactoryUpgradeMenuInit: //!< 工場アップグレードメニュー
            // ヒーロー研究所以外
            if (m_pNewObjectBaseClass.GetFacilityType() != FacilityType.HeroBase) {
                // ダイアログ表示
                FactoryInfoMenuType eTitle = FactoryInfoMenuType.Infomation;
                // Factory info and factory upgrade share their setup. The init state picks the
                // title and then moves to the matching polling state. Hero bases use their own
                // info menu instead.
                if (m_eState == MapEditorState.FactoryInfomationMenuInit) {
                    eTitle = FactoryInfoMenuType.Infomation;
                } else if (m_eState == MapEditorState.FactoryUpgradeMenuInit) {
                    eTitle = FactoryInfoMenuType.Upgrade;
                }
                m_pFactoryInfoMenuObj.SetActive(true);
                m_pFactoryInfoMenuMng.Initialize(this, m_pNewObjectBaseClass,eTitle);
                // 操作メニューOFF
                m_pOparationMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                m_pOparationMenuObj.SetActive(false);
                if (m_eState == MapEditorState.FactoryInfomationMenuInit) {
                    m_eState = MapEditorState.FactoryInfomationMenu;
                } else {
                    m_eState = MapEditorState.FactoryUpgradeMenu;
                }
                // チュートリアルで利用
                if (m_pTutorialMng.GetNowParam() == TutorialParam.UPGRADE_BTN){
                    // In the PreMulti tutorial's upgrade step, mana below 300 is topped up to
                    // exactly 300 and saved; for example, 120 mana gains 180.
                    m_pTutorialMng.YajirushiOff();
                    m_pTutorialMng.NextStep();
                    // 魔力不足の場合は補填する
                    if ((TutorialManager.Instance.GetTutorialType() == Tutorial.PreMulti)&&
                        (GlobalVariable.Instance.GetManaValue().GetValue() < 300)){
                        GlobalVariable.Instance.AddAssetCost(AssetCostKind.Mana,300 - GlobalVariable.Instance.GetManaValue().GetValue());
                        FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
                        m_pInfomationMenuMng.Reflesh();
                    }
                }
            } else {
                // The hero base info menu opens in upgrade mode for the upgrade init state, and in
                // information mode otherwise.
                HeroInfoMenuType eMode = HeroInfoMenuType.INFOMATION;
                if (m_eState == MapEditorState.FactoryUpgradeMenuInit) {
                    eMode = HeroInfoMenuType.UPGRADE;
                }
                m_pHeroBaseInfoMenuObj.SetActive(true);
                // 操作メニューOFF
                m_pOparationMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                m_pOparationMenuObj.SetActive(false);
                // ヒーローベースクラスを取得
                HeroBaseClass pclHeroBaseClass = (HeroBaseClass)m_pNewObjectBaseClass;
                // ヒーロー初期化
                m_pHeroBaseInfoMenuMng.Initialize(pclHeroBaseClass, eMode, this);
                m_eState = MapEditorState.HeroBaseInfoMenu;
            }
            break;
        case MapEditorState.FactoryInfomationMenu: //!< 工場情報メニュー
        case MapEditorState.FactoryUpgradeMenu: //!< 工場アップグレードメニュー
            // Results are read only after the factory menu closes. Most branches fall through to
            // _CloseMenuWindow at the end; the breaks either hand the flow to another state or
            // keep the menu open.
            if (m_pFactoryInfoMenuMng.IsClose()) {
                if (m_eState == MapEditorState.FactoryUpgradeMenu) {
                    // アップグレードを行う
                    if (m_pFactoryInfoMenuMng.IsUpgrade()) {
                        // The upgrade timer starts at now plus the build time for the next level.
                        // When SetUpgradeTime returns false, the held references are fetched again
                        // from the map at the same block position, using the block lookup for
                        // block types.
                        m_eNewItemID = m_pFacilityItemMng.GetItem(m_pNewObjectBaseClass.GetFacilityType());
                        FacilityType eType = m_pNewObjectBaseClass.GetFacilityType();
                        FacilityBlockPos pPos = m_pNewObjectBaseClass.GetBlockPos();
                        DateTime dtAftTime = GlobalVariable.Instance.GetNowTime().Add(m_eNewItemID.CreateTimeSpan(m_pNewObjectBaseClass.GetLevel() + 1));
                        if (m_pNewObjectBaseClass.SetUpgradeTime(dtAftTime,false))
                        {
                            CharaBaseClass tWorker = _GetFreeWorker();
                            if (tWorker != null)
                            {
                                tWorker.InitWorkerState(m_pNewObjectBaseClass);
                            }
                            m_pInfomationMenuMng.Reflesh();
                        }else{
                            // ブロックの場合
                            if (m_pMapMng.IsBlockType(eType)) {
                                m_pNewObjectBaseClass = m_pMapMng.GetBlockData(pPos.x, pPos.y);
                            } else {
                                m_pNewObjectBaseClass = m_pMapMng.GetFacilityData(pPos.x, pPos.y, false);
                            }
                            m_pNewObject = m_pNewObjectBaseClass.gameObject;
                        }
                        // ブロックなら上昇アイコン
                        if (m_pNewObjectBaseClass.IsBlockObject()) {
                            // Upgrading a block shows an up icon on it. A copy goes 8 units above
                            // any non-decoration facility at the same position, and another above
                            // the facility at x+1 when that one differs and is not decoration.
                            GameObject pclObj = null;
                            pclObj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/UI/UpgladeIcon"));
                            UpNumberClass pclUpNumCls = pclObj.GetComponent<UpNumberClass>();
                            pclUpNumCls.Initialize(m_pNewObjectBaseClass.transform.position);
                            // 下があるなら下アイコン
                            FacilityBlockPos pPoint = m_pNewObjectBaseClass.GetBlockPos();
                            FacilityBaseClass pclGetFacility = m_pMapMng.GetFacilityData(pPoint.x, pPoint.y,true);
                            if ((pclGetFacility != null) &&(m_pMapMng.IsFacilityDecoType(pclGetFacility.GetFacilityType())== false)){
                                GameObject pclCopyObj = (GameObject)GameObject.Instantiate(pclObj);
                                UpNumberClass pclCopyNumCls = pclCopyObj.GetComponent<UpNumberClass>();
                                pclCopyNumCls.Initialize(pclGetFacility.transform.position + new Vector3(0, 8, 0));
                            }
                            // 次があるなら次アイコン
                            FacilityBaseClass pclNextFacility = m_pMapMng.GetFacilityData(pPoint.x + 1, pPoint.y,true);
                            if ((pclNextFacility != null) && 
                                (pclNextFacility != pclGetFacility)&&
                                (m_pMapMng.IsFacilityDecoType(pclNextFacility.GetFacilityType())==false)){
                                GameObject pclCopyObj = (GameObject)GameObject.Instantiate(pclObj);
                                UpNumberClass pclCopyNumCls = pclCopyObj.GetComponent<UpNumberClass>();
                                pclCopyNumCls.Initialize(pclNextFacility.transform.position + new Vector3(0, 8, 0));
                            }
                        }
                        // 保存
                        m_pAutoUploadProc.AddSyncUnitSaveData();
                        // Unit, magic and player data and this facility's update are all queued
                        // for sync.
                        m_pAutoUploadProc.AddSyncMagicSaveData();
                        m_pAutoUploadProc.AddSyncPlayerSaveData();
                        m_pAutoUploadProc.AddSyncData(SYNC_DATA_TYPE.UPDATE, m_pNewObjectBaseClass.GetBlockPos(), m_pNewObjectBaseClass);
                        // チュートリアルで利用
                        if (m_pTutorialMng.GetNowParam() == TutorialParam.INFO_UPGRADE_BTN){
                            m_pTutorialMng.YajirushiOff();
                            m_pTutorialMng.NextStep();
                        }
                        // アップグレード完了のためメニューは終了させない
                        if (m_pNewObjectBaseClass.IsCompleteData()){
                            // When the facility already reports complete after the upgrade call,
                            // the break skips closing the menu.
                            break;
                        }
                        // 資源不足でアップグレード
                   } else if (m_pFactoryInfoMenuMng.IsUpgradeDis()) {
                        // 不足分のクリスタル
                        int iValue = 0;
                        // The same shortfall search as in the hero base path, reading the factory
                        // menu's cost arrays instead.
                        int iValueMax = 0;
                        int iDecValue = 0;
                        int iChgNum = 0;
                        bool bDecOk = false;
                        string strName = string.Empty;
                        AssetCostKind eCostType = AssetCostKind.None;
                        // 工場情報表示メニューでアップグレードの費用が足りない場合のみダイアログ表示
                        for (int i = 0, iNum = m_pFactoryInfoMenuMng.GetUpGradeCostType().Length; i < iNum; i++) {
                            // お金の消費量
                            iDecValue = m_pFactoryInfoMenuMng.GetUpgradeCostValue()[i];
                            eCostType = m_pFactoryInfoMenuMng.GetUpGradeCostType()[i];
                            if (m_pFactoryInfoMenuMng.GetUpGradeCostType()[i] == AssetCostKind.None) continue;
                            // 魔力
                            if (m_pFactoryInfoMenuMng.GetUpGradeCostType()[i] == AssetCostKind.Mana) {
                                strName = m_pMsg.GetText(Msg.IFO_MANA_NAME);
                                iValue = m_pGlobalVal.GetManaValue().GetValue();
                                iValueMax = m_pGlobalVal.GetManaValue().GetMaxValue();
                                // 金
                            } else if (m_pFactoryInfoMenuMng.GetUpGradeCostType()[i] == AssetCostKind.Gold) {
                                strName = m_pMsg.GetText(Msg.IFO_GOLD_NAME);
                                iValue = m_pGlobalVal.GetGoldValue().GetValue();
                                iValueMax = m_pGlobalVal.GetGoldValue().GetMaxValue();
                                // 資源
                            } else if (m_pFactoryInfoMenuMng.GetUpGradeCostType()[i] == AssetCostKind.Resource) {
                                strName = m_pMsg.GetText(Msg.IFO_RESOURCE_NAME);
                                iValue = m_pGlobalVal.GetResourceInfoValue().GetValue();
                                iValueMax = m_pGlobalVal.GetResourceInfoValue().GetMaxValue();
                            }
                            // 支払えるかのチェック
                            bDecOk = false;
                            iChgNum = iDecValue - iValue;
                            // 小屋アップグレードは複数支払い対応
                            if (1 < m_pFactoryInfoMenuMng.GetEnoughCostCount()) {
                                // 現在の値が最大になる場合
                                if (iValueMax < (iValue + iChgNum)) {
                                    // 現在の値と最大値との差を支払う値とする
                                    iChgNum = iValueMax - iValue;
                                }
                                // 0以下になる場合処理しない
                                if (iChgNum <= 0) {
                                    // 処理しないのでフラグを立てる
                                    bDecOk = true;
                                    // 次の支払いへ
                                    continue;
                                }
                            }
                            break;
                        }
                        // 支払う必要がある場合
                        if (!bDecOk) {
                            // The crystal price and resource kind are stored for the DialogBox
                            // crystal branch, and the factory menu is recorded as the return
                            // target.
                            int iAddCrystal = m_pCrystalManager.GetCrystal(iChgNum, eCostType);
                            m_pCrystalManager.SetLastCrystal(iAddCrystal);
                            m_pCrystalManager.SetLastCost(eCostType);
                            // 不足している場合購入を勧める
                            m_pDialogBoxObj.SetActive(true);
                            m_pDialogBoxMng.Initialize(BtnType.CrystalBtn, m_pMsg.GetText(Msg.DLG_GOTO_SHOP_TITLE_01),
                                m_pMsg.GetText(Msg.DLG_RESOURCE_BUY_MSG, strName, m_pGlobalVal.NumberSpacing(iChgNum), m_pGlobalVal.NumberSpacing(iAddCrystal)), false, iAddCrystal, BtnItemType.Crystal,string.Empty);
                            m_pDialogBoxMng.SetResorceBuy(iChgNum, true, false);
                            m_ePrevState = m_eState;
                            m_eState = MapEditorState.DialogBox;
                            m_pFactoryInfoMenuObj.SetActive(false);
                            m_pPrevObj = m_pFactoryInfoMenuObj;
                            break;
                        } else {
                            // コストが足りなかった場合、メッセージを表示する
                            m_pDialogBoxObj.SetActive(true);
                            m_pDialogBoxMng.Initialize(BtnType.OkBtn, m_pMsg.GetText(Msg.DLG_GOTO_SHOP_TITLE_01),
                                m_pMsg.GetText(Msg.DLG_RESOURECE_NOT_ENOUGH), false, 0, BtnItemType.Crystal,string.Empty);
                            m_pDialogBoxMng.SetResorceBuy(0, true, false);
                            m_ePrevState = m_eState;
                            m_eState = MapEditorState.DialogBox;
                            m_pFactoryInfoMenuObj.SetActive(false);
                            m_pPrevObj = m_pFactoryInfoMenuObj;
                            break;
                        }
                        // 1つでも妖精がいなかったらウィンドウ表示
                    } else if (m_pFactoryInfoMenuMng.IsWark()) {
                        // The same worker-count prompt as in the hero base menu: below 5 workers a
                        // shop prompt, otherwise the maximum message.
                        int iWorker = GlobalVariable.Instance.GetWorkerNum();
                        BtnType eStyle;
                        string strTitle;
                        string strMsg;
                        if (iWorker < 5) {
                            eStyle = BtnType.ShopBtn;
                            strTitle = m_pMsg.GetText(Msg.DLG_MAID_ERROR_TITLE);
                            strMsg = m_pMsg.GetText(Msg.DLG_MAID_VALUE_ERROR_MSG);
                            m_eDispShopType = ShopMenuDisp.ShopShield;
                        } else {
                            eStyle = BtnType.OkBtn;
                            strTitle = m_pMsg.GetText(Msg.DLG_MAID_ERROR_TITLE);
                            strMsg = m_pMsg.GetText(Msg.DLG_MAID_MAX_VALUE_ERROR_MSG);
                        }
                        m_pFactoryInfoMenuObj.SetActive(false);
                        m_pDialogBoxObj.SetActive(true);
                        m_pDialogBoxMng.Initialize(eStyle, strTitle, strMsg, false, 0, BtnItemType.Crystal,string.Empty);
                        m_eState = MapEditorState.DialogBox;
                        break;
                        // アップグレードのキャンセル
                    } else if (m_pFactoryInfoMenuMng.IsUpgradeCansel()) {
                        // お金を返還
                        FacilityItem pclFacilityItem = FacilityItemManager.Instance.GetItem(m_pNewObjectBaseClass.GetFacilityType());
                        // Cancelling from this menu refunds the full cost listed for the current
                        // level. The completion date is then closed without finishing, the change
                        // is queued for sync, and the menu closes.
                        FacilityLevelInfo pclLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pclFacilityItem.GetItemID());
                        FacilityLevelItem pclLevelItem = pclLevelInfo.GetItem(m_pNewObjectBaseClass.GetLevel());
                        int[] iResource = pclLevelItem.GetCostNum();
                        AssetCostKind[] eAssetType = pclLevelItem.GetCostKind();
                        for (int i = 0; i < eAssetType.Length; i++) {
                            if (eAssetType[i] != AssetCostKind.None) {
                                GlobalVariable.Instance.AddAssetCost(eAssetType[i], iResource[i]);
                            }
                        }
                        m_pNewObjectBaseClass.CloseCompleteDate(false);
                        m_pAutoUploadProc.AddSyncPlayerSaveData();
                        m_pAutoUploadProc.AddSyncData(SYNC_DATA_TYPE.UPDATE, m_pNewObjectBaseClass.GetBlockPos(), m_pNewObjectBaseClass);

                        // クリスタルで短縮
                    } else if (m_pFactoryInfoMenuMng.IsUseCrystal()) {
                        // Crystal speed-up leaves this menu for the shortening dialog, which hides
                        // it.
                        m_eState = MapEditorState.UpgradeShorteningMenuInit;
                        break;
                    }
                }
                _CloseMenuWindow();
            }
            break;
        case MapEditorState.UpgradeCanselMenuInit:
            {
                // The dialog title is the create-cancel title in both cases. The message switches
                // to the construction wording when the level is 0 and the making flag is 2, and it
                // names the facility.
                FacilityItem tFacilityItem = FacilityItemManager.Instance.GetItem(m_pNewObjectBaseClass.GetFacilityType());
                Msg NO_TITLE = Msg.DLG_CANSEL_CREATE_TITLE;
                Msg NO_MSG = Msg.DLG_CANSEL_UPGRADE_MSG;
                if ((m_pNewObjectBaseClass.GetLevel() == 0) && (m_pNewObjectBaseClass.GetMakingFlag() == 2))
                {
                    NO_TITLE = Msg.DLG_CANSEL_CREATE_TITLE;
                    NO_MSG = Msg.DLG_CANSEL_CREATE_MSG;
                }
                m_pDialogBoxObj.SetActive(true);
                m_pDialogBoxMng.Initialize(BtnType.SelectBtn, m_pMsg.GetText(NO_TITLE),
                    m_pMsg.GetText(NO_MSG, tFacilityItem.GetName()), false, 0, BtnItemType.Crystal,string.Empty);
                m_eState = MapEditorState.UpgradeCanselMenu;
            }
            break;

        case MapEditorState.UpgradeCanselMenu:
            if (m_pDialogBoxMng.IsOk())
            {
                // お金を半額返還(建造中のキャンセルは現在のレベルの費用を参照する)
                int Level = m_pNewObjectBaseClass.GetLevel() + 1;
                // Half the cost is refunded, truncated toward zero, so a cost of 1001 returns 500.
                // Cancelling construction (level 0, making flag 2) refunds from the level 0 cost;
                // cancelling an upgrade refunds from the next level's cost.
                if ((m_pNewObjectBaseClass.GetLevel() == 0) && (m_pNewObjectBaseClass.GetMakingFlag() == 2))
                {
                    Level = m_pNewObjectBaseClass.GetLevel();
                }
                FacilityItem tFacilityItem = FacilityItemManager.Instance.GetItem(m_pNewObjectBaseClass.GetFacilityType());
                FacilityLevelInfo tLevelInfo = FacilityItemManager.Instance.GetLevelInfo(tFacilityItem.GetItemID());
                FacilityLevelItem tLevelItem = tLevelInfo.GetItem(Level);
                int[] iResource = tLevelItem.GetCostNum();
                AssetCostKind[] eAssetType = tLevelItem.GetCostKind();
                for (int i = 0; i < eAssetType.Length; i++)
                {
                    if (eAssetType[i] != AssetCostKind.None)
                    {
                        GlobalVariable.Instance.AddAssetCost(eAssetType[i], (int)(iResource[i]*0.5f));
                    }
                }
                // The making flag is read before CloseCompleteDate runs, and this saved value
                // decides below whether the facility is removed.
                int MakeingState = m_pNewObjectBaseClass.GetMakingFlag();

                m_pNewObjectBaseClass.CloseCompleteDate(false);

                // レベルが0の場合、オブジェクト削除
                if ((m_pNewObjectBaseClass.GetLevel() == 0) && (MakeingState == 2))
                {
                    // A cancelled construction removes the facility entirely. The removal is
                    // synced and sent, the object deleted from the map and destroyed, the held
                    // references cleared and the badges updated.
                    m_pAutoUploadProc.AddSyncPlayerSaveData();
                    m_pAutoUploadProc.AddSyncData(SYNC_DATA_TYPE.REMOVE, m_pNewObjectBaseClass.GetBlockPos(), m_pNewObjectBaseClass);
                    m_pAutoUploadProc.SendAllData();
                    m_pMapMng.DeleteFacility(m_pNewObject, false);
                    Destroy(m_pNewObject);
                    m_pNewObject = null;
                    m_pNewObjectBaseClass = null;
                    UpdateBadgeValue();
                }
                else{
                    // 生成施設を選択した時間で更新
                    if(m_pNewObjectBaseClass.GetFacilityType() == FacilityType.ManaPomp)
                    {
                        // After a cancelled upgrade, mana and gold pumps get their last update
                        // date set to now before the sync.
                        ManaPompClass Item = (ManaPompClass)m_pNewObjectBaseClass;
                        Item.SetLastUpdateDate(m_pGlobalVal.GetNowTime());
                    }
                    else if(m_pNewObjectBaseClass.GetFacilityType() == FacilityType.GoldPomp)
                    {
                        GoldPompClass Item = (GoldPompClass)m_pNewObjectBaseClass;
                        Item.SetLastUpdateDate(m_pGlobalVal.GetNowTime());
                    }

                    m_pAutoUploadProc.AddSyncUnitSaveData();
                    m_pAutoUploadProc.AddSyncMagicSaveData();
                    m_pAutoUploadProc.AddSyncPlayerSaveData();
                    m_pAutoUploadProc.AddSyncData(SYNC_DATA_TYPE.UPDATE, m_pNewObjectBaseClass.GetBlockPos(), m_pNewObjectBaseClass);
                    m_pAutoUploadProc.SendAllData();
                }

                // 妖精作業中から妖精待機中へ変更する
                CharaBaseClass tWorker = _GetUseWorker(m_pNewObjectBaseClass);
                // Any worker assigned to this facility is set back to idle. After a removal above,
                // m_pNewObjectBaseClass is already null when it is passed here.
                if (tWorker != null)
                {
                    tWorker.InitWorkerState(null);
                }

                m_pDialogBoxMng.AllFlagOff();
                _CloseMenuWindow();
            }
            else if (m_pDialogBoxMng.IsClose())
            {
                m_pDialogBoxMng.AllFlagOff();
                _CloseMenuWindow();
            }
            break;

        case MapEditorState.UpgradeShorteningMenuInit: //!< 短縮ダイアログ表示
            // The speed-up price comes from the time remaining until the completion date, after
            // the crystal manager's parameters are set to 5 and 1. It is stored as the last
            // crystal price for the Yes branch.
            FacilityItem pclShotenFacilityItem = FacilityItemManager.Instance.GetItem(m_pNewObjectBaseClass.GetFacilityType());
            m_pCrystalManager.SetParam(5, 1);
            m_pCrystalManager.SetLastCrystal(m_pCrystalManager.GetCrystalToCompTime(m_pNewObjectBaseClass.GetCompleteDate()));
            m_pDialogBoxObj.SetActive(true);
            m_pDialogBoxMng.Initialize(BtnType.SelectBtn, m_pMsg.GetText(Msg.DLG_FACILITY_SHOTEN_TITLE),
                m_pMsg.GetText(Msg.DLG_FACILITY_SHOTEN_MSG, m_pCrystalManager.GetLastCrystal().ToString()), false, 0, BtnItemType.Crystal,string.Empty);
            m_pFactoryInfoMenuObj.SetActive(false);
            // チュートリアル中ならば次へ進む
            if ((m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_CRYSTAL_BTN)||
                (m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_CRYSTAL_BTN)||
                (m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_CRYSTAL_BTN)||
                (m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_CRYSTAL_BTN)||
                (m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_CRYSTAL_BTN)){
                   m_pTutorialMng.NextStep();
            }
            m_eState = MapEditorState.UpgradeShorteningMenu;
            break;
        case MapEditorState.UpgradeShorteningMenu: //!< 短縮メニュー
            // During tutorial steps waiting on a speed-up Yes button, closing the dialog any other
            // way only clears its flags, before the checks below read them.
            if (m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_DIALOG_YES_BTN||
                m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_DIALOG_YES_BTN||
                m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_DIALOG_YES_BTN||
                m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_DIALOG_YES_BTN||
                m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_DIALOG_YES_BTN){
                // チュートリアル中はOK以外で閉じさせない
                if ((m_pDialogBoxMng.IsClose()) && (m_pDialogBoxMng.IsOk()==false)){
                    m_pDialogBoxMng.AllFlagOff();
                }
            }
            // 施設が完成したらメッセージを消す
            if (m_pNewObjectBaseClass.IsCompleteData()) {
                // A facility that completes by itself while the dialog is open closes the dialog
                // and the menus.
                m_pDialogBoxMng.AllFlagOff();
                _CloseMenuWindow();
            }

            // On Yes, the stored crystal price is charged if affordable, pump dates are reset and
            // the assigned worker freed. The build is finished with CloseCompleteDate(true), and
            // the facility is fetched again by block position before the crystal use and the
            // update are synced. Without enough crystals, the dialog becomes a shop prompt.
            if (m_pDialogBoxMng.IsOk()) {
                FacilityItem pclFacilityItem = FacilityItemManager.Instance.GetItem(m_pNewObjectBaseClass.GetFacilityType());
                // 短縮にかかるクリスタルを取得
                int iUseCrystal = m_pCrystalManager.GetLastCrystal();
                // クリスタルが足りる時
                if (m_pGlobalVal.IsSufficientAssetCost(AssetCostKind.Crystal, iUseCrystal)) {
                    m_pGlobalVal.UseAssetCost(AssetCostKind.Crystal, iUseCrystal);
                    // 精製機ならば時間を更新
                    if (m_pNewObjectBaseClass.GetFacilityType() == FacilityType.ManaPomp) {
                        ManaPompClass pclPomp = (ManaPompClass)m_pNewObjectBaseClass;
                        pclPomp.SetLastUpdateDate(m_pGlobalVal.GetNowTime());
                    } else if (m_pNewObjectBaseClass.GetFacilityType() == FacilityType.GoldPomp) {
                        GoldPompClass pclPomp = (GoldPompClass)m_pNewObjectBaseClass;
                        pclPomp.SetLastUpdateDate(m_pGlobalVal.GetNowTime());
                    }
                    // 妖精作業中から妖精待機中へ変更する
                    CharaBaseClass tWorker = _GetUseWorker(m_pNewObjectBaseClass);
                    if (tWorker != null)
                    {
                        tWorker.InitWorkerState(null);
                    }
                    FacilityType eType = m_pNewObjectBaseClass.GetFacilityType();
                    FacilityBlockPos pPos = m_pNewObjectBaseClass.GetBlockPos();

                    m_pNewObjectBaseClass.CloseCompleteDate(true);

                    // ブロックの場合
                    if (m_pMapMng.IsBlockType(eType)) {
                        m_pNewObjectBaseClass = m_pMapMng.GetBlockData(pPos.x, pPos.y);
                    } else {
                        m_pNewObjectBaseClass = m_pMapMng.GetFacilityData(pPos.x, pPos.y, false);
                    }
                    m_pNewObject = m_pNewObjectBaseClass.gameObject;
                    m_pInfomationMenuMng.Reflesh();
                    // 保存
                    m_pAutoUploadProc.AddSyncUseCrystal(iUseCrystal);
                    m_pAutoUploadProc.AddSyncData(SYNC_DATA_TYPE.UPDATE, m_pNewObjectBaseClass.GetBlockPos(), m_pNewObjectBaseClass);
                    m_pAutoUploadProc.SendAllData();
                    //チュートリアル中なら次の処理
                    if ((m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_DIALOG_YES_BTN)||
                        (m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_DIALOG_YES_BTN)||
                        (m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_DIALOG_YES_BTN)||
                        (m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_DIALOG_YES_BTN)||
                        (m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_DIALOG_YES_BTN)){
                        // Tutorial steps waiting on a speed-up Yes button advance after a
                        // successful purchase.
                        m_pTutorialMng.NextStep();
                        m_pTutorialUI.YajirushiOff();
                    }
                    _CloseMenuWindow();
                } else { // クリスタルが足りない時
                    m_pDialogBoxMng.Initialize(BtnType.ShopBtn, m_pMsg.GetText(Msg.DLG_GOTO_SHOP_TITLE),
                        m_pMsg.GetText(Msg.DLG_GOTO_SHOP_MSG), false, 0, BtnItemType.Crystal,string.Empty);
                    m_eState = MapEditorState.UpgradeGotoShopWindow;
                }
                m_pDialogBoxMng.AllFlagOff();

            } else if (m_pDialogBoxMng.IsClose()) {
                m_pDialogBoxMng.AllFlagOff();
                _CloseMenuWindow();
            }
            break;
        case MapEditorState.UpgradeGotoShopWindow://!< ショップ誘導
            // Shop prompt: the shop button opens the treasure tab; any other close returns to
            // standby through _CloseMenuWindow.
            if (m_pDialogBoxMng.IsShop()) {
                _CloseMenuWindow();
                m_pDialogBoxMng.AllFlagOff();
                m_eDispShopType = ShopMenuDisp.ShopTreasure;
                m_eState = MapEditorState.ShopMenuInit;
            } else if (m_pDialogBoxMng.IsClose()) {
                m_pDialogBoxMng.AllFlagOff();
                _CloseMenuWindow();
            }
            break;
        case MapEditorState.FriendRankingMenu: //!< フレンドランキングメニュー
            if (m_pFriendRankingMenuMng.IsClose()) {
                _CloseMenuWindow();
            } else if (m_pFriendRankingMenuMng.IsInfo()) {
                // Viewing a player's profile records the friend and ranking menu as the return
                // target and resets that menu.
                m_pFriendRankingMenuObj.SetActive(false);
                m_pProfileMenuObj.SetActive(true);
                m_pProfileMenuMng.Initialize(PageType.UserPage, m_pFriendRankingMenuMng.GetPlayerID());
                m_pPrevObj = m_pFriendRankingMenuObj;
                m_ePrevState = MapEditorState.FriendRankingMenu;
                m_eState = MapEditorState.Profile;
                m_pFriendRankingMenuMng.Reset();
            }
            break;
        case MapEditorState.DialogBox://!<ダイアログ
            // Shared dialog handler. It acts only after the dialog closes and picks a branch by
            // button (OK, crystal or shop), then by the held facility's type. Branches that turn
            // the dialog into a new prompt clear bCloseWindowFlag so the menus stay open.
            if (m_pDialogBoxMng.IsClose()) {
                bool bCloseWindowFlag = true;
                if (m_pDialogBoxMng.IsOk()) {
                    // 資源購入の場合(アップグレードから飛んできた場合)
                    if (m_pDialogBoxMng.IsResourceBuy()) {
                        // アップグレードの場合
                        if ((m_ePrevState == MapEditorState.FactoryUpgradeMenu) || (m_ePrevState == MapEditorState.HeroBaseInfoMenu)) {
                            // A resource-buy dialog answered with OK returns to the menu that
                            // opened it; upgrade sources first rebuild the factory info in upgrade
                            // mode.
                            m_pFactoryInfoMenuMng.Initialize(this, m_pNewObjectBaseClass, FactoryInfoMenuType.Upgrade);
                        }
                        m_eState = m_ePrevState;
                        m_pPrevObj.SetActive(true);
                        m_pDialogBoxMng.AllFlagOff();
                        m_pDialogBoxObj.SetActive(false);
                        break;
                        // 研究施設
                    } else if (m_pNewObjectBaseClass.GetFacilityType() == FacilityType.Training) {
                        // A training facility either cancels a stopped research or pays the stored
                        // crystal price. Paying finishes its research and character timers at the
                        // current time, then syncs and sends the change.
                        TrainingClass pclTraining = (TrainingClass)m_pNewObjectBaseClass;
                        if (pclTraining.IsUpgradeStop()) {
                            pclTraining.CanselResearch();
                            pclTraining.SetUpgradeStop(false);
                        } else {
                            // クリスタルの支払
                            GlobalVariable pclGlobalVariable = GlobalVariable.Instance;
                            int iSale = m_pCrystalManager.GetLastCrystal();
                            if (pclGlobalVariable.IsSufficientAssetCost(AssetCostKind.Crystal, iSale)) {
                                pclGlobalVariable.UseAssetCost(AssetCostKind.Crystal, iSale);
                                pclTraining.SetCompleteDate(pclGlobalVariable.GetNowTime());
                                pclTraining.SetCharaCompleteDate(pclGlobalVariable.GetNowTime());
                                // クリスタルの支払を行う
                                FacilityAutoUpload.Instance.AddSyncUseCrystal(iSale);
                                // 生産施設の保存
                                FacilityAutoUpload.Instance.AddSyncMagicSaveData();
                                FacilityAutoUpload.Instance.AddSyncData(SYNC_DATA_TYPE.UPDATE,
                                                                        pclTraining.GetBlockPos(), pclTraining);
                                FacilityAutoUpload.Instance.SendAllData();
                                SoundManager.Instance.PlaySE(SE_LIST.SYS_PURCHASE, false);
                                m_pDialogBoxObj.SetActive(false);
                            } else {
                                bCloseWindowFlag = false;
                                m_pDialogBoxMng.Initialize(BtnType.ShopBtn, m_pMsg.GetText(Msg.DLG_GOTO_SHOP_TITLE),
                                    m_pMsg.GetText(Msg.DLG_GOTO_SHOP_MSG), false, 0, BtnItemType.Crystal,string.Empty);
                            }
                        }
                    } else if (m_pNewObjectBaseClass.GetFacilityType() == FacilityType.HeroBase) {
                        // ヒーローがアップグレード中の場合は確認ウィンドウを表示する
                        HeroBaseClass pclHeroBase = (HeroBaseClass)m_pNewObjectBaseClass;
                        // アップグレード状態かどうかの判定
                        if (pclHeroBase.IsHeroUpgrade()) {
                            // With heroes mid-upgrade, the next level's costs are checked. Each
                            // short cost adds its index to iShortageList and its localised name to
                            // strShortageName, and clears bAllEnough. When every cost is covered,
                            // or the previous button was NoBtn, the hero upgrades are cancelled;
                            // if the info menu's upgrade fired, the facility upgrade starts as in
                            // HeroBaseInfoMenu.
                            bool bAllEnough = true;
                            FacilityItem pclFacilityItem = m_pFacilityItemMng.GetItem(FacilityType.HeroBase);
                            FacilityLevelInfo pclLevelInfo = m_pFacilityItemMng.GetLevelInfo(pclFacilityItem.GetItemID());
                            FacilityLevelItem pclLevelItem = pclLevelInfo.GetItem(pclHeroBase.GetLevel() + 1);
                            int[] iResource = pclLevelItem.GetCostNum();
                            AssetCostKind[] eAssetType = pclLevelItem.GetCostKind();
                            List<int> iShortageList = new List<int>();
                            string[] strShortageName = new string[eAssetType.Length];
                            for (int i = 0; i < eAssetType.Length; i++) {
                                strShortageName[i] = string.Empty;
                                if (eAssetType[i] != AssetCostKind.None) {
                                    if (!GlobalVariable.Instance.IsSufficientAssetCost(eAssetType[i], iResource[i])) {
                                        // お金が足りないのでフラグを下ろす
                                        iShortageList.Add(i);
                                        bAllEnough = false;
                                        if (eAssetType[i] == AssetCostKind.Mana) {
                                            strShortageName[i] = MessageManager.Instance.GetText(Msg.IFO_MANA_NAME);
                                        } else if (eAssetType[i] == AssetCostKind.Gold) {
                                            strShortageName[i] = MessageManager.Instance.GetText(Msg.IFO_GOLD_NAME);
                                        } else if (eAssetType[i] == AssetCostKind.Crystal) {
                                            strShortageName[i] = MessageManager.Instance.GetText(Msg.IFO_CRYSTAL_NAME);
                                        } else if (eAssetType[i] == AssetCostKind.Resource) {
                                            strShortageName[i] = MessageManager.Instance.GetText(Msg.IFO_RESOURCE_NAME);
                                        }
                                    }
                                }
                            }
                            // アップグレードの場合
                            if (m_ePrevSelectBtn == TouchObject.NoBtn || bAllEnough) {
                                // ヒーローのアップグレードのキャンセル処理
                                pclHeroBase.CanselHeroUpgrade();
                                // アップグレードイベントが行われた
                                if (m_pHeroBaseInfoMenuMng.IsUpgrade()) {
                                    // 施設にアップグレードフラグを立てる
                                    pclHeroBase.SetUpgradeFlag(true);
                                    m_eNewItemID = m_pFacilityItemMng.GetItem(m_pNewObjectBaseClass.GetFacilityType());
                                    DateTime dtAftTime = GlobalVariable.Instance.GetNowTime().Add(m_eNewItemID.CreateTimeSpan(m_pNewObjectBaseClass.GetLevel() + 1));
                                    if (m_pNewObjectBaseClass.SetUpgradeTime(dtAftTime, false))
                                    {
                                        CharaBaseClass tWorker = _GetFreeWorker();
                                        if (tWorker != null)
                                        {
                                            tWorker.InitWorkerState(m_pNewObjectBaseClass);
                                        }
                                        m_pInfomationMenuMng.Reflesh();
                                    }
                                }
                                // The remembered button is reset once the cancellation path has
                                // run.
                                m_ePrevSelectBtn = TouchObject.None;
                            } else { // コストが足りない場合、メッセージを表示する
                                // Short costs turn the dialog into a shop prompt naming one or two
                                // missing resources. With three or more, it names slots 0 to 2 of
                                // the name array, which relies on at least three cost entries. The
                                // break skips the close step, so the prompt stays open.
                                if (iShortageList.Count == 1) {
                                    m_pDialogBoxMng.Initialize(BtnType.ShopBtn, MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_TITLE_01),
                                        MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_MSG_01, strShortageName[iShortageList[0]]), false, 0, BtnItemType.Crystal,string.Empty);
                                } else if (iShortageList.Count == 2) {
                                    m_pDialogBoxMng.Initialize(BtnType.ShopBtn, MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_TITLE_01),
                                        MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_MSG_02, strShortageName[iShortageList[0]], strShortageName[iShortageList[1]]), false, 0, BtnItemType.Crystal,string.Empty);
                                } else {
                                    m_pDialogBoxMng.Initialize(BtnType.ShopBtn, MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_TITLE_01),
                                        MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_MSG_03, strShortageName[0], strShortageName[1], strShortageName[2]), false, 0, BtnItemType.Crystal,string.Empty);
                                }
                                break;
                            }
                        } else {
                            // Without heroes mid-upgrade, OK refunds the full cost for the current
                            // level and closes the completion date.
                            FacilityItem pclFacilityItem = FacilityItemManager.Instance.GetItem(pclHeroBase.GetFacilityType());
                            FacilityLevelInfo pclLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pclFacilityItem.GetItemID());
                            FacilityLevelItem pclLevelItem = pclLevelInfo.GetItem(pclHeroBase.GetLevel());
                            int[] iResource = pclLevelItem.GetCostNum();
                            AssetCostKind[] eAssetType = pclLevelItem.GetCostKind();
                            for (int i = 0; i < eAssetType.Length; i++) {
                                if (eAssetType[i] != AssetCostKind.None) {
                                    GlobalVariable.Instance.AddAssetCost(eAssetType[i], iResource[i]);
                                }
                            }
                            m_pNewObjectBaseClass.CloseCompleteDate(false);
                        }
                    } else if (m_pMapMng.IsRemovalObstacleType(m_pNewObjectBaseClass.GetFacilityType())) {
                        // Obstacle removal takes its cost from the stage width table at the
                        // obstacle's level. If affordable, markers and limits are hidden and the
                        // cost is paid. Every removal obstacle of the same type at the same block
                        // position is then synced as removed, deleted and destroyed, and finally
                        // the selected one.
                        m_ePrevSelectBtn = TouchObject.None;
                        // Lv制限要素
                        int iLevel = m_pNewObjectBaseClass.GetLevel();
                        StageBlockWidthItem pclItem = m_pFacilityItemMng.GetStageBlockWidthItem(iLevel);
                        int iItem = pclItem.GetCost();
                        AssetCostKind eKind = pclItem.GetCostType();
                        // 支払えるかの判定
                        if (GlobalVariable.Instance.IsSufficientAssetCost(eKind, iItem)) {
                            // 移動ゾック表消去
                            m_pNewObjectArrow.SetActive(false);
                            m_pNewObjectXmark.SetActive(false);
                            m_pStageLimitObj.SetActive(false);
                            m_pWidthLimitObj.SetActive(false);
                            m_pMapMng.DispAttackZoc(false);
                            // コリジョン操作 : ON
                            m_pMapMng.SetCollectButtonTouch(true);
                            // 支払う
                            GlobalVariable.Instance.UseAssetCost(eKind, iItem);
                            // 同じ座標にある施設をロード用施設データより削除する
                            for (int i = 0, num = m_pMapMng.GetFacilityDataCount(); i < num; ++i) {
                                FacilityBaseClass pclFacility = m_pMapMng.GetFacilityData(i);
                                if (pclFacility == null) continue;
                                if (!m_pMapMng.IsRemovalObstacleType(pclFacility.GetFacilityType())) continue;
                                if (m_pNewObjectBaseClass.GetBlockPos() != pclFacility.GetBlockPos()) continue;
                                if (m_pNewObjectBaseClass.GetFacilityType() != pclFacility.GetFacilityType()) continue;

                                m_pAutoUploadProc.AddRemovalObstacleData(pclFacility);
                                m_pMapMng.DeleteFacility(pclFacility.gameObject, false);
                                pclFacility.DeleteZocModel();
                                Destroy(pclFacility.gameObject);
                                // Stepping i back makes the next pass read the same slot again
                                // after a deletion.
                                --i;
                            }
                            // 同期する
                            m_pAutoUploadProc.AddRemovalObstacleData(m_pNewObjectBaseClass);
                            m_pAutoUploadProc.AddSyncPlayerSaveData();
                            // ブロックを無効にする
                            m_pMapMng.BlockOnRemovalObstacle(m_pNewObjectBaseClass);
                            m_pMapMng.ReCreateRemovalObstacle(m_pNewObjectBaseClass);
                            m_pMapMng.DeleteFacility(m_pNewObject, false);
                            m_pNewObjectBaseClass.DeleteZocModel();
                            Destroy(m_pNewObject);
                            m_pNewObject = null;
                            m_pNewObjectBaseClass = null;
                            m_pNewObjectArrow.transform.parent = null;
                            m_pNewObjectXmark.transform.parent = null;
                            m_strOldFacilityJsonString = null;
                            m_pDialogBoxObj.SetActive(false);
                            // 支払えない場合
                        } else {
                            // When the removal cannot be afforded, the shortfall is the cost minus
                            // the amount held of that kind. A kind outside mana, gold and resource
                            // leaves the held amount at 0. The shortfall is priced in crystals and
                            // stored, and the dialog becomes a crystal purchase in removal mode.
                            int iValue = 0;
                            string name = string.Empty;
                            switch (eKind) {
                            // 魔力不足
                            case AssetCostKind.Mana:
                                name = MessageManager.Instance.GetText(Msg.IFO_MANA_NAME);
                                iValue = GlobalVariable.Instance.GetManaValue().GetValue();
                                break;
                            // 金不足
                            case AssetCostKind.Gold:
                                name = MessageManager.Instance.GetText(Msg.IFO_GOLD_NAME);
                                iValue = GlobalVariable.Instance.GetGoldValue().GetValue();
                                break;
                            // 資源不足
                            case AssetCostKind.Resource:
                                name = MessageManager.Instance.GetText(Msg.IFO_RESOURCE_NAME);
                                iValue = GlobalVariable.Instance.GetResourceInfoValue().GetValue();
                                break;
                            }
                            //-----------------------------------
                            // 足りない分を購入する
                            int iShortage = iItem - iValue;
                            // クリスタルの必要量を取得
                            int iAddGetCrystal = m_pCrystalManager.GetCrystal(iShortage, eKind);
                            m_pCrystalManager.SetLastCrystal(iAddGetCrystal);
                            m_pCrystalManager.SetLastCost(eKind);
                            string strMsgTitle = MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_TITLE_01);
                            string strMsg = MessageManager.Instance.GetText(Msg.DLG_RESOURCE_BUY_MSG, name, iShortage.ToString(), iAddGetCrystal.ToString());
                            m_pDialogBoxObj.SetActive(true);
                            m_pDialogBoxMng.Initialize(BtnType.CrystalBtn, strMsgTitle,strMsg, false, iAddGetCrystal, BtnItemType.Crystal,string.Empty);
                            // 資源購入モードで警備
                            m_pDialogBoxMng.SetResorceBuy(iShortage, true, true);
                            break;
                        }
                    }
                    m_pDialogBoxMng.AllFlagOff();
                } else if (m_pDialogBoxMng.IsCrystal()) {
                    // 資源購入モードの場合かどうか
                    if (m_pDialogBoxMng.IsResourceBuy()) {
                        // Resource purchase: the stored crystal price buys the shortfall held in
                        // the dialog. That amount is added to the stored resource kind and synced.
                        if (m_pGlobalVal.IsSufficientAssetCost(AssetCostKind.Crystal, m_pCrystalManager.GetLastCrystal())) {
                            // クリスタルを支払う
                            m_pGlobalVal.UseAssetCost(AssetCostKind.Crystal, m_pCrystalManager.GetLastCrystal());
                            // 資源を加算
                            m_pGlobalVal.AddAssetCost(m_pCrystalManager.GetLastCost(), m_pDialogBoxMng.GetResourceBuyValue());
                            // 同期処理
                            m_pAutoUploadProc.AddSyncUseCrystal(m_pCrystalManager.GetLastCrystal());
                            m_pAutoUploadProc.AddSyncPlayerSaveData();
                            // For upgrades, when this purchase covered the last short cost
                            // (GetEnoughCostCount minus 1 equals 0), the menu is marked for
                            // upgrade, with factories also paying the cost, and its state resumes
                            // with its object hidden. Otherwise the menu is rebuilt in upgrade
                            // mode and shown again.
                            if (!m_pDialogBoxMng.IsRemovalObj()) {
                                // アップグレードの場合
                                if (m_ePrevState == MapEditorState.FactoryUpgradeMenu) {
                                    if (m_pFactoryInfoMenuMng.GetEnoughCostCount() - 1 == 0) {
                                        m_eState = m_ePrevState;
                                        m_pPrevObj.SetActive(false);
                                        m_pFactoryInfoMenuMng.SetUpGrade(true);
                                        m_pFactoryInfoMenuMng.UseUpgradeCost();
                                        m_pDialogBoxMng.AllFlagOff();
                                        m_pDialogBoxObj.SetActive(false);
                                        break;
                                    } else {
                                        m_pFactoryInfoMenuMng.Initialize(this, m_pNewObjectBaseClass, FactoryInfoMenuType.Upgrade);
                                    }
                                    // ヒーロー研究所アップグレードの場合
                                } else if (m_ePrevState == MapEditorState.HeroBaseInfoMenu) {
                                    // 資源チェック
                                    if (m_pHeroBaseInfoMenuMng.GetEnoughCostCount() - 1 == 0) {
                                        m_eState = m_ePrevState;
                                        m_pPrevObj.SetActive(false);
                                        m_pHeroBaseInfoMenuMng.SetUpgrade(true);
                                        m_pDialogBoxMng.AllFlagOff();
                                        m_pDialogBoxObj.SetActive(false);
                                        break;
                                    } else {
                                        HeroBaseClass pclHeroBaseClass = (HeroBaseClass)m_pNewObjectBaseClass;
                                        m_pHeroBaseInfoMenuMng.Initialize(pclHeroBaseClass, HeroInfoMenuType.UPGRADE, this);
                                    }
                                }
                                m_eState = m_ePrevState;
                                m_pPrevObj.SetActive(true);
                            } else {
                                // 表示を消去
                                m_pNewObjectArrow.SetActive(false);
                                m_pNewObjectXmark.SetActive(false);
                                m_pStageLimitObj.SetActive(false);
                                m_pWidthLimitObj.SetActive(false);
                                m_pMapMng.DispAttackZoc(false);
                                // コリジョン操作 : ON
                                m_pMapMng.SetCollectButtonTouch(true);
                                // 撤去費用を支払う
                                int iLevel = m_pNewObjectBaseClass.GetLevel();
                                // In removal mode, the removal cost is paid after the shortfall
                                // purchase, and the obstacles are removed exactly as in the OK
                                // branch before the menus close.
                                StageBlockWidthItem pclItem = m_pFacilityItemMng.GetStageBlockWidthItem(iLevel);
                                int iItem = pclItem.GetCost();
                                AssetCostKind eKind = pclItem.GetCostType();
                                GlobalVariable.Instance.UseAssetCost(eKind, iItem, true);
                                // 同じ座標にある施設をロード用施設データより削除する
                                for (int i = 0, num = m_pMapMng.GetFacilityDataCount(); i < num; ++i) {
                                    FacilityBaseClass pclFacility = m_pMapMng.GetFacilityData(i);
                                    if (pclFacility == null) continue;
                                    if (!m_pMapMng.IsRemovalObstacleType(pclFacility.GetFacilityType())) continue;
                                    if (m_pNewObjectBaseClass.GetBlockPos() != pclFacility.GetBlockPos()) continue;
                                    if (m_pNewObjectBaseClass.GetFacilityType() != pclFacility.GetFacilityType()) continue;

                                    m_pAutoUploadProc.AddRemovalObstacleData(pclFacility);
                                    m_pMapMng.DeleteFacility(pclFacility.gameObject,false);
                                    pclFacility.DeleteZocModel();
                                    Destroy(pclFacility.gameObject);
                                    --i;
                                }
                                // 同期する
                                m_pAutoUploadProc.AddRemovalObstacleData(m_pNewObjectBaseClass);
                                m_pAutoUploadProc.AddSyncPlayerSaveData();
                                // ブロックを無効にする
                                m_pMapMng.BlockOnRemovalObstacle(m_pNewObjectBaseClass);
                                m_pMapMng.ReCreateRemovalObstacle(m_pNewObjectBaseClass);
                                m_pMapMng.DeleteFacility(m_pNewObject, false);
                                m_pNewObjectBaseClass.DeleteZocModel();
                                Destroy(m_pNewObject);
                                m_pNewObject = null;
                                m_pNewObjectBaseClass = null;
                                m_pNewObjectArrow.transform.parent = null;
                                m_pNewObjectXmark.transform.parent = null;
                                m_strOldFacilityJsonString = null;
                                _CloseMenuWindow();
                            }
                            m_pDialogBoxMng.AllFlagOff();
                            m_pDialogBoxObj.SetActive(false);
                        } else {
                            // With too few crystals, the dialog turns into a shop prompt and the
                            // menus stay open.
                            string strItem = MessageManager.Instance.GetText(Msg.IFO_CRYSTAL_NAME);
                            bCloseWindowFlag = false;
                            m_pDialogBoxMng.Initialize(BtnType.ShopBtn, MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_TITLE_01),
                                MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_MSG_01, strItem), false, 0, BtnItemType.Crystal,string.Empty);
                        }
                        break;
                    }
                    // ブースト施設のクリスタル購入チェック
                    if (m_pNewObjectBaseClass.IsBoostFacility()) {
                        // For boost facilities, the crystal price is the level item's PramC value.
                        // Buying sets the boost, charges the crystals and syncs their use.
                        FacilityItem pclFacilityItem = FacilityItemManager.Instance.GetItem(m_pNewObjectBaseClass.GetFacilityType());
                        FacilityLevelInfo pclLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pclFacilityItem.GetItemID());
                        FacilityLevelItem pclLevelItem = pclLevelInfo.GetItem(m_pNewObjectBaseClass.GetLevel());
                        // お金が足りているかチェック
                        if (GlobalVariable.Instance.IsSufficientAssetCost(AssetCostKind.Crystal, pclLevelItem.GetPramC())) {
                            // 購入したので変更する
                            m_pNewObjectBaseClass.SetBoost();
                            // お金を使う
                            GlobalVariable.Instance.UseAssetCost(AssetCostKind.Crystal, pclLevelItem.GetPramC());
                            m_pAutoUploadProc.AddSyncUseCrystal(pclLevelItem.GetPramC());
                            // 支払えない場合
                        } else {
                            string strItem = MessageManager.Instance.GetText(Msg.IFO_CRYSTAL_NAME);
                            bCloseWindowFlag = false;
                            m_pDialogBoxMng.Initialize(BtnType.ShopBtn, MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_TITLE_01),
                                MessageManager.Instance.GetText(Msg.DLG_GOTO_SHOP_MSG_01, strItem), false, 0, BtnItemType.Crystal,string.Empty);
                        }
                        //--------------------------
                    } else if (m_pMapMng.IsFacilityTrapType(m_pNewObjectBaseClass.GetFacilityType()) == true) {
                        // 必要な金の合計
                        int iTotalNecessary = 0;
                        // 単体のチェック
                        if (m_pNewObjectBaseClass.IsTrapUse()) {
                            // The trap re-arm cost is paid in gold. It is this trap's first cost
                            // when IsTrapUse is true, plus, for the all-traps button, the first
                            // cost of every other trap whose IsTrapUse is true. Example: this trap
                            // at 100 and two others at 100 and 150 cost 350 in total.
                            FacilityItem pclFacilityItem = FacilityItemManager.Instance.GetItem(m_pNewObjectBaseClass.GetFacilityType());
                            FacilityLevelInfo pclLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pclFacilityItem.GetItemID());
                            FacilityLevelItem pclLevelItem = pclLevelInfo.GetItem(m_pNewObjectBaseClass.GetLevel());
                            iTotalNecessary = pclLevelItem.GetCostNum()[0];
                        }
                        // 全部変更の場合
                        if (m_ePrevSelectBtn == TouchObject.TrapAllBtn) {
                            int nCount = m_pMapMng.GetTrapDataCount();
                            for (int i = 0; i < nCount; ++i) {
                                FacilityBaseClass pclFacility = m_pMapMng.GetTrapData(i);
                                if (m_pNewObjectBaseClass == pclFacility) continue;
                                if (pclFacility.IsTrapUse() == false) continue;
                                FacilityItem pclFacilityItem = FacilityItemManager.Instance.GetItem(pclFacility.GetFacilityType());
                                FacilityLevelInfo pclLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pclFacilityItem.GetItemID());
                                FacilityLevelItem pclLevelItem = pclLevelInfo.GetItem(pclFacility.GetLevel());
                                iTotalNecessary += pclLevelItem.GetCostNum()[0];
                            }
                        }
                        //----------------------------------------
                        // お金が足りているかチェック
                        if (GlobalVariable.Instance.IsSufficientAssetCost(AssetCostKind.Gold, iTotalNecessary)) {
                            // スイッチを切り替える
                            if (m_pNewObjectBaseClass.IsTrapUse()) {
                                // Once the cost is covered, this trap's use flag is cleared, the
                                // trap is redrawn and the change synced. With the all button,
                                // every trap is cleared, redrawn and synced, then the gold is
                                // charged and all data sent.
                                m_pNewObjectBaseClass.SetTrapUse(false);
                                m_pNewObjectBaseClass.DispTrap();
                                m_pAutoUploadProc.AddSyncData(SYNC_DATA_TYPE.UPDATE, m_pNewObjectBaseClass.GetBlockPos(), m_pNewObjectBaseClass);
                            }
                            // 全部変更の場合
                            if (m_ePrevSelectBtn == TouchObject.TrapAllBtn) {
                                int nCount = m_pMapMng.GetTrapDataCount();
                                for (int i = 0; i < nCount; ++i) {
                                    FacilityBaseClass pclFacility = m_pMapMng.GetTrapData(i);
                                    pclFacility.SetTrapUse(false);
                                    pclFacility.DispTrap();
                                    m_pAutoUploadProc.AddSyncData(SYNC_DATA_TYPE.UPDATE, pclFacility.GetBlockPos(), pclFacility);
                                }
                            }
                            // お金を使う
                            GlobalVariable.Instance.UseAssetCost(AssetCostKind.Gold, iTotalNecessary);
                            m_pAutoUploadProc.SendAllData();
                            // 購入出来ない場合
                        } else {
                            // Without enough gold, the dialog becomes the trap error shop prompt
                            // and the menus stay open.
                            bCloseWindowFlag = false;
                            m_pDialogBoxMng.Initialize(BtnType.ShopBtn, m_pMsg.GetText(Msg.DLG_TRAP_RECYCL_ERROR_TITLE),
                                m_pMsg.GetText(Msg.DLG_TRAP_RECYCL_ERROR_MSG), false, 0, BtnItemType.Crystal,string.Empty);
                        }
                        //--------------------------
                    }
                    m_pDialogBoxMng.AllFlagOff();
                }
                // メニューを閉じる必要がある
                if (bCloseWindowFlag) {
                    _CloseMenuWindow();
                    m_pDialogBoxMng.AllFlagOff();
                }
                // ショップ選択
            } else if (m_pDialogBoxMng.IsShop()) {
                // A shop button closes the menus and opens the shop on whichever tab
                // m_eDispShopType already holds, such as ShopShield set by a worker prompt.
                _CloseMenuWindow();
                m_pDialogBoxMng.AllFlagOff();
                m_eState = MapEditorState.ShopMenuInit;
            }
            break;
        case MapEditorState.Profile://!<プロフィール
            // A fort view request fades out toward End, which loads MapViewer because
            // m_bShowMapViewer is set. This check does not stop the close and back checks below
            // from running.
            if (m_pProfileMenuMng.IsFort()) {
                // マップ情報表示処理へ
                m_bShowMapViewer = true;
                m_eState = MapEditorState.Fade;
                _StartTransitionIn();
            }
            if (m_pProfileMenuMng.IsClose()) {
                _CloseMenuWindow();
                m_pPrevObj = null;
                m_ePrevState = MapEditorState.None;
                // 戻るボタンが押された
            } else if (m_pProfileMenuMng.IsBack()) {
                // 遷移先にデータがある場合は操作を戻す
                if (m_pPrevObj != null) {
                    // Back returns to the recorded menu when there is one and clears the record; a
                    // profile opened directly just closes.
                    m_pProfileMenuObj.SetActive(false);
                    m_pPrevObj.SetActive(true);
                    m_eState = m_ePrevState;
                    m_pPrevObj = null;
                    m_ePrevState = MapEditorState.None;
                    // データがない場合はメニュー終了
                } else {
                    _CloseMenuWindow();
                }
            }
            break;
        case MapEditorState.RecordMenu://!<ゲームの記録
            if (m_pRecordMenuMng.IsClose()) {
                _CloseMenuWindow();
            }
            break;
        case MapEditorState.OptionMenu: //!< オプションメニュー
            if (m_pOptionMenuMng.IsClose()) {
                // Restart stops uploads and fades to the title. A game reset request is acted on
                // while the menu is still open and goes straight to ErrorFade.
                if (m_pOptionMenuMng.IsRestart()) {
                    m_pAutoUploadProc.StopAutoUpdate();
                    m_pAutoUploadProc.ClearData();
                    // フェードアウトここから
                    m_pFadeMng.StartBlackFadeOut(1f);
                    m_eState = MapEditorState.ErrorFade;
                } else {
                    _CloseMenuWindow();
                }
            } else if (m_pOptionMenuMng.IsGameReset()) {
                // フェードアウトここから
                m_pFadeMng.StartBlackFadeOut(1f);
                m_eState = MapEditorState.ErrorFade;
            }
            break;
        case MapEditorState.SubEditorMenu://!<各サブメニュー
            // The shield item and the add-worker button both open the shop on the ShopShield tab.
            // Other buttons hide the top menus, open their own menu and close the sub menu. With
            // no button pressed and the sub menu closed, standby resumes.
            if (m_pSubEditorMenuMng.IsShield()) {
                m_pSubEditorMenuMng.CloseSubMenu();
                m_eDispShopType = ShopMenuDisp.ShopShield;
                m_eState = MapEditorState.ShopMenuInit;
                m_eSelectButton = TouchObject.None;
            } else {
                if (m_pSubEditorMenuMng.IsBtn()) {
                    m_pInfomationUiObj.SetActive(false);
                    m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pTopMenuObj.SetActive(false);
                    m_pBattleLevelSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pBattleLevelSelMenuObj.SetActive(false);
                    m_pSubEditorMenuObj.SetActive(false);
                    // The notice page address is built from a fixed address plus the player UID
                    // and server SID.
                    if (m_pSubEditorMenuMng.IsInfo()) {
                        // お知らせの表示
                        string strURL = "https://notice.example/api/noticeview_show?uid=" + m_pGlobalVal.GetPlayerUID() +
                            "&sid=" + m_pGlobalVal.GetServerSID();
                        m_pNewsMenuObj.SetActive(true);
                        m_pNewsMenuObj.SetActive(true);
                        m_pNewsMenuMng.Initialize(WebViewStyle.Startup, strURL);
                        m_eState = MapEditorState.NewsInfo;
                    } else if (m_pSubEditorMenuMng.IsPresent()) {
                        // プレゼントメニュー
                        m_pPresentMenuObj.SetActive(true);
                        m_pPresentMenuMng.Initialize();
                        m_eState = MapEditorState.PresentMenu;
                    } else if (m_pSubEditorMenuMng.IsRecode()) {
                        // 記録メニュー
                        m_pRecordMenuObj.SetActive(true);
                        m_pRecordMenuMng.Initialize();
                        m_eState = MapEditorState.RecordMenu;
                    } else if (m_pSubEditorMenuMng.IsFriendRank()) {
                        // フレンドメニュー
                        m_pAutoUploadProc.SendAllData(); //同期信号を飛ばす
                        // The friend tab is the one passed to the menu here.
                        FriendRankingMenuType eType = FriendRankingMenuType.Ranking;
                        eType = FriendRankingMenuType.Friend;
                        m_pFriendRankingMenuObj.SetActive(true);
                        m_pFriendRankingMenuMng.Initialize(eType);
                        m_eState = MapEditorState.FriendRankingMenu;
                    } else if (m_pSubEditorMenuMng.IsOption()) {
                        // オプションメニュー
                        m_pOptionMenuObj.SetActive(true);
                        m_pOptionMenuMng.Initialize(this);
                        m_eState = MapEditorState.OptionMenu;
                    } else if (m_pSubEditorMenuMng.IsAddWorkerBtn()) {
                        m_pSubEditorMenuMng.CloseSubMenu();
                        m_eDispShopType = ShopMenuDisp.ShopShield;
                        m_eState = MapEditorState.ShopMenuInit;
                        m_eSelectButton = TouchObject.None;
                        break;
                    }
                    m_pSubEditorMenuMng.CloseSubMenu();
                } else if (!m_pSubEditorMenuMng.IsSubMenu()) {
                    // サブメニューが閉じた
                    m_eState = MapEditorState.Standby;
                }
                break;
            }
            break;
        case MapEditorState.RecoveryMenu: //!< 回復メニュー
            if (m_pRecoveryMenuMng.IsClose()) {
                // Closing recovery either returns to the battle log (back) or starts the
                // transition for a selection. Info opens the hero info page for heroes or the
                // advanced menu for magic, and both return here through m_pPrevObj and
                // m_ePrevState.
                _CloseMenuWindow();
                if (m_pRecoveryMenuMng.IsBack()) {
                    m_pInfomationUiObj.SetActive(false);
                    m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pTopMenuObj.SetActive(false);
                    m_pBattleLevelSelMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pBattleLevelSelMenuObj.SetActive(false);
                    m_pSubEditorMenuObj.SetActive(false);
                    m_pAutoUploadProc.SendAllData(); //リプレイを見る際に同期信号を飛ばす
                    m_pBattleLogMenuObj.SetActive(true);
                    m_pBattleLogMenuMng.Initialize();
                    m_eState = MapEditorState.BattleLogMenu;
                } else if (m_pRecoveryMenuMng.IsSelected()) {
                    // フェードアウトスタート
                    _StartTransitionIn();
                    m_eState = MapEditorState.Fade;
                }
            } else if (m_pRecoveryMenuMng.IsInfo()) {
                MagicType eMagicType = MagicType.None;
                CharacterType eCharaType = CharacterType.CHR_NONE;
                m_pPrevObj = m_pRecoveryMenuObj;
                m_ePrevState = MapEditorState.RecoveryMenu;
                m_pRecoveryMenuObj.SetActive(false);
                RecoveryType eType = m_pRecoveryMenuMng.GetRecoveryType();
                int iCharaLevel = 0;
                if (eType == RecoveryType.Hero) {
                    eCharaType = m_pRecoveryMenuMng.GetSelectCharaType();
                    iCharaLevel = CharacterManager.Instance.GetUnitLevel(eCharaType);
                    m_pHeroInfoMenuMng.Initialize(null, eCharaType, HeroBaseMenuType.INFO, iCharaLevel);
                    m_pHeroInfoMenuObj.SetActive(true);
                    m_eState = MapEditorState.HeroInfoMenu;
                } else {
                    eMagicType = m_pRecoveryMenuMng.GetSelectMagicType();
                    iCharaLevel = MagicManager.Instance.GetMagicLevel(eMagicType);
                    GlobalVariable.Instance.ShowAdvancedMenu(eCharaType, eMagicType,iCharaLevel);
                    m_eState = MapEditorState.AdvancedInfoMenu;
                }
                m_pRecoveryMenuMng.Reset();
            }
            break;
            // ******************************シングルプレイ用***************************************
        case MapEditorState.SpEventManzai:
            // シングルメニュー表示
            if (!m_pTutorialMng.IsProcess()){
                // The single play menu opens only once the special event opening tutorial has
                // finished.
                m_pSingleMapMenuObj.SetActive(true);
                m_pSingleMapMenuMng.Initialize();
                m_eState = MapEditorState.SingleMapMenu;
                SoundManager.Instance.StopBGM();
                SoundManager.Instance.PlayBGM(BGM_LIST.SELECT_01, true);
            }
            break;
            // *************************************************************************************
        case MapEditorState.SingleMapMenu: //!< シングルプレイ選択
            // The shop check runs before the end check. A selection fades out toward End and the
            // Battle scene; otherwise the edit music resumes and the menus close.
            if (m_pSingleMapMenuMng.IsShop()) {
                _CloseMenuWindow();
                m_pDialogBoxMng.AllFlagOff();
                m_eDispShopType = ShopMenuDisp.ShopTreasure;
                m_eState = MapEditorState.ShopMenuInit;
            } else if (m_pSingleMapMenuMng.IsEnd()) {
                // 選択されているかいなか
                if (m_pSingleMapMenuMng.IsSelected()) {
                    m_eState = MapEditorState.Fade;
                    _StartTransitionIn();
                    m_pTopMenuObj.BroadcastMessage("inuOnResetMessage", SendMessageOptions.DontRequireReceiver);
                    m_pTopMenuObj.SetActive(false);
                    m_pSubEditorMenuObj.SetActive(false);
                } else {
                    // 編集スタート時の曲に変更する
                    SoundManager.Instance.StopBGM();
                    SoundManager.Instance.PlayBGM(BGM_LIST.EDIT_01, true);
                    _CloseMenuWindow();
                }
            }
            break;
        case MapEditorState.CreateObj: //!< オブジェクト設置
        case MapEditorState.ObjMove: //!< オブジェクト操作
            // Placing and moving share one update. When it returns true, the frame ends early with
            // the idle timer reset, which also skips camera control.
            if (_UpdateObjCreateAndMove()) {
                m_pGlobalVal.ResetTime();
                return;
            }
            break;
        case MapEditorState.MaidMove: //!< メイド操作
            // Maid dragging follows the same early-return rule as object placement.
            if (_UpdateMaidMove()) {
                m_pGlobalVal.ResetTime();
                return;
            }
            break;
        case MapEditorState.SelectEnd: //!< 選択後終了待ち
            // Returns to Standby only once no touch is held.
            if (m_pInputMng.IsTouch() == false) {
                m_eState = MapEditorState.Standby;
            }
            break;
        case MapEditorState.Fade: //!< フェードアウト
            // After the fade-out, uploads stop and the factory list is turned into save data.
            // Battle time and the battle-side tables are rebuilt and the fortress level recorded.
            // Effects, characters and facility data are then released before End loads the next
            // scene. A fortress must exist, because its level is read here.
            if (m_pFadeMng.IsFade() == false) {
                m_pAutoUploadProc.StopAutoUpdate();
                m_pAutoUploadProc.ClearData();
                // マップ情報取得用
                List<FacilitySaveItem> factoryItems = GlobalVariable.Instance.GetFactoryList();
                // CreateSaveData fills the list that is passed by reference.
                FacilityDataManager.Instance.CreateSaveData(ref factoryItems);
                GlobalVariable.Instance.UpdateOffenceCapacity();
                // 戦闘時間更新
                m_pGlobalVal.InitBattleTime();
                m_pMapMng.CreateFaciiltyTable();
                UnitManager.Instance.CreateEmployUnitList();
                MagicManager.Instance.CreateEmployMagicList();
                m_pGlobalVal.FortressLevel = m_pMapMng.GetFacilityData(FacilityType.Fortress).GetLevel();
                FacilityDataManager.Instance.DebugFileSave(GlobalVariable.Instance.GetPlayerInfo());
                m_pEffMng.ReleaseEffect();
                CharacterManager.Instance.DestroyCharaResource();
                m_pMapMng.ReleaseFacilityData();
                m_eState = MapEditorState.End;
            }
            break;
        case MapEditorState.Error: //!<  エラー通知
            // Waits for OK on the global error dialog, then stops uploads and starts a one-second
            // black fade.
            DialogBoxManager pclDialogManager = GlobalVariable.Instance.GetDialogBoxManager();
            if (pclDialogManager.IsOk()) {
                m_pAutoUploadProc.StopAutoUpdate();
                m_pAutoUploadProc.ClearData();
                m_pFadeMng.StartBlackFadeOut(1f);
                m_eState = MapEditorState.ErrorFade;
            }
            break;
        case MapEditorState.ErrorFade: //!<  エラーフェード
            // After the fade, everything the scene holds is released, a fade-in is started, and
            // the Title scene is loaded.
            if (m_pFadeMng.IsFade() == false) {
                GlobalVariable.Instance.CloseDialog();
                m_pEffMng.ReleaseEffect();
                CharacterManager.Instance.DestroyCharaResource();
                m_pMapMng.ReleaseFacilityData();
                SoundManager.Instance.StopSE();
                m_pFadeMng.StartBlackFadeIn(1f);
                Application.LoadLevel("Title");
            }
            break;
        case MapEditorState.End: //!<  戦闘画面へ行く
            // End picks the exit: quit the app, the full edit scene, the map viewer, or the battle
            // scene by default. Before a load, the rematch flag is cleared and LastSceneMode
            // records the editor.
            if (m_bAppliQuit) {
                // アプリケーション終了処理
                Application.Quit();
                return;
            } else {
                SoundManager.Instance.StopSE();
                m_pGlobalVal.SetRematchFlag(false);
                
                m_pGlobalVal.LastSceneMode = SceneMode.MapEditor;
                if (m_bFullEditMode) {
                    Application.LoadLevel("MapFullEditMode");
                } else if (!m_bShowMapViewer) {
                    Application.LoadLevel("Battle");
                } else {
                    Application.LoadLevel("MapViewer");
                }
            }
            break;
        default:
            break;
        }
        // カメラ操作
        if ((m_eState == MapEditorState.Standby) ||
            (m_eState == MapEditorState.CreateObj) ||
            (m_eState == MapEditorState.ObjMove) ||
            (m_eState == MapEditorState.SelectEnd)) {
            // Camera input is handled only in Standby, CreateObj, ObjMove and SelectEnd, and it
            // runs after the state logic, so it sees the state set in this frame.
            _UpdateCameraControl();
        }
        // A frame that reaches this point resets the idle timer. Frames that returned earlier
        // reset it only where their own return path does.
        m_pGlobalVal.ResetTime();
    }
}
