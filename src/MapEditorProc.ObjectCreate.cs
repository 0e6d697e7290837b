/*
 * Runs the map editor's place-or-move step for a single preview object and ends it by committing
 * or reverting. The per-frame routine first handles the pending button in m_eSelectButton. It
 * either opens a menu or dialog by changing m_eState, or acts on the preview right away. It then
 * turns touch input into dragging and grid snapping. _ObjCreateDecide registers the preview as a
 * real facility, charges costs and queues sync data. _ObjCreateCancel restores a moved object at
 * m_sOldBlockPos and m_vOldBlockWorldPos. Both destroy the preview, clear m_pNewObject and
 * m_pNewObjectBaseClass, restore menus and set SelectEnd. Every path through all three methods
 * returns false.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/**
 * 街編集処理
 */

public partial class MapEditorProc : MonoBehaviour
{
    /**
	 * オブジェクト建設処理
	 */
    bool _UpdateObjCreateAndMove()
    {
        // Pulses the preview's tint while it is being edited. The angle advances 5 degrees per
        // call and wraps at 180, so the value runs 1.0, then 0.7 at 90 degrees, then back toward
        // 1.0, taking 36 calls per cycle. Nothing is tinted while no preview exists.
        if (m_pNewObjectBaseClass)
        {
            m_pNewObjectBaseClass.SetBlackColor(1.0f - Mathf.Sin(m_fSelectColorVal * Mathf.Deg2Rad) * 0.3f);
            m_fSelectColorVal += 5.0f;
            // Wrapping at 180 keeps the sine at zero or above, so the tint value never rises above
            // 1.0.
            if (180.0f <= m_fSelectColorVal)
            {
                m_fSelectColorVal = 0.0f;
            }
        }

        // Each button branch clears m_eSelectButton before acting, so a press is handled on one
        // call only. A branch that does not return falls through to the block check and the touch
        // handling below in the same call.
        if (TouchObject.OnBtn == m_eSelectButton)
        {
            // Cleared before the checks, so a confirm press on an invalid spot is dropped rather
            // than retried on the next call.
            m_eSelectButton = TouchObject.None;

            bool bNotOut = false;
            // The block position must lie inside the world grid. For a grid 10 blocks wide, x must
            // be 0 to 9, and the same rule applies to y with the height.
            if (0 <= m_pNewObjectBaseClass.GetBlockPos().x && m_pNewObjectBaseClass.GetBlockPos().x < m_pMapMng.GetWorldBlockWidthNum() &&
                0 <= m_pNewObjectBaseClass.GetBlockPos().y && m_pNewObjectBaseClass.GetBlockPos().y < m_pMapMng.GetWorldBlockHeightNum())
            {
                bNotOut = true;
            }

            // The X mark is switched on by the drag code below whenever the last snap failed.
            // Placement is confirmed only when the snap succeeded and the position is in bounds;
            // otherwise the press is ignored.
            if (!m_pNewObjectXmark.activeSelf && bNotOut)
            {
                return _ObjCreateDecide();
            }
        }
        else if (TouchObject.NoBtn == m_eSelectButton)
        {
            // The pressed button is kept in m_ePrevSelectBtn, which outlives the reset of
            // m_eSelectButton.
            m_ePrevSelectBtn = m_eSelectButton;
            m_eSelectButton = TouchObject.None;

            // An object whose data is not complete goes to the upgrade-cancel menu instead of
            // ending the edit.
            if (!m_pNewObjectBaseClass.IsCompleteData())
            {
                m_eState = MapEditorState.UpgradeCanselMenuInit;
                return false;
            }

            // The confirmation dialogs below apply only to an already placed object. They are
            // skipped in storage mode and in the two create modes, and those cases go straight to
            // cancelling.
            if (!m_bStorageMenu &&
                m_pOparationMenuMng.GetModeType() != OperationMenuMode.Create &&
                m_pOparationMenuMng.GetModeType() != OperationMenuMode.CreateStairs)
            {
                // A training facility with work in progress asks for confirmation before the edit
                // is left.
                if (m_pNewObjectBaseClass.GetFacilityType() == FacilityType.Training)
                {
                    string strName = string.Empty;
                    TrainingClass pTraining = m_pNewObjectBaseClass as TrainingClass;
                    // default(CharacterType) is the enum's zero value. A non-zero character type
                    // supplies the name; otherwise the magic type's name is used.
                    if (default(CharacterType) != pTraining.GetCharacterType())
                    {
                        strName = CharacterManager.Instance.GetCharaInfo(pTraining.GetCharacterType()).GetName();
                    }
                    else
                    {
                        strName = MagicManager.Instance.GetMagicTypeInfo(pTraining.GetMagicType()).GetMagicName();
                    }

                    // The training is flagged with SetUpgradeStop(true) while the dialog is open.
                    // The crystal button path sets the same flag back to false.
                    pTraining.SetUpgradeStop(true);
                    m_pDialogBoxObj.SetActive(true);
                    m_pDialogBoxMng.Initialize(BtnType.SelectBtn,
                                               m_pMsg.GetText(Msg.DLG_TRAINING_CANCEL_TITLE),
                                               m_pMsg.GetText(Msg.DLG_TRAINING_CANCEL_MSG, strName),
                                               false, 
                                               0, 
                                               BtnItemType.Crystal, 
                                               string.Empty);
                    m_eState = MapEditorState.DialogBox;
                    return false;
                }
                else if (m_pNewObjectBaseClass.GetFacilityType() == FacilityType.HeroBase)
                {
                    HeroBaseClass pHeroBase = m_pNewObjectBaseClass as HeroBaseClass;
                    UpgradeHeroData Data = pHeroBase.GetUpgradeData();
                    // A hero base with at least one pending hero rank-up gets the rank-up cancel
                    // dialog. This test is made before the upgrade test.
                    if (0 < Data.GetUpgradeHeroNum())
                    {
                        m_pDialogBoxObj.SetActive(true);
                        m_pDialogBoxMng.Initialize(BtnType.SelectBtn,
                                                   m_pMsg.GetText(Msg.DLG_HERO_RANKUP_CANCEL_TITLE),
                                                   m_pMsg.GetText(Msg.DLG_HERO_RANKUP_CANCEL_MSG),
                                                   false,
                                                   0,
                                                   BtnItemType.Crystal,
                                                   string.Empty);
                        m_eState = MapEditorState.DialogBox;
                        return false;
                    }
                    else if (!pHeroBase.IsCompleteData())
                    {
                        m_pDialogBoxObj.SetActive(true);
                        m_pDialogBoxMng.Initialize(BtnType.SelectBtn,
                                                   m_pMsg.GetText(Msg.DLG_FCT_UPGRADE_CANCEL_TITLE),
                                                   m_pMsg.GetText(Msg.DLG_FCT_UPGRADE_CANCEL_MSG),
                                                   false,
                                                   0,
                                                   BtnItemType.Crystal,
                                                   string.Empty);
                        m_eState = MapEditorState.DialogBox;
                        return false;
                    }
                }
            }
            // Reached when no confirmation dialog applies, for example a hero base with no pending
            // rank-ups or any other facility type.
            return _ObjCreateCancel();
        }
        else if (TouchObject.ManaCollection == m_eSelectButton)
        {
            // Collecting needs a finished facility and casts the preview to ManaPompClass. The
            // maximum mana is recalculated after the take. No return follows, so the call goes on
            // to the block and input handling.
            m_eSelectButton = TouchObject.None;
            if (!m_pNewObjectBaseClass.IsCompleteData()) { return false; }
            ManaPompClass pManaPomp = m_pNewObjectBaseClass as ManaPompClass;
            pManaPomp.GetMana();
            GlobalVariable.Instance.UpdateMaxManaValue();
        }
        else if (TouchObject.GoldCollection == m_eSelectButton)
        {
            // Same as the mana collection, but for gold: the preview is cast to GoldPompClass and
            // the maximum gold is recalculated.
            m_eSelectButton = TouchObject.None;
            if (!m_pNewObjectBaseClass.IsCompleteData()) { return false; }
            GoldPompClass pGoldPomp = m_pNewObjectBaseClass as GoldPompClass;
            pGoldPomp.GetGold();
            GlobalVariable.Instance.UpdateMaxGoldValue();
        }
        else if (TouchObject.Employ == m_eSelectButton)
        {
            // The employ button works only on a finished facility. It hides all menus first and
            // moves the tutorial on if the current step is the employ button.
            m_eSelectButton = TouchObject.None;
            if (!m_pNewObjectBaseClass.IsCompleteData()) { return false; }

            _MenuAllDispOFF();
            if (m_pTutorialMng.GetNowParam() == TutorialParam.KOYOU_BTN)
            {
                m_pTutorialMng.NextStep();
            }
            // An inn opens the unit production menu with the inn's level, unit data and employ
            // count. Any type other than inn or guard camp only gets its menus hidden and keeps
            // the current state.
            if (m_pNewObjectBaseClass.GetFacilityType() == FacilityType.Inn)
            {
                m_pInfomationUiObj.SetActive(false);
                // BroadcastMessage sends the reset message to the menu and all its children before
                // the menu is deactivated. DontRequireReceiver stops children without a handler
                // from raising an error.
                m_pTopMenuObj.BroadcastMessage(GlobalDefine.ResetMessage,
                                               SendMessageOptions.DontRequireReceiver);
                m_pTopMenuObj.SetActive(false);
                m_pFacilityMenuObj.BroadcastMessage(GlobalDefine.ResetMessage,
                                                    SendMessageOptions.DontRequireReceiver);
                m_pFacilityMenuObj.SetActive(false);
                m_pSubEditorMenuObj.SetActive(false);
                m_pUnitProductionMenuObj.SetActive(true);
                InnClass pInn = m_pNewObjectBaseClass as InnClass;
                m_pUnitProductionMenuMng.Initialize(
                                                    pInn.GetLevel(),
                                                    pInn.GetUnitData(),
                                                    pInn.GetEmployNum(),
                                                    m_pNewObjectBaseClass
                                                   );
                m_eState = MapEditorState.EmployMenu;
            }
            else if (m_pNewObjectBaseClass.GetFacilityType() == FacilityType.GuardCamp)
            {
                m_pInfomationUiObj.SetActive(false);
                m_pTopMenuObj.BroadcastMessage(GlobalDefine.ResetMessage,
                                               SendMessageOptions.DontRequireReceiver);
                m_pTopMenuObj.SetActive(false);
                m_pFacilityMenuObj.BroadcastMessage(GlobalDefine.ResetMessage,
                                                    SendMessageOptions.DontRequireReceiver);
                m_pFacilityMenuObj.SetActive(false);
                m_pSubEditorMenuObj.SetActive(false);
                m_pGuardCampMenuObj.SetActive(true);
                m_pGuardCampMenuMng.Initialize(m_pNewObjectBaseClass);
                m_eState = MapEditorState.GuardCampMenu;
            }
            // The attack zone display is released and collect-button touches are turned off while
            // a sub-menu is open. _ObjCreateDecide and _ObjCreateCancel turn collect touches back
            // on.
            m_pNewObjectBaseClass.ReleaseAttackZoneZoc();
            m_pMapMng.SetCollectButtonTouch(false);

            return false;

        }
        else if (TouchObject.Labo == m_eSelectButton)
        {
            // The lab menu needs a finished facility and is initialized from the facility's level
            // alone.
            m_eSelectButton = TouchObject.None;
            if (!m_pNewObjectBaseClass.IsCompleteData()) { return false; }

            _MenuAllDispOFF();

            m_pInfomationUiObj.SetActive(false);
            m_pTopMenuObj.BroadcastMessage(GlobalDefine.ResetMessage,
                                            SendMessageOptions.DontRequireReceiver);
            m_pTopMenuObj.SetActive(false);
            m_pFacilityMenuObj.BroadcastMessage(GlobalDefine.ResetMessage,
                                                SendMessageOptions.DontRequireReceiver);
            m_pFacilityMenuObj.SetActive(false);
            m_pSubEditorMenuObj.SetActive(false);
            m_pLaboMenuObj.SetActive(true);
            m_pLaboMenuMng.Initialize(m_pNewObjectBaseClass.GetLevel());
            m_eState = MapEditorState.LaboMenu;
            m_pNewObjectBaseClass.ReleaseAttackZoneZoc();
            m_pMapMng.SetCollectButtonTouch(false);
            return false;
        }
        else if (TouchObject.Magic == m_eSelectButton)
        {
            // The magic production menu takes the employ data of the preview, cast to
            // MagicLaboClass, together with the preview itself.
            m_eSelectButton = TouchObject.None;
            if (!m_pNewObjectBaseClass.IsCompleteData()) { return false; }

            _MenuAllDispOFF();

            m_pInfomationUiObj.SetActive(false);
            m_pTopMenuObj.BroadcastMessage(GlobalDefine.ResetMessage,
                                           SendMessageOptions.DontRequireReceiver);
            m_pTopMenuObj.SetActive(false);
            m_pFacilityMenuObj.BroadcastMessage(GlobalDefine.ResetMessage,
                                                SendMessageOptions.DontRequireReceiver);
            m_pFacilityMenuObj.SetActive(false);
            m_pSubEditorMenuObj.SetActive(false);
            m_pMagicProductionObj.SetActive(true);
            MagicLaboClass pMagicLabo = m_pNewObjectBaseClass as MagicLaboClass;
            m_pMagicProductionMng.Initialize(pMagicLabo.GetMagicEmployData(), m_pNewObjectBaseClass);
            m_eState = MapEditorState.MagicProductionMenu;
            m_pNewObjectBaseClass.ReleaseAttackZoneZoc();
            m_pMapMng.SetCollectButtonTouch(false);
            return false;
        }
        else if (TouchObject.InfoBtn == m_eSelectButton)
        {
            // Only the state changes here. The info menu is opened by whatever handles
            // FactoryInfomationMenuInit, and the preview stays as it is.
            m_eSelectButton = TouchObject.None;
            m_eState = MapEditorState.FactoryInfomationMenuInit;

            return false;
        }
        else if (TouchObject.UpgradeBtn == m_eSelectButton)
        {
            // Staircase blocks are looked up under the plain Block item, so they share its maximum
            // level.
            FacilityType eType = m_pNewObjectBaseClass.GetFacilityType();
            m_eSelectButton = TouchObject.None;

            // 階段ブロックの場合、通常ブロックに前処理する。
            if (m_pMapMng.IsBlockStaircaseType(eType))
            {
                eType = FacilityType.Block;
            }

            FacilityItem pItem = FacilityItemManager.Instance.GetItem(eType);

            int iLevel = m_pNewObjectBaseClass.GetLevel();
            int iMax = pItem.GetMaxLevel();
            // The upgrade menu opens only while one more level stays below the item's maximum.
            // With a maximum of 5, level 3 opens it (4 < 5) but level 4 does not (5 < 5 is false),
            // and then the press simply falls through.
            if (iLevel + 1 < iMax)
            {
                m_eState = MapEditorState.FactoryUpgradeMenuInit;
                return false;
            }
        }
        else if (TouchObject.CrystalBtn == m_eSelectButton)
        {
            m_eSelectButton = TouchObject.None;

            // An unfinished facility opens the menu for shortening construction with crystals.
            if (!m_pNewObjectBaseClass.IsCompleteData())
            {
                m_eState = MapEditorState.UpgradeShorteningMenuInit;
                return false;
            }
            else if (m_pNewObjectBaseClass.GetFacilityType() == FacilityType.Training)
            {
                int iCrystal = 0;
                string strName = string.Empty;
                TrainingClass pTraining = m_pNewObjectBaseClass as TrainingClass;
                if (default(CharacterType) != pTraining.GetCharacterType())
                {
                    strName = CharacterManager.Instance.GetCharaInfo(pTraining.GetCharacterType()).GetName();
                }
                else
                {
                    strName = MagicManager.Instance.GetMagicTypeInfo(pTraining.GetMagicType()).GetMagicName();
                }
                // The crystal parameters are set before the cost is computed from the training's
                // completion date. The result is also stored through SetLastCrystal and shown in
                // the dialog message together with the trained name.
                m_pCrystalManager.SetParam(5, 1);
                iCrystal = m_pCrystalManager.GetCrystalToCompTime(pTraining.GetCharaCompleteDate());
                m_pCrystalManager.SetLastCrystal(iCrystal); 
                // The upgrade-stop flag set by the cancel dialog is cleared again here.
                pTraining.SetUpgradeStop(false);
                m_pDialogBoxObj.SetActive(true);
                m_pDialogBoxMng.Initialize(BtnType.SelectBtn,
                                           m_pMsg.GetText(Msg.DLG_RESEARCH_SHOTEN_TITLE),
                                           m_pMsg.GetText(Msg.DLG_RESEARCH_SHOTEN_MSG, iCrystal.ToString(), strName),
                                           false, 
                                           0, 
                                           BtnItemType.Crystal, 
                                           string.Empty);
                m_eState = MapEditorState.DialogBox;
                return false;
            }
        }
        else if (TouchObject.Turn == m_eSelectButton)
        {
            // The facility is flipped in the map, and an UPDATE sync is queued under its current
            // block position.
            m_eSelectButton = TouchObject.None;
            m_pMapMng.FacilityTurnOver(m_pNewObjectBaseClass);
            m_pAutoUploadProc.AddSyncData(SYNC_DATA_TYPE.UPDATE, m_pNewObjectBaseClass.GetBlockPos(), m_pNewObjectBaseClass);
            return false;
        }
        else if (TouchObject.Hero == m_eSelectButton || TouchObject.HeroUp == m_eSelectButton)
        {
            m_ePrevSelectBtn = m_eSelectButton;
            m_eSelectButton = TouchObject.None;
            if (!m_pNewObjectBaseClass.IsCompleteData()) { return false; }

            HeroBaseClass pHeroBase = m_pNewObjectBaseClass as HeroBaseClass;

            _MenuAllDispOFF();

            m_pInfomationUiObj.SetActive(false);
            m_pTopMenuObj.BroadcastMessage(GlobalDefine.ResetMessage,
                                            SendMessageOptions.DontRequireReceiver);
            m_pTopMenuObj.SetActive(false);
            m_pFacilityMenuObj.BroadcastMessage(GlobalDefine.ResetMessage,
                                                SendMessageOptions.DontRequireReceiver);
            m_pFacilityMenuObj.SetActive(false);
            m_pSubEditorMenuObj.SetActive(false);
            if (TouchObject.Hero == m_ePrevSelectBtn)
            {
                // 通常時
                if (m_pTutorialMng.GetNowParam() == TutorialParam.HERO_BTN)
                {
                    m_pTutorialMng.NextStep();
                }
                m_eState = MapEditorState.HeroMenu;
                m_pHeroMenuObj.SetActive(true);
                m_pHeroMenuMng.Initialize(pHeroBase);
            }
            else
            {
                m_eState = MapEditorState.HeroMenu;
                m_pHeroMenuObj.SetActive(true);
                m_pHeroMenuMng.Initialize(pHeroBase);
            }
            m_ePrevSelectBtn = TouchObject.None;
            m_pMapMng.SetCollectButtonTouch(false);
            return false;
        }
        else if (TouchObject.BoostBtn == m_eSelectButton)
        {
            m_eSelectButton = TouchObject.None;
            // A facility that is already boosted ignores the button.
            if (m_pNewObjectBaseClass.IsBoost()) { return false; }

            string strMassage = string.Empty;
            string strLabel = string.Empty;
            string strTime = string.Empty;
            string strValue = string.Empty;
            int iNeedCrystalNum = 0;

            // The crystal price comes from the level table entry for the preview's current level
            // (GetPramC). The boost amount and duration come from the facility item.
            FacilityItem pFacilityItem = FacilityItemManager.Instance.GetItem(m_pNewObjectBaseClass.GetFacilityType());
            FacilityLevelInfo pFacilityLevelInfo = FacilityItemManager.Instance.GetLevelInfo(pFacilityItem.GetItemID());
            FacilityLevelItem pLevelItem = pFacilityLevelInfo.GetItem(m_pNewObjectBaseClass.GetLevel());

            iNeedCrystalNum = pLevelItem.GetPramC();
            strValue = m_pMsg.GetText(Msg.DLG_BOOST_VALUE, pFacilityItem.GetParam3().ToString());
            // TimeSpan.Hours is only the hour component, from 0 to 23, not the total number of
            // hours.
            strTime = m_pMsg.GetText(Msg.DLG_BOOST_TIME, pFacilityItem.GetBoostTime().Hours.ToString());
            // The label depends on the type. Types other than the four listed leave strLabel empty
            // before it is wrapped into the label text.
            if (m_pNewObjectBaseClass.GetFacilityType() == FacilityType.ManaPomp)
            {
                strLabel = m_pMsg.GetText(Msg.DLG_BOOST_MANA);
            }
            else if (m_pNewObjectBaseClass.GetFacilityType() == FacilityType.GoldPomp)
            {
                strLabel = m_pMsg.GetText(Msg.DLG_BOOST_GOLD);
            }
            else if (m_pNewObjectBaseClass.GetFacilityType() == FacilityType.Inn)
            {
                strLabel = m_pMsg.GetText(Msg.DLG_BOOST_PRODUCT);
            }
            else if (m_pNewObjectBaseClass.GetFacilityType() == FacilityType.HeroBase)
            {
                strLabel = m_pMsg.GetText(Msg.DLG_BOOST_WAIT_TIME);
            }
            strLabel = m_pMsg.GetText(Msg.DLG_BOOST_LABEL, strLabel);
            // The dialog message is the label, the time and the value joined in that order.
            strMassage = strLabel + strTime + strValue;

            m_pDialogBoxObj.SetActive(true);
            m_pDialogBoxMng.Initialize(BtnType.CrystalBtn,
                                       m_pMsg.GetText(Msg.DLG_BOOST_TITLE),
                                       strMassage, 
                                       false, 
                                       iNeedCrystalNum, 
                                       BtnItemType.Crystal, 
                                       string.Empty);
            m_eState = MapEditorState.DialogBox;
            return false;
        }
        else if (TouchObject.StairsBtn == m_eSelectButton)
        {
            // Toggles a staircase on a block. Nothing happens unless the stairs button was enabled
            // by the block check or by the drag code below.
            m_eSelectButton = TouchObject.None;

            if (!m_pOparationMenuMng.IsStairsBtn())
            {
                return false;
            }

            FacilityType eNowType = FacilityType.Block;
            // When buying a staircase from the shop, outside storage mode, the type comes from the
            // item being bought, m_eNewItemID. Otherwise it comes from the preview.
            if (m_pOparationMenuMng.GetModeType() == OperationMenuMode.CreateStairs &&
                !m_bStorageMenu)
            {
                eNowType = m_eNewItemID.GetFacilityType();
            }
            else
            {
                eNowType = m_pNewObjectBaseClass.GetFacilityType();
            }

            if (m_pMapMng.IsBlockType(eNowType))
            {
                FacilityItem pItem;
                // An existing staircase is removed. When the block is not being created in stairs
                // mode, the block's row must first pass CheckToBlockStaircase, or an error message
                // is shown and nothing changes.
                if (FacilityType.BlockStaircaseL == eNowType ||
                    FacilityType.BlockStaircaseR == eNowType)
                {
                    if (m_pOparationMenuMng.GetModeType() != OperationMenuMode.CreateStairs)
                    {
                        if (!m_pMapMng.CheckToBlockStaircase(m_pNewObjectBaseClass.GetBlockPos().y))
                        {
                            m_pMessageBoxMng.InitMessage(m_pMsg.GetText(Msg.DLG_CREATE_ERROR));
                            return false;
                        }
                    }

                    // The staircase is a child object named "Staircase" under the block.
                    // Destroying it reverts the type to Block.
                    GameObject pObj = m_pNewObjectBaseClass.transform.FindChild("Staircase").gameObject;
                    Destroy(pObj);
                    eNowType = FacilityType.Block;
                }
                else
                {
                    // A staircase model is created as a child. Its level is the block level
                    // divided by the split level, plus 1, using integer division: level 7 with a
                    // split of 5 gives 7/5+1 = 2.
                    pItem = FacilityItemManager.Instance.GetItem(FacilityType.FacilityStart);
                    GameObject pObj = MapManager.Instance.CreateFacility(0.0f, 0.0f, FacilityType.FacilityStart, m_pNewObjectBaseClass.GetLevel() / pItem.GetSplitLevel() + 1, true);
                    pObj.name = "Staircase";
                    pObj.transform.parent = m_pNewObjectBaseClass.transform;
                    // The staircase sits 11 units below the block and 1 unit toward the camera, at
                    // unit scale.
                    pObj.transform.localPosition = new Vector3(0.0f, -11.0f, -1.0f);
                    pObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    pObj.GetComponent<FacilityBaseClass>().InitFacility();
                    pObj.GetComponent<FacilityBaseClass>().InitEditMode();
                    // The child's collider is disabled, so a touch raycast cannot hit the child. A
                    // hit on the child would not equal m_pNewObject and would not start a drag.
                    pObj.GetComponent<FacilityBaseClass>().SetCollider(false);
                    eNowType = FacilityType.BlockStaircaseL;
                }

                // In stairs-create mode the item being bought switches to the shop item for the
                // new type. The build time later read from m_eNewItemID then matches that type.
                if (m_pOparationMenuMng.GetModeType() == OperationMenuMode.CreateStairs)
                {
                    pItem = FacilityItemManager.Instance.GetItem(eNowType);
                    m_eNewItemID = m_pFacilityItemMng.GetItem(m_eShopMenuKind, pItem.GetItemID());
                }

                // The new type is written both as the facility type and as the block type of the
                // preview.
                m_pNewObject.GetComponent<FacilityBaseClass>().SetFacilityType(eNowType);
                m_pNewObject.GetComponent<FacilityBaseClass>().SetBlockType(eNowType);
            }
            // Only a placed object being moved queues a sync here. A new creation is synced when
            // it is confirmed.
            if (m_eState == MapEditorState.ObjMove)
            {
                m_pAutoUploadProc.AddSyncData(SYNC_DATA_TYPE.UPDATE, m_pNewObjectBaseClass.GetBlockPos(), m_pNewObjectBaseClass);
            }

            // At the tutorial's stairs step, the tutorial moves on and the menu window is closed.
            if (m_pTutorialMng.GetNowParam() == TutorialParam.STAIRS_BTN)
            {
                m_pTutorialMng.NextStep();
                _CloseMenuWindow();
            }

            return false;
        }
        else if (TouchObject.TrapBtn == m_eSelectButton)
        {
            m_ePrevSelectBtn = m_eSelectButton;
            m_eSelectButton = TouchObject.None;

            // The refund for a single trap is the first entry of the cost list at the trap's
            // current level, paid in gold through the dialog.
            FacilityItem pItem = FacilityItemManager.Instance.GetItem(m_pNewObjectBaseClass.GetFacilityType());
            FacilityLevelInfo pInfo = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());
            FacilityLevelItem pLevel = pInfo.GetItem(m_pNewObjectBaseClass.GetLevel());

            m_pDialogBoxObj.SetActive(true);
            m_pDialogBoxMng.Initialize(BtnType.CrystalBtn,
                                       m_pMsg.GetText(Msg.DLG_TRAP_RECYCL_TITLE, pItem.GetName()),
                                       m_pMsg.GetText(Msg.DLG_TRAP_RECYCL_MSG, pLevel.GetCostNum()[0].ToString()), 
                                       false, 
                                       pLevel.GetCostNum()[0], 
                                       BtnItemType.Gold, 
                                       string.Empty);
            m_eState = MapEditorState.DialogBox;
            return false;
        }
        else if (TouchObject.TrapAllBtn == m_eSelectButton)
        {
            m_ePrevSelectBtn = m_eSelectButton;
            m_eSelectButton = TouchObject.None;

            // The total refund for all traps counts the preview plus every trap from the map's
            // trap list that is in use. Example: a preview costing 100 plus used traps costing 50
            // and 80, and one unused trap, gives 230.
            int RETURN_COST = 0;

            // 編集中のものを換算
            if (m_pNewObjectBaseClass.IsTrapUse())
            {
                FacilityItem pItem = FacilityItemManager.Instance.GetItem(m_pNewObjectBaseClass.GetFacilityType());
                FacilityLevelInfo pInfo = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());
                FacilityLevelItem pLevel = pInfo.GetItem(m_pNewObjectBaseClass.GetLevel());
                RETURN_COST += pLevel.GetCostNum()[0];
            }

