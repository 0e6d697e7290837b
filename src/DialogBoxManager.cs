/*
 * Runs one reusable dialog box whose buttons, labels and icons are switched on per BtnType, and
 * reports what was pressed through flags that calling code polls. Awake caches the child objects
 * once; each Initialize call (directly or through InitErrorDialog or InitFriendRequestDialog)
 * hides everything with AllDispOff, shows the set for the current type with SetDisp, fills the
 * labels and clears the flags. InuOnButtonClick, also reached from the back key in Update, sets
 * the flags. A friend request confirmation is the one flow that does its own networking: it sends
 * a request, turns the box into a Connecting dialog, and Update polls the reply until it shows a
 * result or an error dialog.
 */
using UnityEngine;
using LitJson;

public class DialogBoxManager : MonoBehaviour
{
    /// <summary>
    /// Only Connecting makes Update do work. Initialize resets the state to None for every type but
    /// Connecting, which also ends any polling.
    /// </summary>
    private enum State
    {
        None,
        Connecting,
    };

    /// <summary>
    /// Checked on friend request dialogs so the tutorial can block closing them and be stepped
    /// forward as the request is sent and answered.
    /// </summary>
    private TutorialManager m_pTutorialMng;
    
    private State m_eState; //Update内の処理選択
    private GameObject m_pCloseBtnObj; //閉じるボタン
    private GameObject m_pCanselBtnObj; //いいえボタン
    private GameObject m_pSelectOkBtnObj; //はいボタン
    private GameObject m_pOkBtnObj; //はいボタン
    private GameObject m_pShopBtnObj; //ショップへボタン
    private GameObject m_pCrystalBtnObj; //購入ボタン
    private GameObject[] m_pBtnItemTypeObj; //購入ボタンのアイコン
    private GameObject m_pPresentMessageObj; //プレゼント用メッセージ
    private GameObject m_pLangBtnObj; //言語選択ボタン
    private GameObject m_pJapaneseBtnObj; //日本語ボタン
    private GameObject m_pEnglishBtnObj; //英語ボタン
    private GameObject m_pTChineseBtnObj; //繁体字ボタン
    private GameObject m_pFacebookBtnObj; // FBボタン
    private GameObject m_pRetryBtnObj; // FBリトライボタン
    private UILabel m_pUserID = null; //ユーザー番号
    private BtnType m_eType; //ボタンタイプ
    private BtnItemType m_eItemType; //アイテム取得ダイアログ
    private bool m_bClose; //閉じる、いいえ
    private bool m_bOk; //はい
    private bool m_bShop; //ショップへボタン
    private bool m_bCrystal; //購入ボタン
    private bool m_bJapanese; //日本語ボタン
    private bool m_bEnglish; //英語ボタン
    private bool m_bTChinese; //繁体字ボタン
    private bool m_bFacebook; //Facebookボタン
    private int m_iResourceBuyValue; //素材購入ダイアログ用
    private bool m_bResourceBuy; //素材購入ダイアログ用
    private bool m_bRemovalObj; //素材購入用転送オブジェクト削除
    /// <summary>
    /// Set by _FriendRequest and read each frame by _FriendRequestProc. Initialize with any type
    /// other than Connecting sets it to null, so the order of the calls in InuOnButtonClick
    /// matters.
    /// </summary>
    private ConnectionInfo m_pConnectInfo; //通信情報

    /// <summary>
    /// Stored by InitFriendRequestDialog and used later, when the request is sent and when its
    /// result or error message is built.
    /// </summary>
    private string m_strFriendID;
    private string m_strFriendName;

    /// <summary>
    /// Assigned before Initialize in InitErrorDialog because SetDisp reads it to choose the OK
    /// button label for code "0018".
    /// </summary>
    public string m_strErrorCode; //エラーコード表示用

