namespace NativeDialogModes
{
	/// <summary>
	/// ネイティブダイアログのモード
	/// </summary>
	public enum eModes
	{
		/// <summary>
		/// Listed first at 0, so an unset eModes is the WebView dialog mode.
		/// </summary>
		WEBVIEW_DIALOG_MODE			= 0,	// WebViewダイアログ
		FAST_APP_SWITCH_SHARE_DIALOG,		// アプリ切替によるシェアダイアログ
	}
}
