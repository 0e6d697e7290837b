namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// バッファの暗号化・復号
	/// </summary>
	public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);

	/// <summary>
	/// 招待を受信した時の通知
	/// </summary>
	public delegate void InvitationReceivedDelegate(GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept);
}
