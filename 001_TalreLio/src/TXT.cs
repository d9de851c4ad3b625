using TalreLio.Localization;

namespace TalreLio
{
    public static class TXT
    {
        /// <summary>
        /// Fixes the language to "da" before loading strings; Get should only be called after Init.
        /// </summary>
        public static void Init()
        {
            TranslationManager.CountryCode = "da";
            TranslationManager.InitStrings();
        }

        public static string Get(string key)
        {
            return TranslationManager.Get(key);
        }

        public static string Get(params string[] keys)
        {
            return TranslationManager.GetCombined(keys);
        }
    }
}
