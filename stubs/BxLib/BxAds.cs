// Stand-in for BxLib's BxAds singleton (ads, banners, rewarded video, game services and
// language strings); not the real library. No ad is ever there: a win, lose, exit or load ad
// is at once reported closed to the listeners, no rewarded ad or banner is available, and game
// services, rate and share do nothing. The application language is kept across starts in the
// engine's PlayerPrefs (the machine's culture until one is set). Language strings come from the
// embedded Languages.json; a language with no table there reads the English one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace BxLib.BxAds
{
    public class BxAds
    {
        public enum BXBannerType { Top, Bottom }

        private static BxAds instance;
        private static Dictionary<string, Dictionary<string, string>> languages;

        private readonly List<IBXListener> listeners = new List<IBXListener>();
        private bool adsEnabled = true;
        private int adReward;
        private const string LanguageKey = "BxAdsApplicationLanguage";

        public static BxAds GetInstance()
        {
            if (instance == null)
                instance = new BxAds();
            return instance;
        }

        // Listeners
        public void AddListener(IBXListener listener)
        {
            if (listener != null && !listeners.Contains(listener))
                listeners.Add(listener);
        }

        public void RemoveListener(IBXListener listener) { listeners.Remove(listener); }

        // Each listener may remove itself while being told, so tell a copy of the list.
        private void TellAll(Action<IBXListener> tell)
        {
            foreach (IBXListener listener in listeners.ToArray())
                tell(listener);
        }

        // Text
        public void SetApplicationLanguage(string lang) { PlayerPrefs.SetString(LanguageKey, lang); }
        public string GetApplicationLanguage() { return PlayerPrefs.GetString(LanguageKey, CultureInfo.CurrentCulture.TwoLetterISOLanguageName); }
        public string GetStringProperty(string key, string defaultValue) { return defaultValue; }

        public string GetLanguageValue(string key)
        {
            Dictionary<string, string> table;
            string value;
            if (!Languages().TryGetValue(GetApplicationLanguage(), out table))
                table = Languages()["en"];
            if (key != null && table.TryGetValue(key, out value))
                return value;
            return key;
        }

        private static Dictionary<string, Dictionary<string, string>> Languages()
        {
            if (languages == null)
            {
                using (Stream stream = typeof(BxAds).Assembly.GetManifestResourceStream("BxLib.Languages.json"))
                {
                    JsonSerializerOptions options = new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip };
                    languages = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(stream, options);
                }
            }
            return languages;
        }

        // Ads
        public bool IsAdsEnabled() { return adsEnabled; }
        public bool IsBannerShowing() { return false; }
        public bool IsInGameBannerEnabled() { return false; }
        public void SetBannerPosition(BXBannerType position) { }
        public void SetBannerPosition(int position) { }
        public bool IsRewardedAdAvailableToShow() { return false; }
        public void SetAdReward(int reward) { adReward = reward; }
        public int GetAdReward() { return adReward; }
        public void ShowRewardedAd() { }

        // Game flow
        public void OnLoaded() { TellAll(l => l.onAdLoadClosed()); }
        public void EnterGame() { }
        public void ExitGame() { }
        public void OnWin() { TellAll(l => l.onAdWinClosed()); }
        public void OnLose() { TellAll(l => l.onAdLoseClosed()); }
        public void OnExitGame() { TellAll(l => l.onAdExitClosed()); }
        public void OnPurchaseCompleted() { adsEnabled = false; }
        public void OnRate(string url) { }
        public void OnShare(string text) { }

        // Game services
        public void ShowGooglePlus() { }
        public void HideGooglePlus() { }
        public void GPUnlockAchievement(string id) { }
        public void GPUnlockIncrementalAchievement(string id, int steps) { }
        public void GPShowAchievements() { }
        public void GPGReportScore(long score, string leaderboardId) { }
        public void GPGShowLeaderboard(string leaderboardId) { }
    }
}
