/*
 * Sets the picture of a facility's type icon to the character or magic icon for the unit's current
 * level. Initalize must run first to cache the offset and Icon children that both SetIcon
 * overloads write to.
 */
using UnityEngine;

public class FacilityIcon : MonoBehaviour
{
    private GameObject m_pOffsetObj;                                    // 位置情報管轄オブジェクト
    private GameObject m_pTypeIconObj;                                  // タイプアイコンオブジェクト

    // Use this for initialization
    void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
        
	}

    public void Initalize()
    {
        m_pOffsetObj = this.transform.FindChild("offset").gameObject;
        m_pTypeIconObj = this.transform.FindChild("offset/Icon").gameObject;
    }

    public void SetIcon(CharacterType eType)
    {
        int iLevel = 0;
        string strIcon = string.Empty;
        Texture pTexIcon = null;

        iLevel = CharacterManager.Instance.GetUnitLevel(eType);          // レベルに応じたアイコン取得
        strIcon = CharacterManager.Instance.CreateIconFileName(eType, iLevel);     // アイコンの画像設定
        pTexIcon = Resources.Load("design/UI/CharaIcon/" + strIcon, typeof(Texture)) as Texture;// 引数で指定した名前
        // The texture is set on the renderer's material; a failed load or a non-texture asset
        // gives null through "as".
        m_pTypeIconObj.renderer.material.mainTexture = pTexIcon;         // 画像をセット

    }

    public void SetIcon(MagicType eType)
    {
        int iLevel = 0;
        string strIcon = string.Empty;
        Texture pTexIcon = null;

        // The level comes from MagicManager, so the icon follows the magic's current level.
        iLevel = MagicManager.Instance.GetMagicLevel(eType);          // レベルに応じたアイコン取得
        strIcon = MagicManager.Instance.CreateIconFileName(eType, iLevel);     // アイコンの画像設定
        pTexIcon = Resources.Load("design/UI/MagicIcon/" + strIcon, typeof(Texture)) as Texture;// 引数で指定した名前
        m_pTypeIconObj.renderer.material.mainTexture = pTexIcon;         // 画像をセット

    }
}