            {
                int iNum = m_pMapMng.GetTrapDataCount();
                for (int iCnt = 0; iCnt < iNum; iCnt++)
                {
                    FacilityBaseClass pFacility = m_pMapMng.GetTrapData(iCnt);
                    // The preview is skipped in the loop because it was already counted above, so
                    // it is never counted twice.
                    if (m_pNewObjectBaseClass == pFacility) { continue; }
                    if (!pFacility.IsTrapUse()) { continue; }
                    FacilityItem pItem = FacilityItemManager.Instance.GetItem(pFacility.GetFacilityType());
                    FacilityLevelInfo pInfo = FacilityItemManager.Instance.GetLevelInfo(pItem.GetItemID());
                    FacilityLevelItem pLevel = pInfo.GetItem(pFacility.GetLevel());
                    RETURN_COST += pLevel.GetCostNum()[0];
                }
            }

            m_pDialogBoxObj.SetActive(true);
            m_pDialogBoxMng.Initialize(
                BtnType.CrystalBtn,
                m_pMsg.GetText(Msg.DLG_TRAP_ALL_RECYCL_TITLE),
                m_pMsg.GetText(Msg.DLG_TRAP_ALL_RECYCL_MSG, RETURN_COST.ToString()), 
                false, 
                RETURN_COST, 
                BtnItemType.Gold, 
                string.Empty);
            m_eState = MapEditorState.DialogBox;
            return false;
        }
        else if (TouchObject.StorageBtn == m_eSelectButton)
        {
            // Storing needs the storage button to be shown and the facility to be finished. The
            // attack-zone release and button reset after this block run either way.
            if (m_pNewObjectBaseClass.IsStorageDisp() && m_pNewObjectBaseClass.IsCompleteData())
            {
                FacilityType eType = m_pNewObjectBaseClass.GetFacilityType();
                // Types are normalized before storing: any block type, including staircases,
                // becomes Block, and any wall type becomes Wall_R.
                if (m_pMapMng.IsBlockType(eType))
                {
                    eType = FacilityType.Block;
                }
                else if (m_pMapMng.IsFacilityWallType(eType))
                {
                    eType = FacilityType.Wall_R;
                }
                m_pNewObjectBaseClass.SetFacilityType(eType);

                // Only blocks and walls queue an UPDATE sync before removal, using the normalized
                // type.
                if (m_pMapMng.IsBlockType(eType) || m_pMapMng.IsFacilityWallType(eType))
                {
                    m_pAutoUploadProc.AddSyncData(SYNC_DATA_TYPE.UPDATE, m_pNewObjectBaseClass.GetBlockPos(), m_pNewObjectBaseClass);
                }

                // The object is taken out of the map. For blocks, the rainbow bridge is rebuilt on
                // its row, and side blocks are rebuilt on its row and on the row below, because
                // those depend on which blocks exist.
                m_pMapMng.DeleteFacility(m_pNewObject);
                if (m_pMapMng.IsBlockType(eType))
                {
                    int iPosY = m_pNewObjectBaseClass.GetBlockPos().y;
                    m_pMapMng.DeleteRainbowBridgeBlock(iPosY);
                    m_pMapMng.CreateRainbowBridgeBlock(iPosY);
                    m_pMapMng.CreateSideBlock(iPosY);
                    m_pMapMng.CreateSideBlock(iPosY - 1);

                    m_pStageLimitObj.SetActive(false);
                    m_pWidthLimitObj.SetActive(false);
                    // Characters are told to renew their AI after a block disappears.
                    CharacterManager.Instance.SendCharacterAiRenewal();
                }

                // The item is added to storage, and a storage push is queued under m_sOldBlockPos.
                m_pGlobalVal.AddStorageItem(m_pNewObjectBaseClass);

                m_pAutoUploadProc.AddStoragePush(m_sOldBlockPos, m_pNewObjectBaseClass);

                // The ZOC and facility tables are refreshed for the object's row and the row
                // below.
                m_pMapMng.UpdateZocTable(m_pNewObjectBaseClass.GetBlockPos().y, false);
                m_pMapMng.UpdateZocTable(m_pNewObjectBaseClass.GetBlockPos().y - 1, false);
                m_pMapMng.UpdateTable(m_pNewObjectBaseClass.GetBlockPos().y);
                m_pMapMng.UpdateTable(m_pNewObjectBaseClass.GetBlockPos().y - 1);

                // Destroy takes effect at the end of the frame, so the preview can still be used
                // in the lines that follow. The arrow and X mark are children of the preview and
                // are detached so that they survive its destruction.
                Destroy(m_pNewObject);
                m_pNewObjectBaseClass.DeleteZocModel();
                m_pNewObject = null;
                m_pNewObjectBaseClass = null;
                m_pNewObjectArrow.transform.parent = null;
                m_pNewObjectXmark.transform.parent = null;
                m_pOparationMenuMng.SetFacilityName(null);
                m_pOparationMenuObj.BroadcastMessage(GlobalDefine.ResetMessage,
                                                     SendMessageOptions.DontRequireReceiver);
                m_pOparationMenuObj.SetActive(false);
                m_pInfomationUiObj.SetActive(true);
                m_pTopMenuObj.SetActive(true);
                m_pSubEditorMenuObj.SetActive(true);
                m_pNewObjectArrow.SetActive(false);
                m_pNewObjectXmark.SetActive(false);
                UpdateBadgeValue();

                m_eState = MapEditorState.SelectEnd;
            }
            m_pMapMng.ReleaseAttackZoneZoc();
            m_eSelectButton = TouchObject.None;
            return false;
        }
        else if (TouchObject.RemovalBtn == m_eSelectButton)
        {
            // The state is set to DialogBox first, and the removal dialog is built afterwards.
            m_eState = MapEditorState.DialogBox;
            int iLevel = m_pNewObjectBaseClass.GetLevel();
            // The removal cost and its currency come from the stage block width entry for the
            // object's level. A currency kind that is not listed leaves the name empty. The
            // dialog's own crystal count is 0, so the cost appears only in the message.
            StageBlockWidthItem Data = FacilityItemManager.Instance.GetStageBlockWidthItem(iLevel);
            int iCost = Data.GetCost();
            AssetCostKind CostKind = Data.GetCostType();
            string strCostName = string.Empty;
            if (AssetCostKind.Mana == CostKind)
            {
                strCostName = MessageManager.Instance.GetText(Msg.IFO_MANA_NAME);
            }
            else if (AssetCostKind.Gold == CostKind)
            {
                strCostName = MessageManager.Instance.GetText(Msg.IFO_GOLD_NAME);
            }
            else if (AssetCostKind.Resource == CostKind)
            {
                strCostName = MessageManager.Instance.GetText(Msg.IFO_RESOURCE_NAME);
            }
            else if (AssetCostKind.Crystal == CostKind)
            {
                strCostName = MessageManager.Instance.GetText(Msg.IFO_CRYSTAL_NAME);
            }
            string strTitleMsg = MessageManager.Instance.GetText(Msg.DLG_REMOVAL_TITLE);
            string strMsg = MessageManager.Instance.GetText(Msg.DLG_REMOVAL_MSG, strCostName, iCost.ToString());
            m_pDialogBoxObj.SetActive(true);
            m_pDialogBoxMng.Initialize(BtnType.SelectBtn, strTitleMsg, strMsg,
                                       false, 0, BtnItemType.Crystal, string.Empty);
            m_ePrevSelectBtn = m_eSelectButton;
            m_eSelectButton = TouchObject.None;
            return false;
        }

        //--------------------------------------------------------------
        // ブロック配置済チェック
        //--------------------------------------------------------------
        if (m_pOparationMenuMng.GetModeType() != OperationMenuMode.CreateStairs &&
            m_pNewObjectBaseClass.IsBlockObject())
        {
            int iPosX;
            int iPosY;
            int[,] iFacilityTable;
            bool bIsBlock = true;

            iPosX = m_pNewObjectBaseClass.GetBlockPos().x;
            iPosY = m_pNewObjectBaseClass.GetBlockPos().y - 1;
            // A block on row 0 has no row below it, so the button is disabled. A block at (3,5)
            // with size 2 checks the cells at row 4, columns 3 and 4.
            if (iPosX < 0 || m_pMapMng.GetWorldBlockWidthNum() <= iPosX ||
                iPosY < 0 || m_pMapMng.GetWorldBlockHeightNum() <= iPosY)
            {
                bIsBlock = false;
            }
            else if (0 <= iPosY)
            {
                iFacilityTable = m_pMapMng.GetFacilityTable();
                for (int iCnt = 0; iCnt < m_pNewObjectBaseClass.GetBlockSize(); iCnt++)
                {
                    if (0 == iFacilityTable[iPosY, iPosX + iCnt]) { continue; }

                    bIsBlock = false;
                }
            }
            else
            {
                bIsBlock = false;
            }
            // During the tutorial step for placing the tavern and others, the stairs button is
            // always disabled.
            if (m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE)
            {
                bIsBlock = false;
            }

            m_pOparationMenuMng.SetStairsBtn(bIsBlock);
        }

        //--------------------------------------------------------------
        // 入力処理
        //--------------------------------------------------------------
        if (!m_pInputMng.IsTouchGUI() &&
            !m_bCanNotMove && m_pInputMng.IsTouch())
        {
            // A new touch starts a drag only when a raycast of up to 100 units hits the preview
            // itself. Any other touch leaves m_pTouchObject null, and a release can then cancel
            // the edit further down.
            if (m_pInputMng.GetState() == InputManager.State.Begin)
            {
                m_pTouchObject = null;
                m_pTouchModelBaseClass = null;
                Ray ray = Camera.main.ScreenPointToRay(m_pInputMng.GetTouchPos());
                if (Physics.Raycast(ray, out m_Hit, 100))
                {
                    if (m_pNewObject == m_Hit.collider.gameObject)
                    {
                        m_pTouchObject = m_Hit.collider.gameObject;
                        m_pTouchModelBaseClass = (FacilityBaseClass)m_pTouchObject.GetComponent("FacilityBaseClass");
                        // Touching a block renews the characters' AI as soon as the drag starts.
                        if (m_pTouchModelBaseClass.IsBlockObject())
                        {
                            CharacterManager.Instance.SendCharacterAiRenewal();
                        }
                    }
                }
            }
            else if (m_pInputMng.GetState() == InputManager.State.Moved)
            {
                if (!m_bCanNotMove)
                {
                    if (m_pTouchObject != null)
                    {
                        // Obstacle objects cannot be dragged.
                        if (!m_pNewObjectBaseClass.IsObstacleObject())
                        {
                            FacilityBlockPos pBlockPos = new FacilityBlockPos();

                            Vector3 WoldPos;
                            Vector3 vPos = m_pInputMng.GetTouchPos();
                            float fYPos = 0.0f;
                            bool bFlag = false;

                            // The screen point's z is set to the negated camera z before it is
                            // converted to a world position.
                            vPos.z = -m_vCameraPos.z;
                            Vector3 pos = Camera.main.ScreenToWorldPoint(vPos);
                            // The attack zone is released on every drag update. This happens
                            // before the tutorial check below, which can stop the drag.
                            m_pNewObjectBaseClass.ReleaseAttackZoneZoc();

                            // During the listed tutorial steps, dragging is blocked and the
                            // preview stays where it is.
                            if (m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_RIGHT_BLOCK_BTN ||
                                m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_LEFT_BLOCK_BTN ||
                                m_pTutorialMng.GetNowParam() == TutorialParam.STAIRS_BTN ||
                                m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_BTN ||
                                m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_CRYSTAL_BTN ||
                                m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_CRYSTAL_BTN ||
                                m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_CRYSTAL_BTN ||
                                m_pTutorialMng.GetNowParam() == TutorialParam.KOYOU_BTN ||
                                m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_CRYSTAL_BTN ||
                                m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_CRYSTAL_BTN ||
                                m_pTutorialMng.GetNowParam() == TutorialParam.UPGRADE_BTN ||
                                m_pTutorialMng.GetNowParam() == TutorialParam.HERO_BTN) {
                                return false;
                            }

                            Vector3 vScreenPos1 = m_pInputMng.GetTouchPos(); //タッチした位置
                            // The grid lookup uses a point 40 pixels below the touch, not the
                            // touch itself.
                            vScreenPos1.y -= 40f;

                            // ブロックだったらブロックする。
                            if (m_pNewObjectBaseClass.IsBlockObject())
                            {
                                bool bIsStaircase = false;
                                if (m_pNewObjectBaseClass.GetFacilityType() == FacilityType.BlockStaircaseL ||
                                    m_pNewObjectBaseClass.GetFacilityType() == FacilityType.BlockStaircaseR)
                                {
                                    bIsStaircase = true;
                                }

                                pos -= m_pTouchModelBaseClass.GetModelCenterPos();

                                // A block snaps through the block lookup, which is told whether
                                // the block is a staircase. On success, the stairs button is
                                // recomputed from the facility table row below the grid cell under
                                // the touch.
                                if (m_pMapMng.GetBuildingBlockPosFromMousePos(vScreenPos1,
                                    m_pTouchModelBaseClass.GetBlockSize(), bIsStaircase, false, out WoldPos, out pBlockPos))
                                {
                                    int iPosX;
                                    int iPosY;
                                    int[,] iFacilityTable;
                                    bool bIsBlock = true;
                                    Vector3 Pos = m_pMapMng.GetMousePosToWorldPos(vScreenPos1);

                                    pos = WoldPos;
                                    bFlag = true;

                                    if (m_pMapMng.GetWorldPos2BlockPoint(Pos, false, new Vector3(0.0f, 0.0f, 0.0f), out iPosX, out iPosY))
                                    {
                                        // The row below is checked, as in the block placement
                                        // check: a result of row 6 checks row 5 across the block's
                                        // width.
                                        iPosY -= 1;
                                        iFacilityTable = m_pMapMng.GetFacilityTable();
                                        for (int iCnt = 0; iCnt < m_pTouchModelBaseClass.GetBlockSize(); iCnt++)
                                        {
                                            if (0 == iFacilityTable[iPosY, iPosX + iCnt]) { continue; }

                                            bIsBlock = false;
                                        }

                                        m_pOparationMenuMng.SetStairsBtn(bIsBlock);
                                    }
                                }
                                else
                                {
                                    // When the snap fails, the stairs button is left enabled and
                                    // the X mark is shown below.
                                    bFlag = false;
                                    m_pOparationMenuMng.SetStairsBtn(true);
                                }
                            }
                            else
                            {
                                // Other objects are first lowered by half their model height. They
                                // then snap through the map lookup for their facility type.
                                pos.y -= m_pTouchModelBaseClass.GetModelSize().y * 0.5f;

                                if (m_pMapMng.GetBuildingMapPosFromMousePos(
                                    m_pNewObjectBaseClass.GetFacilityType(), vScreenPos1,
                                    m_pTouchModelBaseClass.GetBlockSize(),
                                    false, out WoldPos, out pBlockPos))
                                {
                                    bFlag = true;
                                    if (bFlag)
                                    {
                                        pos = WoldPos;
                                        bFlag = true;
                                    }
                                }
                                else
                                {
                                    bFlag = false;
                                }

                                // Traps lower the arrow by 4, so it sits at y offset 6 above the
                                // trap instead of 10.
                                if (m_pNewObjectBaseClass.IsTrapObject())
                                {
                                    fYPos = 4.0f;
                                }
                            }
                            
                            // A successful snap shows the arrow as a child of the preview and
                            // hides the X mark. A failed snap shows the X mark, which blocks
                            // confirming with the confirm button.
                            if (bFlag)
                            {
                                Vector3 vLocalPos;
                                vLocalPos = new Vector3(0.0f, 10.0f - fYPos, -5.0f);
                                m_pNewObjectArrow.transform.parent = m_pNewObject.transform;
                                m_pNewObjectArrow.transform.position = m_pNewObject.transform.position + vLocalPos;
                                m_pNewObjectArrow.SetActive(true);
                                m_pNewObjectXmark.SetActive(false);
                            }
                            else
                            {
                                m_pNewObjectArrow.SetActive(false);
                                m_pNewObjectXmark.SetActive(true);
                            }

                            // The block position is stored whether or not the lookup succeeded.
                            // The world position is kept inside limits by _ObjectFitInside and
                            // placed at z = -2.
                            m_pTouchModelBaseClass.SetBlockPos(pBlockPos);
                            pos = _ObjectFitInside(pos);
                            pos.z = -2.0f;
                            m_pTouchObject.transform.localPosition = pos;
                            // While a placed object is being moved, the operation menu is hidden
                            // during the drag.
                            if (m_eState == MapEditorState.ObjMove)
                            {
                                m_pOparationMenuObj.SetActive(false);
                            }
                        }
                    }
                }
            }
            else if (m_pInputMng.GetState() == InputManager.State.Ended)
            {
                // Only moves of placed objects are committed on release. A new creation is
                // confirmed with the confirm button. The tutorial steps listed here block the
                // commit.
                if (m_eState == MapEditorState.ObjMove)
                {
                    if (m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_RIGHT_BLOCK_BTN ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_LEFT_BLOCK_BTN ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.STAIRS_BTN ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_BTN ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_CRYSTAL_BTN ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_CRYSTAL_BTN ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_CRYSTAL_BTN ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.KOYOU_BTN ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_CRYSTAL_BTN ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.UPGRADE_BTN ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.INFO_UPGRADE_BTN ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_CRYSTAL_BTN ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_CREATE_BTN ||
                        m_pTutorialMng.GetNowParam() == TutorialParam.HERO_BTN) {
                        return false;
                    }
                    if (m_pTouchObject)
                    {
                        FacilityBlockPos pBlockPos = new FacilityBlockPos();
                        Vector3 WoldPos;
                        Vector3 vPos = m_pInputMng.GetTouchPos();

                        // The release point is shifted 40 pixels down, like the drag point. The
                        // same snapping lookup is run again, and a successful snap commits the
                        // move at once.
                        vPos.z = -m_vCameraPos.z;
                        vPos.y -= 40f;
                        Vector3 pos = Camera.main.ScreenToWorldPoint(vPos);
                        // ブロックだったらブロックする。
                        if (m_pNewObjectBaseClass.IsBlockObject())
                        {
                            bool bIsStaircase = false;
                            if (FacilityType.BlockStaircaseL ==
                                   m_pNewObjectBaseClass.GetFacilityType() ||
                                FacilityType.BlockStaircaseR ==
                                   m_pNewObjectBaseClass.GetFacilityType()
                               )
                            {
                                bIsStaircase = true;
                            }

                            pos -= m_pTouchModelBaseClass.GetModelCenterPos();
                            if (m_pMapMng.GetBuildingBlockPosFromMousePos(vPos,
                                m_pTouchModelBaseClass.GetBlockSize(), bIsStaircase, false, out WoldPos, out pBlockPos))
                            {
                                // For blocks, the snapped block position is stored before
                                // committing, because _ObjCreateDecide reads it from the preview.
                                m_pTouchModelBaseClass.SetBlockPos(pBlockPos);
                                return _ObjCreateDecide();
                            }
                        }
                        else
                        {
                            pos.y -= m_pTouchModelBaseClass.GetModelSize().y * 0.5f;

                            if (m_pMapMng.GetBuildingMapPosFromMousePos(
                                        m_pNewObjectBaseClass.GetFacilityType(), vPos,
                                        m_pTouchModelBaseClass.GetBlockSize(),
                                        false, out WoldPos, out pBlockPos))
                            {
                                return _ObjCreateDecide();
                            }
                        }
                    }
                }

                // In a move, a release off the GUI with no dragged object and an idle camera
                // cancels the move. A release after a failed snap with a dragged object does not
                // cancel.
                if (!m_pInputMng.IsTouchGUI() &&
                    m_pTouchObject == null &&
                    MapEditorCameraState.None == m_eCameraState &&
                    (m_eState == MapEditorState.ObjMove))
                {
                    return _ObjCreateCancel();
                }
            }
        }
        else if (m_pInputMng.IsTouch() &&
                 m_pInputMng.GetState() == InputManager.State.Ended &&
                 !m_pInputMng.IsTouchGUI() &&
                 m_pTouchObject == null &&
                 MapEditorCameraState.None == m_eCameraState)
        {
            return _ObjCreateCancel();
        }
        return false;
    }

    /**
	 * オブジェクト配置確定処理
	 */
    bool _ObjCreateDecide()
    {
        // Commits the preview at its current block position. For blocks it applies row and
        // staircase checks that may reject the placement and leave the edit open. It then replaces
        // the preview with a registered facility, carries over data or costs, rebuilds the related
        // map structures and queues sync and save data.
        FacilityBaseClass pFacility = null;
        SYNC_DATA_TYPE eSyncType = SYNC_DATA_TYPE.CREATE;

        m_eSelectButton = TouchObject.None;
        if (m_pNewObjectBaseClass.IsBlockObject())
        {
            FacilityBlockPos sBlockPos = m_pNewObjectBaseClass.GetBlockPos();
            // Blocks above row m_iLimit are refused. With a limit of 10, row 11 is refused and the
            // edit stays open.
            if (m_iLimit < sBlockPos.y)
            {
                m_pMessageBoxMng.InitMessage(m_pMsg.GetText(Msg.DLG_CREATE_BLOCK_LIMIT));
                return false;
            }
            // A plain block on a row where CheckToBlockStaircase fails is refused if anything
            // occupies the row below under its width. Otherwise it is turned into a left staircase
            // before placement.
            if (m_pMapMng.IsBlockTypeBlockOnly(m_pNewObjectBaseClass.GetFacilityType()) &&
                !m_pMapMng.CheckToBlockStaircase(sBlockPos.y))
            {
                int[,] iFacilityTable = m_pMapMng.GetFacilityTable();
                bool bIsBlock = false;
                if (m_pNewObjectBaseClass != null)
                {
                    for (int iCnt = 0; iCnt < m_pNewObjectBaseClass.GetBlockSize(); iCnt++)
                    {
                        // Cells whose row or column lies outside the grid are skipped, not treated
                        // as occupied.
                        if (m_pNewObjectBaseClass.GetBlockPos().y >= m_pMapMng.GetWorldBlockHeightNum()) { continue; }
                        if (m_pNewObjectBaseClass.GetBlockPos().x >= m_pMapMng.GetWorldBlockWidthNum()) { continue; }
                        if (0 == iFacilityTable[m_pNewObjectBaseClass.GetBlockPos().y - 1, m_pNewObjectBaseClass.GetBlockPos().x + iCnt]) { continue; }

                        bIsBlock = true;
                    }
                    if (bIsBlock)
                    {
                        m_pMessageBoxMng.InitMessage(m_pMsg.GetText(Msg.DLG_CREATE_ERROR));
                        return false;
                    }
                }

                // This staircase child is created at level 0, unlike the stairs button, which
                // derives the level from the block. The bought item and the types switch to
                // BlockStaircaseL. The create-error message text is shown, and placement then
                // continues.
                GameObject pObj = MapManager.Instance.CreateFacility(0.0f, 0.0f, FacilityType.FacilityStart, 0, true);
                pObj.name = "Staircase";
                pObj.transform.parent = m_pNewObjectBaseClass.transform;
                pObj.transform.localPosition = new Vector3(0.0f, -11.0f, -1.0f);
                pObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                pObj.GetComponent<FacilityBaseClass>().InitFacility();
                pObj.GetComponent<FacilityBaseClass>().InitEditMode();
                pObj.GetComponent<FacilityBaseClass>().SetCollider(false);
                FacilityItem pItem = FacilityItemManager.Instance.GetItem(FacilityType.BlockStaircaseL);
                m_eNewItemID = m_pFacilityItemMng.GetItem(m_eShopMenuKind, pItem.GetItemID());
                m_pNewObject.GetComponent<FacilityBaseClass>().SetFacilityType(FacilityType.BlockStaircaseL);
                m_pNewObject.GetComponent<FacilityBaseClass>().SetBlockType(FacilityType.BlockStaircaseL);
                m_pMessageBoxMng.InitMessage(m_pMsg.GetText(Msg.DLG_CREATE_ERROR));
            }
            // Moving a block to another row is refused when its old row fails
            // CheckToBlockStaircase but passes CheckToBlock.
            if (m_eState == MapEditorState.ObjMove &&
                sBlockPos.y != m_sOldBlockPos.y &&
                m_pMapMng.IsBlockType(m_pNewObjectBaseClass.GetFacilityType()) &&
                !m_pMapMng.CheckToBlockStaircase(m_sOldBlockPos.y) &&
                m_pMapMng.CheckToBlock(m_sOldBlockPos.y))
            {
                m_pMessageBoxMng.InitMessage(m_pMsg.GetText(Msg.DLG_CREATE_ERROR));
                return false;
            }
        }

        if (m_pNewObjectBaseClass)
        {
            // The highlight is turned off before the preview becomes a real facility.
            m_pNewObjectBaseClass.SetBlackColor(0.0f);
        }

        // Rainbow bridge blocks are removed on the affected rows before the map changes: the new
        // row for a creation, and both the old and the new row for a move. They are created again
        // further down.
        if (m_pMapMng.IsBlockType(m_pNewObjectBaseClass.GetFacilityType()))
        {
            if (m_eState == MapEditorState.CreateObj)
            {
                m_pMapMng.DeleteRainbowBridgeBlock(m_pNewObjectBaseClass.GetBlockPos().y);
            }
            else
            {
                m_pMapMng.DeleteRainbowBridgeBlock(m_sOldBlockPos.y);
                m_pMapMng.DeleteRainbowBridgeBlock(m_pNewObjectBaseClass.GetBlockPos().y);
            }
        }

        // The preview is removed from the map, and CreateFacility builds and registers the placed
        // object from it. The facility table is then rebuilt to include it.
        m_pMapMng.DeleteFacility(m_pNewObject);
        pFacility = m_pMapMng.CreateFacility(m_pNewObject, false);
        pFacility.InitFacility();
        pFacility.InitEditMode();
        pFacility.SetGroupMask(1);
        m_pMapMng.CreateFaciiltyTable();

        if (m_eState == MapEditorState.CreateObj)
        {
            // A new build from the shop pays every cost in the facility menu's list. Crystal costs
            // are also queued for sync, and the list is then cleared so it cannot be charged
            // again.
            if (!m_bStorageMenu)
            {
                List<UseAssetCostItem> pCostList = m_pFacilityMenuMng.GetCostList();
                for (int iCnt = 0; iCnt < pCostList.Count; iCnt++)
                {
                    m_pGlobalVal.UseAssetCost(pCostList[iCnt].CostKind, pCostList[iCnt].CostNum, true);
                    if (pCostList[iCnt].CostKind == AssetCostKind.Crystal)
                    {
                        m_pAutoUploadProc.AddSyncUseCrystal(pCostList[iCnt].CostNum);
                    }
                }
                m_pFacilityMenuMng.ClearCostList();

                // The completion time is now plus the bought item's build time for the preview's
                // level. If SetUpgradeTime accepts it, a free worker, if there is one, is assigned
                // to the new facility.
                System.DateTime tCompleteDate = GlobalVariable.Instance.GetNowTime().Add(m_eNewItemID.CreateTimeSpan(m_pNewObjectBaseClass.GetLevel()));
                if (pFacility.SetUpgradeTime(tCompleteDate, true))
                {
                    CharaBaseClass pWorker = _GetFreeWorker();
                    if (pWorker != null)
                    {
                        pWorker.InitWorkerState(pFacility);
                    }
                    m_pInfomationMenuMng.Reflesh();
                }
                m_pNewObjectBaseClass.SetLevel(0);
            }
            else
            {
                // An item placed from storage has its saved data copied over instead of being
                // charged.
                pFacility.DataTransfer(m_pNewObjectBaseClass);
            }
        }
        else if (m_eState == MapEditorState.ObjMove)
        {
            // A moved object keeps its data, and the worker tied to the old object is pointed at
            // the new facility.
            pFacility.DataTransfer(m_pNewObjectBaseClass);
            // 現労働者作業解除
            CharaBaseClass pCharacter = _GetUseWorker(m_pNewObjectBaseClass);
            if (pCharacter != null)
            {
                pCharacter.InitWorkerState(pFacility);
            }
        }

        // A new decoration starts a fresh effect time. One from storage restores the remaining
        // time saved in m_tStorageFctTime.
        if (m_pMapMng.IsFacilityDecoType(pFacility.GetFacilityType()) &&
            m_eState == MapEditorState.CreateObj && !m_bStorageMenu)
        {
            pFacility.SetDecoEffectTime();
        }
        else if (m_pMapMng.IsFacilityDecoType(pFacility.GetFacilityType()) && m_bStorageMenu)
        {
            pFacility.SetDecoEffectTime(m_tStorageFctTime);
        }

        if (m_pMapMng.IsRemovalObstacleType(pFacility.GetFacilityType()))
        {
            if (m_pMapMng.IsRemovalObstacleEnd(pFacility))
            {
                m_pMapMng.CreateRemovalObstacleEnd(pFacility);
            }
        }

        // A new monument takes its type from the facility menu and starts a fresh end time. One
        // from storage restores the stored monument type and time.
        if (pFacility.IsMonumentObject() &&
            m_eState == MapEditorState.CreateObj && !m_bStorageMenu)
        {
            MonumentClass pMonument = pFacility as MonumentClass;
            pMonument.SetMonumentType(m_pFacilityMenuMng.GetMonumentType());
            pMonument.SetMonumentBall();
            pMonument.SetEndTime();
        }
        else if (pFacility.IsMonumentObject() && m_bStorageMenu)
        {
            MonumentClass pMonument = pFacility as MonumentClass;
            pMonument.SetMonumentType(m_eStorageMonument);
            pMonument.SetMonumentBall();
            pMonument.SetEndTime(m_tStorageFctTime);
        }

        // The ZOC model is removed before the preview is destroyed. The arrow and X mark are
        // detached so that they survive, and the JSON snapshot is cleared.
        m_pNewObjectBaseClass.DeleteZocModel();
        Destroy(m_pNewObject);
        m_pNewObject = null;
        m_pNewObjectBaseClass = null;
        m_pNewObjectArrow.transform.parent = null;
        m_pNewObjectXmark.transform.parent = null;
        m_strOldFacilityJsonString = null;

        m_pMapMng.BlockOnRemovalObstacle();

        // Rainbow bridges are rebuilt on the same rows that were cleared above.
        if (m_eState == MapEditorState.CreateObj)
        {
            m_pMapMng.CreateRainbowBridgeBlock(pFacility.GetBlockPos().y);
        }
        else
        {
            m_pMapMng.CreateRainbowBridgeBlock(m_sOldBlockPos.y);
            m_pMapMng.CreateRainbowBridgeBlock(pFacility.GetBlockPos().y);
        }

        m_pOparationMenuMng.SetFacilityName(null);
        m_pOparationMenuObj.BroadcastMessage(GlobalDefine.ResetMessage,
                                             SendMessageOptions.DontRequireReceiver);
        m_pOparationMenuObj.SetActive(false);
        // In storage mode the placed item is removed from storage at m_iStorageIndex. The main
        // menus are then left to the storage handling at the end.
        if (!m_bStorageMenu)
        {
            m_pInfomationUiObj.SetActive(true);
            m_pTopMenuObj.SetActive(true);
            m_pSubEditorMenuObj.SetActive(true);
        }
        else
        {
            m_pGlobalVal.SubStorageItem(m_iStorageIndex);
        }
        m_pNewObjectArrow.SetActive(false);
        m_pNewObjectXmark.SetActive(false);
        m_pStageLimitObj.SetActive(false);
        m_pWidthLimitObj.SetActive(false);

        SoundManager.Instance.PlaySE(SE_LIST.SYS_EDHIT_CANCEL, false);
        GlobalVariable.Instance.UpdateMaxManaValue();

        m_pMapMng.DispAttackZoc(false);
        m_pMapMng.ReleaseAttackZoneZoc();

        // Side blocks are rebuilt on the new row and the row below it, and on the old row and the
        // row below it.
        if (pFacility.IsBlockObject())
        {
            m_pMapMng.CreateSideBlock(pFacility.GetBlockPos().y);
            m_pMapMng.CreateSideBlock(pFacility.GetBlockPos().y - 1);
            m_pMapMng.CreateSideBlock(m_sOldBlockPos.y);
            m_pMapMng.CreateSideBlock(m_sOldBlockPos.y - 1);
            CharacterManager.Instance.SendCharacterAiRenewal();
        }

        // The save list is rebuilt from the current facilities, and a debug copy is written with
        // the player info.
        List<FacilitySaveItem> pSaveList = GlobalVariable.Instance.GetFactoryList();
        FacilityDataManager.Instance.CreateSaveData(ref pSaveList);
        FacilityDataManager.Instance.DebugFileSave(GlobalVariable.Instance.GetPlayerInfo());

        // A creation is synced as CREATE under its new position by first copying that position
        // into m_sOldBlockPos. A move is synced as MOVE under its previous position.
        eSyncType = SYNC_DATA_TYPE.MOVE;
        if (m_eState == MapEditorState.CreateObj)
        {
            eSyncType = SYNC_DATA_TYPE.CREATE;
            m_sOldBlockPos = pFacility.GetBlockPos();
            m_pAutoUploadProc.AddSyncPlayerSaveData();
            // A placement from storage also queues a storage pop with the type, level and effect
            // time. Staircases are recorded as Block, matching the normalization used when
            // storing.
            if (m_bStorageMenu)
            {
                FacilityBaseClass pStorageData = new FacilityBaseClass();
                pStorageData.SetFacilityType(pFacility.GetFacilityType());
                pStorageData.SetLevel(pFacility.GetLevel());
                pStorageData.SetDecoEffectTime(pFacility.GetEndEffectTime());
                if (m_pMapMng.IsBlockStaircaseType(pStorageData.GetFacilityType()))
                {
                    pStorageData.SetFacilityType(FacilityType.Block);
                }
                m_pAutoUploadProc.AddStoragePop(pStorageData);
            }
        }
        m_pAutoUploadProc.AddSyncData(eSyncType, m_sOldBlockPos, pFacility);

        int iNewPosY;
        int iOldPosY;
        // Blocks refresh the rows below their positions; other objects refresh their own rows. A
        // block moved from row 4 to row 6 updates rows 3 and 5.
        if (pFacility.IsBlockObject())
        {
            iNewPosY = pFacility.GetBlockPos().y - 1;
            iOldPosY = m_sOldBlockPos.y - 1;
        }
        else
        {
            iNewPosY = pFacility.GetBlockPos().y;
            iOldPosY = m_sOldBlockPos.y;
        }
        m_pMapMng.UpdateZocTable(iOldPosY, false);
        m_pMapMng.UpdateZocTable(iNewPosY, false);
        // m_iDispZocTime is set to 90 together with showing the ZOC.
        m_iDispZocTime = 90;
        m_pMapMng.DispZoc(true);
        m_pMapMng.UpdateTable(iOldPosY);
        m_pMapMng.UpdateTable(iNewPosY);

        m_pMapMng.InitDecoEffect();
        m_pMapMng.SetDecoEffect();
        m_pMapMng.UpdateFacilityUpgradeIcon();

        // After a placement from storage, the storage menu reopens if items remain. Otherwise the
        // main menus return and storage mode ends.
        if (m_bStorageMenu)
        {
            if (0 < m_pGlobalVal.GetStorageItemNum())
            {
                m_pStorageMenuObj.SetActive(true);
                m_pStorageMenuMng.Initialize();
            }
            else
            {
                m_pInfomationUiObj.SetActive(true);
                m_pTopMenuObj.SetActive(true);
                m_pSubEditorMenuObj.SetActive(true);
                m_bStorageMenu = false;
            }
        }
        m_eState = MapEditorState.SelectEnd;

        // Placement steps of the tutorial move on once the placement is confirmed.
        if (m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_RIGHT_BLOCK_BTN ||
            m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_LEFT_BLOCK_BTN ||
            m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_BTN ||
            m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_CREATE_BTN ||
            m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_BLOCK_BTN ||
            m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_CREATE_BTN)
        {
            m_pTutorialMng.NextStep();
        }
        else if (m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE)
        {
            FacilityBaseClass pBase = null;
            Vector3 vNewPos;

            if (m_pMapMng.GetFacilityDataNum(FacilityType.Inn, true) > 0)
            {
                pBase = m_pMapMng.GetFacilityData(FacilityType.Inn);
                if (pBase == null)
                {
                    pBase = m_pNewObjectBaseClass;
                }
                if (pBase != null &&
                    !pBase.IsCompleteData())
                {
                    m_pTutorialMng.YajirushiOff();
                    vNewPos = pBase.transform.position;
                    vNewPos.y += 10;
                    if (m_pSakabaTutorialArrow[0] == null)
                    {
                        m_pSakabaTutorialArrow[0] = (GameObject)Instantiate(m_pTutorialArrow);
                    }
                    m_pSakabaTutorialArrow[0].transform.parent = pBase.transform;
                    m_pSakabaTutorialArrow[0].transform.position = vNewPos;
                    m_pSakabaTutorialArrow[0].SetActive(true);
                }
            }

            if (m_pMapMng.GetFacilityDataNum(FacilityType.GuardCamp, true) > 0)
            {
                pBase = m_pMapMng.GetFacilityData(FacilityType.GuardCamp);
                if (pBase == null)
                {
                    pBase = m_pNewObjectBaseClass;
                }
                if (pBase != null &&
                    !pBase.IsCompleteData())
                {
                    m_pTutorialMng.YajirushiOff();
                    vNewPos = pBase.transform.position;
                    vNewPos.y += 10;
                    if (m_pSakabaTutorialArrow[1] == null)
                    {
                        m_pSakabaTutorialArrow[1] = (GameObject)Instantiate(m_pTutorialArrow);
                    }
                    m_pSakabaTutorialArrow[1].transform.parent = pBase.transform;
                    m_pSakabaTutorialArrow[1].transform.position = vNewPos;
                    m_pSakabaTutorialArrow[1].SetActive(true);
                }
            }

            // The tutorial UI arrow turns off once there are at least 24 blocks, an inn and a
            // guard camp.
            if (m_pMapMng.GetBlockDataCount() >= 24 &&
                m_pMapMng.GetFacilityDataNum(FacilityType.Inn, true) > 0 &&
                m_pMapMng.GetFacilityDataNum(FacilityType.GuardCamp, true) > 0)
            {
                m_pTutorialUI.YajirushiOff();
            }
        }

        // Resource maxima are recalculated, collect touches come back on and the badge count is
        // updated.
        m_pGlobalVal.UpdateMaxManaValue();
        m_pGlobalVal.UpdateMaxGoldValue();
        m_pGlobalVal.UpdateMaxResourceValue();
        m_pMapMng.SetCollectButtonTouch(true);
        UpdateBadgeValue();
        return false;
    }

    /**
	 * オブジェクト配置取消処理
	 */
    bool _ObjCreateCancel()
    {
        // During these tutorial steps cancelling does nothing, and the preview and the state stay
        // as they are.
        if (m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_RIGHT_BLOCK_BTN ||
            m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_LEFT_BLOCK_BTN ||
            m_pTutorialMng.GetNowParam() == TutorialParam.STAIRS_BTN ||
            m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_BTN ||
            m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_CREATE_BTN ||
            m_pTutorialMng.GetNowParam() == TutorialParam.UPGRADE_BTN ||
            m_pTutorialMng.GetNowParam() == TutorialParam.INFO_UPGRADE_BTN ||
            m_pTutorialMng.GetNowParam() == TutorialParam.CREATE_BLOCK_BTN ||
            m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_CREATE_BTN) {
            return false;
        }
        // The cost list is cleared so that a later confirmation cannot charge for this cancelled
        // build.
        m_pFacilityMenuMng.ClearCostList();
        FacilityBaseClass pFacility = null;
        if (m_pNewObjectBaseClass)
        {
            m_pNewObjectBaseClass.SetBlackColor(0.0f);
        }
        m_pNewObjectBaseClass.ReleaseAttackZoneZoc();
        // A preview for a new creation is never registered in the map, so it is only removed from
        // the map when an existing object was being moved: from its old block position, where it
        // is registered, not from where it was dragged.
        if (m_eState != MapEditorState.CreateObj)
        {
            m_pNewObjectBaseClass.SetBlockPos(m_sOldBlockPos);
            m_pMapMng.DeleteFacility(m_pNewObject);
        }
        // The edit-cancel sound plays when the preview was dragged away from its original x or y.
        // The plain cancel sound plays otherwise. The z coordinate is not compared.
        if (m_vOldBlockWorldPos.x != m_pNewObject.transform.localPosition.x ||
            m_vOldBlockWorldPos.y != m_pNewObject.transform.localPosition.y)
        {
            SoundManager.Instance.PlaySE(SE_LIST.SYS_EDHIT_CANCEL, false);
        }
        else
        {
            SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL, false);
        }
        // Cancelling a move puts the object back at its old world and block position, then
        // registers it there again, forced as in _CloseMenuWindow, with its data and worker.
        if (m_eState == MapEditorState.ObjMove)
        {
            m_pNewObject.transform.localPosition = m_vOldBlockWorldPos;
            m_pNewObjectBaseClass.SetBlockPos(m_sOldBlockPos);

            pFacility = m_pMapMng.CreateFacility(m_pNewObject, true);
            pFacility.InitFacility();
            pFacility.InitEditMode();
            pFacility.SetGroupMask(1);
            pFacility.DataTransfer(m_pNewObjectBaseClass);

            // 職員も編集
            // 現労働者作業解除
            CharaBaseClass pCharacter = _GetUseWorker(m_pNewObjectBaseClass);
            if (pCharacter != null)
            {
                pCharacter.InitWorkerState(pFacility);
            }

            // The restored facility is synced only if its JSON differs from the snapshot taken in
            // m_strOldFacilityJsonString.
            string strNewJsonString = pFacility.ToJsonString();
            if (m_strOldFacilityJsonString != strNewJsonString)
            {
                m_pAutoUploadProc.AddSyncData(SYNC_DATA_TYPE.UPDATE, m_sOldBlockPos, pFacility);
                // Extra save data is queued by type: pumps queue player data, inn, guard camp,
                // hero base and training queue unit data, and magic lab and training queue magic
                // data. A training facility queues both unit and magic data.
                if (pFacility.GetFacilityType() == FacilityType.GoldPomp ||
                    pFacility.GetFacilityType() == FacilityType.ManaPomp)
                {
                    m_pAutoUploadProc.AddSyncPlayerSaveData();
                }
                if (pFacility.GetFacilityType() == FacilityType.Inn ||
                    pFacility.GetFacilityType() == FacilityType.GuardCamp ||
                    pFacility.GetFacilityType() == FacilityType.HeroBase ||
                    pFacility.GetFacilityType() == FacilityType.Training)
                {
                    m_pAutoUploadProc.AddSyncUnitSaveData();
                }
                if (pFacility.GetFacilityType() == FacilityType.MagicLabo ||
                    pFacility.GetFacilityType() == FacilityType.Training)
                {
                    m_pAutoUploadProc.AddSyncMagicSaveData();
                }
            }

            // As on confirmation, a removable obstacle whose removal has ended gets its end
            // handling.
            if (m_pMapMng.IsRemovalObstacleType(pFacility.GetFacilityType()))
            {
                if (m_pMapMng.IsRemovalObstacleEnd(pFacility))
                {
                    m_pMapMng.CreateRemovalObstacleEnd(pFacility);
                }
            }
        }
        // Cleanup is the same as on confirmation. Destroy is deferred to the end of the frame, so
        // the arrow and X mark can still be detached from the preview.
        m_pNewObjectBaseClass.DeleteZocModel();
        
        Destroy(m_pNewObject);
        m_pNewObject = null;
        m_pNewObjectBaseClass = null;
        m_pNewObjectArrow.transform.parent = null;
        m_pNewObjectXmark.transform.parent = null;
        m_strOldFacilityJsonString = null;

        m_pMapMng.BlockOnRemovalObstacle();
        m_pOparationMenuMng.SetFacilityName(null);
        m_pOparationMenuObj.BroadcastMessage(GlobalDefine.ResetMessage,
                                             SendMessageOptions.DontRequireReceiver);
        m_pOparationMenuObj.SetActive(false);
        // In storage mode, cancelling returns to the storage menu instead of the main menus.
        if (!m_bStorageMenu)
        {
            m_pInfomationUiObj.SetActive(true);
            m_pTopMenuObj.SetActive(true);
            m_pSubEditorMenuObj.SetActive(true);
        }
        else
        {
            m_pStorageMenuObj.SetActive(true);
            m_pStorageMenuMng.Initialize();
        }
        m_pNewObjectArrow.SetActive(false);
        m_pNewObjectXmark.SetActive(false);
        m_pStageLimitObj.SetActive(false);
        m_pWidthLimitObj.SetActive(false);

        m_pMapMng.DispAttackZoc(false);
        m_pMapMng.ReleaseAttackZoneZoc();

        // Only the old row is rebuilt. For a cancelled creation, that is whatever m_sOldBlockPos
        // currently holds.
        m_pMapMng.DeleteRainbowBridgeBlock(m_sOldBlockPos.y);
        m_pMapMng.CreateRainbowBridgeBlock(m_sOldBlockPos.y);
        m_pMapMng.CreateSideBlock(m_sOldBlockPos.y);
        m_pMapMng.CreateSideBlock(m_sOldBlockPos.y - 1);
        CharacterManager.Instance.SendCharacterAiRenewal();

        m_pMapMng.InitDecoEffect();
        m_pMapMng.SetDecoEffect();

        m_pGlobalVal.UpdateMaxManaValue();
        m_pGlobalVal.UpdateMaxGoldValue();
        m_pGlobalVal.UpdateMaxResourceValue();
        m_pMapMng.UpdateFacilityUpgradeIcon();
        m_pMapMng.SetCollectButtonTouch(true);

        // The tutorial arrows for the inn and the guard camp are placed in the same way as after a
        // confirmation.
        if (m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_ETC_PLACE)
        {
            FacilityBaseClass pBase = null;
            Vector3 vNewPos;

            if (m_pMapMng.GetFacilityDataNum(FacilityType.Inn, true) > 0)
            {
                pBase = m_pMapMng.GetFacilityData(FacilityType.Inn);
                if (pBase == null)
                {
                    pBase = m_pNewObjectBaseClass;
                }
                if (pBase != null &&
                    !pBase.IsCompleteData())
                {
                    m_pTutorialMng.YajirushiOff();
                    vNewPos = pBase.transform.position;
                    vNewPos.y += 10;
                    if (m_pSakabaTutorialArrow[0] == null)
                    {
                        m_pSakabaTutorialArrow[0] = (GameObject)Instantiate(m_pTutorialArrow);
                    }
                    m_pSakabaTutorialArrow[0].transform.parent = pBase.transform;
                    m_pSakabaTutorialArrow[0].transform.position = vNewPos;
                    m_pSakabaTutorialArrow[0].SetActive(true);
                }
            }

            if (m_pMapMng.GetFacilityDataNum(FacilityType.GuardCamp, true) > 0)
            {
                pBase = m_pMapMng.GetFacilityData(FacilityType.GuardCamp);
                if (pBase == null)
                {
                    pBase = m_pNewObjectBaseClass;
                }
                if (pBase != null &&
                    !pBase.IsCompleteData())
                {
                    m_pTutorialMng.YajirushiOff();
                    vNewPos = pBase.transform.position;
                    vNewPos.y += 10;
                    if (m_pSakabaTutorialArrow[1] == null)
                    {
                        m_pSakabaTutorialArrow[1] = (GameObject)Instantiate(m_pTutorialArrow);
                    }
                    m_pSakabaTutorialArrow[1].transform.parent = pBase.transform;
                    m_pSakabaTutorialArrow[1].transform.position = vNewPos;
                    m_pSakabaTutorialArrow[1].SetActive(true);
                }
            }
        }

        // The edit ends in SelectEnd.
        m_eState = MapEditorState.SelectEnd;
        return false;
    }
}
