namespace Welrinor {
    /// <summary>
    /// Store flavour of this build: a Google Play build, so none of the Amazon flavours.
    /// </summary>
    public static class WelrinorLibSetting {
        public static bool IsAmazon() {
            return false;
        }

        public static bool IsAmazonRuntime() {
            return false;
        }

        public static bool IsAmazonUnderground() {
            return false;
        }

        public static bool IsAmazonUndergroundRuntime() {
            return false;
        }
    }
}
