using System.Collections;
using System.Text;

using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Modes;

using UnityEngine;
using LitJson;



public class NetworkManager  : MonoBehaviour
{
	protected static NetworkManager instance ;

		/// <summary>
		/// Chooses encrypted or plain payload encoding in Connect and is reported to the server as
		/// the cipher field, 1 or 0.
		/// </summary>
		bool m_bCipherFlag = true;
	public const string SERVER_URL = "https://gameserver.example/qrpg/api/";
	
	public static NetworkManager Instance{
		get{
			if(NetworkManager.instance == null){
				// 指定したComponent.Typeの一番最初のインスタンスを返す。Unity4.0以降の仕様
				NetworkManager.instance = (NetworkManager)GameObject.FindObjectOfType(typeof(NetworkManager));
				
				if (NetworkManager.instance == null) 
					DebugLog.LogError("NetworkManager Instance Error");
				}
			return NetworkManager.instance;
			}
	}

    /// <summary>
    /// Keeps one manager alive across scenes; the tag count includes this object, so a second one
    /// destroys itself.
    /// </summary>
    void Awake()
    {
        // タグを利用して重複チェック
        GameObject[] objs = GameObject.FindGameObjectsWithTag("NetworkManager");
        if (1 < objs.Length) {
            GameObject.Destroy(this.gameObject);
        } else {
            GameObject.DontDestroyOnLoad(this.gameObject);
        }

        // Turns off the Expect: 100-continue handshake for System.Net requests, so a posted body
        // is sent without waiting for an interim reply.
        System.Net.ServicePointManager.Expect100Continue = false;
    }
    
	/// <summary>
	/// Returns before the request completes; the returned ConnectionInfo changes later from the
	/// Download coroutine. With null data no data field is sent, and comp just echoes bComp.
	/// </summary>
	public ConnectionInfo Connect( string apiName,	string uid, string sid,	string data, bool bComp = false )
	{
		WWWForm form = new WWWForm();
		string sendData = data;
		byte[] uploadCompData = null;

		if( sendData != null )
		{
			//制限サイズをオーバーしているならZIP圧縮転送に切り替える
			if( data.Length > 512 )
			{
				// The 512 check counts UTF-16 characters, not bytes; any longer payload is zipped
				// even if the caller passed false.
				bComp = true;
				DebugLog.Log( "Force Comp Mode. Size[" + data.Length + "]" );
			}

			if( m_bCipherFlag )
			{
				if( !bComp )
				{
					// UTF-8 bytes go through AES and the ciphertext becomes Base64 text.
					sendData = EncryptEncode( sendData );
				}
				else
				{
					// Zipping happens before encryption; ResultBase undoes the two steps in
					// reverse order.
					uploadCompData = Zipper.ZipStringToMemory( sendData );
					sendData = EncryptEncodeFromMemory( uploadCompData );
				}
			}
			else
			{
				if( bComp )
				{
					sendData = Zipper.ZipString(sendData);
				}
				else
				{
					// Plain mode still Base64-encodes, matching the cipher 0, comp 0 branch of
					// ResultBase.
					sendData = GlobalVariable.Instance.ConvertStringToBase64( sendData );
				}
			}
		}

		
		form.AddField( "uid", 		uid );

		if( sid != null )
		{
			form.AddField( "sid", 		sid );
		}
		
		// Together these flags tell the receiver which of the four encodings data uses; they are
		// sent even when there is no data.
		form.AddField( "cipher", 		(m_bCipherFlag) ? 1 : 0 );
		form.AddField( "comp", 		(bComp) ? 1 : 0 );

		if( sendData != null )
		{
			form.AddField( "data", 		sendData );
		}
		
		
		ConnectionInfo connectInfo = new ConnectionInfo();
		connectInfo.strConnectURL		= SERVER_URL + apiName;
		// Creating the WWW starts the POST immediately; the coroutine only watches it.
		connectInfo.www 				= new UnityEngine.WWW( connectInfo.strConnectURL, form );		
		
		connectInfo.bConnectEnd 		= false;
		connectInfo.bError 				= false;
		connectInfo.iTime				= 0;
		
		StartCoroutine( Download( connectInfo ) );
		return connectInfo;
	}

	
	IEnumerator Download( ConnectionInfo pNewConnectInfo)	//非同期にダウンロードする
	{
        DebugLog.Log( pNewConnectInfo.strConnectURL );
		//着信待機
		while(true)
		{
			// iTime counts frames, so 900 is about 15 seconds at 60 fps. Past it callers see
			// bError and bConnectEnd true with a TimeOut result, but the loop keeps waiting for
			// isDone, and strDownloadText is then replaced by the WWW error or text while bError
			// stays true.
			if( ++pNewConnectInfo.iTime > 900 )
			{
				pNewConnectInfo.bError = true;
				ResultBase 	result 			= new ResultBase();
				result.code					= "0001";
				result.result				= "TimeOut";
				
				pNewConnectInfo.strDownloadText = JsonMapper.ToJson( result );
				pNewConnectInfo.bConnectEnd 	= true;
			}
			
			if( pNewConnectInfo.www.isDone )	//着信完了チェック
			{
				break;
			}
			yield return null;
		}

		//着信完了
		if (pNewConnectInfo.www.error != null )	//エラーあり
		{
			DebugLog.Log( "Error!["+pNewConnectInfo.www.error+"]" );
			pNewConnectInfo.bError = true;
			
			ResultBase 	result 			= new ResultBase();
			result.code					= "0001";
			// Errors take the same ResultBase JSON shape as a server reply, so callers can parse
			// both with ResultBase.
			result.result				= new string( pNewConnectInfo.www.error.ToCharArray() );
			pNewConnectInfo.strDownloadText = JsonMapper.ToJson( result );
		}
		else
		{
			pNewConnectInfo.strDownloadText = pNewConnectInfo.www.text;
		}

		pNewConnectInfo.bConnectEnd = true;
		pNewConnectInfo.www.Dispose();
		pNewConnectInfo.www = null;
	}

