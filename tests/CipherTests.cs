using System.Text;
using UnityEngine;
using Xunit;

// What NetworkManager.Connect puts in a request's data field (AES, and for a text over 512 characters
// BZip2 first) its own decoder gives back.
[Collection("Engine")]
public class CipherTests
{
	[Fact]
	public void EncodedDataDecodesBack()
	{
		try
		{
			EngineHost.Reset();
			NetworkManager pNet = new GameObject("NetworkManager").AddComponent<NetworkManager>();
			string sShort = "{\"sName\":\"勇者花子\",\"arealocate\":\"1\"}";
			string sCipher = pNet.EncryptEncode(sShort);
			Assert.NotEqual(sShort, sCipher);
			Assert.Equal(sShort, pNet.DecodeDecrypt(sCipher));

			StringBuilder pLong = new StringBuilder("{\"CycleLog\":[");
			for (int i = 0; i < 200; i++) pLong.Append("{\"id\":").Append(i).Append(",\"dataType\":").Append(i % 13).Append("},");
			string sLong = pLong.Append("{}]}").ToString();
			Assert.True(sLong.Length > 512);
			string sComp = pNet.EncryptEncodeFromMemory(Zipper.ZipStringToMemory(sLong));
			Assert.True(sComp.Length < sLong.Length);
			Assert.Equal(sLong, Zipper.UnzipString(pNet.DecodeDecryptToMemory(sComp)));
		}
		finally
		{
			EngineHost.Reset();
		}
	}
}
