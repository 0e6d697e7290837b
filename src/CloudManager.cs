/*
 * Finds seven cloud sprites at wake-up and moves each by a random amount scaled by the current
 * clock second. Each frame after that, every cloud moves left at its own speed from the table and
 * jumps back to x = 180 once it reaches -180.
 */
using UnityEngine;
using System;

public class CloudManager : MonoBehaviour
{
    private GameObject[] m_pCloud = new GameObject[7];                                                  // 雲のオブジェクト
    /// <summary>
    /// One speed per cloud index, in local units per frame; the count must match the seven names
    /// searched in Awake.
    /// </summary>
    private float[] m_fCloudSpeedTable = new float[7] {0.035f, 0.025f, 0.046f, 0.039f, 0.06f, 0.08f, 0.15f};   // 雲の速度テーブル

    void Awake()
    {
        for (int i = 0; i < 7; ++i)
        {        
            // The clock second minus 30 gives -30 to 29, so the size and direction of the start
            // offset depend on when the scene loads.
            float fValue = DateTime.Now.Second - 30;
            int iTemp = UnityEngine.Random.Range(0, 10)- 5;
            //位置情報を取得
            m_pCloud[i] = GameObject.Find("bg/2D/Cloud/cloud02_" + i.ToString("d2"));
            Vector3 vPos = m_pCloud[i].transform.localPosition;
            // Random.Range with int bounds excludes the upper bound, so iTemp runs from -5 to 4.
            // For example, second 40 and iTemp 3 give an offset of (0.6, 1.5).
            Vector3 vPlus = new Vector3(fValue * 0.02f * iTemp, fValue * 0.05f * iTemp, 0.0f); 
            vPos += vPlus;
            m_pCloud[i].transform.localPosition = vPos;
        }
    }


	// Update is called once per frame
	void Update () 
	{
        // 雲の移動処理
        for (int i = 0; i < 7; ++i)
        {
            Vector3 vPos = m_pCloud[i].transform.localPosition;
            vPos.x -= m_fCloudSpeedTable[i];
            // The jump from -180 to 180 makes a 360-unit loop; y stays where Awake put it.
            if (vPos.x <= -180.0f)
            {
                vPos.x = 180.0f;
            }
            m_pCloud[i].transform.localPosition = vPos;
        }
	}
}
