using UnityEngine;
using Xunit;

// The UI root fits the game's manual layout size into the screen.
[Collection("Engine")]
public class UIRootScaleTests
{
	// UIRootScale fits manualWidth x manualHeight into the screen: the height fills a wider
	// screen, the width a narrower one (the UI camera shows 2 units of height).
	[Fact]
	public void UIRootScaleFitsTheManualSizeIntoTheScreen()
	{
		int iWidth = Screen.width, iHeight = Screen.height;
		try
		{
			EngineHost.Reset();
			UIRootScale pRoot = new GameObject("UI").AddComponent<UIRootScale>();
			pRoot.manualWidth = 1136;
			pRoot.manualHeight = 640;

			Screen.width = 1920; Screen.height = 1080;
			EngineHost.Frame();
			Assert.Equal(2f / 640f, pRoot.transform.localScale.y, 6);

			// 4:3 is narrower than 1136:640, so 1136 units span the width: 1136 * 768 / 1024 = 852 high.
			Screen.width = 1024; Screen.height = 768;
			EngineHost.Frame();
			Assert.Equal(2f / 852f, pRoot.transform.localScale.x, 6);
		}
		finally
		{
			Screen.width = iWidth; Screen.height = iHeight;
			EngineHost.Reset();
		}
	}
}
