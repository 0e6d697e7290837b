/*
 * Holds one gift entry as received from the server and turns it into a list row. Initialize copies
 * the fields NoticeManager needs for the claim request and decodes the headline. It shows the
 * remaining time if the gift has a deadline, and the icon and amount for the gift's id. A button
 * press only marks the row as selected; NoticeManager polls GetSelect, calls Reset and reads the
 * getters to build the claim.
 */
using UnityEngine;
using System;

/// <summary>
/// Filled by JsonMapper from the gift list reply, so field names match its JSON keys; most values
/// arrive as strings and are parsed in Initialize.
/// </summary>
public class ServerPresentItem
{
  //---------------
  // サーバーから取得した値取得
  //---------------
  public string presentseq;
  public string receipttimeflg;
  public string limittime;
  public string headline;
  public string presentid;

  //---------------
  // 最終情報
  //---------------
  public string presentnum;
  public int paycrystalflg;
}

public class PresentItem : MonoBehaviour
{
  bool m_bSelect;

  string m_strPresentSeq;
  string m_strPresentID;
  int m_iPresentNum;
  int m_iPaycrystalFlg;

  AssetCostKind m_eCostKind;

  public void Initialize(ServerPresentItem pItem)
  {
    MessageManager pMsg = MessageManager.Instance;

    // Cleared because the template row is initialized again on each list rebuild.
    m_bSelect = false;

    m_strPresentSeq = pItem.presentseq;
    m_strPresentID = pItem.presentid;
    // Throws if presentnum is not a whole number; the same string is parsed again below for the
    // label.
    m_iPresentNum = int.Parse(pItem.presentnum);
    m_iPaycrystalFlg = pItem.paycrystalflg;

    UILabel pLabel;

    // 件名
    pLabel = transform.FindChild("Title").GetComponent<UILabel>();
    // The headline arrives Base64 encoded.
    pLabel.text = GlobalVariable.Instance.ConvertBase64ToString(pItem.headline);

    // 時間
    pLabel = transform.FindChild("Time").GetComponent<UILabel>();
    pLabel.text = string.Empty;
    // Only "0" shows a countdown; any other flag leaves the label empty.
    if (pItem.receipttimeflg == "0")
    {
      // limittime holds a DateTime.ToBinary value as text. For example, a limit 2 days, 3 hours
      // and 15 minutes after GetNowTime fills the text with "2", "3" and "15"; a limit already
      // past gives negative parts.
      System.DateTime limitTime = System.DateTime.FromBinary(long.Parse(pItem.limittime));
      TimeSpan span = limitTime.Subtract(GlobalVariable.Instance.GetNowTime());
      pLabel.text = pMsg.GetText(Msg.DLG_PRESENT_DATE, span.Days.ToString(), span.Hours.ToString(), span.Minutes.ToString());
    }

    // 数
    int Num = int.Parse(pItem.presentnum);

    // 消費アイコン
    transform.FindChild("CostType/Mana").GetComponent<UISprite>().enabled = false;
    transform.FindChild("CostType/Gold").GetComponent<UISprite>().enabled = false;
    transform.FindChild("CostType/Resource").GetComponent<UISprite>().enabled = false;
    transform.FindChild("CostType/Crystal").GetComponent<UISprite>().enabled = false;
    transform.FindChild("CostNum").GetComponent<UILabel>().text = string.Empty;

    // Ids "1" to "4" select mana, gold, resource and crystal; any other id shows no icon or amount
    // and leaves m_eCostKind as it was.
    if (pItem.presentid == "1")       // マナ
    {
      transform.FindChild("CostType/Mana").GetComponent<UISprite>().enabled = true;
      pLabel = transform.FindChild("CostNum").GetComponent<UILabel>();
      pLabel.text = GlobalVariable.Instance.NumberSpacing(Num, true);
      m_eCostKind = AssetCostKind.Mana;
    }
    else if (pItem.presentid == "2")  // ゴールド
    {
      transform.FindChild("CostType/Gold").GetComponent<UISprite>().enabled = true;
      pLabel = transform.FindChild("CostNum").GetComponent<UILabel>();
      pLabel.text = GlobalVariable.Instance.NumberSpacing(Num, true);
      m_eCostKind = AssetCostKind.Gold;
    }
    else if (pItem.presentid == "3")   // リソース
    {
      transform.FindChild("CostType/Resource").GetComponent<UISprite>().enabled = true;
      pLabel = transform.FindChild("CostNum").GetComponent<UILabel>();
      pLabel.text = GlobalVariable.Instance.NumberSpacing(Num, true);
      m_eCostKind = AssetCostKind.Resource;
    }
    else if (pItem.presentid == "4")  // クリスタル
    {
      transform.FindChild("CostType/Crystal").GetComponent<UISprite>().enabled = true;
      pLabel = transform.FindChild("CostNum").GetComponent<UILabel>();
      pLabel.text = GlobalVariable.Instance.NumberSpacing(Num, true);
      m_eCostKind = AssetCostKind.Crystal;
    }

    pLabel = transform.FindChild("Button/Label").GetComponent<UILabel>();
    pLabel.text = pMsg.GetText(Msg.DLG_RECEIVE_TITLE);
  }

  //------------------
  // 選択状態
  //------------------
  public bool GetSelect()
  {
    return m_bSelect;
  }

  //------------------
  // リセット
  //------------------
  public void Reset()
  {
    m_bSelect = false;
  }

  void InuOnButtonClick(GameObject obj)
  {
    // Any button routed here selects the row; the obj argument is not checked.
    m_bSelect = true;
  }

  //---------------
  // サーバーにアクセスするときに使用する
  //---------------
  public string GetPresentSEQ()
  {
    return m_strPresentSeq;
  }

  public string GetPresentID()
  {
    return m_strPresentID;
  }

  public int GetPresentNum()
  {
    return m_iPresentNum;
  }
  public int GetPaycrystalFlg()
  {
    return m_iPaycrystalFlg;
  }

  public AssetCostKind GetCostKind()
  {
    return m_eCostKind;
  }
}
