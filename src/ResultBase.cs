/*
 * Parses a JSON reply into result, code, cipher and comp, restores data to plain text by reversing
 * the four encodings NetworkManager.Connect produces, then calls _LoadFromJsonString for
 * subclasses.
 */
using LitJson;

public class ResultBase 
{
	public string result ;
	public string code;
	public string data;
	public int	cipher;
	public int	comp;
	
	public void	LoadFromJsonString( string recieveData )
	{
		ResultBase result;
		
		try
		{
			result = JsonMapper.ToObject<ResultBase>( recieveData );
		}
		catch
		{
			// Malformed JSON returns here, leaving every field unchanged and skipping
			// _LoadFromJsonString.
			return ;
		}
		
		this.result = result.result;
		this.code = result.code;
		this.cipher = result.cipher;
		this.comp = result.comp;
		
		if( result.data != null )
		{
			string _data = result.data;

			if( cipher == 1 )
			{
				if( comp == 0 )
				{
					_data = NetworkManager.Instance.DecodeDecrypt(result.data);
				}
				else
				{
					byte[] compData = NetworkManager.Instance.DecodeDecryptToMemory(result.data);
					_data = Zipper.UnzipString(compData);
				}
			}
			else
			{
                if (comp == 1)
                {
                    _data = Zipper.UnzipString(result.data);
                }
                else
                {
                    _data = GlobalVariable.Instance.ConvertBase64ToString(_data);
                }
			}

			DebugLog.Log(_data);
			this.data = _data;
		}

        _LoadFromJsonString();
    }

    protected virtual void _LoadFromJsonString()
    {

    }
}
