/*
 * Translates Unity system languages and Steam language names into uppercase two-letter codes
 * through two static lookup tables, with EN as the fallback for anything not listed. It also
 * exposes the system-language table's keys and values as the supported sets. It finds a specific
 * .NET culture whose English name contains the language's enum name, then caches that first match
 * for all later calls.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

namespace Alvario.Languages
{
    public class LanguageHelper
    {
        /// <summary>
        /// Unknown maps to EN, and Chinese, ChineseSimplified and ChineseTraditional all map to ZH,
        /// so values repeat while keys stay unique.
        /// </summary>
        private static readonly Dictionary<SystemLanguage, string> Languages = new Dictionary<SystemLanguage, string>
        {
            { SystemLanguage.Afrikaans, "AF" },
            { SystemLanguage.Arabic, "AR" },
            { SystemLanguage.Basque, "EU" },
            { SystemLanguage.Belarusian, "BY" },
            { SystemLanguage.Bulgarian, "BG" },
            { SystemLanguage.Catalan, "CA" },
            { SystemLanguage.Chinese, "ZH" },
            { SystemLanguage.Czech, "CS" },
            { SystemLanguage.Danish, "DA" },
            { SystemLanguage.Dutch, "NL" },
            { SystemLanguage.English, "EN" },
            { SystemLanguage.Estonian, "ET" },
            { SystemLanguage.Faroese, "FO" },
            { SystemLanguage.Finnish, "FI" },
            { SystemLanguage.French, "FR" },
            { SystemLanguage.German, "DE" },
            { SystemLanguage.Greek, "EL" },
            { SystemLanguage.Hebrew, "IW" },
            { SystemLanguage.Hungarian, "HU" },
            { SystemLanguage.Icelandic, "IS" },
            { SystemLanguage.Indonesian, "IN" },
            { SystemLanguage.Italian, "IT" },
            { SystemLanguage.Japanese, "JA" },
            { SystemLanguage.Korean, "KO" },
            { SystemLanguage.Latvian, "LV" },
            { SystemLanguage.Lithuanian, "LT" },
            { SystemLanguage.Norwegian, "NO" },
            { SystemLanguage.Polish, "PL" },
            { SystemLanguage.Portuguese, "PT" },
            { SystemLanguage.Romanian, "RO" },
            { SystemLanguage.Russian, "RU" },
            { SystemLanguage.SerboCroatian, "HR" },
            { SystemLanguage.Slovak, "SK" },
            { SystemLanguage.Slovenian, "SL" },
            { SystemLanguage.Spanish, "ES" },
            { SystemLanguage.Swedish, "SV" },
            { SystemLanguage.Thai, "TH" },
            { SystemLanguage.Turkish, "TR" },
            { SystemLanguage.Ukrainian, "UK" },
            { SystemLanguage.Unknown, "EN" },
            { SystemLanguage.Vietnamese, "VI" },
            { SystemLanguage.ChineseSimplified, "ZH" },
            { SystemLanguage.ChineseTraditional, "ZH" }
        };

        /// <summary>
        /// Keys are matched with the default, case-sensitive string comparer, so only these exact
        /// lowercase names resolve.
        /// </summary>
        private static readonly Dictionary<string, string> SteamLanguages = new Dictionary<string, string>()

        {
            { "arabic", "AR" },
            { "bulgarian", "BG" },
            { "schinese", "ZH" },
            { "tchinese", "ZH" },
            { "czech", "CS" },
            { "danish", "DA" },
            { "dutch", "NL" },
            { "english", "EN" },
            { "finnish", "FI" },
            { "french", "FR" },
            { "german", "DE" },
            { "greek", "EL" },
            { "hungarian", "HU" },
            { "italian", "IT" },
            { "japanese", "JA" },
            { "koreana", "KO" },
            { "norwegian", "NO" },
            { "polish", "PL" },
            { "portuguese", "PT" },
            { "romanian", "RO" },
            { "russian", "RU" },
            { "spanish", "ES" },
            { "swedish", "SV" },
            { "thai", "TH" },
            { "turkish", "TR" },
            { "ukrainian", "UK" }
        };

        public static string GetLanguageCode(SystemLanguage language)
        {
            // Absent languages fall back to EN, so the method never returns null.
            if (!Languages.ContainsKey(language))
                return "EN";

            return Languages[language];
        }

        public static string GetSteamLanguageCode(string steamLanguage)
        {
            // A null name makes ContainsKey throw ArgumentNullException; any other unlisted name
            // gives EN.
            if (!SteamLanguages.ContainsKey(steamLanguage))
                return "EN";

            return SteamLanguages[steamLanguage];
        }

        /// <summary>
        /// Returns all supported languages
        /// </summary>
        /// <returns>Collection of supported languages</returns>
        public static ICollection<SystemLanguage> GetAvailableLanguages()
        {
            // Returns the dictionary's live key view rather than a copy.
            return Languages.Keys;
        }

        /// <summary>
        /// Returns all supported language codes
        /// </summary>
        /// <returns>Collection of supported language codes</returns>
        public static ICollection<string> GetAvailableLanguageCodes()
        {
            // Contains duplicates, with ZH three times and EN twice.
            return Languages.Values;
        }

        /// <summary>
        /// Holds the first culture found; once set, it is returned for every later call whatever
        /// language is passed.
        /// </summary>
        private static CultureInfo defaultCultureInfo;

        public static CultureInfo GetDefaultCultureInfo(SystemLanguage language)
        {
            if (defaultCultureInfo == null)
            {
                // Takes the enum name, e.g. German, and returns the first non-neutral culture
                // whose English name contains it; if none matches, the result is null, nothing is
                // cached and the search runs again next time.
                defaultCultureInfo = CultureInfo.GetCultures(CultureTypes.AllCultures).FirstOrDefault(c => c.EnglishName.IndexOf(Enum.GetName(language.GetType(), language)) != -1 && !c.IsNeutralCulture);
            }

            return defaultCultureInfo;
        }
    }
}
