// Stand-in for the native device bridge's system info (SystemInfoObject): the device's language and
// country as two-letter codes the game compares with ("ja", "zh", others). Japanese unless the
// environment variable QRPG_LANGUAGE gives another code.
using System;

public static class SystemInfoObject
{
	static string Code()
	{
		string lang = Environment.GetEnvironmentVariable("QRPG_LANGUAGE");
		return string.IsNullOrEmpty(lang) ? "ja" : lang;
	}

	public static string CurrentLanguage()
	{
		return Code();
	}

	public static string GetContryCodeString()
	{
		return Code();
	}
}
