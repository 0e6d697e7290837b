/*
 * Builds and animates a sliding panel that lists what goes into an offense: hired reinforcement
 * units, then one hero, then magics. Initalize tears down the previous icons, reuses the hidden
 * template object for the first icon and clones it for the rest. It fills one EmployIconItem per
 * icon and merges repeated unit types into one counted entry. Update slides the panel toward x 167
 * or x 967 each frame depending on the display flag, and raises the close flag once it is fully
 * out. Update also raycasts touches against the icon objects. Callers drive the panel with SetDisp
 * and poll IsDisp, IsClose and IsTouch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EmployItemListManager : MonoBehaviour
{
    /// <summary>
    /// The values equal the outer loop index j in Initalize, which fixes the order: units, then the
    /// hero, then magics.
    /// </summary>
    private enum ListType
    {
        Unit,
        Hero,
        Magic,
        Max
    }

    private InputManager m_pInputMng;

    private Camera m_pNguiCamera;

    private GameObject m_pItemBase;

    /// <summary>
    /// Kept parallel to m_pItemListData: index i in both lists is the same icon. m_iItemNum holds
    /// their shared count.
    /// </summary>
    private List<GameObject> m_pItemListObj;

    private List<EmployIconItem> m_pItemListData;

    private UIScrollView m_pItemListScrollView;

    private GameObject m_pListWindow;

    private Vector3 m_vWindowPos;

    private int m_iItemNum;

    /// <summary>
    /// While true, Update slides the panel in. While false, it slides the panel out.
    /// </summary>
    private bool m_bDispFlag;

    /// <summary>
    /// Set only when the panel reaches the outer limit while closing. Only Initalize clears it.
    /// </summary>
    private bool m_bCloseFlag;

    private bool m_bTouchFlag;
    
    /// <summary>
    /// Parks the panel at x 967, the same outer limit that Update slides back to.
    /// </summary>
    private void Awake()
    {
        float width = 967.0f;
        Vector3 pos = this.transform.localPosition;
        pos.x = width;
        this.transform.localPosition = pos;

        this.m_pInputMng = InputManager.Instance;
        this.m_pNguiCamera = GameObject.Find("UI/Camera").GetComponent("Camera") as Camera;
        this.m_pItemBase = base.transform.FindChild("UnitList/Grid/item").gameObject;
        // The template stays hidden until Initalize reuses it as the first icon.
        this.m_pItemBase.SetActive(false);
        this.m_pItemListScrollView = base.transform.FindChild("UnitList").GetComponent<UIScrollView>();
        this.m_pListWindow = base.transform.FindChild("UnitList/Grid").gameObject;
        this.m_vWindowPos = this.m_pListWindow.GetComponent<UIGrid>().transform.position;
        this.m_pItemListObj = new List<GameObject>();
        this.m_pItemListData = new List<EmployIconItem>();
        this.m_iItemNum = 0;
        base.transform.FindChild("Title").GetComponent<UILabel>().text = MessageManager.Instance.GetText(Msg.CMP_OFFENSE);
    }

    public void Initalize()
    {
        int num = 0;
        int num2 = 0;
        bool flag = false;
        bool flag2 = true;
        EmployIconItem employIconItem = null;
        int capacity = GlobalVariable.Instance.GetOffenceCapacity();
        // Index 0 is the template object itself, so it is only hidden for later reuse. Every later
        // entry is a clone and gets destroyed.
        for (int i = 0; i < this.m_iItemNum; i++)
        {
            GameObject gameObject = this.m_pItemListObj[i];
            this.m_pItemListData[i] = null;
            if (i == 0)
            {
                gameObject.SetActive(false);
            }
            else
            {
                UnityEngine.Object.Destroy(gameObject);
            }
        }
        this.m_pItemListObj.Clear();
        this.m_pItemListData.Clear();
        this.m_iItemNum = 0;

        num = GlobalVariable.Instance.GetUnitDataNum();
        // 勇者の種類を取る
        CharacterType heroType = CharacterType.CHR_NONE;
        // Takes the first non-rental hero in the unit data. If there is none, heroType stays
        // CHR_NONE and the hero pass adds nothing.
        for (int i = 0; i < num; i++)
        {
            UnitInfo unitData = GlobalVariable.Instance.GetUnitData(i);
            if (unitData != null)
            {
                if (CharacterManager.Instance.IsHeroType(unitData.GetCharacterType()))
                {
                    if (!unitData.IsRental())
                    {
                        heroType = unitData.GetCharacterType();
                        break;
                    }
                }
            }
        }
        

        // 1. 援軍ユニット 
        // 2. 勇者 
        // 3. 魔法
        // の順に並べる
        for (int j = 0; j < 3; j++)
        {
            // 援軍ユニットの場合は、援軍ユニットの分だけ回す
            if (j == 0)
            {
                num = GlobalVariable.Instance.GetEmploymentUnitCount();
            }
            // 勇者の場合は１回だけループ
            else if (j == 1)
            {
                num = 1;
            }
            // 魔法の場合は、魔法の数だけ回す
            else
            {
                num = GlobalVariable.Instance.GetMagicDataNum();
            }
            
            EmploymentUnitInfo employUnitData;
            MagicInfo magicInfo;
            MagicTypeInfo magicTypeData;

            // ユニット、勇者、魔法を回す
            for (int i = 0; i < num; i++)
            {
                CharaInfo cgpChrInfo;
                int dataNum;

                employUnitData = null;
                magicInfo = null;
                // 援軍ユニットor勇者の場合
                if (j == (int)ListType.Unit || j == (int)ListType.Hero )
                {
                    if (j == (int)ListType.Unit)
                    {
                        employUnitData = GlobalVariable.Instance.GetEmploymentUnit(i);
                        cgpChrInfo = CharacterManager.Instance.GetCharaInfo(employUnitData.GetCharacterType());
                        dataNum = 1;
                        // Units for which IsCamp is true get no icon and add no count.
                        if (employUnitData.IsCamp())
                        {
                            continue;
                        }
                        flag = false;
                    }
                    else
                    {
                        cgpChrInfo = CharacterManager.Instance.GetCharaInfo(heroType);
                        dataNum = 1;
                        flag = false;
                        // The hero is skipped while its wait time is running, or when no hero was
                        // found above.
                        if (CharacterManager.Instance.IsHeroWaitTime(heroType))
                        {
                            continue;
                        }
                        if (heroType == CharacterType.CHR_NONE)
                        {
                            continue;
                        }
                    }
                }
                // 魔法の場合
                else
                {
                    magicInfo = GlobalVariable.Instance.GetMagicData(i);
                    magicTypeData = MagicManager.Instance.GetMagicTypeInfo(magicInfo.GetMagicType());
                    // A magic's count is its capacity number, so a magic whose capacity is 0 fails
                    // the check below and gets no icon.
                    dataNum = magicInfo.GetCapacityNum();
                    flag = false;
                }
                if (!flag)
                {
                    if (0 < dataNum)
                    {
                        flag2 = true;
                        // Only units are merged. If an icon of the same character type already
                        // exists, that icon is reused and its count is raised. For example, three
                        // hires of one type give one icon that shows 3.
                        if (j == (int)ListType.Unit)
                        {
                            for (int ss = 0; ss < this.m_pItemListData.Count; ss++)
                            {
                                if (this.m_pItemListData[ss].GetCharacterType() == employUnitData.GetCharacterType())
                                {
                                    flag2 = false;
                                    employIconItem = this.m_pItemListData[ss];
                                    break;
                                }
                            }
                        }
                        if (flag2)
                        {
                            GameObject gameObject;
                            // The first icon reuses the template object, so at least one object
                            // always survives the teardown above.
                            if (this.m_iItemNum == 0)
                            {
                                gameObject = this.m_pItemBase;
                            }
                            else
                            {
                                gameObject = (GameObject)UnityEngine.Object.Instantiate(this.m_pItemBase);
                            }
                            gameObject.SetActive(true);
                            // The three-digit pad gives names such as item000 and item012.
                            gameObject.name = "item" + this.m_iItemNum.ToString("d3");
                            // Re-parents the object under the grid and resets its position and
                            // scale so that the grid can lay it out.
                            gameObject.transform.parent = this.m_pListWindow.gameObject.transform;
                            gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
                            gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                            employIconItem = new EmployIconItem();
                            if (j == (int)ListType.Unit || j == (int)ListType.Hero)
                            {
                                CharacterType eType;
                                if (j == (int)ListType.Unit)
                                {
                                    eType = employUnitData.GetCharacterType();
                                }
                                else
                                {
                                    eType = heroType;
                                }
                                // The icon file depends on the unit's current level, and the same
                                // level is passed on for the level label.
                                string path = CharacterManager.Instance.CreateIconFileName(eType, CharacterManager.Instance.GetUnitLevel(eType));
                                Texture2D texture = Resources.Load("design/UI/CharaIcon/" + path) as Texture2D;
                                employIconItem.Initalize(dataNum, eType, gameObject, texture, CharacterManager.Instance.GetUnitLevel(eType));
                            }
                            else
                            {
                                // Magic icons are always loaded with level 0.
                                string path = MagicManager.Instance.CreateIconFileName(magicInfo.GetMagicType(), 0);
                                Texture2D texture = Resources.Load("design/UI/MagicIcon/" + path) as Texture2D;
                                employIconItem.Initalize(dataNum, magicInfo.GetMagicType(), gameObject, texture);
                            }
                            this.m_pItemListData.Add(employIconItem);
                            this.m_pItemListObj.Add(gameObject);
                            this.m_iItemNum++;
                        }
                        else if (employIconItem != null)
                        {
                            employIconItem.AddItemNum();
                        }
                    }
                }
            }
        }
        UIScrollView component = base.transform.FindChild("UnitList").GetComponent<UIScrollView>();
        // Scrolling is enabled only from 8 icons up. For example, 7 icons leave the list fixed,
        // while 8 icons allow scrolling.
        if (this.m_iItemNum < 8)
        {
            component.enabled = false;
        }
        else
        {
            component.enabled = true;
        }
        UIGrid uIGrid = (UIGrid)this.m_pListWindow.GetComponent("UIGrid");
        // Asks the NGUI grid to lay out the rebuilt children again.
        uIGrid.repositionNow = true;
        // Opens the panel and clears close and touch state. The panel is then snapped off-screen
        // so that Update slides it in from x 967.
        this.m_bDispFlag = true;
        this.m_bCloseFlag = false;
        this.m_bTouchFlag = false;
        float width = 967.0f;
        Vector3 pos = this.transform.localPosition;
        pos.x = width;
        this.transform.localPosition = pos;
    }

    public void SetDisp(bool bFlag)
    {
        this.m_bDispFlag = bFlag;
    }

    public bool IsDisp()
    {
        return this.m_bDispFlag;
    }

    public bool IsClose()
    {
        return this.m_bCloseFlag;
    }

    public bool IsTouch()
    {
        return this.m_bTouchFlag;
    }

    private void Start()
    {
    }

    /// <summary>
    /// At 150 per frame, opening from 967 takes six frames: after five frames x is 217, and the
    /// sixth step to 67 clamps to 167. Closing back to 967 also takes six frames, and the close
    /// flag is raised on the last one.
    /// </summary>
    private void Update()
    {
        float num = 150.0f;
        Vector3 localPosition = base.transform.localPosition;
        if (this.m_bDispFlag)
        {
            localPosition.x -= num;
            if (localPosition.x < 167.0f)
            {
                localPosition.x = 167.0f;
            }
        }
        else
        {
            localPosition.x += num;
            if (localPosition.x > 967.0f)
            {
                localPosition.x = 967.0f;
                this.m_bCloseFlag = true;
            }
        }
        base.transform.localPosition = localPosition;
        this._ItemTouchEvent();
    }

    /// <summary>
    /// Clears the touch flag whenever there is no touch. During a touch, the flag is set only when
    /// a ray of length 100 hits one of the icon objects. A touch that hits anything else leaves the
    /// flag as it was.
    /// </summary>
    private void _ItemTouchEvent()
    {
        if (!this.m_pInputMng.IsTouch())
        {
            this.m_bTouchFlag = false;
            return;
        }
        Ray ray = this.m_pNguiCamera.ScreenPointToRay(this.m_pInputMng.GetTouchPos());
        RaycastHit raycastHit;
        if (Physics.Raycast(ray, out raycastHit, 100f))
        {
            int count = this.m_pItemListObj.Count;
            for (int i = 0; i < count; i++)
            {
                GameObject gameObject = this.m_pItemListObj[i];
                if (gameObject == raycastHit.collider.gameObject)
                {
                    this.m_bTouchFlag = true;
                    return;
                }
            }
        }
    }
}
