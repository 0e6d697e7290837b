/*
 * Shows the cursor image that matches the current cursor type. SetCursorType stores the type and
 * calls _DispIcon to turn the matching child image on and the others off. The other methods show,
 * hide, move or scale the whole object without changing the image.
 */
using UnityEngine;

public class ControlIconManager : MonoBehaviour
{
    private GameObject m_pControlIconObj;                           // 操作アイコンオブジェクト
    private GameObject[] m_pIconObj;                                // 操作アイコンオブジェクト画像配列
    private CursorType m_eType;                                     // 現在の操作タイプ

	// Use this for initialization
	void Awake () 
	{
        m_pControlIconObj = this.gameObject;
        m_pControlIconObj.SetActive(true);
        // The array is indexed by CursorType's numeric value. Only slot 1 is filled, from the
        // "Point" child, so Point is the only type with an image.
        m_pIconObj = new GameObject[2];
        m_pIconObj[1] = this.transform.FindChild("Point").gameObject;
        m_eType = CursorType.Point;
        // Awake sets Point and refreshes once, so the Point image is on before any SetCursorType
        // call.
        _DispIcon();

	}

    // 操作アイコン表示・非表示設定
    public void SetActive(bool bFlag)
    {
        m_pControlIconObj.SetActive(bFlag);
    }

    // 操作アイコン位置設定
    public void SetPosition(Vector3 vPos)
    {
        m_pControlIconObj.transform.localPosition = vPos;
    }

    // 操作アイコン位置取得
    public Vector3 GetPosition()
    {
        return m_pControlIconObj.transform.localPosition;
    }

    // 操作アイコン表示サイズ設定
    public void SetScale(Vector3 vScale)
    {
        m_pControlIconObj.transform.localScale = vScale;
    }

    // 操作アイコン表示サイズ取得
    public Vector3 GetScale()
    {
        return m_pControlIconObj.transform.localScale;
    }

    // 操作アイコンの画像設定
    public void SetCursorType(CursorType eMode)
    {
        m_eType = eMode;
        _DispIcon();
    }

    // 操作アイコンの画像取得
    public CursorType GetCursorType()
    {
        return m_eType;
    }

    // 操作アイコンの表示
    private void _DispIcon()
    {
        // Slot 0 is never assigned, so this loop only works when the type cast from 0 is None and
        // gets skipped. A stored type outside the first two values leaves every image off.
        for (int i = 0; i < 2; ++i)
        {
            CursorType eType = (CursorType)i;
            if (eType == CursorType.None)
            {
                continue;
            }
            if (eType == m_eType)
            {
                m_pIconObj[i].SetActive(true);
            }
            else
            {
                m_pIconObj[i].SetActive(false);
            }
        }
    }

    // Use this for initialization
    void Start () 
	{
        
	}	

    // Update is called once per frame
    void Update () 
	{
        
	}
}
