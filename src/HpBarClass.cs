/*
 * Shows a facility's HP gauge for a short time after its HP changes. The owner calls UpdateHpBar.
 * When HP differs from the last shown value, it scales the gauge by the HP ratio and shows it for
 * 45 Update calls; Update counts those down and hides the gauge. Initialize must run first because
 * it finds the child objects and hides them. After SetParentFacility, the gauge stays hidden for
 * block-type facilities, the start facility and the right staircase.
 */
using UnityEngine;

public class HpBarClass : MonoBehaviour
{
    private MapManager m_pMapMng;                                       // マップマネージャクラス

    private FacilityBaseClass m_pParentFacility;                        // 親の施設ステータスキャッシュ
    private FacilityType m_pParentFacilityType;                        // 親の施設タイプキャッシュ

    private GameObject m_pGuageOffset;                                  // ゲージ位置情報
    private GameObject m_pGuageWindowObj;                               // ゲージウィンドウオブジェ
    private GameObject m_pGuageObj;                                     // ゲージ本体オブジェ

    /// <summary>
    /// Holds -1 until Initialize copies the current HP, so any change before then still counts as a
    /// change.
    /// </summary>
    private int m_iOldHp = -1;                                          // 前回のライフ

    private NumberInfo m_iHP;                                           // HPレベル
    private bool m_bDisp;                                               // 表示しているかどうか
    private int m_iDispTime;                                            // バーの表示時間

    private HpBarColor m_eColor;                                        // バーの表示の色

	void Update () 
	{
        // バー表示中なら
        if (m_bDisp)
        {
            // The countdown runs only while the bar is shown, so m_iDispTime does not go below 0
            // when idle.
            m_iDispTime--;
            // バー表示終了なら
            if (m_iDispTime <= 0)
            {
                m_pGuageWindowObj.SetActive(false);
                m_pGuageObj.SetActive(false);
            }
        }

	}
    /*------------------------------------------------
            ヒットポイントバーの初期化
    ------------------------------------------------*/
    public void Initialize(NumberInfo numberInfo)
    {
        m_pMapMng = MapManager.Instance;

        m_iHP = numberInfo;
        m_pGuageOffset = this.transform.FindChild("offset").gameObject;
        m_pGuageWindowObj = this.transform.FindChild("offset/chr_hpbar_01").gameObject;
        m_pGuageObj = this.transform.FindChild("offset/chr_hpbar_02").gameObject;

        // DispOff uses the gauge objects, so it has to come after the FindChild lookups above.
        DispOff();       // 初期化時は表示OFFにしておく
        // Starting from the current HP keeps the bar hidden until the first real change.
        m_iOldHp = m_iHP.GetValue();    // 現在のHPで初期化

        // バーの色を初期化
        m_eColor = HpBarColor.Green;

    }

    /*------------------------------------------------
            親設定
        引数　親の施設オブジェクト
    ------------------------------------------------*/
    public void SetParentFacility(FacilityBaseClass pBaseClass)
    {
        m_pParentFacility = pBaseClass;
        m_pParentFacilityType = m_pParentFacility.GetFacilityType();
    }

    /*------------------------------------------------
            古いバーの値を更新
        引数　値
    ------------------------------------------------*/
    public void UpdateOldHp(int iVal)
    {
        m_iOldHp = iVal;
    }

    // 色を変更
    public void ChangeColor(HpBarColor eColor)
    {
        Texture pChange;
        string strPath = string.Empty;

        m_eColor = eColor;

        // The textures map as Green to 02, Blue to 04 and Red to 03; the file numbers do not
        // follow the enum order.
        switch (m_eColor)
        {
            case HpBarColor.Green:
                strPath = "chr_hpbar_02";
                break;
            case HpBarColor.Blue:
                strPath = "chr_hpbar_04";
                break;
            case HpBarColor.Red:
                strPath = "chr_hpbar_03";
                break;
        }
        pChange = Resources.Load("design/UI/3D/" + strPath) as Texture;
        // Only the inner gauge texture changes; the window texture stays the same.
        m_pGuageObj.renderer.material.mainTexture = pChange;
    }

    /*------------------------------------------------
            ヒットポイントバーの描画処理
    ------------------------------------------------*/
    public void UpdateHpBar()
    {
        // 値が代わっている時のみ更新を行う
        if (m_iHP.GetValue() != m_iOldHp)
        {
            // 水や入り口に関しては、表示はしない
            if (m_pMapMng != null && m_pParentFacilityType != FacilityType.None)
            {
                // These types return before m_iOldHp is updated, so the check runs again on every
                // call, but the bar is never shown.
                if (m_pMapMng.IsBlockType(m_pParentFacilityType)
                    || m_pParentFacilityType == FacilityType.FacilityStart
                    || m_pParentFacilityType == FacilityType.StaircaseR)
                {
                    return;
                }
            }



            // 変更後の値を設定する
            float fTex = (float)m_iHP.GetValue() / (float)m_iHP.GetMaxValue();


            // バーの増減
            m_pGuageObj.transform.localScale = new Vector3(fTex, 1.0f, 1.0f);

            // 値を更新
            m_iOldHp = m_iHP.GetValue();


            // 表示処理
            m_bDisp = true;
            // Each new change restarts the 45-call countdown, so repeated hits keep the bar
            // visible.
            m_iDispTime = 45;
            m_pGuageWindowObj.SetActive(true);
            m_pGuageObj.SetActive(true);

        }
    }
    /*------------------------------------------------
        非表示設定（外部）
    ------------------------------------------------*/
    public void DispOff()
    {
        m_bDisp = false;
        m_iDispTime = 0;
        m_pGuageWindowObj.SetActive(false);
        m_pGuageObj.SetActive(false);
    }

    /*------------------------------------------------
            位置設定
        引数　座標
    ------------------------------------------------*/
    public void SetPosition(Vector3 vPos)
    {
        // Clearing this object's own position means vPos alone sets where the gauge appears.
        this.transform.localPosition = new Vector3();//自分の要素を初期化しておく
        m_pGuageOffset.transform.localPosition = vPos;
    }

    /*------------------------------------------------
            向きを設定
    ------------------------------------------------*/
    public void SetRotation(Vector3 vRot)
    {
        Vector3 vDefPos = m_pGuageOffset.transform.localPosition;
        Vector3 vOfs = vRot;
        // The 180-degree shift makes the bar face the opposite way. For example, y = 0 becomes
        // -180 and puts the bar at x = -2.155, while y = 90 becomes -90 and keeps it at x =
        // +2.155.
        vOfs.y -= 180.0f;
        vDefPos.x = 2.155f;
        // This is an exact float comparison, so only an input y of exactly 0 or 360 moves the bar
        // to the negative side.
        if (vOfs.y == 180 || vOfs.y == -180)
        {
            vDefPos.x = -(2.155f);
        }
        m_pGuageOffset.transform.localPosition = vDefPos;
        m_pGuageOffset.transform.localRotation = Quaternion.Euler(vOfs);
    }
}
