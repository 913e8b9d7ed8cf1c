/*
 * Small helpers that split text into lines, treat a null sequence as empty, and convert between
 * strings, streams and byte arrays, using UTF-8 as the encoding throughout.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UniversalPlantDesignerShared.Utils
{
    public static class Extensions
    {
        public static IEnumerable<string> SplitLines(this string value)
        {
            // '\r' and '\n' each act as a separator on their own, so "a\r\n\r\nb" gives "a" and
            // "b". Blank lines vanish, but whitespace-only lines stay.
            return value.Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> enumerable)
        {
            return enumerable ?? Enumerable.Empty<T>();
        }

        public static byte[] GetBytes(this string data)
        {
            return Encoding.UTF8.GetBytes(data);
        }

        public static byte[] GetBytes(this Stream data)
        {
            // ToArray returns the whole buffer regardless of Position; other streams are read from
            // their current position to the end.
            if (data is MemoryStream memStream)
            {
                return memStream.ToArray();
            }

            // Copies in 16 KB chunks until Read returns 0. The data stream is not disposed here.
            byte[] buffer = new byte[16 * 1024];

            using (var ms = new MemoryStream())
            {
                int read;

                while ((read = data.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }

                return ms.ToArray();
            }
        }

        public static string GetText(this byte[] data)
        {
            return GetText(new MemoryStream(data, false));
        }

        public static string GetText(this Stream data)
        {
            // A byte order mark, if present, overrides UTF-8. Disposing the reader also disposes
            // data, so the stream is unusable afterwards.
            using (var reader = new StreamReader(data, Encoding.UTF8, true))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
