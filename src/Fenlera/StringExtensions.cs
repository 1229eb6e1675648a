using UnityEngine;

namespace Fenlera
{
    /// <summary>
    /// Extension class for all string objects
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Works on a null reference because it is an extension method.
        /// </summary>
        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }
    }
}
