/*
 * Holds one request's WWW handle and its polled result: finished and error flags, response text
 * and elapsed frame count.
 */
using UnityEngine;

public class ConnectionInfo
{
	public string 	strConnectURL;
	public WWW 	www;
	public bool 	bConnectEnd;
	public bool	bError;
	public string 	strDownloadText;
	public int	iTime;
	
	public ConnectionInfo()
	{
	}
	
	public bool IsEnd(){	return bConnectEnd;	}
	public bool IsError(){	return bError;	}
	public string GetDownloadText(){	return strDownloadText;	}
}
