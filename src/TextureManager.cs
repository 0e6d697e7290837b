using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// テクスチャ管理
/// </summary>
public class TextureManager : MonoBehaviour
{
    // アセットバンドルの管理クラス
    private AssetBundleManager m_pAssetBundleMng;

    // テクスチャータイプごとに配列格納
    private List<TextureInfo> m_pTexList;

    // マテリアル配列格納
    private List<MaterialInfo> m_pMaterialList;

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Initialize() 
    {
        // アセットバンドルの管理クラス
        m_pAssetBundleMng = AssetBundleManager.Instance;
        // Calling Initialize with an empty name and null on each entry before clearing drops every
        // cached reference, so a second Initialize starts from an empty cache.
        if (m_pTexList != null)
        {
            for (int i = 0; i < m_pTexList.Count; i++)
            {
                m_pTexList[i].Initialize(string.Empty, null);
            }
            m_pTexList.Clear();
        }
        if (m_pMaterialList != null)
        {
            for (int i = 0; i < m_pMaterialList.Count; i++)
            {
                m_pMaterialList[i].Initialize(string.Empty, null);
            }
            m_pMaterialList.Clear();
        }
        // Fresh lists are built after the old ones are emptied, so the cache is empty after every
        // call, including the first one when both lists are still null.
        m_pTexList = null; m_pMaterialList = null;
        // テクスチャータイプごとに配列格納
        m_pTexList = new List<TextureInfo>();
        // マテリアル配列格納
        m_pMaterialList = new List<MaterialInfo>();
    }

    /// <summary>
    /// テクスチャ取得取得.
    /// 戻り値	Texture	取得したもの.
    /// 引数（1）	string	取得する名前.
    /// 引数（2）	bool	※指定しなければfalse. false:なければ同期ロードして生成して取得を実行.
    /// </summary>
    public Texture GetTexture(string name, bool bNotFoundExit = false) 
    {
        // This is a linear search by exact name. The first entry with a matching name wins, and
        // the Add methods do not check for duplicate names.
        for (int i = 0; i < m_pTexList.Count; i++)
        {
            if (name == m_pTexList[i].GetName())
            {
                return m_pTexList[i].GetTexture();
            }
        }
        // なければ終了
        if (bNotFoundExit)
        {
            return null;
        }
        // なければ同期ロード
        Texture pTex = AddTexture(name);
        return pTex;
    }

    /// <summary>
    /// The asynchronous overload calls Callback straight away on a hit. On a miss it hands the
    /// callback to the asset bundle manager and does not add the result to m_pTexList.
    /// </summary>
    public void GetTexture(string name, AssetBundleManager.onLoadComplete Callback) 
    {
        // あればそのまま返却、なければアセットバンドルから読み込み
        for (int i = 0; i < m_pTexList.Count; i++)
        {
            if (name == m_pTexList[i].GetName())
            {
                Callback(null, m_pTexList[i].GetTexture());
                return;
            }
        }
        m_pAssetBundleMng.LoadData(name, "CharacterTexture", null, 1, Callback);
    }

    /// <summary>
    /// テクスチャを追加.
    /// 戻り値	Texture	取得したもの.
    /// 引数	string	名前.
    /// </summary>
    public Texture AddTexture(string name) 
    {
        // The loaded resource is instantiated rather than stored directly, so the cache holds its
        // own copy. A failed load reaches Instantiate with whatever ResourceLoad returned.
        Texture tex = (Texture)Instantiate(GlobalVariable.ResourceLoad(name));
        TextureInfo info = new TextureInfo(name, tex);
        m_pTexList.Add(info);
        return tex;
    }

    /// <summary>
    /// テクスチャを追加.
    /// 戻り値	Texture	取得したもの.
    /// 引数　（1）	string	名前.
    /// 引数　（2）	Texture	セットするテクスチャ.
    /// </summary>
    public Texture AddTexture(string name, Texture pNewTex) 
    {
        // This stores the given texture as it is, without instantiating it, and does not check
        // whether the name is already cached.
        TextureInfo info = new TextureInfo(name, pNewTex);
        m_pTexList.Add(info);
        return pNewTex;
    }

    /// <summary>
    /// マテリアル取得取得.
    /// 戻り値	Material	取得したもの.
    /// 引数	string	取得する名前.
    /// </summary>
    public Material GetMaterial(string name)
    {
        // Unlike GetTexture, this never loads anything. A miss returns null.
        for (int i = 0; i < m_pMaterialList.Count; i++)
        {
            if (name == m_pMaterialList[i].GetName())
            {
                return m_pMaterialList[i].GetMaterial();
            }
        }
        return null;
    }

    /// <summary>
    /// マテリアル追加.
    /// 戻り値	Material	取得したもの.
    /// 引数（1）	string	名前.
    /// 引数（2）	Material	セットするマテリアル.
    /// </summary>
    public Material AddMaterial(string name, Material pNewMat) 
    {
        MaterialInfo info = new MaterialInfo(name, pNewMat);
        m_pMaterialList.Add(info);
        return pNewMat;
    }
}
