// Stand-in for the F.O.X ad-tracking plugin (FoxPlugin). There is no tracking service here: every report is dropped.
public static class FoxPlugin
{
	public static void sendStartSession() { }
	public static void sendEndSession() { }
	public static void sendConversion(string returnUrl) { }
	public static void sendLtv(int cvId) { }
	public static void sendLtv(int cvId, string adId) { }
	public static void addParameter(string name, string value) { }
	public static void sendEventPurchase(string eventName, string action, string label, string orderId, string sku, string itemName, double price, int quantity, string currency) { }
}
