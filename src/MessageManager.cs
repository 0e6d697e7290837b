/*
 * Loads a per-language table of message strings and returns entries by Msg value or by a Msg
 * member name, filling [NUM]-style placeholders with caller text. Initialize must run before any
 * GetText call, because every lookup indexes the array it fills. The component is kept alive
 * across scene loads, and Instance finds it lazily in the scene.
 */
using UnityEngine;

public class MessageManager : MonoBehaviour
{
	protected static MessageManager instance ;
	private LanguageType	m_eLanguageType;
	private string[]		m_pMessageList;
	
	/// <summary>
	/// Caches the first MessageManager found in the loaded scenes; if none exists it logs an error,
	/// returns null, and searches again on the next access.
	/// </summary>
	public static MessageManager Instance{
		get{
			if(MessageManager.instance == null){
				// 指定したComponent.Typeの一番最初のインスタンスを返す。Unity4.0以降の仕様
				MessageManager.instance = (MessageManager)GameObject.FindObjectOfType(typeof(MessageManager));
				
				if (MessageManager.instance == null) 
					DebugLog.LogError("MessageManager Instance Error");
			}
			return MessageManager.instance;
		}
	}
	
	/// <summary>
	/// FindGameObjectsWithTag counts this object too, so more than one match means another manager
	/// already exists and this copy destroys itself.
	/// </summary>
	void Awake()
	{
		// タグを利用して重複チェック
		GameObject[] objs = GameObject.FindGameObjectsWithTag("MessageManager");
		if(1 < objs.Length) {
			GameObject.Destroy(this.gameObject);
		}else{
			GameObject.DontDestroyOnLoad(this.gameObject);
		}
	}
	/// <summary>
	/// Only Japan, English and TraditionalChinese pick a file; for any other value path stays empty
	/// and the resource name becomes just "data/".
	/// </summary>
	public void Initialize(LanguageType sysLang)
	{
		string path = string.Empty;
		m_eLanguageType = sysLang;

		if( m_eLanguageType == LanguageType.Japan )
		{
			path = "JP_TextDataList";
		}
		else if( m_eLanguageType == LanguageType.English )
		{
			path = "US_TextDataList";
		}
		else if( m_eLanguageType == LanguageType.TraditionalChinese )
		{
			path = "TC_TextDataList";
		}

		TextAsset list = (TextAsset)Resources.Load( "data/" + path );
		m_pMessageList = null;
		// StringSplitOptions.None keeps empty entries, so position i in the array is the text for
		// Msg value i; dropping empties would shift every later message.
		m_pMessageList = list.text.Split(new string[]{"\t"}, System.StringSplitOptions.None);
	}

    public Msg GetTextID(string text)
    {
        try
        {
            // Enum.Parse matches member names case-sensitively and also accepts numeric strings;
            // any failure is turned into Msg.Max.
            return (Msg)System.Enum.Parse(typeof(Msg), text);
        }
        catch
        {
            DebugLog.Log("Error GetTextID " + text);
            return Msg.Max;
        }
    }
    
    public Msg GetTextID(Msg searchBeginType, string text)
    {
        // Linear scan by name from searchBeginType up to but not including Msg.Max, so a name that
        // occurs only before the start value is reported as not found.
        for (int i = (int)searchBeginType; i < (int)Msg.Max; ++i)
        {
            if (text == ((Msg)i).ToString())
                return (Msg)i;
        }
        DebugLog.Log("Error GetTextID " + text);
        return Msg.Max;
    }

	public string GetText(string text)
	{
		Msg msg = GetTextID(text);

		// Msg.Max from an unknown name, or any value past the loaded table, yields an empty string
		// instead of an index error.
		if( msg >= (Msg)m_pMessageList.Length )
		{
			return string.Empty;
		}
		
		return m_pMessageList[(int)msg];
	}
	
	public string GetText(string text, string changeText)
	{
		Msg msg = GetTextID(text);

		if( msg >= (Msg)m_pMessageList.Length )
		{
			return string.Empty;
		}

		string str = m_pMessageList[(int)msg].Replace("[NUM]",changeText); 

		return str;
	}
	
	public string GetText(Msg eText)
	{
		if( eText >= (Msg)m_pMessageList.Length )
		{
			return string.Empty;
		}
		
		return m_pMessageList[(int)eText];
	}
	
	/// <summary>
	/// A call with one extra string binds here; only changeText[0] is used for every [NUM], and a
	/// call with no extra strings throws IndexOutOfRangeException.
	/// </summary>
	public string GetText(Msg eText, params string[] changeText)
	{
		if( eText >= (Msg)m_pMessageList.Length )
		{
			return string.Empty;
		}
		
		string str = m_pMessageList[(int)eText].Replace("[NUM]",changeText[0]); 

		return str;
	}
	
	/// <summary>
	/// Two-string calls bind here rather than the params overload. Replacing [NUM] first is
	/// harmless because "[NUM]" is not part of "[NUM1]": "Lv[NUM] x[NUM1]" with "5","2" gives "Lv5
	/// x2".
	/// </summary>
	public string GetText(Msg eText,string changeText0,string changeText1)
	{
		if( eText >= (Msg)m_pMessageList.Length )
		{
			return string.Empty;
		}
		
		string str = m_pMessageList[(int)eText]; 
		str = str.Replace("[NUM]",changeText0);
		str = str.Replace("[NUM1]",changeText1);

		return str;
	}
	
	public string GetText(Msg eText,string changeText0,string changeText1,string changeText2)
	{
		if( eText >= (Msg)m_pMessageList.Length )
		{
			return string.Empty;
		}
		
		string str = m_pMessageList[(int)eText]; 
		str = str.Replace("[NUM]",changeText0);
		str = str.Replace("[NUM1]",changeText1);
		str = str.Replace("[NUM2]",changeText2);

		return str;
	}
	
	public string GetText(Msg eText,string changeText0,string changeText1,string changeText2,string changeText3)
	{
		if( eText >= (Msg)m_pMessageList.Length )
		{
			return string.Empty;
		}
		
		string str = m_pMessageList[(int)eText]; 
		str = str.Replace("[NUM]",changeText0);
		str = str.Replace("[NUM1]",changeText1);
		str = str.Replace("[NUM2]",changeText2);
		str = str.Replace("[NUM3]",changeText3);

		return str;
	}

	public string GetText(Msg eText,string changeText0,string changeText1,string changeText2,string changeText3,string changeText4)
	{
		if( eText >= (Msg)m_pMessageList.Length )
		{
			return string.Empty;
		}
		
		string str = m_pMessageList[(int)eText]; 
		str = str.Replace("[NUM]",changeText0);
		str = str.Replace("[NUM1]",changeText1);
		str = str.Replace("[NUM2]",changeText2);
		str = str.Replace("[NUM3]",changeText3);
		str = str.Replace("[NUM4]",changeText4);

		return str;
	}

	public LanguageType		GetLanguageType()	{ return m_eLanguageType; }
}
