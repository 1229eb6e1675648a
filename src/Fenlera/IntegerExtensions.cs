/*
 * Appends an English ordinal suffix to a positive integer; zero and negatives come back as plain
 * numbers.
 */
namespace Fenlera
{
    public static class IntegerExtensions
    {
        private const string ST_ORDINAL = "st";
        private const string ND_ORDINAL = "nd";
        private const string RD_ORDINAL = "rd";
        private const string TH_ORDINAL = "th";

        /// <summary>
        /// Converts the given number into a string where the cardinal has its corresponding
        /// ordinal attached.
        /// </summary>
        /// <example>
        /// 
        /// 1 -> "1st"
        /// 11 -> "11th"
        /// 22 -> "22nd"
        /// 122 -> "122nd"
        /// 3 -> "3rd"
        /// 
        /// </example>
        /// <param name="num"></param>
        /// <returns></returns>
        public static string ToOrdinalString(this int num)
        {
            if (num > 0)
            {
                // Holds the last two digits here: 11, 12 and 13 (and 111, 212 and so on) take "th"
                // before the one-digit rule, e.g. 112 gives "112th", not "112nd".
                int lastDigit = num % 100;

                switch (lastDigit)
                {
                    case 11:
                    case 12:
                    case 13:
                        return num + TH_ORDINAL;
                }

                // Now the true last digit: 22 % 10 = 2 gives "22nd", and 40 % 10 = 0 falls to the
                // default, giving "40th".
                lastDigit = num % 10;
                switch (lastDigit)
                {
                    case 1:
                        return num + ST_ORDINAL;
                    case 2:
                        return num + ND_ORDINAL;
                    case 3:
                        return num + RD_ORDINAL;
                    default:
                        return num + TH_ORDINAL;
                }
            }

            // Reached only for num <= 0, e.g. 0 gives "0" and -1 gives "-1", with no suffix.
            return num.ToString();
        }
    }
}