    //初期設定
    void Awake()
    {
        m_pTutorialMng = TutorialManager.Instance;

        //ボタン
        if (transform.FindChild("CloseBtn")){
            m_pCloseBtnObj = transform.FindChild("CloseBtn").gameObject;
        }
        if (transform.FindChild("SelectBtn/CanselBtn")){
            m_pCanselBtnObj = transform.FindChild("SelectBtn/CanselBtn").gameObject;
        }
        if (transform.FindChild("SelectBtn/OkBtn")){
            m_pSelectOkBtnObj = transform.FindChild("SelectBtn/OkBtn").gameObject;
        }
        if (transform.FindChild("OkBtn")){
            m_pOkBtnObj = transform.FindChild("OkBtn").gameObject;
        }
        if (transform.FindChild("ShopBtn")){
            m_pShopBtnObj = transform.FindChild("ShopBtn").gameObject;
        }
        if (transform.FindChild("CrystalBtn")){
            m_pCrystalBtnObj = transform.FindChild("CrystalBtn").gameObject;
        }
        if (transform.FindChild("PresentMessage")){
            m_pPresentMessageObj = transform.FindChild("PresentMessage").gameObject;
        }
        if (transform.FindChild("LangBtn")){
            m_pLangBtnObj = transform.FindChild("LangBtn").gameObject;
        }
        if (transform.FindChild("UserID")){
            m_pUserID = transform.FindChild("UserID").GetComponent<UILabel>();
        }
        if (transform.FindChild("FacebookBtn/FacebookBtn")){
            m_pFacebookBtnObj = transform.FindChild("FacebookBtn/FacebookBtn").gameObject;
        }
        if (transform.FindChild("FacebookBtn/RetryBtn")){
            m_pRetryBtnObj = transform.FindChild("FacebookBtn/RetryBtn").gameObject;
        }
        
        //アイテム
        m_pBtnItemTypeObj = new GameObject[4];
        if (m_pCrystalBtnObj){
            m_pBtnItemTypeObj[0] = m_pCrystalBtnObj.transform.FindChild("Mana").gameObject;
            m_pBtnItemTypeObj[1] = m_pCrystalBtnObj.transform.FindChild("Gold").gameObject;
            m_pBtnItemTypeObj[2] = m_pCrystalBtnObj.transform.FindChild("Crystal").gameObject;
            m_pBtnItemTypeObj[3] = m_pCrystalBtnObj.transform.FindChild("Resource").gameObject;
        }

        //言語選択
        if (m_pLangBtnObj) {
            if (m_pLangBtnObj.transform.FindChild("Japanese")){
                m_pJapaneseBtnObj = m_pLangBtnObj.transform.FindChild("Japanese").gameObject;
            }
            if (m_pLangBtnObj.transform.FindChild("English")){
                m_pEnglishBtnObj = m_pLangBtnObj.transform.FindChild("English").gameObject;
            }
            if (m_pLangBtnObj.transform.FindChild("TChinese")){
                m_pTChineseBtnObj = m_pLangBtnObj.transform.FindChild("TChinese").gameObject;
            }
        }
        
        // 汎用ラベル表示切替
        MessageManager MsgMng = MessageManager.Instance;
        if (m_pCanselBtnObj){
            m_pCanselBtnObj.transform.FindChild("Label").GetComponent<UILabel>().text = MsgMng.GetText(Msg.DLG_BTN_NO);
        }
        if (m_pSelectOkBtnObj) {
            m_pSelectOkBtnObj.transform.FindChild("Label").GetComponent<UILabel>().text = MsgMng.GetText(Msg.DLG_BTN_YES);
        }
        if (m_pOkBtnObj) {
            m_pOkBtnObj.transform.FindChild("Label").GetComponent<UILabel>().text = MsgMng.GetText(Msg.DLG_BTN_YES);
        }
        if (m_pShopBtnObj){
            m_pShopBtnObj.transform.FindChild("Label").GetComponent<UILabel>().text = MsgMng.GetText(Msg.DLG_BTN_SHOP);
        }
       
        //FB関連
        if (m_pFacebookBtnObj) {
            m_pFacebookBtnObj.transform.FindChild("Label").GetComponent<UILabel>().text = MsgMng.GetText(Msg.IFO_FACEBOOK_LABEL);
        }
        if(m_pRetryBtnObj) {
            m_pRetryBtnObj.transform.FindChild("Label").GetComponent<UILabel>().text = MsgMng.GetText(Msg.DLG_RETRY_MSG);
        }


        m_pConnectInfo = null;
        GlobalVariable.Instance.ChangeUILabelFont(gameObject);
    }

