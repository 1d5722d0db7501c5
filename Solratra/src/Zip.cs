using ICSharpCode.SharpZipLib.Zip;
using System.IO;
namespace Solratra
{
    public class Zip
    {
        public static byte[] Compress(byte[] data)
        {
            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    using (ZipOutputStream zipStream = new ZipOutputStream(stream))
                    {
                        ZipEntry entry = new ZipEntry("/data");
                        zipStream.PutNextEntry(entry);
                        Common.Write(zipStream, data);
                    }
                    // ToArray is read only after the inner using has disposed the zip stream,
                    // which writes the entry end and central directory; reading earlier would give
                    // an incomplete archive.
                    return stream.ToArray();
                }
            }
            catch
            {
                // Any failure, including null input, yields null rather than an exception, so
                // callers must check for null.
                return null;
            }
        }
        public static byte[] Decompress(byte[] data)
        {
            try
            {
                using (MemoryStream stream = new MemoryStream(data))
                {
                    using (ZipInputStream zipStream = new ZipInputStream(stream))
                    {
                        // Only the first entry is read; any further entries are ignored, and a
                        // null entry is not checked here.
                        zipStream.GetNextEntry();
                        return Common.ReadAllBytes(zipStream);
                    }
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
