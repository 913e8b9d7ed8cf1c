/*
 * Cut8 returns a string's first eight characters, or empty when null or shorter.
 */
namespace Signaling.Shared {
    public static class SignalingUtils
    {
        public static string Cut8(this string uuid)
        {
            if (!string.IsNullOrEmpty(uuid) && uuid.Length >= 8)
            {
                return uuid.Substring(0, 8);
            }

            return "";
        }
    }
}
