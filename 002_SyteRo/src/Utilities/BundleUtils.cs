/*
 * Saves app-wide state into an activity Bundle and restores it. The test flag, a saved-state
 * marker and the serialized strings from Global and GlobalUI go under fixed keys. On restore, each
 * key is applied only if present, so a missing key leaves the current value alone.
 */
using Android.OS;
using TalreLio;
using System;
using System.Text;

namespace SyteRo.Utilities
{
    public static class BundleUtils
    {
        public static void PutCommonSavedInstanceData(ref Bundle outState)
        {
            string global = Global.Instance.GetSavedInstanceStateData();
            string globalUI = GlobalUI.Instance.GetSavedInstanceStateData();

            outState.PutBoolean("saved_is_test", ServiceInfo.IsTest);
            // A marker so other code can recognize a Bundle that came from this save.
            outState.PutBoolean(BundleExtensions.SavedInstanceStateSavedKey, true); // Saved key for recognizing SavedInstanceState by various classes
            outState.PutString("saved_global", global);
            outState.PutString("saved_global_ui", globalUI);

            // Console output
            long byteCount = global.Length + globalUI.Length + 2;
            string sizeString = byteCount.ToReadableFileSize();
            Console.WriteLine("CommonSavedInstanceData size: " + sizeString);
        }

        public static void RestoreCommonSavedInstanceData(Bundle savedInstanceState)
        {
            // Each key is checked before it is read, so a Bundle saved without one of them still
            // restores the rest.
            if (savedInstanceState.ContainsKey("saved_is_test"))
            {
                ServiceInfo.IsTest = savedInstanceState.GetBoolean("saved_is_test");
            }

            if (savedInstanceState.ContainsKey("saved_global"))
            {
                Global.Instance.RestoreSavedInstanceStateData(savedInstanceState.GetString("saved_global"));
            }

            if (savedInstanceState.ContainsKey("saved_global_ui"))
            {
                GlobalUI.Instance.RestoreSavedInstanceStateData(savedInstanceState.GetString("saved_global_ui"));
            }
        }
    }
}
