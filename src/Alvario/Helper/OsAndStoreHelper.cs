/*
 * Names the running platform with a short lowercase string and exposes details of an app store.
 * AppStore returns the Google entry whatever the platform.
 */
using UnityEngine;

namespace Alvario.Helper
{
    public class AppStoreObject
    {
        /// <summary>
        /// Setters are internal, so code outside this assembly can read the store data but not
        /// change it.
        /// </summary>
        public string Name { get; internal set; }
        public string Url { get; internal set; }
        public string Scheme { get; internal set; }
    }

    public class OsAndStoreHelper
    {
        /// <summary>
        /// Scheme holds the URI prefix that opens the store's native app, and Url holds the store's
        /// website.
        /// </summary>
        private static readonly AppStoreObject AmazonStore = new AppStoreObject
        {
            Name = "amazon",
            Url = "https://amazon.com",
            Scheme = "amzn://",
        };

        private static readonly AppStoreObject AppleStore = new AppStoreObject
        {
            Name = "apple",
            Url = "https://itunes.apple.com",
            Scheme = "itms-apps://",
        };

        private static readonly AppStoreObject GoogleStore = new AppStoreObject
        {
            Name = "google",
            Url = "https://play.google.com",
            Scheme = "market://",
        };

        private static readonly AppStoreObject SteamStore = new AppStoreObject
        {
            Name = "steam",
            Url = "https://store.steampowered.com",
            Scheme = "steam://",
        };

        private const string Android = "android";

        private const string IOS = "ios";

        private const string Windows = "windows";

        public static string OS
        {
            get
            {
                // Only Android and iPhone players get their own names. The Windows player and
                // every other platform, including the editor, fall through to windows.
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        return Android;
                    case RuntimePlatform.IPhonePlayer:
                        return IOS;
                    case RuntimePlatform.WindowsPlayer:
                        return Windows;
                }
                return Windows;
            }
        }

        public static AppStoreObject AppStore
        {
            get
            {
                return GoogleStore;
            }
        }
    }
}
