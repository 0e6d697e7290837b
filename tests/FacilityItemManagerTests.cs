using System;
using UnityEngine;
using Xunit;

// The facility master data as the shipped Resources tables give it, through FacilityItemManager's lookups.
[Collection("Engine")]
public class FacilityItemManagerTests : IDisposable
{
	readonly FacilityItemManager m_pMng;

	public FacilityItemManagerTests()
	{
		m_pMng = new GameObject("FacilityItemManager").AddComponent<FacilityItemManager>();
		m_pMng.LoadFromFile();
	}

	public void Dispose()
	{
		EngineHost.Reset();
	}

	[Fact]
	public void ItemCostsAndLevelsAreReadFromTheTable()
	{
		FacilityItem pItem = m_pMng.GetItem(FacilityType.GoldPomp);
		FacilityLevelItem pBuild = m_pMng.GetLevelInfo(pItem.GetItemID()).GetItem(0);
		Assert.Equal(AssetCostKind.Mana, pBuild.GetCostKind()[0]);
		Assert.Equal(100, pBuild.GetCostNum()[0]);
		Assert.Equal(1, pBuild.GetCostCount());
		Assert.Equal(TimeSpan.FromMinutes(1), pItem.CreateTimeSpan(0));
		Assert.Equal(10, pItem.GetMaxLevel());
		Assert.Equal(500, pItem.GetHP(1));
		Assert.Same(pItem, m_pMng.GetItem(FacilityAssetMenuKind.Factory, pItem.GetItemID()));

		// Fortress level 5 (index 4) asks for gold and brave coins, and both must be paid.
		FacilityLevelItem pFortress = m_pMng.GetLevelInfo(FacilityType.Fortress).GetItem(4);
		Assert.Equal(new[] { AssetCostKind.Gold, AssetCostKind.Resource, AssetCostKind.None }, pFortress.GetCostKind());
		Assert.Equal(new[] { 10000, 500, 0 }, pFortress.GetCostNum());
		Assert.True(pFortress.IsCosts());

		// The login reply's boost price replaces param C of the level row.
		m_pMng.GetLevelInfo(FacilityType.ManaPomp).GetItem(2).SetPramC(77);
		Assert.Equal(77, m_pMng.GetLevelInfo(m_pMng.GetItem(FacilityType.ManaPomp).GetItemID()).GetItem(2).GetPramC());
	}

	[Fact]
	public void UnlocksTurnAtTheirLevel()
	{
		// Training level 0 opens knight levels 0 and 1: level 0 may be raised, level 1 waits for rank 2.
		Assert.True(m_pMng.IsUnlock(0, FacilityType.Training, 0, CharacterType.PC_KNIGHT));
		Assert.False(m_pMng.IsUnlock(0, FacilityType.Training, 1, CharacterType.PC_KNIGHT));
		Assert.True(m_pMng.IsUnlock(1, FacilityType.Training, 1, CharacterType.PC_KNIGHT));
		Assert.Equal(2, m_pMng.GetUnlockLevel(FacilityType.Training, 1, CharacterType.PC_KNIGHT, MagicType.None));
		Assert.Equal(4, m_pMng.GetUnlockLevel(FacilityType.Training, 2, CharacterType.CHR_NONE, MagicType.FreshFlash));

		// The golem is hired from Inn level 1, Clock Up made from MagicLabo level 1.
		Assert.False(m_pMng.IsUnlock(0, FacilityType.Inn, 0, CharacterType.PC_GOLEM));
		Assert.True(m_pMng.IsUnlock(1, FacilityType.Inn, 0, CharacterType.PC_GOLEM));
		Assert.False(m_pMng.IsUnlock(0, MagicType.ClockUp));
		Assert.True(m_pMng.IsUnlock(1, MagicType.ClockUp));

		// One arrow tower at Fortress level 0; the second needs Fortress rank 2.
		int iNeedLevel;
		Assert.True(m_pMng.IsFacilityCreate(0, 0, FacilityType.ArrowTower, out iNeedLevel));
		Assert.False(m_pMng.IsFacilityCreate(0, 1, FacilityType.ArrowTower, out iNeedLevel));
		Assert.Equal(2, iNeedLevel);
	}

	[Fact]
	public void PlayerLevelTurnsAtTheExpThreshold()
	{
		Assert.Equal(0, m_pMng.GetPlayerLevel(29));
		Assert.Equal(1, m_pMng.GetPlayerLevel(30));
		Assert.Equal(29, m_pMng.GetPlayerLevel(1000000));
	}
}
