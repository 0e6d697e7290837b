// Stand-in for the Google Cloud Messaging (push notification) plugin for Android. There is no push
// service here: registering reports the service as unavailable and no registration id is ever given.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GCM
{
	static Action<string> sOnError;
	static Action<Dictionary<string, object>> sOnMessage;
	static Action<string> sOnRegistered;
	static Action<string> sOnUnregistered;
	static Action<int> sOnDeleteMessages;

	public static void Initialize()
	{
	}

	public static void SetErrorCallback(Action<string> callback) { sOnError = callback; }
	public static void SetMessageCallback(Action<Dictionary<string, object>> callback) { sOnMessage = callback; }
	public static void SetRegisteredCallback(Action<string> callback) { sOnRegistered = callback; }
	public static void SetUnregisteredCallback(Action<string> callback) { sOnUnregistered = callback; }
	public static void SetDeleteMessagesCallback(Action<int> callback) { sOnDeleteMessages = callback; }

	public static void Register(params string[] senderIds)
	{
		if (sOnError != null) sOnError("SERVICE_NOT_AVAILABLE");
	}

	public static string GetRegistrationId()
	{
		return "";
	}

	public static void ShowToast(string message)
	{
		Debug.Log("GCM toast: " + message);
	}
}
