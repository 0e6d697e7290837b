namespace GooglePlayGames.BasicApi.Multiplayer
{
	/// <summary>
	/// ターン制マッチの通知
	/// </summary>
	public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