    //ダイアログ取得
    public void Initialize(BtnType eType, string sTitle, string sLabel, bool bDirectFont = false, int iCrystalNum = 0, BtnItemType eItemType = BtnItemType.Crystal, string sWarningText = "")
    {
        MessageManager MsgMng = MessageManager.Instance;

        // Reset first, so a dialog reused after a Connecting one stops polling unless it is itself
        // a Connecting dialog.
        m_eState = State.None;

        m_eType = eType;
        m_eItemType = eItemType;
        //通信状態設定
        if (eType == BtnType.Connecting){
            m_eState = State.Connecting;
        }else{
            // Dropping the connection here means a later poll cannot act on a reply meant for an
            // earlier dialog.
            m_pConnectInfo = null;
        }

        //初期化
        AllDispOff();
        SetDisp();

        //タイトル設定
        UILabel objLabel = transform.FindChild("Title").GetComponent<UILabel>();
        objLabel.text = sTitle;

        //警告メッセージ初期化
        if (transform.FindChild("WarningMessage") != null && transform.FindChild("WarningDirectMessage") != null) {
            objLabel = transform.FindChild("WarningMessage").GetComponent<UILabel>();
            objLabel.text = string.Empty;
            objLabel = transform.FindChild("WarningDirectMessage").GetComponent<UILabel>();
            objLabel.text = string.Empty;
        }

        //フォントの直接設定
        if (!bDirectFont) {
            //ラベル設定（直接フォント設定以外）
            objLabel = transform.FindChild("Message").GetComponent<UILabel>();
            objLabel.text = sLabel;
            objLabel = transform.FindChild("DirectMessage").GetComponent<UILabel>();
            objLabel.text = string.Empty;
            if (transform.FindChild("Message2") != null) {
                objLabel = transform.FindChild("Message2").GetComponent<UILabel>();
                objLabel.text = string.Empty;
            }

            if (transform.FindChild("WarningMessage") != null && transform.FindChild("WarningDirectMessage") != null && sWarningText != string.Empty) {
                objLabel = transform.FindChild("WarningMessage").GetComponent<UILabel>();
                objLabel.text = sWarningText;
                Vector3 localPos = transform.FindChild("Message").transform.localPosition;
                // When a warning is shown, the main Message label is raised to y = 70 to leave
                // room below it. This happens in both font branches.
                localPos.y = 70.0f;
                transform.FindChild("Message").transform.localPosition = localPos;
            }
        }
        if (bDirectFont) {
            //ラベル設定（直接フォント設定）
            objLabel = transform.FindChild("Message").GetComponent<UILabel>();
            objLabel.text = string.Empty;
            objLabel = transform.FindChild("DirectMessage").GetComponent<UILabel>();
            objLabel.text = sLabel;
            
            if (transform.FindChild("WarningMessage") != null && transform.FindChild("WarningDirectMessage") != null && sWarningText != string.Empty) {
                objLabel = transform.FindChild("WarningDirectMessage").GetComponent<UILabel>();
                objLabel.text = sWarningText;
                Vector3 localPos = transform.FindChild("Message").transform.localPosition;
                localPos.y = 70.0f;
                transform.FindChild("Message").transform.localPosition = localPos;
            }
        }

        //購入ボタン設定
        if (m_eType == BtnType.CrystalBtn){
            objLabel = m_pCrystalBtnObj.transform.FindChild("Label").GetComponent<UILabel>();
            objLabel.text = iCrystalNum.ToString();

            // Turns on the one currency icon that matches the item type. AllDispOff has already
            // hidden all four.
            m_pBtnItemTypeObj[(int)m_eItemType].SetActive(true);
        }else if (m_eType == BtnType.PresentBtn){
            // objLabel still points to the last label assigned above, so this empties that label
            // before the present text is written.
            objLabel.text = string.Empty;
            objLabel = transform.FindChild("PresentMessage/Message").GetComponent<UILabel>();
            // For a present, iCrystalNum is the amount received, shown inside the confirmation
            // text. For example, 500 becomes "500" in the DLG_RECEIVE_CONFIRMATION_MSG template.
            objLabel.text = MsgMng.GetText(Msg.DLG_RECEIVE_CONFIRMATION_MSG, iCrystalNum.ToString());
            UISprite objSprite = transform.FindChild("PresentMessage/Panel/Gold").GetComponent<UISprite>();
            // All four item sprites are disabled, and then only the one matching eItemType is
            // enabled again.
            objSprite.enabled = false;
            objSprite = transform.FindChild("PresentMessage/Panel/Mana").GetComponent<UISprite>();
            objSprite.enabled = false;
            objSprite = transform.FindChild("PresentMessage/Panel/Resource").GetComponent<UISprite>();
            objSprite.enabled = false;
            objSprite = transform.FindChild("PresentMessage/Panel/Crystal").GetComponent<UISprite>();
            objSprite.enabled = false;

            if (eItemType == BtnItemType.Gold){
                objSprite = transform.FindChild("PresentMessage/Panel/Gold").GetComponent<UISprite>();
            }else if (eItemType == BtnItemType.Mana){
                objSprite = transform.FindChild("PresentMessage/Panel/Mana").GetComponent<UISprite>();
            }else if (eItemType == BtnItemType.Resource){
                objSprite = transform.FindChild("PresentMessage/Panel/Resource").GetComponent<UISprite>();
            }else if (eItemType == BtnItemType.Crystal){
                objSprite = transform.FindChild("PresentMessage/Panel/Crystal").GetComponent<UISprite>();
            }
            objSprite.enabled = true;
        }else if (m_eType == BtnType.ErrorBtn){
            // エラーダイアログなら
            string strID = string.Empty;
            // An empty server PID leaves the ID blank. Otherwise the PID is parsed as an int and
            // reformatted by NumberSpacing before it goes into the user ID label after a line
            // break.
            if (GlobalVariable.Instance.GetServerPID() != string.Empty){
                strID = GlobalVariable.Instance.NumberSpacing(int.Parse(GlobalVariable.Instance.GetServerPID()), true);
            }
            
            m_pUserID.text = MsgMng.GetText(Msg.TIL_USER_ID_LABEL, "\n" + strID);
        }
      
        // Clears any press left from the dialog's previous use so callers don't act on it again,
        // and blocks the map's collect button while the dialog is open.
        AllFlagOff();//フラグ初期化
        MapManager.Instance.SetCollectButtonTouch(false);
    }

