using System;
using Xunit;

// Magic in a battle from the base: a player with a made magic takes it to the first NPC map, selects its icon in the
// battle menu and casts it on the map; it strikes the map's facilities and the server keeps it used up.
[Collection("Engine")]
public class MagicTests : StartTestBase
{
	const string Icons = Anchor + "/UnitMenu/Container/ScrollOffset/ScrollPanel/Grid/";

	// A fever is made at a magic labo of rank 5, far from a new player's base, and a labo of rank 1 holds two
	// explosions (MenuTouchTests makes them by touch). So this stands for the magic the player would have made: added
	// to the save data by the game's own GlobalVariable and queued for FacilityAutoUpload, as MagicLaboClass does when
	// a making ends.
	static Action Magic(MagicType eType, int iNum)
	{
		return delegate
		{
			GlobalVariable.Instance.AddMagicNum(eType, iNum);
			FacilityAutoUpload.Instance.AddSyncMagicSaveData();
		};
	}

	// The number of fevers that the server keeps for the player.
	int KeptFevers()
	{
		return Num(KeptBase(GlobalVariable.Instance.GetServerPID())["pMagic"], "m_eMagicType", (int)MagicType.Fever);
	}

	[Fact]
	public void FeverCastOnTheNpcMapStrikesItsTowerAndIsUsedUpOnTheServer()
	{
		int iTowerHp = 0, iKeptBefore = 0;
		// The knight dropped at the enemy's left edge starts the battle; the fever (the second icon) is cast on the
		// arrow tower at block x 8, and the battle goes on past the 10-second upload of FacilityAutoUpload.
		string sOut = Run(NewPrefs(), FirstStart("Hero"), Army(1, 0), Magic(MagicType.Fever, 1), "frames 300\n",
			(Action)delegate { iKeptBefore = KeptFevers(); },
			SingleMap + SingleMapOk + "frames 300\n"
			+ Drop()
			+ Tap(Icons + "001", Anchor + "/UnitMenu") + "frames 3\n"
			+ "touch 1100 320\nframes 3\nrelease\nframes 90\nlabels " + Icons + "001\n",
			(Action)delegate { iTowerHp = MapManager.Instance.GetFacilityData(FacilityType.ArrowTower).GetHitPoint(); },
			"frames 300\nlabels " + Anchor + "/Result\n");
		// The fever's first strike (30 at its first level) on the tower, before the knight gets there.
		Assert.Equal(430 - 30, iTowerHp);
		// Its icon shows none left, and the server, which kept the one fever before the battle, keeps none.
		Assert.Contains(Icons + "001/Label: 0", sOut);
		Assert.Equal(1, iKeptBefore);
		Assert.Equal(0, KeptFevers());
		// The fever over and the knight fallen to the tower, nothing is left to fight with: the battle ends, lost.
		Assert.Contains(Anchor + "/Result/Lose/label_0%: 0%", sOut);
	}

	[Fact]
	public void ExplosionsCastOnTheNpcMapStrikeItsTowerUntilItFalls()
	{
		int iFirst = 0, iBeforeLast = 0;
		// An explosion (the second icon) cast on the arrow tower at block x 8; its five blasts go off about two seconds
		// later and the next cast waits for them.
		string sCast = Tap(Icons + "001", Anchor + "/UnitMenu") + "frames 3\ntouch 1100 320\nframes 3\nrelease\nframes 50\n";
		Run(NewPrefs(), FirstStart("Hero"), Army(1, 0), Magic(MagicType.Explosion, 4), "frames 300\n" + SingleMap
			+ SingleMapOk + "frames 300\n"
			+ Drop() + sCast + "frames 30\n",
			(Action)delegate { iFirst = MapManager.Instance.GetFacilityData(FacilityType.ArrowTower).GetHitPoint(); },
			sCast + sCast + sCast,
			(Action)delegate { iBeforeLast = MapManager.Instance.GetFacilityData(FacilityType.ArrowTower).GetHitPoint(); },
			"frames 90\n");
		// The first explosion's blasts on the tower's two cells (60 each at rank 1), before the knight gets there.
		Assert.Equal(430 - 2 * 60, iFirst);
		// The tower, weak after two more (and the knight), falls to the last one's blasts.
		Assert.InRange(iBeforeLast, 1, 2 * 60);
		Assert.True(MapManager.Instance.GetFacilityData(FacilityType.ArrowTower).IsDead());
		// The blasts over, no explosion's centre flash is left on the screen (the first made from its prefab, the
		// later ones from the effect pool's copy).
		Assert.Null(UnityEngine.EngineHost.Find("ef_magic_explosion_03(Clone)"));
		Assert.Null(UnityEngine.EngineHost.Find("ef_magic_explosion_03(Clone)(Clone)(Clone)"));
	}

