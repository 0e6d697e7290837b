//---------------------------------------------------------------------------
// @class GlobalDefine
// @brief 共通定義
//---------------------------------------------------------------------------
public static class GlobalDefine
{
	// ボタンの押下状態を戻すメッセージ (ButtonBaseClass.inuOnResetMessage)
	public const string ResetMessage = "inuOnResetMessage";
}