    //ダイアログメッセージ更新
    public void UpdateMessage(string text){
        UILabel objLabel = transform.FindChild("Message").GetComponent<UILabel>(); 
        objLabel.text = text;
    }
    
    // 赤色のメッセージ追加
    public void AddRedMessage(string text) {
        // Message2 is placed half of Message's height below Message's position. For example,
        // Message at y = 70 with height 40 puts the red text at y = 50. Message2 keeps the
        // position it gets here until the next AddRedMessage call.
        UILabel objLabel = transform.FindChild("Message").GetComponent<UILabel>(); // 白いラベル
        UILabel objMessage = transform.FindChild("Message2").GetComponent<UILabel>(); // 赤いラベル
        objMessage.text = text;
        Vector3 pos = objLabel.transform.localPosition;
        pos.y -= objLabel.height / 2;
        objMessage.transform.localPosition = pos;
    }

    //エラー初期化
    public void InitErrorDialog(string code, string text = ""){
        bool bDirectFont = false;
        MessageManager MsgMng = MessageManager.Instance;
        string strTitle;
        string strLabel;
        BtnType eType = BtnType.ErrorBtn;

        m_strErrorCode = code;
        // The default text is the generic network error with the code filled in. The checks below
        // replace it for known codes.
        strTitle = MsgMng.GetText(Msg.DLG_CONNECT_ERROR_TITLE);
        strLabel = MsgMng.GetText(Msg.DLG_NETWORK_ERROR_2, code);
     
        // A '5' in the second character selects the connection error text. For example, "0507",
        // which _FriendRequestProc uses for an unreadable reply, gets DLG_CONNECT_ERROR_MSG.
        // "0500" and "0599" also match, but their own branches below replace the text.
        if (code[1] == '5'){
            strLabel = MsgMng.GetText(Msg.DLG_CONNECT_ERROR_MSG, code);
        }

        if (code == "0001"){
            // Code "0001" gets the no-network text only when the device reports no reachability.
            // Otherwise it keeps the text chosen above.
            if (Application.internetReachability == NetworkReachability.NotReachable){
                strLabel = MsgMng.GetText(Msg.DLG_NETWORK_ERROR);
            }
        }
        else if (code == "0018"){
            strLabel = MsgMng.GetText(Msg.DLG_NEW_APP_MSG);
        }
        else if (code == "0500") {
            strLabel = MsgMng.GetText(Msg.DLG_SAVEDATA_ERROR, text);
        }
        else if (code == "0130") {
            strLabel = MsgMng.GetText(Msg.DLG_FRIEND_ERR_FULL);
        }
        else if (code == "0131") {
            strLabel = MsgMng.GetText(Msg.DLG_FRIEND_ERR_PARTNER_FULL);
        }
        else if (code == "0132") {
            // For "0132", text is the target player's name, as passed by _FriendRequestProc, and
            // the message is shown in the direct-font label.
            strLabel = MsgMng.GetText(Msg.DLG_FRIEND_ERR_REQUEST_ALREADY, text);
            bDirectFont = true;
        }
        else if (code == "0599"){
            strTitle = MsgMng.GetText(Msg.DLG_TIME_LIMIT_TITLE);
            strLabel = MsgMng.GetText(Msg.DLG_TIME_LIMIT_MSG);
        }
        else if (code == "9000") {
            strLabel = MsgMng.GetText(Msg.DLG_SERVER_MAINTENANCE_MSG_2, text);
            // A maintenance error uses the Facebook layout, which shows the Facebook and retry
            // buttons and hides the close button, instead of the error layout.
            eType = BtnType.Facebook;
        }

        Initialize(eType, strTitle, strLabel, bDirectFont, 0, BtnItemType.Crystal, string.Empty);

        // Initialize fills the user ID label for ErrorBtn, so the time limit dialog must clear it
        // afterwards.
        if (code == "0599"){
            m_pUserID.text = string.Empty;
        }
    }
    
