using System;
using System.Globalization;

namespace Utilities
{
    public static class Utilities
    {
        // Engineering suffixes from pico to giga; the blank stands for no suffix at 10^0.
        private const string kSuffixes = "pnum kMG";

        /// <summary>
        /// Reads a number written with an engineering suffix: "1.5k" is 1500, "20m" is 0.02.
        /// Text that is no such number throws FormatException.
        /// </summary>
        public static double EngineeringParse(string text)
        {
            int suffix = text.Length > 0 ? kSuffixes.IndexOf(text[text.Length - 1]) : -1;
            if (suffix < 0)
                return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
            return double.Parse(text.Substring(0, text.Length - 1), NumberStyles.Float, CultureInfo.InvariantCulture)
                * Math.Pow(1000, suffix - 4);
        }
    }
}