	//暗号化
	public static byte[] EncryptRC564( byte[] key, byte[] iv, string text)
	{
		//暗号化データをテキストから直接出力するパターン
		byte[] sourceText = System.Text.Encoding.UTF8.GetBytes( text );
		// Equals sourceText.Length; the cipher works on the UTF-8 byte count, not the character
		// count.
		int	 textLength = System.Text.Encoding.UTF8.GetByteCount(text);

		AesEngine aes = new AesEngine();
		// AES in CBC mode with PKCS7 padding by default, so output is whole 16-byte blocks: 20
		// input bytes give 32, and 32 give 48.
		PaddedBufferedBlockCipher ecipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(aes));

		KeyParameter cip = new KeyParameter(key);
		ParametersWithIV encryptParam = new ParametersWithIV(cip, iv);
		ecipher.Init(true, encryptParam);

		// The buffer is twice the reported size and trimmed below: for 20 bytes GetOutputSize is
		// 32, the buffer 64, outputLen 32.
		byte[] encryptedText = new byte[ecipher.GetOutputSize(textLength)*2];

		int outputLen = ecipher.ProcessBytes(sourceText, 0, textLength, encryptedText, 0);
		// DoFinal writes the padded last block and resets the cipher; its count adds to what
		// ProcessBytes already wrote.
		outputLen += ecipher.DoFinal( encryptedText, outputLen);
		
		System.Array.Resize( ref encryptedText, outputLen );	
		
