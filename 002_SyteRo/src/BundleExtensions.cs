/*
 * Android Bundle helpers: one checks a bundle for a saved-state marker that is set to true, and
 * the others store objects as JSON strings under a key and read them back. Failures come back as
 * false or default(T) rather than as exceptions.
 */
using Android.OS;
using TalreLio;

namespace SyteRo
{
    public static class BundleExtensions
    {
        public static string SavedInstanceStateSavedKey = "belririo_saved_instance_state";
        public static bool IsSavedInstanceState(this Bundle bundle)
        {
            // A null bundle, an absent key or a stored false all give false.
            return bundle != null && bundle.ContainsKey(SavedInstanceStateSavedKey) && bundle.GetBoolean(SavedInstanceStateSavedKey);
        }

        /// <summary>
        /// Serializes an object before put into bundle
        /// </summary>
        public static bool PutJson(this Bundle b, string key, object obj)
        {
            // Any exception from serializing or from PutString is swallowed and reported only as
            // false, and nothing new is stored under the key.
            try
            {
                b.PutString(key, obj.ToJson());
                return true;
            }
            catch(System.Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Deserializes a string (representing an object) into an object
        /// </summary>
        public static T GetObjectFromJson<T>(this Bundle b, string key) where T : new()
        {
            try
            {
                // A null bundle throws inside the try and is caught, so a null bundle, an absent
                // key and a failed parse all end at default(T). For reference types that is null,
                // so callers cannot tell these cases apart.
                if (b.ContainsKey(key))
                    return new T().FromJson<T>(b.GetString(key));
            }
            catch(System.Exception ex)
            {
            }
            return default(T);
        }
    }
}
