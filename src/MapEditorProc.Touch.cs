/*
 * Handles touch-driven editing on the map: the per-frame late update, picking up a touched
 * facility so it can be moved, dropping it back into the map, dragging a worker character, and
 * panning and zooming the camera. TouchSelectObject first filters the touch through tutorial
 * steps, the DDMR manager and slime pickups. Only if those pass does it lift the facility out of
 * the map data, record its old position and JSON snapshot, and switch the editor to ObjMove.
 * _CloseMenuWindow reverses this: it rebuilds the facility in the map, compares JSON to decide
 * what to sync, resets every menu and returns to Standby. The selection fields m_pNewObject and
 * m_pNewObjectBaseClass, and the old-position fields, are shared across these methods and must
 * stay paired.
 */
using UnityEngine;

/// <summary>
/// マップエディタ.
/// マップの編集
/// </summary>
public partial class MapEditorProc : MonoBehaviour
{
    /// <summary>
    /// Update後の処理.
    /// 影の反映などに発生する、カメラ座標がずれる可能性を
    /// 完全無くすために、LateUpdate()内での処理推奨.
    /// </summary>
    public void LateUpdate()
    {
        // 全エフェクトデータの更新処理
        m_pEffMng.UpdateEffect();

        // マップパーツ制御
        m_pMapMng.UpdateAll();

        // 設置中の建物制御
        if( m_pNewObjectBaseClass ){
            // Only runs while a facility is picked up, so its per-frame behaviour follows the map
            // update above and comes before characters are updated.
            m_pNewObjectBaseClass.Process();
        }

        // キャラクター制御.
        CharacterManager.Instance.UpdateCharacter();
    }

    /// <summary>
    /// 設置中の建物データを返す
    /// </summary>
    /// <returns>設置中の建物データ</returns>
    public FacilityBaseClass GetTouchObject()
    {
        // Returns null when nothing is being placed, because the clear paths reset this field.
        return m_pNewObjectBaseClass;
    }

    /// <summary>
    /// FacilityTypeで取得.
    /// 指定したタイプの設置中の建物データを返す.
    /// </summary>
    /// <param name="eFacilityType"></param>
    /// <returns></returns>
    public FacilityBaseClass GetTouchObject( FacilityType eFacilityType ){
        // Matches only when something is picked up and it is of the requested type; any other case
        // falls through to null.
        if( m_pNewObjectBaseClass != null && m_pNewObjectBaseClass.GetFacilityType() == eFacilityType ){
            return m_pNewObjectBaseClass;
        }

        // 該当無し.
        return null;
    }

