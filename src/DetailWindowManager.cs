/*
 * Fills a detail window for one asset kind with its capacity and a production or rental figure,
 * computed from the map's facilities. Initialize must be called with the kind, and it writes all
 * labels in a single pass. Gold and Mana sum production over every pump of their type, while
 * Resource reads the rental money of a hero placed in a hero base. Any other kind leaves the
 * labels untouched, though the font change still runs.
 */
using UnityEngine;

public class DetailWindowManager : MonoBehaviour
{
    // --------------------------------------
    // 変数
    // --------------------------------------
    private AssetCostKind m_eCostKind;


    // --------------------------------------
    // 外部から呼ぶ関数
    // --------------------------------------
    public void Initialize(AssetCostKind eKind)
    {
        int i, iNum;
        // Accumulator for Gold and Mana. For Resource it is overwritten rather than summed, and it
        // stays 0 when no facility matches.
        int iResult = 0;
        MessageManager pMsgMng = MessageManager.Instance;
        GlobalVariable pGlobal = GlobalVariable.Instance;
        MapManager pMap = MapManager.Instance;
        CharacterManager pChara = CharacterManager.Instance;

        m_eCostKind = eKind;

        switch (m_eCostKind)
        {
            case AssetCostKind.Gold:
                FacilityItem pGoldPomp = FacilityItemManager.Instance.GetItem(FacilityType.GoldPomp);
                FacilityLevelInfo pGoldPompLevel = FacilityItemManager.Instance.GetLevelInfo(pGoldPomp.GetItemID());
                // Each case rescans every facility on the map by index.
                iNum = pMap.GetFacilityDataCount();
                for (i = 0; i < iNum; i++)
                {
                    FacilityBaseClass pFacilityData = pMap.GetFacilityData(i);
                    if (pFacilityData.GetFacilityType() == FacilityType.GoldPomp)
                    {
                        GoldPompClass pGoldPompData = (GoldPompClass)pFacilityData;
                        // Unboosted pumps use a factor of 1, and boosted ones use the pump item's
                        // Param3.
                        int iBoostParam = 1;
                        if (pGoldPompData.IsBoost())
                        {
                            iBoostParam = pGoldPomp.GetParam3();
                        }
                        // Example: a level row with PramA 5 and a Param3 of 2 adds 5 * 60 * 1 =
                        // 300 when unboosted, or 5 * 60 * 2 = 600 when boosted.
                        iResult += pGoldPompLevel.GetItem(pFacilityData.GetLevel()).GetPramA() * 60 * iBoostParam;
                    }
                }

                transform.FindChild("Title").GetComponent<UILabel>().text = pMsgMng.GetText(Msg.IFO_GOLD_NAME);
                transform.FindChild("Capacity/Title").GetComponent<UILabel>().text = pMsgMng.GetText(Msg.IFO_DETAIL_TOTAL_CAPACITY);
                // Capacity is read from the global maximum, not derived from the facilities.
                transform.FindChild("Capacity/Num").GetComponent<UILabel>().text = pGlobal.GetGoldValue().GetMaxValue().ToString();
                transform.FindChild("Production/Title").GetComponent<UILabel>().text = pMsgMng.GetText(Msg.IFO_DETAIL_TOTAL_PRODUCTION);
                transform.FindChild("Production/Num").GetComponent<UILabel>().text = iResult.ToString();
                break;
            case AssetCostKind.Mana:
                FacilityItem pManaPomp = FacilityItemManager.Instance.GetItem(FacilityType.ManaPomp);
                FacilityLevelInfo pManaPompLevel = FacilityItemManager.Instance.GetLevelInfo(pManaPomp.GetItemID());
                iNum = pMap.GetFacilityDataCount();
                for (i = 0; i < iNum; i++)
                {
                    FacilityBaseClass pFacilityData = pMap.GetFacilityData(i);
                    if (pFacilityData.GetFacilityType() == FacilityType.ManaPomp)
                    {
                        ManaPompClass pManaPompData = (ManaPompClass)pFacilityData;
                        int iBoostParam = 1;
                        if (pManaPompData.IsBoost())
                        {
                            iBoostParam = pManaPomp.GetParam3();
                        }
                        // Same formula as gold, using the mana pump's level table and Param3.
                        iResult += pManaPompLevel.GetItem(pFacilityData.GetLevel()).GetPramA() * 60 * iBoostParam;
                    }
                }

                transform.FindChild("Title").GetComponent<UILabel>().text = pMsgMng.GetText(Msg.IFO_MANA_NAME);
                transform.FindChild("Capacity/Title").GetComponent<UILabel>().text = pMsgMng.GetText(Msg.IFO_DETAIL_TOTAL_CAPACITY);
                transform.FindChild("Capacity/Num").GetComponent<UILabel>().text = pGlobal.GetManaValue().GetMaxValue().ToString();
                transform.FindChild("Production/Title").GetComponent<UILabel>().text = pMsgMng.GetText(Msg.IFO_DETAIL_TOTAL_PRODUCTION);
                transform.FindChild("Production/Num").GetComponent<UILabel>().text = iResult.ToString();
                break;
            case AssetCostKind.Resource:
                iNum = pMap.GetFacilityDataCount();
                for (i = 0; i < iNum; i++)
                {
                    FacilityBaseClass pFacilityData = pMap.GetFacilityData(i);
                    if (pFacilityData.GetFacilityType() == FacilityType.HeroBase)
                    {
                        HeroBaseClass pHeroBaseData = (HeroBaseClass)pFacilityData;
                        // break leaves the whole facility loop, not just this base. A hero base
                        // with no hero or with a non-hero type ends the scan, and no later hero
                        // base is examined.
                        if (pHeroBaseData.GetHeroType() == CharacterType.CHR_NONE) break;
                        if (!pChara.IsHeroType(pHeroBaseData.GetHeroType())) break;

                        // 現在レベルの基本情報
                        int iLv = pChara.GetUnitLevel(pHeroBaseData.GetHeroType());
                        // Assignment, not addition: the rental money of the last qualifying hero
                        // base reached is the value shown.
                        iResult = pChara.GetHeroLevelInfo(pHeroBaseData.GetHeroType()).GetHeroLevelItem(iLv).GetRentalMoney();
                    }
                }

                transform.FindChild("Title").GetComponent<UILabel>().text = pMsgMng.GetText(Msg.IFO_RESOURCE_NAME);
                transform.FindChild("Capacity/Title").GetComponent<UILabel>().text = pMsgMng.GetText(Msg.IFO_DETAIL_TOTAL_CAPACITY);
                transform.FindChild("Capacity/Num").GetComponent<UILabel>().text = pGlobal.GetResourceInfoValue().GetMaxValue().ToString();
                // For this kind the production row is relabelled with the rental text.
                transform.FindChild("Production/Title").GetComponent<UILabel>().text = pMsgMng.GetText(Msg.IFO_DETAIL_RENTAL_NUM);
                transform.FindChild("Production/Num").GetComponent<UILabel>().text = iResult.ToString();
                break;
            default:
                break;
        }

        // Applied after the labels are set, so the font change covers the new text.
        pGlobal.ChangeUILabelFont(this.gameObject);
    }

    // --------------------------------------
    // 関数
    // --------------------------------------
    void Update()
    {
        switch (m_eCostKind)
        {
            case AssetCostKind.Gold:
                break;
            case AssetCostKind.Mana:
                break;
            case AssetCostKind.Resource:
                break;
            default:
                break;
        }
    }
}
