/*
 * Defines the shapes that LitJson maps server profile responses into. Each result class overrides
 * _LoadFromJsonString to deserialize the data string into a temporary instance of itself and copy
 * every field, including result and code, onto this object. Most fields are strings even when they
 * hold numbers; ProfileMenuManager converts them with int.Parse and decodes names from Base64.
 */
using LitJson;

/// <summary>
/// 実績データ用
/// </summary>
public class ServerAchievementData
{
    /// <summary>
    /// Every value arrives as a string, including the current and required amounts.
    /// </summary>
    public string achievementid;//実績ID
    public string achievementname;//実績名
    public string achievementdetail;//実績詳細
    public string nowvalue;//現在値
    public string needvalue;//必要値
    public string achievementstatus;//状態
}

/// <summary>
/// プロフィール自分のデータを受け取る用
/// </summary>
public class ResultProfileDownload : ResultBase
{
    public string pid;
    /// <summary>
    /// Base64 encoded; ProfileMenuManager decodes it before display.
    /// </summary>
    public string name;
    /// <summary>
    /// Shown on the profile as lv plus one.
    /// </summary>
    public string lv;
    public string heropoint;
    public string heroid;
    public string herorank;
    public string atknum;
    public string defnum;
    public string lendnum;
    public string borrownum;
    /// <summary>
    /// An int here, while the other-player response declares a ServerAchievementData object under
    /// the same key; JsonMapper maps each according to its declared type.
    /// </summary>
    public int achievementdata;

    // JSON文字列からのデータ設定
    protected override void _LoadFromJsonString()
    {
        ResultProfileDownload temp = JsonMapper.ToObject<ResultProfileDownload>(data);

        result = temp.result;
        code = temp.code;
        pid = temp.pid;
        name = temp.name;
        lv = temp.lv;
        heropoint = temp.heropoint;
        heroid = temp.heroid;
        herorank = temp.herorank;
        atknum = temp.atknum;
        defnum = temp.defnum;
        lendnum = temp.lendnum;
        borrownum = temp.borrownum;
        achievementdata = temp.achievementdata;
    }
}

/// <summary>
/// プロフィール相手のデータを受け取る用
/// </summary>
public class ResultOtherProfileDownload : ResultBase
{
    public string mypid;//自分のPL
    public string myname;//自分のPL名
    public string otherpid;//相手のPL
    /// <summary>
    /// Also Base64 encoded and decoded before display.
    /// </summary>
    public string othername;//相手のPL名
    public string otheronlineid; //相手のオンラインID
    public string otherlv; //相手のPLレベル
    public string heropoint;//ヒロインポイント
    public string heroid;//ヒロイン
    public string herorank;//ヒロインランク
    public string atknum;//撃退回数
    public string defnum;//撃退される回数
    public string lendnum;//貸出中ヒロイン数
    public string borrownum;//借りてるヒロイン数
    public ServerAchievementData achievementdata; //要素の実績ID & 数値
    public int friendstatus;//相手とのフレンド状態で、ステータスによって処理を変える(0:申請していない1:申請中2:既にフレンドの為申請出来ない)

    // JSON文字列からのデータ設定
    protected override void _LoadFromJsonString()
    {
        ResultOtherProfileDownload temp = JsonMapper.ToObject<ResultOtherProfileDownload>(data);

        result = temp.result;
        code = temp.code;
        mypid = temp.mypid;
        myname = temp.myname;
        otherpid = temp.otherpid;
        othername = temp.othername;
        otheronlineid = temp.otheronlineid;
        otherlv = temp.otherlv;
        heropoint = temp.heropoint;
        heroid = temp.heroid;
        herorank = temp.herorank;
        atknum = temp.atknum;
        defnum = temp.defnum;
        lendnum = temp.lendnum;
        borrownum = temp.borrownum;
        achievementdata = temp.achievementdata;
        friendstatus = temp.friendstatus;
    }
}
