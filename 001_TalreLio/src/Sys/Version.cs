using System;

namespace TalreLio.Sys
{
    public class Version
    {
        public string VersionString { get; set; }
        public int Major { get; set; }
        public int Minor { get; set; }
        public int BuildNumber { get; set; }
        public string Name { get; set; }
        public bool IsDeveloper { get; set; }

        /// <summary>
        /// Reads Major and Minor from the leading digits of the first two dot-separated parts
        /// ("5.1.1", "8.0.0_r1"); a missing or non-numeric part gives 0.
        /// </summary>
        public Version(string version, int buildNumber, string name, bool isDeveloper)
        {
            VersionString = version ?? string.Empty;
            BuildNumber = buildNumber;
            Name = name;
            IsDeveloper = isDeveloper;

            var parts = VersionString.Split('.');
            Major = LeadingNumber(parts[0]);
            Minor = parts.Length > 1 ? LeadingNumber(parts[1]) : 0;
        }

        private static int LeadingNumber(string part)
        {
            int n = 0;
            foreach (char c in part.Trim())
            {
                if (!char.IsDigit(c)) break;
                n = n * 10 + (c - '0');
            }
            return n;
        }

        public override string ToString()
        {
            return VersionString;
        }
    }
}
