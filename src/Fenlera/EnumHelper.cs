using System;

namespace Fenlera
{
    public class EnumHelper
    {
        /// <summary>
        /// Compares against the enum member names only. Numeric strings and null fall back to
        /// defaultValue, and the first match wins.
        /// </summary>
        public static T EnumFromString<T>(string value, T defaultValue, bool ignoreCase = true)
        {
            // start with default
            T enumResult = defaultValue;

            // possible enum values
            Array enums = Enum.GetValues(typeof(T));

            // iterate through possible enum values
            foreach (T enumValue in enums)
            {
                // convert to string for check
                string eV = Enum.GetName(typeof(T), enumValue);

                // create compare bool
                bool compareResult = ignoreCase ? eV.Equals(value, StringComparison.OrdinalIgnoreCase) : (eV == value);

                // string only equals?
                if (compareResult)
                {
                    enumResult = enumValue;
                    break;
                }
            }


            // default?
            return enumResult;
        }
    }
}
