/*
 * Plain field containers for uploaded data, one class per kind of update: player resources and
 * level, tutorial progress, units and magic, achievements, crystals, shield time, NPC tables,
 * slime stock, push settings, storage moves, obstacle removal, monuments, decorations, event flags
 * and stamina. None has methods or constructors. Every field starts at its type's default, 0 or
 * null, until a caller fills it.
 */
using UnityEngine;

/**
 * データのアップロード用構造体
 */
public class ServerUploadData
{
    /**
     * ID
     */
    public int id;

    /**
     * 追加データの種類
     */
    public int dataType;

    /**
     * 追加データ
     */
    public string data;
}

/**
 * 作成に使用するデータ
 */
public class ServerUploadCreatePlayer
{
    /**
     * 作成できるユーザネームの配列
     */
    public string sNameArray;
}

/**
 * 施設など
 */
public class ServerUploadFacilityData
{
    /**
     * ユーザネーム
     */
    public string oldName;

    /**
     * ユーザネーム
     */
    public string newName;

    /**
     * データ
     */
    public string data;
}

/**
 * プレイヤーのデータ
 */
public class ServerUploadPlayerData
{
    /// <summary>
    /// The s-prefixed values are NumberInfo objects, while iExp is a plain int.
    /// </summary>
    public NumberInfo sGold;
    public NumberInfo sMana;
    public NumberInfo sResource;
    public int iExp;
    public string sSocialID;
    public NumberInfo sWorker;
}


/**
 * プレイヤーのデータ
 */
public class ServerUploadLevelData
{
    public NumberInfo sLevel;
}

/**
 * プレイヤーのデータ
 */
public class ServerUploadHeroData
{
    public NumberInfo sHero;
}

/**
 * チュートリアル
 */
public class ServerUploadTutorialData
{
    /// <summary>
    /// Declared as a string, whereas ServerUploadNewTutorialData carries tutorials as the int array
    /// sTutorial.
    /// </summary>
    public string iTutorial;
    public int iTutorialStep;
}

/**
 * 最大増援数
 */
public class ServerUploadFriendMaxData
{
    public int iFriendMax;
}

/**
 * 最大保存数
 */
public class ServerUploadStorageMaxData
{
    public int iStorageMax;
}

/**
 * ユニット
 */
public class ServerUploadUnitData
{
    // 保有ユニット
    public System.Collections.Generic.List<UnitInfo> pUnit;
    // 雇用ユニット
    public System.Collections.Generic.List<EmploymentUnitInfo> pEmployUnit;
    // 保有ヒーロー
    public System.Collections.Generic.List<HeroInfo> pHero;

    // 保有ヒーロー
    public System.Collections.Generic.List<HeroInfo> pPossessHero;
    // ユニットレベル情報
    public UnitLevelInfo[] pUnitLevel = null;
}

/**
 * 魔法
 */
public class ServerUploadMagicData
{
    // 保有スキル
    public System.Collections.Generic.List<MagicInfo> pMagic;
    // スキルレベル情報
    public MagicLevelInfo[] pMagicLevel = null;
}


/**
 * プレイヤーのデータ
 */
public class ServerUploadAchievementList
{
    /// <summary>
    /// Two independent int arrays; nothing here ties their lengths or contents together.
    /// </summary>
    public int[] sAchieve;
    public int[] sAchieveOpen;
}

/**
 * プレイヤーのデータ
 */
public class ServerUploadUseCrystalData
{
    public int iUseCrystal;
}

/**
 * プレイヤーのデータ
 */
public class ServerUploadGetCrystalData
{
    public int iGetCrystal;
}

/**
 * プレイヤーのデータ
 */
public class ServerUploadAddShieldTime
{
    /// <summary>
    /// Carried as a string, not a DateTime; its format is set by whoever fills it.
    /// </summary>
    public string tShieldEnd;
}

/**
 * NPC ( アイテム )
 */
public class ServerUploadAddNpcListUpdate
{
    // NPC発生施設リスト
    public int[] sNpcTable;
}

/**
 * スライム 
 */
public class ServerUploadSlimeInfo
{
    /// <summary>
    /// Holds three parallel groups, each a last-time string, a retention list and an amount:
    /// iResource, iFreeCrystal and iGold.
    /// </summary>
    public string sSlimeLastTime;
    public System.Collections.Generic.List<SlimeRetentionInfo> pSlimeList;
    public int iResource;
    public string sRedSlimeLastTime;
    public System.Collections.Generic.List<SlimeRetentionInfo> pRedSlimeList;
    public int iFreeCrystal;
    public string sGoldSlimeLastTime;
    public System.Collections.Generic.List<SlimeRetentionInfo> pGoldSlimeList;
    public int iGold;
}

/**
 * Push設定
 */
public class ServerUploadPushConfig
{
    // PUSH通知
    public int[] sPushList;
}

/**
 * お宝庫
 */
public class ServerUploadStoragePush
{
    // ユーザネーム
    public string oldName;
    // 施設タイプ
    public int facilityType;
    // レベル
    public int level;
    // 保管抱えるのアイテム
    public System.Collections.Generic.List<StorageSaveItem> storageList;
}

/**
 * お宝庫
 */
public class ServerUploadStoragePop
{
    // 移動したアイテム
    public System.Collections.Generic.List<StorageSaveItem> storageList;
}

/**
 * プレイヤーのデータ
 */
public class ServerUploadNewTutorialData
{
    /// <summary>
    /// An int array, unlike the string iTutorial in ServerUploadTutorialData.
    /// </summary>
    public int[] sTutorial;
    public int iTutorialStep;
}

/**
 * 整地
 */
public class ServerUploadRemovalObstacle
{
    /// <summary>
    /// Carries only a name and a facility type, with no data string, unlike
    /// ServerUploadFacilityData.
    /// </summary>
    public string oldName;

    // 施設タイプ
    public int facilityType;
}

/**
 * 記念碑
 */
public class ServerUploadMonumentData
{
    // 記念碑
    public System.Collections.Generic.List<MonumentSaveInfo> pMonument;
}

/**
 * 記念碑
 */
public class ServerUploadAttackUpData
{
    // 記念碑
    public int iAttackUp;
}

/**
 * 装飾物
 */
public class ServerUploadSpDecoData
{
        public System.Collections.Generic.List<SpDecoSaveInfo> pSpDecoData;
}


/**
 * 装飾物を設置しているか
 */
public class ServerUploadSpDecoPutData
{
        /// <summary>
        /// Same element type as ServerUploadSpDecoData's list; the two differ only in class and
        /// field name.
        /// </summary>
        public System.Collections.Generic.List<SpDecoSaveInfo> pSpDecoPutData;
}

/**
 * イベントフラグ
 */
public class ServerUploadSpEventFlag
{
        /// <summary>
        /// Explicitly null, so an unset array reaches the upload as null rather than empty.
        /// </summary>
        public int[] sSpEventFlag = null;
}

/**
 * プレイヤーのデータ
 */
public class ServerUploadStamina
{
    public StaminaClass sStamina;
}
