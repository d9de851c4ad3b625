/*
 * Parses ISO 8601 style timestamps and formats dates for display, mostly with Danish day and month
 * names taken from fixed arrays. The day arrays are indexed by DayOfWeek, which counts from Sunday
 * as 0. The month arrays are indexed by Month - 1. Digits, and the month names in the MMM-based
 * formats, come from the current culture through DateTime.ToString.
 */
using System;
using System.Globalization;

namespace TalreLio.Utils
{
    public static class DateHelper
    {
        /// <summary>
        /// The string is the text form of the earliest DateTime, so the result equals
        /// DateTime.MinValue.
        /// </summary>
        public static DateTime GetUndefined()
        {
            return DateHelper.ParseISO8601ExtendedDateString("0001-01-01T00:00:00");
        }

        /// <summary>
        /// Convert a string of format ISO 8601 extended to a DateTime.
        /// </summary>
        public static DateTime ParseISO8601ExtendedDateString(string str)
        {
            // Only whole seconds are accepted, with either a 'T' or a space between date and time.
            // A trailing Z, a zone offset or fractional seconds make ParseExact throw
            // FormatException. A null str throws on Contains.
            if (str.Contains("T"))
            {
                return DateTime.ParseExact(str, "yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
            }
            else
            {
                return DateTime.ParseExact(str, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The names run from Sunday because DayOfWeek.Sunday is 0, so a Saturday reads index 6.
        /// </summary>
        private static string[] DanishDayNames = { "Søndag", "Mandag", "Tirsdag", "Onsdag", "Torsdag", "Fredag", "Lørdag" };
        public static string[] DanishDayNamesShort = { "Søn", "Man", "Tir", "Ons", "Tor", "Fre", "Lør" };
        private static string[] DanishMonthNames = { "Januar", "Februar", "Marts", "April", "Maj", "Juni", "Juli", "August", "September", "Oktober", "November", "December" };

        /// <summary>
        /// Each short month name already ends with a period, so the formats that use it add none.
        /// </summary>
        private static string[] DanishMonthNamesShort = { "Jan.", "Feb.", "Mar.", "Apr.", "Maj.", "Juni.", "Juli.", "Aug.", "Sept.", "Okt.", "Nov.", "Dec." };

        public static string GetMatchProgramRoundDateString(DateTime dt)
        {
            return String.Format("{0} {1}", DanishDayNames[(int)dt.DayOfWeek], dt.ToString("dd.MM.yyyy"));
        }

        public static string GetMatchProgramMonthDateString(DateTime dt)
        {
            return String.Format("{0} {1}", DanishMonthNames[dt.Month - 1], dt.ToString("yyyy"));
        }

        public static string GetNewsListItemDateString(DateTime dt)
        {
            // MMM takes the current culture's abbreviated month name, not a name from the Danish
            // arrays.
            string format = "dd. MMM. yyyy, HH:mm";
            return dt.ToString(format);
        }

        public static string GetShortDayName(DateTime dt)
        {
            return DanishDayNamesShort[(int)dt.DayOfWeek];
        }

        public static string GetTopscorersAndQuaratinesUpdatedDateString(DateTime dt)
        {
            string format = "d. MMM. yyyy";
            return dt.ToString(format);
        }

        public static string GetCourseModulesDateString(DateTime dt)
        {
            // "d." is a custom format, so it gives the day number with a dot, such as "2.", not
            // the culture's short date pattern. A Tuesday the 2nd in month 3 gives "Tir 2. Mar."
            // followed by the year.
            return String.Format("{0} {1} {2} {3}", DanishDayNamesShort[(int)dt.DayOfWeek], dt.ToString("d."), DanishMonthNamesShort[dt.Month - 1], dt.ToString("yyyy"));
        }

        public static string GetLongDateString(DateTime dt)
        {
            return String.Format("{0} {1} {2} {3}", DanishDayNames[(int)dt.DayOfWeek], dt.ToString("d."), DanishMonthNames[dt.Month - 1], dt.ToString("yyyy"));
        }

        public static string GetMatchProgramTableRowDateString(DateTime dt)
        {
            // "dd." and "MM" are joined with no space and ".yyyy" follows. Day 9 in month 7 gives
            // "09.07." and the year after the day name.
            return String.Format("{0} {1}{2}.{3}", DanishDayNames[(int)dt.DayOfWeek], dt.ToString("dd."), dt.ToString("MM"), dt.ToString("yyyy"));
        }

        public static string GetMatchProgramStartDateString(DateTime dt)
        {
            // ToLower uses the current culture to lower-case the month name.
            return String.Format("{0} {1} {2} {3}", DanishDayNames[(int)dt.DayOfWeek], dt.ToString("d."), DanishMonthNames[dt.Month - 1].ToLower(), dt.ToString("yyyy"));
        }

        public static string GetCourseModuleString(DateTime dt)
        {
            return String.Format("{0} {1} {2}", dt.ToString("d."), DanishMonthNames[dt.Month - 1], dt.ToString("yyyy"));
        }

        /// <summary>
        /// Subtracts the years, then takes one off if this year's birthday is still ahead. Born on
        /// day 10 of a month, with today being day 9 of that month 30 years later, the result is 30
        /// - 1 = 29. A date after today gives a negative age.
        /// </summary>
        public static int GetAge(DateTime date)
        {
            DateTime now = DateTime.Today;
            int age = now.Year - date.Year;
            if (date.Date > now.AddYears(-age).Date)
                age--;

            return age;
        }

        /// <summary>
        /// Date as a string with the format: Month 4-digit-year: Januar 2021
        /// </summary>
        public static string GetMonthNameFullYearDateString(DateTime dt)
        {
            // Produces the same text as GetMatchProgramMonthDateString.
            return string.Format("{0} {1}", DanishMonthNames[dt.Month - 1], dt.ToString("yyyy"));
        }
    }
}
