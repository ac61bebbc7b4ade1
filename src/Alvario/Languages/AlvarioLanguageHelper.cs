/*
 * Maps a Unity system language to a two-letter code, replacing six languages with country-style
 * codes, such as Czech giving CZ where LanguageHelper gives CS, and passing every other language
 * to LanguageHelper.GetLanguageCode.
 */
using UnityEngine;

namespace Alvario.Languages
{
    public class AlvarioLanguageHelper
    {
        public static string GetLanguageCode(SystemLanguage language)
        {
            switch (language)
            {
                case SystemLanguage.Czech:
                    return "CZ";

                case SystemLanguage.Danish:
                    return "DK";

                case SystemLanguage.Greek:
                    return "GR";

                case SystemLanguage.Portuguese:
                    return "BR";

                case SystemLanguage.Swedish:
                    return "SE";

                case SystemLanguage.Vietnamese:
                    return "VN";
            }

            return LanguageHelper.GetLanguageCode(language);
        }
    }
}
