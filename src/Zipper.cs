using System;
using System.Text;
using System.IO;
using ICSharpCode.SharpZipLib.BZip2;

[Serializable]    // Serializableにしておくとデバッグの時に楽です
public struct Zipper {
    /// <summary>
    /// Zip圧縮.
    /// 戻り値	string	圧縮したもの.
    /// 引数	string	圧縮する末データの文字列.
    /// </summary>
    public static string ZipString(string sBuffer) {
        // The result is Base64 text of the bytes from ZipStringToMemory: a 4-byte length header
        // followed by the BZip2 stream.
        return Convert.ToBase64String(ZipStringToMemory(sBuffer));
    }

    /// <summary>
    /// Zip圧縮.
    /// 戻り値	byte[]	圧縮したもの.
    /// 引数	string	圧縮する元データの文字列.
    /// </summary>
    public static byte[] ZipStringToMemory(string sBuffer) {
        MemoryStream WorkStream = null;
        BZip2OutputStream m_ZipS = null;        // 圧縮ストリーム

        try {
            var bytes = new byte[255];
            WorkStream = new MemoryStream();

            //本当に圧縮後のサイズを知りたいときは、圧縮したいデータのサイズをセットしておく
            var srcBytes = Encoding.UTF8.GetBytes(sBuffer);
            var dataSize = srcBytes.Length;

            using (var bw = new BinaryWriter(WorkStream, Encoding.ASCII)) {
                // This writes a 4-byte Int32 holding the encoded byte count, ahead of the compressed
                // data. UnzipString reads it back to size its output buffer.
                bw.Write(dataSize);
                m_ZipS = new BZip2OutputStream(WorkStream);
                // The text is encoded as UTF-8, so the byte count matches the header.
                m_ZipS.Write(srcBytes, 0, srcBytes.Length);
                // Closing the BZip2 stream flushes the final block into WorkStream. ToArray must
                // come after this, or the output would be cut short.
                m_ZipS.Close();

                bytes = (byte[])WorkStream.ToArray().Clone();
                WorkStream.Close();

                bw.Close();
            }

            return bytes;
        } finally {
            if (m_ZipS != null)
                m_ZipS.Dispose();

            if (WorkStream != null)
                WorkStream.Dispose();
        }

    }

    /// <summary>
    /// Zip圧縮.
    /// 戻り値	string	圧縮したもの.
    /// 引数	byte[]	圧縮する元データのバイト列.
    /// </summary>
    public static string ZipString(byte[] sBuffer) {
        return Convert.ToBase64String(ZipStringToMemory(sBuffer));
    }

    /// <summary>
    /// Zip圧縮.
    /// 戻り値	byte[]	圧縮したもの.
    /// 引数	byte[]	圧縮する元データのバイト列.
    /// </summary>
    public static byte[] ZipStringToMemory(byte[] sBuffer) {
        MemoryStream WorkStream = null;
        BZip2OutputStream m_ZipS = null;        // 圧縮ストリーム

        try {
            var bytes = new byte[255];
            WorkStream = new MemoryStream();

            //本当に圧縮後のサイズを知りたいときは、圧縮したいデータのサイズをセットしておく
            var dataSize = sBuffer.Length;

            using (var bw = new BinaryWriter(WorkStream, Encoding.ASCII)) {
                // Here the header is the raw byte count, for example 1000 for a 1000-byte input.
                // The unzip side allocates exactly that many bytes.
                bw.Write(dataSize);
                m_ZipS = new BZip2OutputStream(WorkStream);
                m_ZipS.Write(sBuffer, 0, sBuffer.Length);
                m_ZipS.Close();

                bytes = (byte[])WorkStream.ToArray().Clone();
                WorkStream.Close();

                bw.Close();
            }
            return bytes;
        } finally {
            if (m_ZipS != null)
                m_ZipS.Dispose();

            if (WorkStream != null)
                WorkStream.Dispose();
        }
    }

    /// <summary>
    /// Zip解凍.
    /// 戻り値	string	解凍したもの.
    /// 引数	string	解凍する元データの文字列.
    /// </summary>
    public static string UnzipString(string compbytes) {
        return UnzipString(Convert.FromBase64String(compbytes));
    }

    /// <summary>
    /// Zip解凍.
    /// 戻り値	string	解凍したもの.
    /// 引数	byte[]	解凍する元データのバイト列.
    /// </summary>
    public static string UnzipString(byte[] pCompMemData) {
        string string_data; //展開後文字列
        MemoryStream WorkStream = null;
        BZip2InputStream m_ZipS = null;         // 解凍ストリーム

        try {
            WorkStream = new MemoryStream(pCompMemData);

            using (var bw = new BinaryReader(WorkStream, Encoding.ASCII)) {
                // The first 4 bytes give the decompressed length written by ZipStringToMemory.
                // Data without this header is read wrongly.
                int outStringlength = bw.ReadInt32();

                m_ZipS = new BZip2InputStream(WorkStream);

                var destBuffer = new byte[outStringlength];
                // This is a single Read call into a buffer of exactly the header length. The
                // result is then decoded as UTF-8.
                m_ZipS.Read(destBuffer, 0, destBuffer.Length);
                m_ZipS.Close();
                WorkStream.Close();

                string_data = Encoding.UTF8.GetString(destBuffer);

                bw.Close();
            }
            return string_data;
        } finally {
            if (m_ZipS != null)
                m_ZipS.Dispose();

            if (WorkStream != null)
                WorkStream.Dispose();
        }
    }

    /// <summary>
    /// Zip解凍.
    /// 戻り値	byte[]	解凍したもの.
    /// 引数	string	解凍する元データのバイト列.
    /// </summary>
    public static byte[] UnzipStringToMemory(string compbytes) {
        return UnzipStringToMemory(Convert.FromBase64String(compbytes));
    }

    /// <summary>
    /// Zip解凍.
    /// 戻り値	byte[]	解凍したもの.
    /// 引数	byte[]	解凍する元データのバイト列.
    /// </summary>
    public static byte[] UnzipStringToMemory(byte[] pCompMemData) {
        byte[] byte_data = null; //解凍後byte列
        MemoryStream WorkStream = null;
        BZip2InputStream m_ZipS = null;         // 解凍ストリーム

        try {
            WorkStream = new MemoryStream(pCompMemData);

            using (var bw = new BinaryReader(WorkStream, Encoding.ASCII)) {
                int outStringlength = bw.ReadInt32();

                m_ZipS = new BZip2InputStream(WorkStream);

                var destBuffer = new byte[outStringlength];
                // As in UnzipString, one Read fills the buffer sized from the header, and that
                // buffer is returned directly.
                m_ZipS.Read(destBuffer, 0, destBuffer.Length);
                m_ZipS.Close();
                WorkStream.Close();

                byte_data = destBuffer;

                bw.Close();
            }
            return byte_data;
        } finally {
            if (m_ZipS != null)
                m_ZipS.Dispose();

            if (WorkStream != null)
                WorkStream.Dispose();
        }
    }
}
