using System;
using System.Windows.Forms;

namespace AutoEq_ns
{
    /// <summary>
    /// A static class having some utility methods.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Converts decimal value string to hexadecimal string.
        /// </summary>
        /// <param name="decValue">The decimal value string.</param>
        /// <returns>The converted hexadecimal string.</returns>
        public static string ConvertDecToHexString(string decValue)
        {
            // Convert decimal string to integer
            // and integer to Hex string.
            return Convert.ToString(Convert.ToInt32(decValue), 16);
        }

        /// <summary>
        /// Converts hexadecimal value string to decimal string.
        /// </summary>
        /// <param name="hexValue">The hexadecimal value string.</param>
        /// <returns>The converted decimal string.</returns>
        public static string ConvertHexToDecString(string hexValue)
        {
            // Convert Hex string to integer.
            // And convert integer to deciamal string.
            return Convert.ToInt32(hexValue, 16).ToString();
        }
    }
}
