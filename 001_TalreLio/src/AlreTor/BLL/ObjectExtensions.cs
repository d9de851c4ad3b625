using System;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AlreTor.BLL
{
    public static partial class ObjectExtensions
    {
        /// <summary>
        /// Any exception while converting or checking gives false, including a null input, because
        /// calling ToString() on it throws.
        /// </summary>
        public static bool IsJson(this object input)
        {
            try
            {
                return (input.ToString().IsJson());
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Behaves like IsJson: the string overload decides, and any exception becomes false.
        /// </summary>
        public static bool IsXML(this object input)
        {
            try
            {
                return (input.ToString().IsXML());
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsJson(this string input)
        {
            var s = input.Trim();
            if (!(s.StartsWith("{") && s.EndsWith("}")) && !(s.StartsWith("[") && s.EndsWith("]")))
                return false;
            try
            {
                JToken.Parse(s);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsXML(this string input)
        {
            try
            {
                XDocument.Parse(input);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //
        // Summary:
        //     Tries to serialize the specified object
        //
        // Parameters:
        //   obj:
        //     The object to be serialized.
        //
        // Returns:
        //     string of serialized object as JSON on success, empty string on failure
        public static string ToJson(this object obj)
        {
            // Serializing succeeds even for null (it gives "null"), so an empty result can only
            // mean that an exception was caught here.
            try
            {
                return JsonConvert.SerializeObject(obj);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return string.Empty;
            }
        }
    }
}
