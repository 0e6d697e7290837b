// Stand-in for the MobileAppTracking plugin (MATBinding). There is no tracking service here: every call is dropped.
public static class MATBinding
{
	public static void Init(string advertiserId, string conversionKey) { }
	public static void SetPackageName(string packageName) { }
	public static void SetDelegate(bool enable) { }
	public static void SetDebugMode(bool enable) { }
	public static void MeasureSession() { }
	public static void MeasureAction(string eventName) { }
	public static void MeasureActionWithRevenue(string eventName, double revenue, string currencyCode, string refId) { }
}