    /// <summary>
    /// オブジェクトにタッチしたときの処理
    /// </summary>
    /// <param name="selectObject">タッチしたオブジェクト</param>
    public void TouchSelectObject(GameObject selectObject)
    {
        // チュートリアル.
        if( m_pTutorialMng.GetNowParam() == TutorialParam.SHOP_BTN ){
            // During these button-focused tutorial steps, touching any map object is ignored.
            // Clearing the selection is enough, because nothing has been removed from the map yet.
            _ClearTouchSelectObject();
            return;
        }
        if( m_pTutorialMng.GetNowParam() == TutorialParam.SUB_MENU_BTN ){
            _ClearTouchSelectObject();
            return;
        }
        if( m_pTutorialMng.GetNowParam() == TutorialParam.BATTLE_BTN ){
            _ClearTouchSelectObject();
            return;
        }
        if( m_pTutorialMng.GetNowParam() == TutorialParam.SINGLE_BTN ){
            _ClearTouchSelectObject();
            return;
        }
        if( m_pTutorialMng.GetNowParam() == TutorialParam.GET_MONEY ){
            _ClearTouchSelectObject();
            return;
        }
        if( m_pTutorialMng.GetNowParam() == TutorialParam.GET_MANA ){
            _ClearTouchSelectObject();
            return;
        }
        if( m_pTutorialMng.GetNowParam() == TutorialParam.REPLAY_BTN ){
            _ClearTouchSelectObject();
            return;
        }
        if( m_pTutorialMng.GetNowParam() == TutorialParam.LEFT_BLOCK_MODEL ){
            // The selection fields are filled early only to test the touched object. Each
            // rejection below clears them again before the map is changed.
            m_pNewObject = selectObject;
            m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
            if( m_pNewObjectBaseClass == null ){
                _ClearTouchSelectObject();
                return;
            }
            if ( m_pNewObjectBaseClass.GetFacilityType() != FacilityType.Block ){
                _ClearTouchSelectObject();
                return;
            }
            // This step accepts only the block that the map manager holds at block coordinates
            // (16, 1), compared by reference.
            if( m_pNewObjectBaseClass != m_pMapMng.GetBlockData( 16, 1 ) ){
                _ClearTouchSelectObject();
                return;
            }
        }
        if( m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_MODEL ){
            m_pNewObject = selectObject;
            // Same pattern as the block step: only a component of the required facility type lets
            // this tutorial step continue.
            m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
            if( m_pNewObjectBaseClass == null ){
                _ClearTouchSelectObject();
                return;
            }
            if ( m_pNewObjectBaseClass.GetFacilityType() != FacilityType.GoldPomp ){
                _ClearTouchSelectObject();
                return;
            }
        }
        if( m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_MODEL ){
            m_pNewObject = selectObject;
            m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
            if( m_pNewObjectBaseClass == null ){
                _ClearTouchSelectObject();
                return;
            }
            if ( m_pNewObjectBaseClass.GetFacilityType() != FacilityType.ManaPomp ){
                _ClearTouchSelectObject();
                return;
            }
        }
        if( m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_MODEL ){
            m_pNewObject = selectObject;
            // The tutorial step name and the required facility type differ here. The check goes by
            // FacilityType.Inn.
            m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
            if( m_pNewObjectBaseClass == null ){
                _ClearTouchSelectObject();
                return;
            }
            if ( m_pNewObjectBaseClass.GetFacilityType() != FacilityType.Inn ){
                _ClearTouchSelectObject();
                return;
            }
        }
        if( m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_MODEL ){
            m_pNewObject = selectObject;
            m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
            if( m_pNewObjectBaseClass == null ){
                _ClearTouchSelectObject();
                return;
            }
            if ( m_pNewObjectBaseClass.GetFacilityType() != FacilityType.HeroBase ){
                _ClearTouchSelectObject();
                return;
            }
        }
        if( m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_MODEL ){
            m_pNewObject = selectObject;
            m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
            if( m_pNewObjectBaseClass == null ){
                _ClearTouchSelectObject();
                return;
            }
            // This tutorial step requires the Fortress facility type.
            if ( m_pNewObjectBaseClass.GetFacilityType() != FacilityType.Fortress ){
                _ClearTouchSelectObject();
                return;
            }
        }
        if( m_pTutorialMng.GetNowParam() == TutorialParam.CAMP_MODEL ){
            m_pNewObject = selectObject;
            m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
            if( m_pNewObjectBaseClass == null ){
                _ClearTouchSelectObject();
                return;
            }
            // This tutorial step requires the GuardCamp facility type.
            if ( m_pNewObjectBaseClass.GetFacilityType() != FacilityType.GuardCamp ){
                _ClearTouchSelectObject();
                return;
            }
        }
        if( m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_MODEL ){
            m_pNewObject = selectObject;
            m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
            if( m_pNewObjectBaseClass == null ){
                _ClearTouchSelectObject();
                return;
            }
            // This tutorial step requires the ArrowTower facility type.
            if ( m_pNewObjectBaseClass.GetFacilityType() != FacilityType.ArrowTower ){
                _ClearTouchSelectObject();
                return;
            }
        }
        if( m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_BLOCK_MODEL ){
            m_pNewObject = selectObject;
            m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
            if( m_pNewObjectBaseClass == null ){
                _ClearTouchSelectObject();
                return;
            }
            // Any block type is accepted here, but only at a position next to the arrow tower, as
            // checked below.
            if( !m_pMapMng.IsBlockType( m_pNewObjectBaseClass.GetFacilityType() ) ){
                _ClearTouchSelectObject();
                return;
            }

            // The selected block must be on the same row as the arrow tower. Its x must equal the
            // tower's x, or be one less: for a tower at x=10, blocks at x=10 or x=9 pass and x=11
            // is rejected.
            FacilityBlockPos sSelPos = m_pNewObjectBaseClass.GetBlockPos();
            // 通路に配置されていない.
            FacilityBlockPos sTowerPos = m_pMapMng.GetFacilityData( FacilityType.ArrowTower ).GetBlockPos();
            // Compares rows first; a different y rejects the touch no matter what the column is.
            if( sSelPos.y != sTowerPos.y ){
                _ClearTouchSelectObject();
                return;
            }
            if( sSelPos.x != sTowerPos.x && sSelPos.x + 1 != sTowerPos.x ){
                _ClearTouchSelectObject();
                return;
            }
        }

        // Once the DDMR manager takes the touch, the object is not treated as a facility to move.
        if( m_pDdmrManager.CheckTouchObject( selectObject ) ){
            // DDMRのチェックに引っかかった.
            _ClearTouchSelectObject();
            return;
        }

        {
            // Slimes are checked in this order: blue, red, then gold. The first match collects its
            // reward and ends the touch, so a slime never gets picked up as a facility.
            slime shs = GetSlimeCharacter( SlimeType.Blue, selectObject );
            if( shs != null ){
                _GetBraveFromSlime( shs );
                _ClearTouchSelectObject();
                return;
            }
        }

        {
            slime shs = GetSlimeCharacter( SlimeType.Red, selectObject );
            if( shs != null ){
                _GetCrystalFromSlime( shs );
                _ClearTouchSelectObject();
                return;
            }
        }

        {
            slime shs = GetSlimeCharacter( SlimeType.Gold, selectObject );
            if( shs != null ){
                _GetGoldFromSlime( shs );
                _ClearTouchSelectObject();
                return;
            }
        }

        // During this tutorial step, only slime touches are handled; anything that got past the
        // slime checks is dropped here.
        if( m_pTutorialMng.GetNowParam() == TutorialParam.SLIME_MODEL ){
            // スライム以外は行わない.
            _ClearTouchSelectObject();
            return;
        }

        // Height offset used to place the arrow markers below. Its value depends on the kind of
        // facility: blocks, traps or everything else (0).
        float fPlusZ = 0f;
        // Becomes false only for a removal obstacle that cannot be removed yet, which hides the
        // operation menu.
        bool bBackOperationDisp = true;

        // A facility that the map reports as not selectable can still be inspected, but it is
        // flagged as immovable.
        m_pWidthLimitMng.SetDisp();
        m_bCanNotMove = false;
        if ( !m_pMapMng.IsSelectOkFacilityBlock( selectObject ) ){
            m_bCanNotMove = true;
        }

        // This is the general selection. Tutorial branches that passed above already set these
        // same values, so reassigning them is harmless.
        m_pNewObject = selectObject;
        m_pNewObjectBaseClass = m_pNewObject.GetComponent<FacilityBaseClass>();
        if( m_pNewObjectBaseClass == null ){
            _ClearTouchSelectObject();
            return;
        }

        // 初期値保存.
        m_vOldBlockWorldPos = m_pNewObject.transform.localPosition;
        // Keeps a copy of the starting block position. _CloseMenuWindow uses it and
        // m_vOldBlockWorldPos to put the facility back, and also as the key for the sync update.
        m_sOldBlockPos = new FacilityBlockPos( m_pNewObjectBaseClass.GetBlockPos() );
        // Records the horizontal extent of the section at the starting position, in m_iOldMinX and
        // m_iOldMaxX.
        m_pMapMng.GetSectionFacilityEdgePos( m_sOldBlockPos, out m_iOldMinX, out m_iOldMaxX );

        // マップデータから一旦削除.
        m_pMapMng.DeleteFacility( m_pNewObject, false );

        {
            // オブジェクトの名前を元に戻す.
            m_pNewObject.name = "newObject";

            // ブロックポジションを引き継がせる.
            m_pNewObjectBaseClass.SetBlockPos( m_sOldBlockPos );
            // Current and old block positions both start as the pickup position, so a drop without
            // any move leaves them equal.
            m_pNewObjectBaseClass.SetOldBlockPos( m_sOldBlockPos );

            // 親子関係の削除.
            m_pNewObject.transform.parent = null;
        }

        if( m_pNewObjectBaseClass != null ){
            // Snapshot taken before any edit. _CloseMenuWindow compares it to the rebuilt
            // facility's JSON and only queues a server sync when they differ.
            m_strOldFacilityJsonString = m_pNewObjectBaseClass.ToJsonString();
        }

        if ( m_pNewObjectBaseClass.IsBlockObject() ){
            // 建物の種類をオブジェクトの種類にあわせる
            m_pNewObjectBaseClass.SetBlockType( m_pNewObjectBaseClass.GetFacilityType() );

            // Blocks raise the markers by the block height minus 2; traps use a fixed 4. The
            // offset is subtracted from y when the arrow is placed.
            fPlusZ = m_pMapMng.GetBlockHeight() - 2f;

            // 階段だった場合は紐づいている下のブロックを一緒に持ち上げる.
            if( m_pNewObjectBaseClass.GetFacilityType() == FacilityType.BlockStaircaseL ||
                m_pNewObjectBaseClass.GetFacilityType() == FacilityType.BlockStaircaseR ){
                // A staircase carries the block one row below it. That block is taken out of the
                // map and parented to the staircase at local offset (0, -11, -1), so both move
                // together.
                FacilityBaseClass sUnderFaci = m_pMapMng.GetFacilityData( m_sOldBlockPos.x, m_sOldBlockPos.y - 1, false );
                if( sUnderFaci != null ){
                    m_pMapMng.DeleteFacility( sUnderFaci.gameObject, false );
                    sUnderFaci.name = "Staircase";
                    sUnderFaci.gameObject.transform.parent = m_pNewObject.transform;
                    sUnderFaci.SetPosition( new Vector3( 0f, -11f, -1f ) );
                }
                else{
                    // With no block below in the map data, an existing "Staircase" child left from
                    // an earlier pickup is just snapped back to the same local offset.
                    if( m_pNewObject.transform.FindChild( "Staircase" ) ){
                        m_pNewObject.transform.FindChild( "Staircase" ).gameObject.transform.localPosition = new Vector3( 0f, -11f, -1f );
                    }
                }
            }

            // バトルエリアを更新する.
            SetStageLimit();

            if( m_pNewObjectBaseClass.IsBlockObject() ){
                // Character AI is told to renew, because moving a block can change the terrain
                // characters walk on.
                CharacterManager.Instance.SendCharacterAiRenewal( true );
            }
        }
        else if( m_pNewObjectBaseClass.IsTrapObject() ){
            // Traps use a fixed marker offset of 4, so the arrow sits at y +6 instead of +10.
            fPlusZ = 4f;
        }
        else if( m_pMapMng.IsRemovalObstacleType( m_pNewObjectBaseClass.GetFacilityType() ) ){
            // 撤去可能建造物のレベルを取得.
            int iLevel = m_pNewObjectBaseClass.GetLevel();
            // Removal obstacles can never be moved; they are only opened for the removal
            // operation.
            FacilityType eFacilityType = m_pNewObjectBaseClass.GetFacilityType();

            // 動かせなくする
            m_bCanNotMove = true;

            // まだ撤去出来ない.
            if( !FacilityItemManager.Instance.IsRemovalObstacle( iLevel ) ||
                !m_pMapMng.IsRemovalObstacleEnd( m_pNewObjectBaseClass, false ) ){
                // If the item manager does not allow this level yet, or the obstacle's removal is
                // not finished, the operation menu stays hidden and only the stage limit is shown.
                bBackOperationDisp = false;
                SetStageLimit();
            }
        }

        // 下部小矢印.
        Vector3 vArrowPos = new Vector3( 0f, 10f - fPlusZ, -15f );
        // Both markers become children of the picked-up object, so they follow it while it is
        // dragged. For a block with height 6, fPlusZ is 4 and the arrow sits at (0, 6, -15) from
        // the object.
        m_pNewObjectArrow.transform.parent = m_pNewObject.transform;
        m_pNewObjectArrow.transform.position = m_pNewObject.transform.position + vArrowPos;

        // 下部からぺたっと出る用の移動用小矢印.
        Vector3 vXmarkPos = new Vector3( 0f, 10f - fPlusZ, -5f );
        m_pNewObjectXmark.transform.parent = m_pNewObject.transform;
        // The second marker uses the same y as the arrow but is closer on z (-5). It starts hidden
        // and other code shows it.
        m_pNewObjectXmark.transform.position = m_pNewObject.transform.position + vXmarkPos;

        // 小矢印表示.
        m_pNewObjectArrow.SetActive( true );
        m_pNewObjectXmark.SetActive( false );

        // ほかのチュートリアルの矢印は閉じる
        m_pTutorialArrow.SetActive( false );

        // 設置場所のプレート陰影をつける.
        m_pNewObjectBaseClass.DispPlate();

        m_pTopMenuObj.SetActive( false );
        m_pSubEditorMenuObj.SetActive( false );
        // The top and sub menus are hidden while an object is held, and the operation menu is
        // shown unless the obstacle check above turned it off.
        m_pOparationMenuObj.SetActive( bBackOperationDisp );

        // タッチしている建物カラー変化制御用変数.
        m_fSelectColorVal = 0f;

        if( m_pTutorialMng.GetNowParam() == TutorialParam.LEFT_BLOCK_MODEL ||
            m_pTutorialMng.GetNowParam() == TutorialParam.GOLDPOMP_MODEL ||
            m_pTutorialMng.GetNowParam() == TutorialParam.MANAPOMP_MODEL ||
            m_pTutorialMng.GetNowParam() == TutorialParam.SAKABA_MODEL ||
            m_pTutorialMng.GetNowParam() == TutorialParam.HEROBASE_MODEL ||
            m_pTutorialMng.GetNowParam() == TutorialParam.MAINBASE_MODEL ||
            m_pTutorialMng.GetNowParam() == TutorialParam.CAMP_MODEL ||
            m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_MODEL ||
            m_pTutorialMng.GetNowParam() == TutorialParam.ARCHERTOWER_BLOCK_MODEL
            ){
            // Reaching this point means the required facility for the current tutorial step was
            // picked up, so the tutorial moves on.
            m_pTutorialMng.NextStep();
        }

        m_pOparationMenuMng.SetMenuMode( m_pNewObjectBaseClass );
        m_pOparationMenuMng.SetFacilityName( m_pNewObjectBaseClass );
        // The menu mode is set twice: first from the facility alone, then again with the tutorial
        // step, so the tutorial-aware setting is the one that applies.
        m_pOparationMenuMng.SetMenuMode( m_pTutorialMng.GetNowParam(), m_pNewObjectBaseClass );

        // 効果音.
        SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false );

