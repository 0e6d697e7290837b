// Stand-in for the Sony PS Vita NP toolkit (Sony.NP.Commerce, Sony.NP.Messages). There is no PlayStation
// Network here: an entitlement request goes nowhere and no message ever comes.
namespace Sony.NP
{
	public static class Commerce
	{
		public class CommerceEntitlement
		{
		}

		public static void RequestEntitlementList()
		{
		}
	}

	public static class Messages
	{
		public class PluginMessage
		{
		}
	}
}