    /// <summary>
    /// Serialized by LitJson in _FriendRequest. The field name becomes the JSON key of the request
    /// body.
    /// </summary>
    private struct _FriendRequest_send_info
    {
        public string applypid;
    }

    public void InitFriendRequestDialog(string pid, string userName, Msg eType = Msg.DLG_FRIEND_REQUEST_MSG){
        MessageManager MsgMng = MessageManager.Instance;

        m_strFriendID = pid;
        m_strFriendName = userName;

        // Shown with the direct font. eType lets callers change the message template, which
        // receives the user name.
        Initialize(BtnType.FriendRequest, MsgMng.GetText(Msg.DLG_FRIEND_REQUEST_TITLE), MsgMng.GetText(eType, m_strFriendName), true);
    }

    //フラグ初期化
    public void AllFlagOff()
    {
        m_bClose = false;
        m_bOk = false;
        m_bShop = false;
        m_bCrystal = false;
        m_bJapanese = false;
        m_bEnglish = false;
        m_bTChinese = false;
        m_bFacebook = false;
        m_bResourceBuy = false;
        m_bRemovalObj = false;
    }

    //表示ボタン切替
    public void SetDisp()
    {
        MessageManager MsgMng = MessageManager.Instance;

        // The close button starts visible. The error, connecting, language and Facebook layouts
        // below turn it off so those dialogs can't simply be dismissed.
        if (m_pCloseBtnObj){
            m_pCloseBtnObj.SetActive(true);
        }
        if (m_pOkBtnObj) {
            // The shared OK button is reset to the "Yes" label on every call because the error
            // layout below relabels it as retry or store, and the object is reused.
            m_pOkBtnObj.transform.FindChild("Label").GetComponent<UILabel>().text = MsgMng.GetText(Msg.DLG_BTN_YES);
        }

        if (m_eType == BtnType.OkBtn){
            m_pOkBtnObj.SetActive(true);

        }else if (m_eType == BtnType.SelectBtn || m_eType == BtnType.PurchaseBtn || m_eType == BtnType.FriendRequest){
            m_pCanselBtnObj.SetActive(true);
            m_pSelectOkBtnObj.SetActive(true);

        }else if (m_eType == BtnType.ShopBtn){
            m_pShopBtnObj.SetActive(true);

        }else if (m_eType == BtnType.CrystalBtn){
            m_pCrystalBtnObj.SetActive(true);

        }else if (m_eType == BtnType.ErrorBtn){
            if (m_pOkBtnObj) {
                m_pOkBtnObj.transform.FindChild("Label").GetComponent<UILabel>().text = MsgMng.GetText(Msg.DLG_RETRY_MSG);
            }

            // Code "0018" turns the OK button into a link to the store instead of a retry.
            if (m_strErrorCode == "0018"){
                m_pOkBtnObj.transform.FindChild("Label").GetComponent<UILabel>().text = MsgMng.GetText(Msg.DLG_GOTO_PLAY_STORE);
            }

            m_pOkBtnObj.SetActive(true);
            m_pCloseBtnObj.SetActive(false);
            
        }else if (m_eType == BtnType.PresentBtn){
            m_pOkBtnObj.SetActive(true);
            m_pPresentMessageObj.SetActive(true);

        }else if (m_eType == BtnType.Connecting){
            m_pCloseBtnObj.SetActive(false);

        }else if (m_eType == BtnType.Langage){
            m_pLangBtnObj.SetActive(true);
            m_pCloseBtnObj.SetActive(false);

        }else if (m_eType == BtnType.Facebook){
            m_pFacebookBtnObj.SetActive(true);
            m_pRetryBtnObj.SetActive(true);
            m_pCloseBtnObj.SetActive(false);
        }
    }