		return encryptedText;		
	}
	
	//暗号化
	public static byte[] EncryptRC564( byte[] key, byte[] iv, byte[] data)
	{
		byte[] sourceText = data;
		int	 textLength = data.Length;
		
		AesEngine aes = new AesEngine();
		PaddedBufferedBlockCipher ecipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(aes));

		KeyParameter cip = new KeyParameter(key);
		ParametersWithIV encryptParam = new ParametersWithIV(cip, iv);
		ecipher.Init(true, encryptParam);
		
		byte[] encryptedText = new byte[ecipher.GetOutputSize(textLength)*2];
		
		int outputLen = ecipher.ProcessBytes(sourceText, 0, textLength, encryptedText, 0);
		outputLen += ecipher.DoFinal( encryptedText, outputLen);
		
		System.Array.Resize( ref encryptedText, outputLen );	
		
		return encryptedText;		
	}
	
	/// <summary>
	/// DoFinal strips the padding and throws if the input is not whole blocks or the padding does
	/// not check out, as with a wrong key or IV.
	/// </summary>
	public static string DecryptRC564( byte[] key, byte[] iv, byte[] data )
	{
		int textLength = data.Length;
				
		AesEngine aes = new AesEngine();
		PaddedBufferedBlockCipher ecipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(aes));
		KeyParameter cip = new KeyParameter(key);
		ParametersWithIV decryptParam = new ParametersWithIV(cip, iv );
		ecipher.Init(false, decryptParam );
		
		//	復号
		byte[] revtext = new byte[ecipher.GetOutputSize(textLength)*2];
		int outputLen = ecipher.ProcessBytes(data, 0, textLength, revtext, 0);
		outputLen += ecipher.DoFinal(revtext, outputLen);
		
		System.Array.Resize( ref revtext, outputLen );			
		return System.Text.UTF8Encoding.UTF8.GetString( revtext );
	}
	
	/// <summary>
	/// Same decryption but returns the raw bytes, which ResultBase unzips for compressed replies.
	/// </summary>
	public static byte[] DecryptRC564ToMemory( byte[] key, byte[] iv, byte[] data )
	{
		int textLength = data.Length;
		
		AesEngine aes = new AesEngine();
		PaddedBufferedBlockCipher ecipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(aes));
		KeyParameter cip = new KeyParameter(key);
		ParametersWithIV decryptParam = new ParametersWithIV(cip, iv );
		ecipher.Init(false, decryptParam );
		
		//	復号
		byte[] revtext = new byte[ecipher.GetOutputSize(textLength)*2];
		int outputLen = ecipher.ProcessBytes(data, 0, textLength, revtext, 0);
		outputLen += ecipher.DoFinal(revtext, outputLen);
		
		System.Array.Resize( ref revtext, outputLen );			
		return revtext;
	}	
	
	/// <summary>
	/// Each instance overload passes the same built-in key and IV to its static version, so sending
	/// and receiving sides must keep those byte strings identical.
	/// </summary>
	public string EncryptEncode( string text)
	{
		return EncryptEncode( System.Text.Encoding.ASCII.GetBytes("AES_KEY_PLACEHOLDER_32_BYTES_XXX"), System.Text.Encoding.ASCII.GetBytes("0000000000000000"), text );
	}
	
	public static string EncryptEncode( byte[] key, byte[] iv, string text)
	{
		return System.Convert.ToBase64String( EncryptRC564( key, iv, text ) );
	}
	
	public byte[] EncryptEncodeToMemory( string text)
	{
		return EncryptEncodeToMemory( System.Text.Encoding.ASCII.GetBytes("AES_KEY_PLACEHOLDER_32_BYTES_XXX"), System.Text.Encoding.ASCII.GetBytes("0000000000000000"), text );
	}
	
	public static byte[] EncryptEncodeToMemory( byte[] key, byte[] iv, string text)
	{
		return EncryptRC564( key, iv, text );
	}	
	
	public string EncryptEncodeFromMemory( byte[] data)
	{
		return EncryptEncodeFromMemory( System.Text.Encoding.ASCII.GetBytes("AES_KEY_PLACEHOLDER_32_BYTES_XXX"), System.Text.Encoding.ASCII.GetBytes("0000000000000000"), data );
	}
	
	public static string EncryptEncodeFromMemory( byte[] key, byte[] iv, byte[] data)
	{
		return System.Convert.ToBase64String( EncryptRC564( key, iv, data ) );
	}
	public string DecodeDecrypt( string text )
	{
		return DecodeDecrypt( System.Text.Encoding.ASCII.GetBytes("AES_KEY_PLACEHOLDER_32_BYTES_XXX"), System.Text.Encoding.ASCII.GetBytes("0000000000000000"), text );
	}
	
	public byte[] DecodeDecryptToMemory( string text )
	{
		return DecodeDecryptToMemory( System.Text.Encoding.ASCII.GetBytes("AES_KEY_PLACEHOLDER_32_BYTES_XXX"), System.Text.Encoding.ASCII.GetBytes("0000000000000000"), text );
	}
	
	public string DecodeDecryptFromMemory( byte[] data )
	{
		return DecodeDecryptFromMemory( System.Text.Encoding.ASCII.GetBytes("AES_KEY_PLACEHOLDER_32_BYTES_XXX"), System.Text.Encoding.ASCII.GetBytes("0000000000000000"), data );
	}
	
	public static string DecodeDecrypt( byte[] key, byte[] iv, string text )
	{		
		return DecryptRC564( key, iv, System.Convert.FromBase64String( text ) );
	}
	
	public static byte[] DecodeDecryptToMemory( byte[] key, byte[] iv,  string text )
	{		
		return DecryptRC564ToMemory( key, iv, System.Convert.FromBase64String( text ) );
	}
	
	/// <summary>
	/// Unlike DecodeDecrypt, no Base64 decoding is done here; data must already be raw ciphertext.
	/// </summary>
	public static string DecodeDecryptFromMemory( byte[] key, byte[] iv, byte[] data )
	{		
		return DecryptRC564( key, iv, (data ));
	}
		
	
}
