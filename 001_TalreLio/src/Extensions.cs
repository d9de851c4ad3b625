/*
 * Static extension methods that read XML elements, test objects and collections for null or
 * emptiness, parse and reshape strings, encrypt strings, and format sizes and dates. Most parsers
 * fall back to a given default, zero or DateHelper.GetUndefined() instead of throwing, and
 * IsUndefined recognises that last value. The only shared state is the key file that ToSecure and
 * FromSecure both read through SecureKey. A value is readable by FromSecure only while that file
 * stays unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using AlreTor.BLL;
using Newtonsoft.Json;
using TalreLio.DAL.SQLite.Entity;
using TalreLio.DAL.WebService.AppService.DTO;
using TalreLio.Utils;

namespace TalreLio
{
    public static partial class Extensions
    {
        #region XElement
        /// <summary>
        /// A missing element gives the default, as do the numeric and date readers below on a
        /// missing or unparsable value.
        /// </summary>
        public static string GetString(this XElement xe, string defaultValue = "")
        {
            return xe == null ? defaultValue : xe.Value;
        }

        public static int GetInt(this XElement xe, int defaultValue = 0)
        {
            int result;
            // Invariant culture with NumberStyles.Integer allows a sign but no group separators,
            // so " -12 " gives -12 while "1,000" gives the default.
            return xe != null && int.TryParse(xe.Value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public static bool GetBoolean(this XElement xe, bool defaultValue = false)
        {
            // An element whose text is neither a boolean nor an integer gives the default here
            // too, since it is passed on to ToBool.
            return xe == null ? defaultValue : xe.Value.ToBool(defaultValue);
        }

        public static DateTime GetDateTime(this XElement xe)
        {
            return xe == null ? DateHelper.GetUndefined() : xe.Value.ToDateTime();
        }

        public static XElement StripNameSpaces(this XElement xe)
        {
            return LinqHelper.StripNamespaces(xe);
        }

        public static XElement StripNamespaces(this XElement xe)
        {
            return LinqHelper.StripNamespaces(xe);
        }
        #endregion

        #region object
        public static bool IsNull<T>(this T obj)
        {
            return obj == null;
        }

        public static bool IsNotNull<T>(this T obj)
        {
            return obj != null;
        }

        public static T GetPropertyValue<T>(this object obj, string propertyName)
        {
            var property = obj.GetType().GetProperty(propertyName);
            // The property is found by exact public name, and a missing one gives default(T). A
            // boxed value type must match T exactly or the cast throws, and a null obj throws
            // before the lookup.
            return property == null ? default(T) : (T)property.GetValue(obj);
        }

        /// <summary>
        /// Runs the action on the object unless it is null, and returns the object.
        /// </summary>
        public static T With<T>(this T obj, Action<T> action)
        {
            if (obj != null)
                action(obj);
            return obj;
        }

        public static string ToJson(this object obj)
        {
            return ObjectExtensions.ToJson(obj);
        }

        /// <summary>
        /// The instance only names the type; the result is a new object read from the JSON, or
        /// default on bad JSON.
        /// </summary>
        public static T FromJson<T>(this object obj, string json)
        {
            try
            {
                // Any exception, including one for a null json string, is caught below. The
                // message goes to the console and default(T) comes back.
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return default(T);
            }
        }
        #endregion

        #region Collections
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            // Runs eagerly, unlike LINQ, and a null sequence throws here; ForEachIfNotNull exists
            // for that case.
            foreach (var item in items)
                action(item);
        }

        public static void ForEachIfNotNull<T>(this IEnumerable<T> items, Action<T> action)
        {
            if (items != null)
                items.ForEach(action);
        }

        public static bool NotNullAndAny<T>(this IEnumerable<T> items)
        {
            // Any() stops at the first element, so a lazy sequence is only started, not fully
            // enumerated.
            return items != null && items.Any();
        }

        public static bool NullOrEmpty<T>(this IEnumerable<T> items)
        {
            return !items.NotNullAndAny();
        }

        public static List<T> Flatten<T>(this List<List<T>> lists)
        {
            // Inner lists are joined in order, and a null inner list throws.
            return lists.SelectMany(x => x).ToList();
        }

        public static List<UserType> ToUserTypes(this List<UserTypeDTO> types)
        {
            // Each DTO's ID becomes the TypeID; the result is a new list in the same order.
            return types.Select(t => new UserType { TypeID = t.ID, Name = t.Name }).ToList();
        }
        #endregion

        #region string
        public static bool HasCharacters(this string s)
        {
            return !string.IsNullOrEmpty(s);
        }

        public static bool HasVisibleCharacters(this string s)
        {
            return !string.IsNullOrWhiteSpace(s);
        }

        public static bool IsNullEmptyOrWhiteSpace(this string s)
        {
            return string.IsNullOrWhiteSpace(s);
        }

        public static string DefaultIfNullEmptyOrWhiteSpace(this string s, string defaultValue)
        {
            return s.IsNullEmptyOrWhiteSpace() ? defaultValue : s;
        }

        public static int ToInt(this string s)
        {
            int result;
            // Null passes through ?. to TryParse, which fails, so null, blank or non-numeric text
            // gives 0.
            return int.TryParse(s?.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        /// <summary>
        /// "true"/"false" in any case, or a number (non-zero is true).
        /// </summary>
        public static bool ToBool(this string s, bool defaultValue = false)
        {
            bool b;
            int i;
            // bool.TryParse ignores case, so "TRUE" is true. "2" fails there and then gives true
            // as an integer, and "abc" gives the default.
            if (bool.TryParse(s?.Trim(), out b))
                return b;
            if (int.TryParse(s?.Trim(), out i))
                return i != 0;
            return defaultValue;
        }

        public static DateTime ToDateTime(this string s)
        {
            DateTime result;
            // A failed parse gives DateHelper.GetUndefined(), the value IsUndefined tests for.
            return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : DateHelper.GetUndefined();
        }

        public static DateTime ToDateTimeFromISO8601ExtendedDateString(this string s)
        {
            return DateHelper.ParseISO8601ExtendedDateString(s);
        }

        public static string ToZeroIfEmpty(this string s)
        {
            // Whitespace-only text counts as empty, so "  " becomes "0".
            return s.IsNullEmptyOrWhiteSpace() ? "0" : s;
        }

        public static bool IsDigits(this string s, bool trim, bool ignoreSpaces)
        {
            if (s == null) return false;
            if (trim) s = s.Trim();
            if (ignoreSpaces) s = s.Replace(" ", "");
            // Trimming and dropping spaces come before the check, so " 12 34 " with both flags
            // gives "1234", true; an empty result is false.
            return s.Length > 0 && s.All(char.IsDigit);
        }

        public static string ToUrlEncoded(this string s)
        {
            return WebUtility.UrlEncode(s);
        }

        public static string ToBase64UrlEncoded(this string s)
        {
            // Null encodes as an empty string. URL encoding then escapes the Base64 characters
            // '+', '/' and '=' as percent codes.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(s ?? "")).ToUrlEncoded();
        }

        public static string EnsurePrefix(this string s, string prefix)
        {
            // A string containing "://" is left as it is even without the prefix, so a string that
            // already has a scheme gets no second one.
            return s.StartsWith(prefix, StringComparison.Ordinal) || s.Contains("://") ? s : prefix + s;
        }

        public static string EnsurePostfix(this string s, string postfix)
        {
            return s.EndsWith(postfix, StringComparison.Ordinal) ? s : s + postfix;
        }

        /// <summary>
        /// Keeps the digits and a leading '+', for dialling.
        /// </summary>
        public static string ToPhoneNumber(this string s)
        {
            var t = s.Trim();
            var digits = new string(t.Where(char.IsDigit).ToArray());
            // "+12 34-56" gives "+123456"; a plus sign anywhere but first is dropped with the
            // other non-digits. A null string throws on Trim.
            return t.StartsWith("+") ? "+" + digits : digits;
        }

        public static string RemoveSpacesAndTrim(this string s)
        {
            // Only ' ' is removed; Trim then takes tabs and line breaks off the ends alone.
            return s.Replace(" ", "").Trim();
        }

        public static bool IsEmail(this string s)
        {
            return s != null && System.Text.RegularExpressions.Regex.IsMatch(s, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        public static string EmptyIfNull(this string s)
        {
            return s ?? "";
        }

        public static int ToInt(this double d)
        {
            // The cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
            return (int)d;
        }

        public static int Clamp(this int value, int min, int max)
        {
            // Math.Clamp throws when min is greater than max.
            return Math.Clamp(value, min, max);
        }

        public static void Raise(this EventHandler<EventArgs> handler, object sender)
        {
            handler?.Invoke(sender, EventArgs.Empty);
        }

        public static void InvokeIfSet(this Action action)
        {
            action?.Invoke();
        }

        public static void InvokeIfSet<T>(this Action<T> action, T arg)
        {
            action?.Invoke(arg);
        }

        public static string RemoveSpacesAndCommasAndTrim(this string s)
        {
            return s.Replace(" ", "").Replace(",", "").Trim();
        }

        public static T ToEnum<T>(this string s, bool ignoreCase) where T : struct
        {
            // Unknown names throw. Enum.Parse also accepts numeric text and comma-separated names.
            return (T)Enum.Parse(typeof(T), s, ignoreCase);
        }

        public static bool IsPdfPath(this string s)
        {
            // The query is split off first, so "file.PDF?x=1" counts as a PDF.
            return s != null && s.Split('?')[0].EndsWith(".pdf", StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsExcelPath(this string s)
        {
            var path = s?.Split('?')[0];
            return path != null && (path.EndsWith(".xls", StringComparison.OrdinalIgnoreCase) || path.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Protects a [Column(Secure=true)] value before it is stored: the UTF8 or UTF16 bytes
        /// encrypted with AES under the app's key, after a fresh IV, in Base64. FromSecure with
        /// the same flag reverses it.
        /// </summary>
        public static string ToSecure(this string s, bool utf8 = false)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = SecureKey();
                // Aes.Create gives a random IV each call, so equal inputs encrypt differently. The
                // IV's 16 bytes are stored in front of the ciphertext. A null s throws.
                return Convert.ToBase64String(aes.IV.Concat(aes.EncryptCbc((utf8 ? Encoding.UTF8 : Encoding.Unicode).GetBytes(s), aes.IV)).ToArray());
            }
        }

        public static string FromSecure(this string s, bool utf8 = false)
        {
            // The first 16 bytes are the IV that ToSecure wrote, and the rest is the ciphertext.
            // The utf8 flag must match the one used to encrypt, or the text comes back garbled.
            var data = Convert.FromBase64String(s);
            using (var aes = Aes.Create())
            {
                aes.Key = SecureKey();
                return (utf8 ? Encoding.UTF8 : Encoding.Unicode).GetString(aes.DecryptCbc(data.AsSpan(16), data.AsSpan(0, 16)));
            }
        }

        /// <summary>
        /// The key of ToSecure: made at random once and kept in the app's files folder, beside
        /// its database.
        /// </summary>
        static byte[] SecureKey()
        {
            var file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "secure.key");
            if (!File.Exists(file))
                File.WriteAllBytes(file, RandomNumberGenerator.GetBytes(32));
            return File.ReadAllBytes(file);
        }
        #endregion

        #region Numbers
        public static string ToReadableFileSize(this int size)
        {
            return ((long)size).ToReadableFileSize();
        }

        public static string ToReadableFileSize(this long size)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double value = size;
            int unit = 0;
            // Divides by 1024 until below 1024 or at TB. 1536 gives "1.5 KB", and 500 stays "500
            // B".
            while (value >= 1024 && unit < units.Length - 1)
            {
                value /= 1024;
                unit++;
            }
            // "0.##" drops trailing zeros, and the decimal separator follows the current culture.
            return string.Format("{0:0.##} {1}", value, units[unit]);
        }

        public static bool ToBoolean(this int i)
        {
            return i != 0;
        }
        #endregion

        #region DateTime
        public static bool IsUndefined(this DateTime dt)
        {
            // Exact equality with the sentinel; any other date, even a very close one, counts as
            // defined.
            return dt == DateHelper.GetUndefined();
        }

        public static string GetLongDateString(this DateTime dt)
        {
            return DateHelper.GetLongDateString(dt);
        }

        public static DateTime Time(this DateTime dt, int hour = 0, int minute = 0, int second = 0, int millisecond = 0)
        {
            // Keeps the date and Kind and replaces the time of day; values outside the clock's
            // ranges throw.
            return new DateTime(dt.Year, dt.Month, dt.Day, hour, minute, second, millisecond, dt.Kind);
        }

        /// <summary>
        /// "5 minutter siden", "i går" and the like (English when danish is false); a week or
        /// more back gives the date.
        /// </summary>
        public static string ToRelativeFuzzyTime(this DateTime dt, bool danish)
        {
            // Measured against local time. A future date gives a negative span and so "just now".
            var span = DateTime.Now - dt;
            if (span.TotalMinutes < 1)
                return danish ? "lige nu" : "just now";
            if (span.TotalHours < 1)
                return danish ? $"{(int)span.TotalMinutes} min. siden" : $"{(int)span.TotalMinutes} min. ago";
            // 90 minutes is 1.5 hours, so the hours branch gives "1 hours ago" after truncation.
            if (span.TotalDays < 1)
                return danish ? $"{(int)span.TotalHours} timer siden" : $"{(int)span.TotalHours} hours ago";
            // Covers 24 to 48 hours back, so 30 hours ago reads "yesterday" whatever the calendar
            // day.
            if (span.TotalDays < 2)
                return danish ? "i går" : "yesterday";
            if (span.TotalDays < 7)
                return danish ? $"{(int)span.TotalDays} dage siden" : $"{(int)span.TotalDays} days ago";
            // "d" is the short date pattern, in Danish or invariant form.
            return dt.ToString("d", danish ? new CultureInfo("da-DK") : CultureInfo.InvariantCulture);
        }
        #endregion

        #region Enum
        public static bool Has(this Global.TeamCardOfficial flags, Global.TeamCardOfficial flag)
        {
            // True only when every bit of flag is set in flags, so a zero flag is always true.
            return (flags & flag) == flag;
        }
        #endregion
    }
}