	[Fact]
	public void TyphoonOnARaisedBlockFlingsTowardsTheCentreAndMagicOverAPitStopsAtTheLowestRow()
	{
		FacilityBlockPos pLand = new FacilityBlockPos(), pNoLand = new FacilityBlockPos(), pPit = new FacilityBlockPos();
		FacilityBlockPos[] pOthers = null;
		// On the first NPC map (only its lowest row is solid) a block stands at x 3 on row 1, where a unit would stand;
		// a typhoon is cast above it as the battle casts magic (MagicManager.CreateMagic), and one above the pit that
		// x 5 is made into. A unit there is flung towards the centre (x 4): onto the lowest row's block, the highest
		// solid one of that column at or below the lift height; with that column a pit too, back onto its own block. The
		// typhoon, the clock up and the fresh flash cast over the pit take the lowest row for their footing.
		Run(NewPrefs(), FirstStart("Hero"), SingleMap + SingleMapOk + "frames 300\n", (Action)delegate
		{
			MapManager pMap = MapManager.Instance;
			int[,] pTable = pMap.GetBlockTable();
			// A magic cast above the block at (iX, iY - 1), as the battle casts it.
			Func<MagicType, int, int, MagicBaseClass> Cast = delegate(MagicType eType, int iX, int iY)
			{
				MagicBaseClass pMagic = MagicManager.Instance.CreateMagic(eType, pMap.GetBlockPoint2WorldPos(iX, iY));
				pMagic.InitAttack(null);
				return pMagic;
			};
			pTable[1, 3] = (int)FacilityType.Block;
			TyphoonClass pTyphoon = (TyphoonClass)Cast(MagicType.Typhoon, 3, 2);
			pTyphoon.CheckBlock(new FacilityBlockPos(3, 1), out pLand);
			pTable[0, 4] = (int)FacilityType.None;
			pTyphoon.CheckBlock(new FacilityBlockPos(3, 1), out pNoLand);
			pTable[0, 5] = (int)FacilityType.None;
			TyphoonClass pOverPit = (TyphoonClass)Cast(MagicType.Typhoon, 5, 3);
			pOverPit.UpdateEffect();
			pPit = pOverPit.GetBlockPos();
			// The clock up's and the fresh flash's effects over the same pit.
			ClockUpClass pClockUp = (ClockUpClass)Cast(MagicType.ClockUp, 5, 3);
			pClockUp.SetEffect();
			FreshFlashClass pFresh = (FreshFlashClass)Cast(MagicType.FreshFlash, 5, 3);
			pFresh.SetEffect();
			pOthers = new[] { pClockUp.GetBlockPos(), pFresh.GetBlockPos() };
		});
		Assert.Equal(new FacilityBlockPos(4, 0), pLand);
		Assert.Equal(new FacilityBlockPos(3, 1), pNoLand);
		Assert.Equal(new FacilityBlockPos(5, 0), pPit);
		Assert.Equal(new[] { pPit, pPit }, pOthers);
	}
}
