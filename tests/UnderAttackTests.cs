using System;
using Xunit;

// A player's start while another player's attack on its base runs: the title shows the defense screen and stays there,
// and goes on to the base once the attack has ended. The attacker's start is stood for by the requests it sends to the
// server stand-in (two starts cannot run at once in one process): the battle's start, and its result.
[Collection("Engine")]
public class UnderAttackTests : StartTestBase
{
	const string Defense = Anchor + "/Defense(Clone)";

	[Fact]
	public void DefenderWaitsOnTheTitleWhileAttackedAndReachesTheBaseAfterwards()
	{
		string sPrefs = NewPrefs();
		Run(sPrefs, FirstStart("Guard"));
		string sGuard = GlobalVariable.Instance.GetServerPID();
		Run(NewPrefs(), FirstStart("Hero"));
		string sHero = GlobalVariable.Instance.GetServerPID();
		Send(sHero, "battle_start", "{\"deffpid\":\"" + sGuard + "\"}");
		string sOut = Run(sPrefs, "frames 600\nscene\nlabels " + Defense + "\n", (Action)delegate
		{
			Send(sHero, "battle_result_reflection", "{\"deffpid\":\"" + sGuard + "\",\"result\":1,\"mana\":100}");
		}, "frames 900\nscene\nlabels " + Information + "\n");
		string[] pParts = sOut.Split("scene: ");
		Assert.StartsWith("Title", pParts[1]);
		Assert.Contains(Defense + "/Window/Title: DLG_DEFENSE_TITLE", pParts[1]);
		Assert.Contains(Defense + "/DefenseNow/Window/Label: DLG_DEFENSE_MESSAGE", pParts[1]);
		// The base, with the mana that the attack took.
		Assert.StartsWith("MapEditor", pParts[2]);
		Assert.Contains(Information + "/ManaNumUI/Num: 400", pParts[2]);
	}
}
