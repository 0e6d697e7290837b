using UnityEngine;

//---------------------------------------------------------------------------
// @class AndroidDeviceInfo
// @brief 端末情報 (Android)
// A scene script; the title only checks that one exists (Singleton<AndroidDeviceInfo>.Instance).
//---------------------------------------------------------------------------
public class AndroidDeviceInfo : Singleton<AndroidDeviceInfo>
{
}
