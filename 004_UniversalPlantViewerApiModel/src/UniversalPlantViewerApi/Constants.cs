/*
 * Shared constants: the byte prefix that ApiConsumer writes before each message, and a timestamp
 * format string for change sets.
 */
using System.Text;

namespace UniversalPlantViewerApi
{
    public static class Constants
    {
        public static readonly byte[] ProtocolIdentifier = Encoding.UTF8.GetBytes("UPVAPI1\n");

        public static string ChangeSetTimeStampFormat = "yyyy-MM-dd HH:mm:ss";

    }

}
