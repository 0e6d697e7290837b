// Stand-in for the Noah ad and offer-wall SDK for Unity (NoahUnity.Noah). There is no ad service here:
// banners, offers and walls are never available and show nothing, and a connect attempt fails. As the SDK
// answers from its native side on a later frame, the failure comes on the next frame, as the message
// ConnectRequest (try again, until the caller gives up) to the object tagged "NoahManager".
using UnityEngine;

namespace NoahUnity
{
	public class Noah
	{
		public enum BannerSize
		{
			SIZE_320x50,
		}

		public enum Orientation
		{
			PORTRAIT,
			LANDSCAPE,
		}

		static Noah sInstance;

		bool mDebugMode;
		string mGuid = "";

		public static Noah Instance
		{
			get
			{
				if (sInstance == null) sInstance = new Noah();
				return sInstance;
			}
		}

		public void SetDebugMode(bool debug)
		{
			mDebugMode = debug;
		}

		public void Connect(string consumerKey, string secretKey, string actionId)
		{
			NoahCallback.Post("ConnectRequest");
		}

		public void SetGUID(string guid)
		{
			mGuid = guid;
		}

		// The SDK's own id for this device; none is issued without a connection.
		public string GetNoahID()
		{
			return "";
		}

		public int GetRewardNum()
		{
			return 0;
		}

		public bool GetOfferFlag()
		{
			return false;
		}

		public bool GetBannerFlag()
		{
			return false;
		}

		public bool GetBannerWallFlag()
		{
			return false;
		}

		public Vector2 GetBannerSize(BannerSize size)
		{
			return new Vector2(320f, 50f);
		}

		public void ShowBannerView(BannerSize size, float x, float y)
		{
		}

		public void CloseBanner()
		{
		}

		public void Offer(string guid, Orientation orientation)
		{
		}

		public void BannerWall(Orientation orientation)
		{
		}
	}
}

namespace NoahUnity
{
	// Delivers the SDK's answers one frame after the request.
	class NoahCallback : MonoBehaviour
	{
		static NoahCallback sSender;

		string mPending;

		public static void Post(string message)
		{
			if (!sSender)
			{
				GameObject go = new GameObject("NoahCallback");
				Object.DontDestroyOnLoad(go);
				sSender = go.AddComponent<NoahCallback>();
			}
			sSender.mPending = message;
		}

		void Update()
		{
			if (mPending == null) return;
			string message = mPending;
			mPending = null;
			GameObject[] receivers = GameObject.FindGameObjectsWithTag("NoahManager");
			if (receivers != null && receivers.Length > 0)
				receivers[0].SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}
}
