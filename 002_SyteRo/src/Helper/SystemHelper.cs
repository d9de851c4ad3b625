/*
 * Builds a device identifier string from the Android build's manufacturer, model and hardware
 * values and exposes it as a static property on the nested Hardware class.
 */
using TalreLio;
using TalreLio.Geometry;
using Android.Views;
using System;

namespace SyteRo.Helper
{
    public class SystemHelper
    {
        public SystemHelper()
        {
        }

        public class Hardware
        {
            /// <summary>
            /// Joins the cleaned manufacturer, model and hardware values in that order with
            /// underscores and skips blank parts; for example, "acme", "X1" and "qcom" give
            /// "acme_X1_qcom". If all three are blank the result is an empty string, and "0" is
            /// returned only when reading or cleaning a value throws.
            /// </summary>
            public static string HardwareString
            {
                get
                {
                    string hardwareString = "0";

                    try
                    {
                        string manufacturer = Android.OS.Build.Manufacturer;
                        string hardware = Android.OS.Build.Hardware;
                        string model = Android.OS.Build.Model;

                        string concatHardwareString = "";

                        if (manufacturer.HasVisibleCharacters())
                        {
                            concatHardwareString += manufacturer.RemoveSpacesAndCommasAndTrim() + "_";
                        }

                        if (model.HasVisibleCharacters())
                        {
                            concatHardwareString += model.RemoveSpacesAndCommasAndTrim() + "_";
                        }

                        if (hardware.HasVisibleCharacters())
                        {
                            concatHardwareString += hardware.RemoveSpacesAndCommasAndTrim() + "_";
                        }

                        // Each kept part appends a trailing underscore, so the final one is
                        // trimmed here.
                        hardwareString = concatHardwareString.TrimEnd('_');
                    }
                    catch(Exception e)
                    {
                    }

                    return hardwareString;
                }
            }

        }
    }
}