        // ZOC表示.
        m_pMapMng.DispAttackZoc( true );
        // Attack zones are turned on for the whole map and for the held facility. _CloseMenuWindow
        // turns them off and releases them.
        m_pNewObjectBaseClass.ChangeZocType( true );

        // 攻撃範囲取得.
        m_pMapMng.CreateAttackZoneZoc( m_pNewObjectBaseClass );

        // 手が動かないように初期モーション登録.
        m_pNewObjectBaseClass.SetInitAnimation();

        // From now on the editor treats input as moving this object.
        m_eState = MapEditorState.ObjMove;
    }

    /// <summary>
    /// 設置中の建物の選択情報をクリアするだけ.
    /// </summary>
    private void _ClearTouchSelectObject()
    {
        // Drops the selection without rebuilding anything in the map. It is used on rejection
        // paths, where the facility was never removed from the map.
        m_pNewObject = null;
        m_pNewObjectBaseClass = null;
        // The markers are detached so they are not destroyed or moved along with an object they no
        // longer belong to.
        m_pNewObjectArrow.transform.parent = null;
        m_pNewObjectXmark.transform.parent = null;
        // Clearing the snapshot keeps a later close from comparing against a stale facility.
        m_strOldFacilityJsonString = null;
    }


    /// <summary>
    /// メイドさんの移動制御
    /// </summary>
    /// <returns>Updateの最その場から戻るか.</returns>
    private bool _UpdateMaidMove()
    {
        // Only Moved and Ended input states are handled; other states leave the worker where it
        // is.
        if( m_pInputMng.GetState() == InputManager.State.Moved ){
            Vector3 vTouchPos = m_pInputMng.GetTouchPos();
            // The z value is set to the camera distance, so ScreenToWorldPoint returns a point on
            // the map plane.
            vTouchPos.z = -m_vCameraPos.z;
            Vector3 vWorldPos = Camera.main.ScreenToWorldPoint( vTouchPos );

            if( !m_bMaidMoveMode ){
                // Drag mode starts once CheckVector3 with a tolerance of 10 fails for the current
                // touch against the first touch position. Before that, the touch still counts as a
                // tap.
                if( !m_pGlobalVal.CheckVector3( m_vTouchMaidPos, vTouchPos, 10f ) ){
                    m_bMaidMoveMode = true;
                }
            }
            else{
                // メイドさんの位置が0以下にならないように
                if( vWorldPos.y <= 0f ){
                    // Keeps the worker at or above world y 0 while dragged.
                    vWorldPos.y = 0f;
                }
                // maidさん横移動制限
                if( vWorldPos.x <= m_pMapMng.GetBlockPoint2WorldPos( 1, 0 ).x ){
                    // Horizontal range is clamped between block column 1 and column width-2. The
                    // outermost columns on both sides cannot be reached.
                    vWorldPos.x = m_pMapMng.GetBlockPoint2WorldPos( 1, 0 ).x;
                }
                if( vWorldPos.x >= m_pMapMng.GetBlockPoint2WorldPos( m_pMapMng.GetWorldBlockWidthNum() - 2, 0 ).x ){
                    vWorldPos.x = m_pMapMng.GetBlockPoint2WorldPos( m_pMapMng.GetWorldBlockWidthNum() - 2, 0 ).x;
                }
                // メイドさん移動.
                m_pTouchMaidClass.SetPosition( vWorldPos );
            }
        }
        else if( m_pInputMng.GetState() == InputManager.State.Ended ){
            // Filled by GetCharacterFallPos when a floor is found under the drop point.
            FacilityBlockPos sFacilityPos = new FacilityBlockPos();
            if( !m_bMaidMoveMode ){
                // メイドさん管理に移る.
                m_pDdmrManager.CheckTouchObject( m_pTouchMaidObject );
            }
            else{
                // After a drag, the worker falls to the floor below its drop point. If there is no
                // floor, nothing happens to it.
                if( m_pMapMng.GetCharacterFallPos( m_pTouchMaidClass.GetPosition(), out sFacilityPos, true, false ) ){
                    m_pTouchMaidClass.InitWorkerFallState( m_pTouchMaidClass.GetPosition(), sFacilityPos );
                }
                else{
                    // 該当する床が無い.
                }
            }

            // The drag state is reset whatever the outcome, so the next touch starts fresh.
            m_pTouchMaidObject = null;
            m_pTouchMaidClass = null;
            m_bMaidMoveMode = false;

            // Closing the menu window also returns the editor to Standby.
            _CloseMenuWindow();

        }

        // Always reports true to the caller.
        return true;
    }

    /// <summary>
    /// 何もない場所をタッチした.
    /// </summary>
    public void TouchSelectOff()
    {
        // 移動オペレーションをキャンセルする.
        _CloseMenuWindow();
    }

    /// <summary>
    /// サブコマンドのオープン・クローズ
    /// </summary>
    /// <param name="bVal"></param>
    public void DispSubMenu( bool bVal )
    {
        // True opens the sub-editor menu and false closes it. Both are handled by the sub menu
        // manager.
        if( bVal ){
            // サブウィンドウ表示
            m_pSubEditorMenuMng.DispSubMenu();
        }
        else{
            // サブウィンドウ消す
            m_pSubEditorMenuMng.CloseSubMenu();
        }
    }

    /// <summary>
    /// 全メニュー非表示.
    /// </summary>
    private void _MenuAllDispOFF()
    {
        // 設置系
        m_pTopMenuObj.SetActive( false );   // 設置物系のメニュー
        // Hides each menu root object unconditionally. Callers that want a menu visible turn it
        // back on afterwards, as _CloseMenuWindow does for the top and sub menus.
        m_pOparationMenuObj.SetActive( false ); // 設置物操作メニュー
        m_pShopMenuObj.SetActive( false );  // ショップメニュー
        m_pFacilityMenuObj.SetActive( false );  // 施設メニュー

        // ハロウィン
        m_pRentalHeroSelMenuObj.SetActive( false );   // ハロウィン ゲームオブジェクト

        // ステージ選択
        m_pBattleLevelSelMenuObj.SetActive( false );  // ステージ選択

        m_pUnitProductionMenuObj.SetActive( false );    // 出兵施設作成
        m_pGuardCampMenuObj.SetActive( false ); // 番兵小屋作成
        m_pMagicProductionObj.SetActive( false );   // 魔法施設作成
        m_pLaboMenuObj.SetActive( false );  // 研究所
        m_pLaboAdvancedMenuObj.SetActive( false );  // 研究所
        m_pBattleLogMenuObj.SetActive( false ); // 戦闘ログ一覧
        m_pFactoryInfoMenuObj.SetActive( false );   // 制作所情報

        m_pHeroMenuObj.SetActive( false );  // ヒーローベース
        m_pHeroInfoMenuObj.SetActive( false );  // ヒーロー情報
        m_pHeroBaseInfoMenuObj.SetActive( false );  // ヒーローベース情報

        m_pFriendRankingMenuObj.SetActive( false ); // フレンドランキング.

        m_pDialogBoxObj.SetActive( false ); // ダイアログボックス
        m_pProfileMenuObj.SetActive( false );   // プロフィール
        m_pRecordMenuObj.SetActive( false );    // 成績
        m_pOptionMenuObj.SetActive( false );    // オプション

        // サブメニュー
        m_pSubEditorMenuObj.SetActive( false ); // サブメニュー呼び出し
        m_pRecoveryMenuObj.SetActive( false );  // リカバリー
        m_pSingleMapMenuObj.SetActive( false ); // ひとりで遊ぶメニュー
        m_pNewsMenuObj.SetActive( false );  // ニュースメニュー
        m_pPresentMenuObj.SetActive( false );   // プレゼントメニュー
        m_pEmployItemListObj.SetActive( false );    // 雇用アイテム一覧
        m_pStorageMenuObj.SetActive( false );   // 倉庫

        // フォロー
        m_pButtonList[6].SetActive( false );    // ガチャ
        m_pButtonList[7].SetActive( false );    // 救急箱

        // Clears the facility name shown in the operation menu, so no facility stays labelled once
        // the menus are hidden.
        m_pOparationMenuMng.SetFacilityName( null );
    }

    /// <summary>
    /// 設置操作中に閉じる繰り返し処理.
    /// </summary>
    private void _CloseMenuWindow()
    {
        // 再投入用.
        FacilityBaseClass sNextCallFacilityBase = null;

        if ( m_pNewObjectBaseClass ){
            // Resets the darkened selection tint before the object is rebuilt or dropped.
            m_pNewObjectBaseClass.SetBlackColor( 0f );
        }
        // The rebuild only happens while a facility is held. Otherwise only the UI reset below
        // runs.
        if ( m_pNewObject && m_pNewObjectBaseClass ){
            m_pMapMng.DeleteFacility( m_pNewObject, false );
            // Returns the object to the stored world and block positions, then registers it again
            // in the map through CreateFacility.
            m_pNewObject.transform.localPosition = m_vOldBlockWorldPos;
            m_pNewObjectBaseClass.SetBlockPos( m_sOldBlockPos );
            // CreateFacility returns the facility as registered in the map, and the rest of this
            // block works with that returned instance. When it returns null, the held object is
            // not destroyed here.
            sNextCallFacilityBase = m_pMapMng.CreateFacility( m_pNewObject, true );
            if( sNextCallFacilityBase != null ){
                sNextCallFacilityBase.InitFacility();
                sNextCallFacilityBase.InitEditMode();
                // Group mask 1 makes the rebuilt facility visible.
                sNextCallFacilityBase.SetGroupMask( 1 );    // 見えるグループ設定.

                // ベースクラスから情報をコピー.
                sNextCallFacilityBase.DataTransfer( m_pNewObjectBaseClass );

                // A worker tied to the held facility is pointed at the rebuilt one, so it does not
                // keep a reference to the object destroyed below.
                CharaBaseClass sUseWorker = _GetUseWorker( m_pNewObjectBaseClass );
                if( sUseWorker != null ){
                    sUseWorker.InitWorkerState( sNextCallFacilityBase );
                }

                string strNewFacilityJsonString = sNextCallFacilityBase.ToJsonString();
                // The server sync is queued only when the JSON differs from the pickup snapshot.
                // Picking up and dropping without change sends nothing.
                if( m_strOldFacilityJsonString != strNewFacilityJsonString ){
                    m_pAutoUploadProc.AddSyncData( SYNC_DATA_TYPE.UPDATE, m_sOldBlockPos, sNextCallFacilityBase );

                    // ゴールドポンプ、マナポンプに関しては、施設の他にプレイヤーセーブデータにも反映する.
                    if( sNextCallFacilityBase.GetFacilityType() == FacilityType.GoldPomp ||
                        sNextCallFacilityBase.GetFacilityType() == FacilityType.ManaPomp
                        ){
                        // Gold and mana pumps also queue player save data.
                        m_pAutoUploadProc.AddSyncPlayerSaveData();
                    }

                    // 酒場、キャンプキャンプ、ヒーローベース、訓練所に関しては、施設の他にプレイヤーセーブデータに反映する.
                    // ヒーロー増加に伴う幅拡張等を反映する.
                    if( sNextCallFacilityBase.GetFacilityType() == FacilityType.Inn ||
                        sNextCallFacilityBase.GetFacilityType() == FacilityType.GuardCamp ||
                        sNextCallFacilityBase.GetFacilityType() == FacilityType.HeroBase ||
                        sNextCallFacilityBase.GetFacilityType() == FacilityType.Training
                        ){
                        // Training appears in this list and the magic list below. It queues player
                        // save data twice, plus unit and magic data.
                        m_pAutoUploadProc.AddSyncPlayerSaveData();
                        m_pAutoUploadProc.AddSyncUnitSaveData();
                    }
                    // 魔術研究所、訓練所に関しては、施設の他にマジックセーブデータにも反映する.
                    if( sNextCallFacilityBase.GetFacilityType() == FacilityType.MagicLabo ||
                        sNextCallFacilityBase.GetFacilityType() == FacilityType.Training
                        ){
                        m_pAutoUploadProc.AddSyncPlayerSaveData();
                        m_pAutoUploadProc.AddSyncMagicSaveData();
                    }
                }

                // The held object's ZOC model is removed and the object is destroyed, because the
                // map now holds the rebuilt facility.
                m_pNewObjectBaseClass.DeleteZocModel();
                Destroy( m_pNewObject );
            }
            if( sNextCallFacilityBase != null &&
                m_pMapMng.IsRemovalObstacleType( sNextCallFacilityBase.GetFacilityType() ) &&
                m_pMapMng.IsRemovalObstacleEnd( sNextCallFacilityBase, false ) ){
                // When an obstacle's removal finishes during this operation, its completion is
                // created on the rebuilt facility.
                m_pMapMng.CreateRemovalObstacleEnd( sNextCallFacilityBase );
            }
        }
        // Always clears the selection and detaches the markers, whether or not a facility was
        // rebuilt.
        m_pNewObject = null;
        m_pNewObjectBaseClass = null;
        m_pNewObjectArrow.transform.parent = null;
        m_pNewObjectXmark.transform.parent = null;

        // クリア.
        m_strOldFacilityJsonString = null;

        m_pMapMng.BlockOnRemovalObstacle();

        m_pFacilityMenuMng.ClearCostList();

        // バトル準備画面表示切り替え.
        _SetBattleMenuUI( false );

        // 施設名をクリア.
        m_pOparationMenuMng.SetFacilityName( null );

        // 汎用一覧ウインドウが開いているならば消滅させる.
        m_pOparationMenuObj.BroadcastMessage( "inuOnResetMessage", SendMessageOptions.DontRequireReceiver );

        // Hides every menu first, then turns on only the info UI, top menu and sub menu below.
        _MenuAllDispOFF();
        m_pDialogBoxMng.AllFlagOff();

        // オブジェクトにタッチしていないので、常時表示UIオブジェクトを再度表示
        m_pInfomationUiObj.SetActive( true );

        // 右上メニューのオブジェクトを表示
        m_pTopMenuObj.SetActive( true );

        // サブコマンドのオブジェクトを表示
        m_pSubEditorMenuObj.SetActive( true );

        // ゴールド・マナの所持数、使用数を再度計算する.
        m_pInfomationMenuMng.Reflesh();

        // 攻撃範囲制御.
        m_pMapMng.DispAttackZoc( false );

        // 終わった後は後腐れなくクリア.
        m_pMapMng.ReleaseAttackZoneZoc();

        if ( sNextCallFacilityBase && sNextCallFacilityBase.IsBlockObject() ){
            // Moving a block can change its row and the row below, so side blocks are rebuilt for
            // row y and row y-1.
            m_pMapMng.CreateSideBlock( sNextCallFacilityBase.GetBlockPos().y );
            m_pMapMng.CreateSideBlock( sNextCallFacilityBase.GetBlockPos().y - 1 );

            // 虹のブロック周りを再設置.
            FacilityBlockPos sFacilityPos = sNextCallFacilityBase.GetBlockPos();
            // The rainbow bridge on the block's row is deleted and created again to match the new
            // layout.
            m_pMapMng.DeleteRainbowBridgeBlock( sFacilityPos.y );
            m_pMapMng.CreateRainbowBridgeBlock( sFacilityPos.y );
        }

        // 小矢印非表示
        m_pNewObjectArrow.SetActive( false );
        m_pNewObjectXmark.SetActive( false );

        // ステージ制限ラインを消す
        m_pStageLimitObj.SetActive( false );

        m_pWidthLimitObj.SetActive( false );

        // 最大マナ値更新.
        m_pGlobalVal.UpdateMaxManaValue();
        m_pGlobalVal.UpdateMaxGoldValue();
        // Maximum gold, mana and resource values are recomputed before the info display refreshes
        // again, because the facility may affect storage capacity.
        m_pGlobalVal.UpdateMaxResourceValue();

        // マナ、ゴールド量表示更新.
        m_pInfomationMenuMng.Reflesh();

        // Refreshes the badge values along with the rest of the UI reset.
        UpdateBadgeValue();

        // マップの操作を再開.
        m_pMapMng.SetCollectButtonTouch( true );

        // アップグレードアイコン更新.
        m_pMapMng.UpdateFacilityUpgradeIcon();

        // Every close ends in Standby.
        m_eState = MapEditorState.Standby;
        return;
    }

    /// <summary>
    /// カメラの制御系
    /// </summary>
    /// <returns>Updateの最その場から戻るか.</returns>
    private bool _UpdateCameraControl()
    {
        // タッチしているゲームオブジェクトがあればカメラ移動はしない
        if( m_pTouchObject ){
            // A touched object has priority, so the camera does not pan while an object is held.
            return false;
        }
        // The camera is locked while the shop or facility menu is open.
        if( m_eState == MapEditorState.ShopMenu || m_eState == MapEditorState.FacilityMenu ){
            return false;
        }

        bool bMove = false;
        // Pan offset for this frame. It stays zero unless dragging in CameraMove.
        Vector3 vValue = new Vector3();	// カメラへの加算値

        // Only touches outside the GUI drive the camera.
        if( !m_pInputMng.IsTouchGUI() && m_pInputMng.IsTouch() ){
            if( m_pInputMng.GetState() == InputManager.State.Begin ){
                // スタート座標の取得.
                m_vOldTouchPos = m_pInputMng.GetTouchPos();
                m_vOldTouchPos.z = -m_vCameraPos.z; // カメラから見たワールド座標
                // The world point under the first touch is the pan anchor for the whole drag.
                m_vTempCameraPos = Camera.main.ScreenToWorldPoint( m_vOldTouchPos );
            }else
            if( m_pInputMng.GetState() == InputManager.State.Moved ){
                if( m_eCameraState == MapEditorCameraState.None ){
                    // スタート座標の取得.
                    Vector3 vTouchPosition = m_pInputMng.GetTouchPos();
                    vTouchPosition.z = -m_vCameraPos.z;	// カメラから見たワールド座標
                    Vector3 vWorldPos = Camera.main.ScreenToWorldPoint( vTouchPosition );

                    // Panning starts only once CheckVector3 with a tolerance of 10 fails for the
                    // touch against its start. At that point the touched object is dropped, so a
                    // drag is never taken as a tap.
                    if( !m_pGlobalVal.CheckVector3( m_vOldTouchPos, vTouchPosition, 10f ) ){
                        // タッチサーチオブジェクトをクリアする.
                        m_pTouchObject = null;
                        m_pTouchModelBaseClass = null;

                        m_eCameraState = MapEditorCameraState.CameraMove;
                    }
                }
                if( m_eCameraState == MapEditorCameraState.CameraMove ){
                    Vector3 vTouchPosition = m_pInputMng.GetTouchPos();
                    vTouchPosition.z = -m_vCameraPos.z;	// カメラから見たワールド座標
                    Vector3 vWorldPos = Camera.main.ScreenToWorldPoint( vTouchPosition );

                    // 移動した分だけ戻す加算値を求める.
                    vValue = ( m_vTempCameraPos - vWorldPos ) * 0.75f;
                    vValue.z = 0f;
                    bMove = true;
                }
            }else
            if( m_pInputMng.GetState() == InputManager.State.Ended ){
                if( m_eCameraState == MapEditorCameraState.CameraMove ||
                    m_eCameraState == MapEditorCameraState.CameraPinch
                    ){
                    // After a pan or pinch, the camera position and zoom are saved as the new
                    // baseline. The next pinch scales from the saved size.
                    m_vCameraPos = Camera.main.transform.position;
                    m_fOrthoSize = Camera.main.orthographicSize;
                }
                // Returns to the idle camera state so the next drag has to pass the start
                // threshold again.
                m_eCameraState = MapEditorCameraState.None;
            }else
            if( m_pInputMng.GetState() == InputManager.State.Pinch ){
                // カメラピンチ
                m_eCameraState = MapEditorCameraState.CameraPinch;
                m_pTouchObject = null;
                m_pTouchModelBaseClass = null;
                // Pinch zoom is the saved baseline size times the pinch factor: a baseline of 30
                // with factor 1.2 gives 36.
                float fOrtho = m_fOrthoSize * m_pInputMng.GetPinchValue();
                if( Camera.main.orthographicSize >= fOrtho ){
                    vValue.y *= 1.5f;
                }
                // The new zoom is applied straight away, and bMove lets the position clamp below
                // run for it.
                Camera.main.orthographicSize = fOrtho;
                bMove = true;
            }
        }

        // ズーム値制限
        if( Camera.main.orthographicSize < 15f ){
            // Below 15, the zoom springs back by 0.25 per call but is never below 12: a size of 11
            // becomes 11.25, then is raised to 12.
            Camera.main.orthographicSize += 0.25f;
            if( Camera.main.orthographicSize < 12f ){
                Camera.main.orthographicSize = 12f;
            }
        }
        if( Camera.main.orthographicSize >= 50f ){
            // At 50 or above, the zoom shrinks by 0.5 per call and is capped at 57.
            Camera.main.orthographicSize -= 0.5f;
            if( Camera.main.orthographicSize > 57f ){
                Camera.main.orthographicSize = 57f;
            }
        }

        if( bMove ){
            // The target position is worked out first and clamped before it is applied.
            Vector3 targetCameraPos = Camera.main.transform.position + vValue;

            // ズーム時のスライド調整値
            float fOrthoX = 1.0f;
            float fOrthoY = 1.0f;

            // Base pan limits at size 30 are x within ±52 and y from 0 to 110.
            float fLimitX = 52f;
            float fLimitYUp = 110f;
            float fLimitYDown = 0f;

            float OK = 1.0f;
            // For these two 4:3 resolutions, the zoomed-out x limit uses 1.3 instead of 1.0, so
            // wider zooms allow more horizontal range.
            if( (Screen.width == 2048 && Screen.height == 1536) ||
                (Screen.width == 1024 && Screen.height == 768) ) OK = 1.3f;

            // 通常値よりズームを縮めにいっている場合.
            if( Camera.main.orthographicSize < 30f ){
                float fOrthoXMaxPlus = 1.0f;
                float fOrthoYMaxPlus = 19.0f;

                // When zoomed in, the range grows. At size 15, fOrthoX = 1 + (1 - 0.5) = 1.5,
                // giving an x limit of 78; fOrthoY = 1, giving an upper y of 110 + 19 = 129.
                fOrthoX = fOrthoXMaxPlus + ( 1f - Camera.main.orthographicSize / 30f );
                fOrthoY = 15f / Camera.main.orthographicSize;

                fLimitX *= fOrthoX;
                fLimitYUp += fOrthoYMaxPlus * fOrthoY;
            }
            // 通常値よりズームを広げにいっている場合.
            else if( Camera.main.orthographicSize > 30f ){
                // このズームを元にカメラの移動範囲を縮める
                float fOrthoXMaxMinus = 1.0f;
                float fOrthoYMaxMinus = 16.0f;

                // When zoomed out, the range shrinks. At size 45 with OK = 1, fOrthoX = 1 + (1 -
                // 1.5) = 0.5, giving an x limit of 26; fOrthoY = 0.75, giving y from 12 to 98.
                fOrthoX = fOrthoXMaxMinus + ( OK - Camera.main.orthographicSize / 30f );
                fOrthoY = ( Camera.main.orthographicSize - 30f ) / 20f;

                fLimitX *= fOrthoX;
                fLimitYUp -= fOrthoYMaxMinus * fOrthoY;
                // The lower y limit rises by the same amount the upper limit drops, so the range
                // narrows from both ends. At exactly size 30, the base limits apply.
                fLimitYDown = fOrthoYMaxMinus * fOrthoY;
            }

            // カメラ座標制限
            if( targetCameraPos.x < -fLimitX ){
                // Clamps x to the symmetric range computed above.
                targetCameraPos.x = -fLimitX;
            }
            if( targetCameraPos.x > fLimitX ){
                targetCameraPos.x = fLimitX;
            }
            if( targetCameraPos.y < fLimitYDown ){
                // Clamps y between the lower and upper limits.
                targetCameraPos.y = fLimitYDown;
            }
            if( targetCameraPos.y > fLimitYUp ){
                targetCameraPos.y = fLimitYUp;
            }

            // カメラ移動
            Camera.main.transform.position = targetCameraPos;

            // The background layers follow the camera's x at 0.2 for the mountains and 0.3 for the
            // sky, which gives them parallax.
            m_pMountainObj.transform.localPosition = new Vector3( Camera.main.transform.position.x * 0.2f, 0f, 30f );
            m_pSkyObj.transform.localPosition = new Vector3( Camera.main.transform.position.x * 0.3f, 0f, 40f );
        }
        // Always returns false, so callers carry on with the rest of their update.
        return false;
    }
}
