// Stand-in for the Google Play Games plugin for Unity: PlayGamesPlatform as Unity's social platform,
// and the multiplayer Invitation and TurnBasedMatch types. There is no Play Games service here:
// sign-in answers not signed in, and so does every call that needs a signed-in player.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform sInstance;

		readonly PlayGamesLocalUser mLocalUser = new PlayGamesLocalUser();

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (sInstance == null) sInstance = new PlayGamesPlatform();
				return sInstance;
			}
		}

		// Makes Play Games the platform behind UnityEngine.Social.
		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return mLocalUser; } }

		public bool IsAuthenticated()
		{
			return false;
		}

		public string GetUserId()
		{
			return "";
		}

		public void SignOut()
		{
		}

		public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
		{
			if (callback != null) callback(false);
		}

		public void ShowAchievementsUI()
		{
		}

		class PlayGamesLocalUser : ILocalUser
		{
			public void Authenticate(Action<bool> callback)
			{
				if (callback != null) callback(false);
			}
		}
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation
	{
	}

	public class TurnBasedMatch
	{
	}
}
