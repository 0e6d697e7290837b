// Stand-in for the unity-webview plugin (WebViewObject), a native web view drawn over the game. Nothing is
// drawn here: it keeps the page, margins and visibility it was given.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> mCallback;

	public string url { get; private set; }
	public int marginLeft { get; private set; }
	public int marginTop { get; private set; }
	public int marginRight { get; private set; }
	public int marginBottom { get; private set; }
	public bool visibility { get; private set; }

	// The callback receives messages from the page's script.
	public void Init(Action<string> callback)
	{
		mCallback = callback;
	}

	public void LoadURL(string newUrl)
	{
		url = newUrl;
		if (EngineHost.URLOpened != null) EngineHost.URLOpened(newUrl);
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		marginLeft = left;
		marginTop = top;
		marginRight = right;
		marginBottom = bottom;
	}

	public void SetVisibility(bool visible)
	{
		visibility = visible;
	}
}
