using UnityEngine;
using Xunit;

// Where MapManager lets a block or a facility stand on the base.
[Collection("Engine")]
public class PlacementTests
{
	// MapManager's placement checks on a ground row of blocks at columns 10..15 (cells are 5 wide,
	// rows 11.6 high, column 0 starts at x = -100).
	[Fact]
	public void PlacementSnapsToTheGridAndFollowsTheGroundRules()
	{
		try
		{
			EngineHost.Reset();
			MapManager pMap = EngineHost.CreatePlaceholder("MapManager").AddComponent<MapManager>();
			int[,] iBlock = pMap.GetBlockTable();
			int[,] iFacility = pMap.GetFacilityTable();
			for(int x = 10 ; x <= 15 ; x++) {
				iBlock[0, x] = (int)FacilityType.Block;
			}
			Vector3 vPos;
			FacilityBlockPos sPos;

			// A block is named by the middle of its leftmost cell; it snaps to its table position.
			Assert.True(pMap.GetBuildingBlockPos2(new Vector3(-37.5f, 5.8f, 0), 2, false, false, out vPos, out sPos));
			Assert.Equal(new FacilityBlockPos(12, 1), sPos);
			Assert.Equal(new Vector3(-35f, 11.6f, 0), vPos);
			// Not on the ground row; each cell needs ground within two cells below: 16..17 has it,
			// 17..18 not (free mode checks only the bounds).
			Assert.False(pMap.GetBuildingBlockPos2(new Vector3(-37.5f, -5.8f, 0), 2, false, false, out vPos, out sPos));
			Assert.True(pMap.GetBuildingBlockPos2(new Vector3(-17.5f, 5.8f, 0), 2, false, false, out vPos, out sPos));
			Assert.False(pMap.GetBuildingBlockPos2(new Vector3(-12.5f, 5.8f, 0), 2, false, false, out vPos, out sPos));
			Assert.True(pMap.GetBuildingBlockPos2(new Vector3(-12.5f, 5.8f, 0), 2, false, true, out vPos, out sPos));
			// A stair block needs the cells below it free of facilities.
			iFacility[0, 13] = (int)FacilityType.GoldPomp;
			Assert.False(pMap.GetBuildingBlockPos2(new Vector3(-37.5f, 5.8f, 0), 2, true, false, out vPos, out sPos));
			Assert.True(pMap.GetBuildingBlockPos2(new Vector3(-37.5f, 5.8f, 0), 2, false, false, out vPos, out sPos));
			iBlock[1, 12] = (int)FacilityType.Block;
			Assert.False(pMap.GetBuildingBlockPos2(new Vector3(-37.5f, 5.8f, 0), 2, false, false, out vPos, out sPos));

			// A facility is named by the middle of its base and stands on the nearest block top.
			Assert.True(pMap.GetBuildingMapPos(FacilityType.GoldPomp, new Vector3(-40f, 3f, 0), 2, false, out vPos, out sPos));
			Assert.Equal(new FacilityBlockPos(11, 0), sPos);
			Assert.Equal(new Vector3(-40f, 0f, 0), vPos);
			// Over the facility at 13, and off the ground at 15..16.
			Assert.False(pMap.GetBuildingMapPos(FacilityType.GoldPomp, new Vector3(-35f, 0f, 0), 2, false, out vPos, out sPos));
			Assert.False(pMap.GetBuildingMapPos(FacilityType.GoldPomp, new Vector3(-20f, 0f, 0), 2, false, out vPos, out sPos));
			Assert.Equal(new FacilityBlockPos(15, 0), sPos);
		}
		finally
		{
			EngineHost.Reset();
		}
	}
}
