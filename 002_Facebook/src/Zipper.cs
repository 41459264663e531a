/*
 * Compresses a string to base64 text with BZip2 and reverses it. ZipString writes the UTF-8 byte
 * count as a 4-byte integer, then the BZip2 data, and base64-encodes the whole buffer. UnzipString
 * reads that integer first to size the output array, then decompresses the rest.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using ICSharpCode;
using ICSharpCode.SharpZipLib.BZip2;

[Serializable]
public struct Zipper 
{

    public static string ZipString(string sBuffer)
    {
        MemoryStream ms = null;
        BZip2OutputStream stream = null;
        string retStr;
        try
        {
            ms = new MemoryStream();
            byte[] bytes = Encoding.UTF8.GetBytes(sBuffer);
            int length = bytes.Length;

            using (BinaryWriter writer = new BinaryWriter(ms, Encoding.ASCII))
            {

                // The length prefix stays outside the compressed data, so UnzipString can allocate
                // the exact buffer.
                writer.Write(length);

                stream = new BZip2OutputStream(ms);

                stream.Write(bytes, 0, bytes.Length);

                // Closing flushes the final compressed block; ToArray is read afterwards, which a
                // MemoryStream allows even once closed.
                stream.Close();

                retStr = Convert.ToBase64String(ms.ToArray());
                ms.Close();

                writer.Close();
            }
        }
        finally
        {
            if (stream != null)
                stream.Dispose();
            if (ms != null)
                ms.Dispose();
        }

        return retStr;
    }
    public static string UnzipString(string compbytes)
    {
        string retStr;
        MemoryStream ms = null;
        BZip2InputStream stream = null;

        try
        {
            // The input must be base64 text from ZipString; the finally block disposes both
            // streams even if decoding or reading throws.
            ms = new MemoryStream(Convert.FromBase64String(compbytes));

            using (BinaryReader reader = new BinaryReader(ms, Encoding.ASCII))
            {
                // This must be read before the BZip2 stream wraps ms, because decompression starts
                // at the stream's current position.
                int length = reader.ReadInt32();

                stream = new BZip2InputStream(ms);

                byte[] inflatedBytes = new byte[length];
                stream.Read(inflatedBytes, 0, inflatedBytes.Length);
                stream.Close();
                ms.Close();
                retStr = Encoding.UTF8.GetString(inflatedBytes);

                reader.Close();
            }
        }
        finally
        {
            if (stream != null)
                stream.Dispose();
            if (ms != null)
                ms.Dispose();
        }
        return retStr;
    }


}
