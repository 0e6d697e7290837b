/*
 * Keeps one persistent component that starts entitlement list requests through the Sony NP
 * commerce plugin and converts between store content ids and EntitlementType values. Awake keeps
 * only the component that matches Instance and keeps its GameObject across scene loads. The two
 * private lookups map the same five pairs in opposite directions, so a known id survives a round
 * trip, while anything else falls to string.Empty or EntitlementType.Max.
 */
using UnityEngine;
using System.Collections.Generic;

public class SonyNpCommerceEntitlementsManager : SingletonMonoBehaviourBase<SonyNpCommerceEntitlementsManager>
{
	private static Dictionary<string, int> entitlementCounts;

	public void Awake()
	{
		// A duplicate removes only this component, not its GameObject, and returns before
		// DontDestroyOnLoad, so only the surviving instance is kept across scenes.
		if (this != Instance)
		{
			Destroy(this);
			return;
		}

		DontDestroyOnLoad(this.gameObject);
	}

	void Start () {
	}

	void Update () {
	}

	public void Initialize()
	{
	}

	public void RequestEntitlementList()
	{
		Sony.NP.Commerce.RequestEntitlementList();
	}

	public bool RequestConsumedEntitlement(string id, int num)
	{
		return false;
	}

	public void ConsumedEntitlement(int iCrystal)
	{
	}

	public bool IsError()
	{
		return false;
	}

	public bool IsRequest()
	{
		return false;
	}

	public bool IsGotEntitlement()
	{
		return true;
	}

	public bool IsConsumed()
	{
		return true;
	}

	public bool IsAgainConsumed()
	{
		return false;
	}

	private void _EntitlementInfo(string id, int num)
	{
	}

	// entitlement type to store content id
	private string _GetEntitlementID(EntitlementType eType)
	{
		// Example: Type02500 gives the id ending in G02500, and passing that id to _GetEntitlement
		// gives Type02500 back.
		switch (eType)
		{
		case EntitlementType.Type00500:
			return "YOUR_CONTENT_ID-G00500";
		case EntitlementType.Type01200:
			return "YOUR_CONTENT_ID-G01200";
		case EntitlementType.Type02500:
			return "YOUR_CONTENT_ID-G02500";
		case EntitlementType.Type06500:
			return "YOUR_CONTENT_ID-G06500";
		case EntitlementType.Type14000:
			return "YOUR_CONTENT_ID-G14000";
		default:
			return string.Empty;
		}
	}

	// store content id to entitlement type
	private EntitlementType _GetEntitlement(string id)
	{
		switch (id)
		{
		case "YOUR_CONTENT_ID-G00500":
			return EntitlementType.Type00500;
		case "YOUR_CONTENT_ID-G01200":
			return EntitlementType.Type01200;
		case "YOUR_CONTENT_ID-G02500":
			return EntitlementType.Type02500;
		case "YOUR_CONTENT_ID-G06500":
			return EntitlementType.Type06500;
		case "YOUR_CONTENT_ID-G14000":
			return EntitlementType.Type14000;
		default:
			// Max doubles as the not-found result, so a caller must test for it before using the
			// returned type.
			return EntitlementType.Max;
		}
	}

	private void OnGotEntitlementList(Sony.NP.Messages.PluginMessage msg)
	{
	}

	private void OnConsumedEntitlement(Sony.NP.Messages.PluginMessage msg)
	{
	}

	private void OnErrorEntitlement(Sony.NP.Messages.PluginMessage msg)
	{
	}

	public Sony.NP.Commerce.CommerceEntitlement[] GetEntitlementList()
	{
		return null;
	}
}