    //表示をすべて消す
    public void AllDispOff()
    {
        // Unlike the optional objects further down, these six are used without a null test.
        m_pCanselBtnObj.SetActive(false);
        m_pSelectOkBtnObj.SetActive(false);
        m_pOkBtnObj.SetActive(false);
        m_pShopBtnObj.SetActive(false);
        m_pCrystalBtnObj.SetActive(false);
        m_pPresentMessageObj.SetActive(false);
        if (m_pLangBtnObj) {
            m_pLangBtnObj.SetActive(false);
        }

        if (m_pUserID) { // ユーザー番号の部分
            m_pUserID.text = string.Empty;
        }

        if (m_pFacebookBtnObj) {
            m_pFacebookBtnObj.SetActive(false);
        }
        if (m_pRetryBtnObj) {
            m_pRetryBtnObj.SetActive(false);
        }

        // Hides all four currency icons under the purchase button. Initialize turns one back on
        // for CrystalBtn.
        for (int i = 0; i < 4; i++){
            m_pBtnItemTypeObj[i].SetActive(false);
        }
    }
    
    //取得用
    public void SetBtnType(BtnType eType){
        m_eType = eType;
    }

    public BtnType GetBtnType(){
        return m_eType;
    }

    public bool IsClose()
    {
        return m_bClose;
    }

    public bool IsOk()
    {
        return m_bOk;
    }

    public bool IsShop()
    {
        return m_bShop;
    }

    public bool IsCrystal()
    {
        return m_bCrystal;
    }
    
    public bool IsJapanese(){
        return m_bJapanese;
    }
    public bool IsEnglish(){
        return m_bEnglish;
    }
    public bool IsTChinese(){
        return m_bTChinese;
    }
    public bool IsFacebook() {
        return m_bFacebook;
    }

    public string GetErrorCode()
    {
        return m_strErrorCode;
    }

    /// <summary>
    /// Holds a resource-purchase amount and two flags for the calling code to read back. Only the
    /// flags are cleared by AllFlagOff on the next Initialize.
    /// </summary>
    public void SetResorceBuy(int iValue, bool bFlag, bool bRemoval = false)
    {
        m_iResourceBuyValue = iValue;
        m_bResourceBuy = bFlag;
        m_bRemovalObj = bRemoval;
    }

    public int GetResourceBuyValue()
    {
        return m_iResourceBuyValue;
    }

    public bool IsResourceBuy()
    {
        return m_bResourceBuy;
    }

    public bool IsRemovalObj()
    {
        return m_bRemovalObj;
    }

    //更新
    void Update()
    {
        // The back key acts as a press of the close button, or of the OK button when there is no
        // close button. The early return skips polling for that frame.
        if (GlobalVariable.Instance.IsPressBackKey()){
			if (m_pCloseBtnObj) {
				InuOnButtonClick(m_pCloseBtnObj);
			}else{
				InuOnButtonClick(m_pOkBtnObj);
			}
            return;
        }
        
        switch (m_eState){
        case State.Connecting:
            _FriendRequestProc();
            break;
        }
    }
    
