using System;
using Xunit;

// The end of a session: another device logs in as the player (a new sid on the server stand-in), so the running start's
// next request is answered with a wrong sid; the game goes back to the title, which logs in again and reaches the base.
[Collection("Engine")]
public class SessionEndTests : StartTestBase
{
	[Fact]
	public void WrongSidLeadsBackToTheTitleWhichLogsInAgain()
	{
		string sOtherSid = null;
		string sOut = Run(NewPrefs(), FirstStart("Hero"), (Action)delegate
		{
			sOtherSid = (string)Send(GlobalVariable.Instance.GetServerPID(), "login", "{}")["sid"];
		}, "frames 120\nscene\nframes 300\nscene\n");
		Assert.Equal(new[] { "scene: Title", "scene: MapEditor" }, Array.FindAll(sOut.Split(Environment.NewLine), s => s.StartsWith("scene")));
		// Logged in again: the server's sid for the player is the game's, a new one after the other device's.
		object pPlayer = KeptPlayer(GlobalVariable.Instance.GetServerPID());
		Assert.Equal(pPlayer.GetType().GetField("Sid").GetValue(pPlayer), GlobalVariable.Instance.GetServerSID());
		Assert.NotEqual(sOtherSid, GlobalVariable.Instance.GetServerSID());
	}
}
