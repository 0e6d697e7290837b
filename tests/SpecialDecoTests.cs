using LitJson;
using Xunit;

// The special decorations' lists from the base: the game merges every special decoration type into the player's
// list when the base loads, and hands the list on to its upload, so the server keeps what the shop counts from.
[Collection("Engine")]
public class SpecialDecoTests : StartTestBase
{
	[Fact]
	public void MergedSpecialDecorationListReachesTheServer()
	{
		Run(NewPrefs(), FirstStart("Hero"), "frames 300\n");
		JsonData pKept = KeptBase(GlobalVariable.Instance.GetServerPID())["pSpDecoData"];
		Assert.Equal(GlobalVariable.Instance.GetSpDecoSaveInfoList().Count, pKept.Count);
		Assert.Equal((int)FacilityType.SpecialDeco_00, (int)pKept[0]["m_eType"]);
	}
}
