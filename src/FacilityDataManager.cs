/*
 * Saves and restores the layout of facilities on the map, and keeps player data in PlayerPrefs.
 * Saving walks MapManager's block, facility and trap lists and turns each object into a
 * FacilitySaveItem. Each item holds a "parent/name" position string and the object's own JSON.
 * Loading turns such items back into scene objects through MapManager, either a whole list at once
 * (_LoadSaveData resets the map first and rebuilds derived map data last) or one item per call
 * (LoadFacility). Three builders return fixed starting lists in the same item format. The
 * remaining methods store and read system data and a debug copy of the player save as LitJson
 * strings under fixed PlayerPrefs keys, handing the results to GlobalVariable.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
#pragma warning disable 219

using LitJson;

/// <summary>
/// A MonoBehaviour so it can be found in the scene and kept across scene loads. The map-related
/// methods fetch MapManager.Instance on each call instead of caching it.
/// </summary>
public class FacilityDataManager : MonoBehaviour 
{ 
     /// <summary>
     /// Cached reference filled lazily by Instance. It is static, so every caller shares the one
     /// found object.
     /// </summary>
     protected static FacilityDataManager instance; 

     /// <summary>
     /// Set to "SaveData.txt" in Awake and replaceable through SetDebugFileName.
     /// </summary>
     private string m_strSaveName;

     /// <summary>
     /// Looks the component up with FindObjectOfType only when the cache is null, which includes
     /// the case where the cached object has been destroyed, since Unity's == treats destroyed
     /// objects as null. If none exists, the getter logs an error and returns null, and the next
     /// access searches again. Callers that dereference the result without checking will throw in
     /// that case.
     /// </summary>
     public static FacilityDataManager Instance
     {
          get
          {
               if (instance == null)
               {
                    instance = (FacilityDataManager)FindObjectOfType(typeof(FacilityDataManager));
                    
                    if (instance == null)
                    {
                         DebugLog.LogError("FacilityDataManager Instance Error");
                    }
               }
               
               return instance;
          }
     }
     /// <summary>
     /// Runs on every copy of the object. The tag search includes this object itself, so more than
     /// one hit means another tagged manager already exists, such as one kept alive from an earlier
     /// scene, and this copy removes itself. The check only works if the GameObject carries the
     /// "FacilityDataManager" tag. An untagged copy finds zero or one object and is kept.
     /// </summary>
     void Awake () 
     {
          GameObject[]   objs = GameObject.FindGameObjectsWithTag("FacilityDataManager");
          
          if(objs.Length > 1){
               // Destroy takes effect at the end of the frame, so the rest of Awake, including the
               // file name assignment, still runs on the copy being removed.
               Destroy(gameObject);
          }else{
               // Keeps the surviving manager across scene changes. That is why the duplicate check
               // above is needed when a scene containing another copy loads.
               DontDestroyOnLoad(gameObject);
          }
          
          // Default name, overwritten by SetDebugFileName.
          m_strSaveName = "SaveData.txt";
     }

     // 保存するデータの作成
     public bool CreateSaveData(ref List<FacilitySaveItem> saveDataList)
     {
          // Builds the save list in three passes over MapManager: blocks, then facilities, then
          // traps. The list therefore comes out block-first, and the loaders consume it in that
          // order. Every object contributes one item pairing its position string with its
          // ToJsonString output. The same list can be fed back into _LoadSaveData or item by item
          // into LoadFacility.
          MapManager mapManager = MapManager.Instance;
          
          // Through ref, a null argument is replaced by a new list that the caller's variable
          // receives. An existing list is reused and cleared, so earlier contents never mix with
          // the new snapshot.
          if (saveDataList == null) {
               saveDataList = new List<FacilitySaveItem>();
          }
          saveDataList.Clear();
          
          // Count and indexed getters come from MapManager, so the loops read its current lists at
          // the time of the call.
          int dataCount = mapManager.GetBlockDataCount();
               
          for (int i = 0; i < dataCount; i++)
          {
               FacilityBaseClass baseClass = mapManager.GetBlockData(i);
               
               // 虹の橋ブロックは保存しない
               if (baseClass.GetFacilityType() == FacilityType.RainbowBridgeBlock) {
                    // Rainbow bridge blocks are left out. _LoadSaveData recreates them with
                    // CreateRainbowBridgeBlock after all saved items are placed.
                    continue;
               }
               
               // This JSON is later passed unchanged to InitFromJsonString on load. It is also
               // parsed by FacilityBaseSaveData to get the type and level that decide what gets
               // created.
               string jsonData = baseClass.ToJsonString();

               // The position is the parent's name from character index 5 onward, a slash, then
               // the object's own name. For example, a parent named "abcde2" and an object named
               // "14" give "2/14". A parent name shorter than five characters makes Substring
               // throw, and one of exactly five gives an empty first part.
               string position = string.Format("{0}/{1}", baseClass.transform.parent.name.Substring(5), baseClass.name);

               FacilitySaveItem saveItem = new FacilitySaveItem(position, jsonData);
               saveDataList.Add(saveItem);
          }
          
          // Facilities have no type filter, so every entry MapManager reports is saved.
          dataCount = mapManager.GetFacilityDataCount();
               
          for (int i = 0; i < dataCount; i++)
          {
               FacilityBaseClass baseClass = mapManager.GetFacilityData(i);
               
               string jsonData = baseClass.ToJsonString();

               string position = string.Format("{0}/{1}", baseClass.transform.parent.name.Substring(5), baseClass.name);

               FacilitySaveItem saveItem = new FacilitySaveItem(position, jsonData);
               saveDataList.Add(saveItem);
          }
          
          // Traps go last. In MapViewer mode, LoadFacility drops trap types when reading them
          // back.
          dataCount = mapManager.GetTrapDataCount();
               
          for (int i = 0; i < dataCount; i++)
          {
               FacilityBaseClass baseClass = mapManager.GetTrapData(i);
               
               string jsonData = baseClass.ToJsonString();

               string position = string.Format("{0}/{1}", baseClass.transform.parent.name.Substring(5), baseClass.name);

               FacilitySaveItem saveItem = new FacilitySaveItem(position, jsonData);
               saveDataList.Add(saveItem);
          }
          
          // The result is always true; nothing in the method reports a failure through it.
          return true;
     }
     
     /// <summary>
     /// Rebuilds the whole map from a saved list. It resets the map data for the mode, then creates
     /// each item in list order, with staircase blocks getting a companion piece. After the loop it
     /// runs the table, rainbow bridge, side block and height steps once. A null list throws at
     /// Count. An empty list skips the loop but still resets and rebuilds. Creation results are
     /// used without null checks, so a type MapManager cannot create would throw.
     /// </summary>
     public bool _LoadSaveData(SceneMode eMode, ref List<FacilitySaveItem> facilityList, DateTime nowTime)
     {
          int iCount;
          int i;
          MapManager mapManager = MapManager.Instance;
          FacilityBaseSaveData addData;
          FacilityBaseClass blockClass;
          FacilitySaveItem saveData;
          FacilityBlockPos pos;

          // Battle loads the map as the enemy's, so every placed object gets CharacterMode.Enemy.
          // Any other mode, MapViewer included, uses Player.
          CharacterMode characterMode = CharacterMode.Player;	// ここで確定してしまう
		  if (eMode == SceneMode.Battle) {
			characterMode = CharacterMode.Enemy;
		  }
          
          // データの初期化
          mapManager.InitializeMapData(eMode);
		  
          // The count is read once after InitializeMapData, which runs before any item is created.
          iCount = facilityList.Count;
          for (i = 0; i < iCount; i++) {
               
               // Items are processed in list order, so a list from CreateSaveData places blocks
               // before facilities and traps.
               saveData = facilityList[i];
               
               // 座標データ
               pos = saveData.GetPos();

               // 保存データ
               addData = new FacilityBaseSaveData(saveData.GetData());

               // 足場は単独では生成しない
               if (addData.GetFacilityType() == FacilityType.FacilityStart || addData.GetFacilityType() == FacilityType.StaircaseR) {
                    // FacilityStart and StaircaseR entries are never created from the list. They
                    // are built below as companions of BlockStaircaseL and BlockStaircaseR, so a
                    // saved copy of one is ignored and only the companion exists.
                    continue;
               }
               // 施設生成 
               blockClass = mapManager.CreateFacilityFromBlockPos(pos.x, pos.y, addData.GetFacilityType(), addData.GetLevel());
               
               // マップデータにセット
               if (blockClass.GetFacilityType() == FacilityType.BlockStaircaseL || blockClass.GetFacilityType() == FacilityType.BlockStaircaseR) {
                    
                    // BlockStaircaseL pairs with FacilityStart, and BlockStaircaseR with
                    // StaircaseR.
                    FacilityType type = FacilityType.FacilityStart;
                    if (blockClass.GetFacilityType() == FacilityType.BlockStaircaseR) {
                         type = FacilityType.StaircaseR;
                    }
                    
                    // In Battle the companion is a separate map facility one block row below
                    // (pos.y - 1). In other modes it is a child of the block object instead.
                    if (eMode == SceneMode.Battle) {
                         // バトルシーンは足場はCollider無効
                         FacilityBaseClass stairClass = mapManager.CreateFacilityFromBlockPos(pos.x, (pos.y - 1), type, addData.GetLevel());
                         
                         // The companion is initialised like any facility but gets no JSON state
                         // and no character mode. Its collider is turned off after InitFacility.
                         stairClass.InitFacility();
                         stairClass.SetCollider(false);
					}
					else {
						// Created at the origin and then placed by parenting. Here the companion
						// gets the block's full saved level, while LoadFacility divides the level
						// by the item's split level.
						GameObject stair = mapManager.CreateFacility(0.0f, 0.0f, type, addData.GetLevel(), true, false);
						stair.name = "Staircase";
						// Assigning transform.parent keeps the world position. localPosition is
						// set afterwards to put the stair at (0, -11, -1) under the block, and
						// scale is reset to 1.
						stair.transform.parent = blockClass.transform;
						stair.transform.localPosition = new Vector3(0.0f, -11.0f, -1.0f);
						stair.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
						                  
						// The FacilityBaseClass component is fetched from the new GameObject,
						// initialised, and its collider disabled, so it does not take part in
						// collisions.
						stair.GetComponent<FacilityBaseClass>().InitFacility();
						stair.GetComponent<FacilityBaseClass>().SetCollider(false);
					}
               }
               
               // Restores the saved state from the same JSON, using the scene mode and nowTime.
               // This happens after creation and before InitFacility and SetCharacterMode.
               blockClass.InitFromJsonString(eMode, saveData.GetData(), nowTime);
               blockClass.InitFacility();
		// The mode chosen at the start is applied to each placed object but not to the staircase
		// companions.
		blockClass.SetCharacterMode(characterMode);
               
               // バトルかシーン再生時に建築中施設のタイマーを削除する
               if (eMode == SceneMode.Battle || eMode == SceneMode.MapViewer) {
                    // In Battle and MapViewer the timer text on facilities still under
                    // construction is removed after initialisation.
                    blockClass.DeleteDispTimerText();
               }
          }

          // DataBaseの必要情報を作る
          mapManager.CreateFaciiltyTable();
          // These steps run once after every item exists: build the facility table, recreate the
          // rainbow bridge blocks that CreateSaveData skipped, add side blocks, then compute
          // heights.
          mapManager.CreateRainbowBridgeBlock();
          mapManager.CreateSideBlock();
		  // Runs after the side blocks are added. Resources.UnloadUnusedAssets is then started to
		  // release assets nothing references any more.
		  mapManager.CulcHeightLength();

          // Resources直下のUnusedAssetsを根絶
          Resources.UnloadUnusedAssets();

          // The result is always true; skipped items are not reported.
          return true;
     }
     
     /// <summary>
     /// Creates one saved item and is meant to be called repeatedly. bBlockCreate selects whether
     /// this call accepts only block types or only non-block types, so a full load needs one pass
     /// with each value. Unlike _LoadSaveData, it neither resets the map nor runs the table,
     /// rainbow bridge, side block or height steps.
     /// </summary>
     public void LoadFacility(SceneMode eMode, FacilitySaveItem saveData, bool bBlockCreate, DateTime nowTime)
     {
          MapManager mapManager = MapManager.Instance;
          FacilityBaseSaveData addData;
          FacilityBaseClass blockClass;
          FacilityBlockPos pos;

          // Same mode rule as _LoadSaveData: Battle gives Enemy, everything else Player.
          CharacterMode characterMode = CharacterMode.Player;	// ここで確定してしまう
		  if (eMode == SceneMode.Battle) {
			characterMode = CharacterMode.Enemy;
		  }

          // 座標データ
          pos = saveData.GetPos();
          
          // 保存データ
          addData = new FacilityBaseSaveData(saveData.GetData());
          
          // With bBlockCreate false, block types are dropped. With true, only block types pass.
          // For example, a block entry is created only in the call made with bBlockCreate true.
          if (!bBlockCreate && mapManager.IsBlockType(addData.GetFacilityType())) {
               return;
          }
          if (bBlockCreate && !mapManager.IsBlockType(addData.GetFacilityType())) {
               return;
          }

          // 足場は単独では生成しない
          if (addData.GetFacilityType() == FacilityType.FacilityStart || addData.GetFacilityType() == FacilityType.StaircaseR) {
               // Staircase companions are never created on their own; see the staircase branch
               // below.
               return;
          }
          // 再生モードの場合はトラップを生成しない
          if (eMode == SceneMode.MapViewer && mapManager.IsFacilityTrapType(addData.GetFacilityType())) {
               // MapViewer leaves out every trap type.
               return;
          }

          // 撤去障害物の場合、施設が既にある場合は生成しない。
          if (addData.GetFacilityType() == FacilityType.RemovalObstacle_L || addData.GetFacilityType() == FacilityType.RemovalObstacle_R) {
               // A removal obstacle is skipped when MapManager already reports a facility at the
               // same block position, so whatever was placed earlier keeps the spot.
               if (mapManager.GetFacilityData(pos.x, pos.y, false) != null) {
                    return;
               }
          }
          
          // 施設生成 
          blockClass = mapManager.CreateFacilityFromBlockPos(pos.x, pos.y, addData.GetFacilityType(), addData.GetLevel());
          
          // マップデータにセット
          if (blockClass.GetFacilityType() == FacilityType.BlockStaircaseL || blockClass.GetFacilityType() == FacilityType.BlockStaircaseR) {
               // The companion type follows the same rule as in _LoadSaveData: L pairs with
               // FacilityStart and R with StaircaseR.
               GameObject stair = null;
               FacilityType type = FacilityType.FacilityStart;
               if (blockClass.GetFacilityType() == FacilityType.BlockStaircaseR) {
                    type = FacilityType.StaircaseR;
               }
               // The companion type's item supplies the split level used to scale the companion's
               // level below. GetItem's result is used without a null check.
               FacilityItem item = FacilityItemManager.Instance.GetItem(type);
               // In Battle the companion is its own map facility one row down, with its collider
               // off. In other modes it is a child of the block.
               if (eMode == SceneMode.Battle) {
                    // バトルシーンは足場はCollider無効
                    FacilityBaseClass stairClass = mapManager.CreateFacilityFromBlockPos(pos.x, (pos.y - 1), type, (addData.GetLevel() / item.GetSplitLevel()) + 1);
                    
                    stairClass.InitFacility();
                    stairClass.SetCollider(false);
               } else {
               // The companion level is block level divided by split level with integer division,
               // plus one. For example, level 7 with split level 4 gives 7/4 = 1, then 2. A split
               // level of zero would throw a DivideByZeroException.
               stair = mapManager.CreateFacility(0.0f, 0.0f, type, (addData.GetLevel() / item.GetSplitLevel()) + 1, true, false);
                    stair.name = "Staircase";
                    stair.transform.parent = blockClass.transform;
                    // The child offset here is (0, -11.6, -10), not the (0, -11, -1) used by
                    // _LoadSaveData.
                    stair.transform.localPosition = new Vector3(0.0f, -11.6f, -10.0f);
                    stair.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    
                    stair.GetComponent<FacilityBaseClass>().InitFacility();
                    stair.GetComponent<FacilityBaseClass>().SetCollider(false);
               }
          }
          
          // Same restore order as the bulk loader: JSON state, then InitFacility, then character
          // mode.
          blockClass.InitFromJsonString(eMode, saveData.GetData(), nowTime);
          blockClass.InitFacility();
		  blockClass.SetCharacterMode(characterMode);
          
          // バトルかシーン再生時に建築中施設のタイマーを削除する
          if (eMode == SceneMode.Battle || eMode == SceneMode.MapViewer) {
               // In Battle and MapViewer the build timer text is removed once the facility is
               // initialised.
               blockClass.DeleteDispTimerText();
          }
     }
          
     // データリストを元に施設生成・レベル適用
     public bool LoadSaveData(SceneMode eMode, ref List<FacilitySaveItem> pFactoryDataList, DateTime nowTime)
     { 
          // Thin public entry point; the list is passed by ref straight through to _LoadSaveData.
          return _LoadSaveData(eMode, ref pFactoryDataList, nowTime); 
     }

     // セーブデータ作成(初回用)
     public void CreateDefaultSaveData(ref List<FacilitySaveItem> pSaveDataList)
     {
          // Replaces the caller's list with a new one through ref. Any list passed in is left
          // unchanged rather than cleared.
          pSaveDataList = new List<FacilitySaveItem>();

          // The list starts with twenty Type 1 entries at even names 00 to 38 under the "0" parent
          // part, in the same position format CreateSaveData writes.
          FacilitySaveItem newData = new FacilitySaveItem("0/00", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/02", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/04", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/06", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/08", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/10", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/12", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/14", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/16", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/18", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/20", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/22", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/24", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/26", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/28", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/30", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/32", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/34", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/36", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/38", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          // Later entries reuse positions already filled above with other Type values. Loading
          // creates both, in list order.
          newData = new FacilitySaveItem("0/18", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":9,\"Date\":\"-8588160697009692780\"}");
          pSaveDataList.Add(newData);
          // Some entries carry extra JSON keys beyond Ver, Hp, Lv, Type and Date. These keys are
          // read only by InitFromJsonString of the created object.
          newData = new FacilitySaveItem("0/14", "{\"Ver\":1,\"Hp\":50,\"Lv\":0,\"Type\":24,\"Date\":\"-8588082069840988428\",\"m_lastUpdateDate\":\"-8588081262288941225\",\"m_iGoldValue\":{\"m_iValue\":1500,\"m_iMaxValue\":1500}}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/23", "{\"Ver\":1,\"Hp\":50,\"Lv\":0,\"Type\":14,\"Date\":\"-8588081889733284015\",\"m_lastUpdateDate\":\"-8588081262288941225\",\"m_iManaValue\":{\"m_iValue\":1500,\"m_iMaxValue\":1500}}");
          pSaveDataList.Add(newData);
          // These positions are written without a leading zero ("0/4" rather than "0/04"). How
          // they map to blocks depends on FacilitySaveItem.GetPos.
          newData = new FacilitySaveItem("0/4", "{\"Ver\":1,\"Hp\":1,\"Lv\":4,\"Type\":39,\"Date\":\"-8588160697009692780\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/6", "{\"Ver\":1,\"Hp\":1,\"Lv\":3,\"Type\":39,\"Date\":\"-8588160697009692780\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/8", "{\"Ver\":1,\"Hp\":1,\"Lv\":2,\"Type\":39,\"Date\":\"-8588160697009692780\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/10", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":39,\"Date\":\"-8588160697009692780\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/12", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":39,\"Date\":\"-8588160697009692780\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/28", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":38,\"Date\":\"-8588160697009692780\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/30", "{\"Ver\":1,\"Hp\":1,\"Lv\":2,\"Type\":38,\"Date\":\"-8588160697009692780\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/32", "{\"Ver\":1,\"Hp\":1,\"Lv\":3,\"Type\":38,\"Date\":\"-8588160697009692780\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/34", "{\"Ver\":1,\"Hp\":1,\"Lv\":4,\"Type\":38,\"Date\":\"-8588160697009692780\"}");
          pSaveDataList.Add(newData);
     }
     
     // セーブデータ作成(簡単モード用)
     public void CreateDummyEasyModeSaveData(ref List<FacilitySaveItem> pSaveDataList)
     {
          // Like CreateDefaultSaveData, this builds a new list and replaces the caller's list
          // through ref.
          pSaveDataList = new List<FacilitySaveItem>();

          // The list begins with Type 1 entries: even names 00 to 38 under "0", odd names 13 to 25
          // under "1", and even names 14 to 24 under "2".
          FacilitySaveItem newData = new FacilitySaveItem("0/00", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/02", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/04", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/06", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/08", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/10", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/12", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/14", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/16", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/18", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/20", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/22", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/24", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/26", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/28", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/30", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/32", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/34", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/36", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/38", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/13", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/15", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/17", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/19", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/21", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/23", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/25", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          // These entries' Date value differs from the "0" used by the rows above.
          newData = new FacilitySaveItem("2/14", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"-0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/16", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"-0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/18", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"-0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/20", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"-0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/22", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"-0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/24", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"-0\"}");
          pSaveDataList.Add(newData);
          // From here the entries reuse positions from the rows above with other Type values and
          // level 1. With _LoadSaveData they are created after the base rows because of list
          // order.
          newData = new FacilitySaveItem("1/18", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":9,\"Date\":\"-8588160697337791546\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/13", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":7,\"Date\":\"-8588160697337791546\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/17", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":13,\"Date\":\"-8588160697056855478\",\"m_lastUpdateDate\":\"-8588160696156636829\",\"m_iManaValue\":{\"m_iValue\":250,\"m_iMaxValue\":1500}}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/19", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":14,\"Date\":\"-8588160697009692780\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/21", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":13,\"Date\":\"-8588160696957619802\",\"m_lastUpdateDate\":\"-8588160696057421154\",\"m_iManaValue\":{\"m_iValue\":200,\"m_iMaxValue\":1500}}");
          pSaveDataList.Add(newData);
          // Entries of this type carry a unitData list and a num value/max pair. Only the created
          // object's InitFromJsonString reads them.
          newData = new FacilitySaveItem("2/18", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":12,\"Date\":\"-8588160434271455012\",\"unitData\":{\"m_pEmployUnitList\":[{\"m_eCharaType\":7,\"m_iCapacityNum\":15},{\"m_eCharaType\":3,\"m_iCapacityNum\":0}]},\"num\":{\"m_iValue\":15,\"m_iMaxValue\":30}}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/17", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":15,\"Date\":\"-8588160697337791546\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/21", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":16,\"Date\":\"-8588160697221284882\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/22", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":11,\"Date\":\"-8588160697221284882\",\"m_tCompDate\":\"-8588159834205029976\",\"m_iCharaID\":0}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/24", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":8,\"Date\":\"-8588160697221284882\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/16", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":10,\"Date\":\"-8588160697221284882\",\"m_lastUpdateDate\":\"-8588159834205029976\",\"m_iGoldValue\":{\"m_iValue\":450,\"m_iMaxValue\":1500}}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/15", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":10,\"Date\":\"-8588160697500690864\",\"m_lastUpdateDate\":\"-8588159834205029976\",\"m_iGoldValue\":{\"m_iValue\":700,\"m_iMaxValue\":1500}}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/20", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":10,\"Date\":\"-8588160697457558397\",\"m_lastUpdateDate\":\"-8588159834205029976\",\"m_iGoldValue\":{\"m_iValue\":100,\"m_iMaxValue\":1500}}");
          pSaveDataList.Add(newData);
     }

     // セーブデータ作成(ハードモード用)
     public void CreateDummyHardModeSaveData(ref List<FacilitySaveItem> pSaveDataList)
     {
          // Builds a new list and hands it to the caller through ref, like the other two builders.
          pSaveDataList = new List<FacilitySaveItem>();
          // The base rows cover parent parts 0 to 5. Some slots hold Type 3 or Type 4 in place of
          // Type 1.
          FacilitySaveItem newData = new FacilitySaveItem("0/00", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/02", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/04", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/06", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/08", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/10", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/12", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/14", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/16", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/18", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/20", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/22", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/24", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/26", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/28", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/30", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/32", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/34", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/36", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/38", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/11", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":3,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/13", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/15", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/17", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/19", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/21", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":4,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/23", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/25", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/27", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/11", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/13", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/15", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/17", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":3,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/19", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/21", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/23", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/25", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":4,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/27", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("3/11", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":4,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("3/13", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("3/15", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("3/17", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("3/21", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("3/23", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("3/25", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":4,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("3/27", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("4/11", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":4,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("4/13", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("4/15", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("4/23", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("4/25", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("4/27", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":4,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("5/11", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":4,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("5/13", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("5/25", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":1,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("5/27", "{\"Ver\":1,\"Hp\":1,\"Lv\":0,\"Type\":4,\"Date\":\"0\"}");
          pSaveDataList.Add(newData);
          // The second block reuses positions from the base rows with other Type values and level
          // 1, and is placed after the base rows in list order.
          newData = new FacilitySaveItem("2/19", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":9,\"Date\":\"-8588160697337791546\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/25", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":8,\"Date\":\"-8588159841492716808\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/17", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":7,\"Date\":\"-8588159841492716808\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/12", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":7,\"Date\":\"-8588159841428233119\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("3/12", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":7,\"Date\":\"-8588159841363079393\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("4/12", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":7,\"Date\":\"-8588159841321327005\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/25", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":8,\"Date\":\"-8588159841167568210\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("3/26", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":7,\"Date\":\"-8588159841038800845\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("4/26", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":7,\"Date\":\"-8588159840990418078\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/12", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":7,\"Date\":\"-8588159841492716808\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/14", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":11,\"Date\":\"-8588159840255763217\",\"m_tCompDate\":\"-8588159834205029976\",\"m_iCharaID\":0}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/16", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":13,\"Date\":\"-8588159840129696006\",\"m_lastUpdateDate\":\"-8588159834205029976\",\"m_iManaValue\":{\"m_iValue\":450,\"m_iMaxValue\":1500}}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/20", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":7,\"Date\":\"-8588159841579401766\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/19", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":10,\"Date\":\"-8588159839788016463\",\"m_lastUpdateDate\":\"-8588159834205029976\",\"m_iGoldValue\":{\"m_iValue\":450,\"m_iMaxValue\":1500}}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/21", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":15,\"Date\":\"-8588159839746424084\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/22", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":10,\"Date\":\"-8588159839650618605\",\"m_lastUpdateDate\":\"-8588159834205029976\",\"m_iGoldValue\":{\"m_iValue\":450,\"m_iMaxValue\":1500}}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/22", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":16,\"Date\":\"-8588159839509280521\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/18", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":16,\"Date\":\"-8588159839374412807\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/15", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":14,\"Date\":\"-8588159839286697790\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("1/13", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":13,\"Date\":\"-8588159839221244046\",\"m_lastUpdateDate\":\"-8588159834205029976\",\"m_iManaValue\":{\"m_iValue\":450,\"m_iMaxValue\":1500}}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/14", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":13,\"Date\":\"-8588159839221244046\",\"m_lastUpdateDate\":\"-8588159834205029976\",\"m_iManaValue\":{\"m_iValue\":450,\"m_iMaxValue\":1500}}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("3/14", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":15,\"Date\":\"-8588159839043553883\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("3/15", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":13,\"Date\":\"-8588159838952038648\",\"m_lastUpdateDate\":\"-8588159834205029976\",\"m_iManaValue\":{\"m_iValue\":500,\"m_iMaxValue\":1500}}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("4/14", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":13,\"Date\":\"-8588159838748907030\",\"m_lastUpdateDate\":\"-8588159834205029976\",\"m_iManaValue\":{\"m_iValue\":550,\"m_iMaxValue\":1500}}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("5/12", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":14,\"Date\":\"-8588159838690023662\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("3/23", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":10,\"Date\":\"-8588159838610239098\",\"m_lastUpdateDate\":\"-8588159834205029976\",\"m_iGoldValue\":{\"m_iValue\":450,\"m_iMaxValue\":1500}}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("3/25", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":15,\"Date\":\"-8588159838573627004\"}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("4/24", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":10,\"Date\":\"-8588159838479031594\",\"m_lastUpdateDate\":\"-8588159834205029976\",\"m_iGoldValue\":{\"m_iValue\":450,\"m_iMaxValue\":1500}}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("5/26", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":10,\"Date\":\"-8588159838425348523\",\"m_lastUpdateDate\":\"-8588159834205029976\",\"m_iGoldValue\":{\"m_iValue\":450,\"m_iMaxValue\":1500}}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/22", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":10,\"Date\":\"-8588159838335053359\",\"m_lastUpdateDate\":\"-8588159834205029976\",\"m_iGoldValue\":{\"m_iValue\":450,\"m_iMaxValue\":1500}}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/24", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":10,\"Date\":\"-8588159838279530183\",\"m_lastUpdateDate\":\"-8588159834205029976\",\"m_iGoldValue\":{\"m_iValue\":450,\"m_iMaxValue\":1500}}");
          pSaveDataList.Add(newData);
          // Three entries of this type each carry a unit list and a num value/max pair.
          newData = new FacilitySaveItem("2/16", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":12,\"Date\":\"-8588159839428425896\",\"unitData\":{\"m_pEmployUnitList\":[{\"m_eCharaType\":7,\"m_iCapacityNum\":12},{\"m_eCharaType\":3,\"m_iCapacityNum\":10}]},\"num\":{\"m_iValue\":22,\"m_iMaxValue\":30}}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("2/23", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":12,\"Date\":\"-8588159839581414646\",\"unitData\":{\"m_pEmployUnitList\":[{\"m_eCharaType\":7,\"m_iCapacityNum\":12},{\"m_eCharaType\":3,\"m_iCapacityNum\":10}]},\"num\":{\"m_iValue\":22,\"m_iMaxValue\":30}}");
          pSaveDataList.Add(newData);
          newData = new FacilitySaveItem("0/18", "{\"Ver\":1,\"Hp\":1,\"Lv\":1,\"Type\":12,\"Date\":\"-8588159839958406209\",\"unitData\":{\"m_pEmployUnitList\":[{\"m_eCharaType\":7,\"m_iCapacityNum\":16},{\"m_eCharaType\":3,\"m_iCapacityNum\":5}]},\"num\":{\"m_iValue\":21,\"m_iMaxValue\":30}}");
          pSaveDataList.Add(newData);
     }

     /// <summary>
     /// Only replaces m_strSaveName; nothing else in this class changes.
     /// </summary>
     public void SetDebugFileName(string name)
     {
          m_strSaveName = name;
     }

     // デバッグセーブ
     public void DebugFileSave(PlayerSaveData pSaveData)
     {          
          // Serialises the whole PlayerSaveData with LitJson under the fixed key "SaveData". This
          // is the same key that DebugFileLoad(string, ref) reads back.
          PlayerPrefs.SetString ("SaveData", JsonMapper.ToJson(pSaveData));
          // PlayerPrefs.Save writes pending preferences to storage right away instead of waiting
          // for a normal application exit.
          PlayerPrefs.Save();
     }

     // システムデータを別にセーブ
     public void SaveSystemData()
     {
          // System data is stored under its own key, "SystemData", so it can be read back by
          // LoadSystemData without the player save.
          PlayerPrefs.SetString ("SystemData", JsonMapper.ToJson(GlobalVariable.Instance.GetSystemData()));
          PlayerPrefs.Save();
     }

     // デバッグロード
     public bool DebugFileLoad()
     {
          // ret is never changed, so this overload returns false even after the system data is
          // loaded.
          bool ret = false;

          LoadSystemData();
          
          return ret;
     }

     // システムデータだけロード
     public void LoadSystemData()
     {
          DebugLog.Log("PlayerPrefs");
          // PlayerPrefs.GetString returns an empty string when the key is missing, which leads to
          // the new-data branch below.
          string loadData = PlayerPrefs.GetString ("SystemData");
          PlayerSystemData newSData;

          // データが無い場合は新規生成
          if(loadData == null || loadData == string.Empty){
               // With no stored data, fresh system data is created from the PlayerSystemData(true)
               // constructor.
               DebugLog.Log("NEW!");
               newSData = new PlayerSystemData(true);

               // ユニークIDも新規に生成
               if (GlobalVariable.Instance.GetPlayerGUID() == string.Empty) {
                    // A new GUID is generated only when GlobalVariable holds an empty one, so an
                    // existing player ID is kept.
                    GlobalVariable.Instance.SetPlayerGUID(System.Guid.NewGuid().ToString());
               }
          }
          else{
               // The catch has no exception type, so any exception thrown by LitJson while reading
               // stored text is handled the same way as missing data.
               try	// 読み込みに失敗する場合を考慮
               {
                    newSData = JsonMapper.ToObject<PlayerSystemData>(loadData);	
               }
               catch
               {
                    DebugLog.Log("kowareteru...");
                    DebugLog.Log("NEW!");
                    // Unreadable data is handled exactly like missing data: new system data, and a
                    // GUID only if none is set. The stored string itself is not changed here.
                    newSData = new PlayerSystemData(true);

                    // ユニークIDも新規に生成
                    if (GlobalVariable.Instance.GetPlayerGUID() == string.Empty) {
                         GlobalVariable.Instance.SetPlayerGUID(System.Guid.NewGuid().ToString());
                    }
               }
          }

          // Every path ends here, so GlobalVariable always receives system data, either parsed or
          // newly created.
          GlobalVariable.Instance.SetSystemData(newSData);
     }
     
     // デバッグロード
     public bool DebugFileLoad(string fileName, ref PlayerSaveData pSaveData)
     {
          // Reads the key written by DebugFileSave. The fileName argument does not affect which
          // data is read.
          string loadData = PlayerPrefs.GetString ("SaveData");
          
          if(loadData == null || loadData == string.Empty){
               // With nothing stored, the method returns false and leaves pSaveData and
               // GlobalVariable untouched.
               return false;
          }
          
          // Unlike LoadSystemData, this parse is not wrapped in try/catch, so unreadable stored
          // text throws to the caller.
          pSaveData = JsonMapper.ToObject<PlayerSaveData>(loadData);	
          // The parsed save is handed to GlobalVariable as well as returned through ref.
          GlobalVariable.Instance.SetPlayerInfo(pSaveData);
     
          return true;
     }
     
     // デバッグファイルが存在するか
     public bool IsDebugFile(string fileName)
     {
          return false;
     }
}
