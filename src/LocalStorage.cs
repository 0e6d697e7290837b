/*
 * Static wrappers over DeviceInfoUtility for storing, reading and deleting string values by key,
 * plus two build-information getters.
 */
using UnityEngine;

// @brief キーチェーン
// キーチェーンに値を設定・取得・削除できます。
public class LocalStorage{

	///キーチェーンに値を設定
	public static void SetKeyChainItem(string key, string msg, string app_name){
		DeviceInfoUtility.SetKeyChain(key, msg);
	}

	/// キーチェーンから値を取得
	public static string GetKeyChainItem(string key){
		string sRet = string.Empty;
		sRet = DeviceInfoUtility.GetKeyChain (key);
		// A null result is logged and returned as null, while an empty one is logged and returned
		// as string.Empty, so callers must handle both.
		if (null != sRet){
			if (sRet.Length <= 0){
				sRet = string.Empty;
				DebugLog.LogWarning(">GetKeyChain is no word.");
			}else{
				DebugLog.LogWarning(">GetKeyChain is found.");
			}
		}else{
			DebugLog.LogWarning(">GetKeyChain is NULL." + key);
		}
		return sRet;
	}

	/// キーチェーンから値を削除
	public static void DeleteKeyChainItem(string key){
		DeviceInfoUtility.DeleteKeyChain(key);
	}
	
	/// バンドルバーション取得 
	public static string GetBundleVersion(){
		string version = "Ver";
		version = null;
		return version;
	}

	/// ビルド日時取得 
	public static string GetBuildDate(){
		string time = null;
		return time;
	}

}