    //ボタン選択
    public void InuOnButtonClick(GameObject obj)
    {
        // Ignores every button, including the back key, while a friend request is in progress.
        if (m_eState != State.None) {
            return;
        }

        if (m_eType == BtnType.FriendRequest) {
            // While the tutorial is running, a friend request dialog can't be closed or declined,
            // so the player is led on to OK.
            if (m_pTutorialMng.IsProcess()) {
                if (obj == m_pCloseBtnObj || obj == m_pCanselBtnObj) {
                    return;
                }
            }
        }

        //閉じる、いいえ
        if (obj == m_pCloseBtnObj || obj == m_pCanselBtnObj){
            m_bClose = true;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_CANCEL);
        }
        //ショップへ
        else if (obj == m_pShopBtnObj){
            m_bShop = true;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER);
        }
        //購入ボタン
        else if (obj == m_pCrystalBtnObj){
            // Most choices also set m_bClose, so a caller watching IsClose can close the dialog
            // and then check which other flag is set.
            m_bCrystal = true;
            m_bClose = true;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER);
        }
        //日本語で決定
        else if (obj == m_pJapaneseBtnObj){
            m_bJapanese = true;
            m_bClose = true;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER);
        }
        //英語で決定
        else if (obj == m_pEnglishBtnObj){
            m_bEnglish = true;
            m_bClose = true;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER);
        }
        //繁体字で決定
        else if (obj == m_pTChineseBtnObj){
            m_bTChinese = true;
            m_bClose = true;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER);
        }
        // FB
        else if (obj == m_pFacebookBtnObj) {
            m_bFacebook = true;
            m_bClose = true;
            SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER);
        }
        // その他（「はい」、素材購入確認、受け取りで使用）
        else {
            m_bOk = true;
            m_bClose = true;
            if (m_eType == BtnType.PurchaseBtn){
                SoundManager.Instance.PlaySE(SE_LIST.SYS_PURCHASE);
            }else{
                SoundManager.Instance.PlaySE(SE_LIST.SYS_ENTER);
            }

            if (m_eType == BtnType.FriendRequest) {
                // A friend request confirmation doesn't report OK or close to the caller. It sends
                // the request and stays open as a Connecting dialog.
                m_bOk = false;
                m_bClose = false;
                // This must come before Initialize. Initialize with Connecting keeps the
                // m_pConnectInfo set here, while any other type would drop it.
                _FriendRequest();

                MessageManager MsgMng = MessageManager.Instance;
                Initialize(BtnType.Connecting, MsgMng.GetText(Msg.DLG_FRIEND_REQUEST_TITLE), MsgMng.GetText(Msg.DLG_CONNECTING));

                // When the tutorial is waiting on this OK press, it moves to its next step.
                if (m_pTutorialMng.GetNowParam() == TutorialParam.FRIEND_OK_BUTTON) {
                    m_pTutorialMng.NextStep();
                }
            }
        }
    }

    //フレンド申請送信
    private void _FriendRequest()
    {
        GlobalVariable GV = GlobalVariable.Instance;

        _FriendRequest_send_info FriendInfo;
        FriendInfo = new _FriendRequest_send_info();
        FriendInfo.applypid = m_strFriendID;
        // The body is the JSON of FriendInfo, carrying the target's pid under applypid, sent as
        // "friend_apply" with the player's UID and server SID.
        m_pConnectInfo = NetworkManager.Instance.Connect("friend_apply", GV.GetPlayerUID(), GV.GetServerSID(), JsonMapper.ToJson(FriendInfo));

        m_eState = State.Connecting;
    }

    private void _FriendRequestProc()
    {
        // Initialize with Connecting sets the state without starting a request. With no
        // connection, each frame just returns here.
        if (m_pConnectInfo == null){
            return;
        }

        //通信待ち
        if (!m_pConnectInfo.IsEnd()){
            return;
        }
        
        MessageManager MsgMng = MessageManager.Instance;
        ResultFriendApply result = new ResultFriendApply();

        // Runs once the reply has arrived, before the reply is checked, so the tutorial moves on
        // whether the request succeeded or failed.
        if (m_pTutorialMng.GetNowParam() == TutorialParam.FRIEND_END) {
            m_pTutorialMng.NextStep();
        }

        try
        {
            // A reply that can't be parsed becomes error "0507", which InitErrorDialog shows with
            // the connection error text.
            result.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
        }
        catch
        {
            InitErrorDialog("0507");
            return;
        }

        // A transport error or any result code other than "0000" is shown through InitErrorDialog
        // with the friend's name. That call resets the state to None and drops the connection, so
        // polling stops.
        if (m_pConnectInfo.IsError() || result.code != "0000"){
            InitErrorDialog(result.code, m_strFriendName);
            return;
        }

        m_pConnectInfo = null;
        // On success the dialog turns into a plain OK box naming the friend. This also sets the
        // state back to None.
        Initialize(BtnType.OkBtn, MsgMng.GetText(Msg.DLG_FRIEND_REQUEST_TITLE), MsgMng.GetText(Msg.DLG_FRIEND_REQUEST_SEND_MSG, m_strFriendName), true);
    }

    public void SetActivePointer(bool bActive)
    {

    }
}
