using System;
using System.Globalization;

namespace Zaldetor
{
    public static class Extensions
    {
        /// <summary>
        /// Reads the text as a hexadecimal number, for example "0A" gives 10. Text that is not a
        /// number, or that does not fit T, gives def.
        /// </summary>
        public static T ConvertHexStringTo<T>(this string s, T def)
        {
            long nValue;

            if (!long.TryParse(s, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out nValue))
            {
                return def;
            }

            return ChangeType(nValue, def);
        }

        /// <summary>
        /// Reads the text as a decimal number, for example "32" gives 32. Text that is not a
        /// number, or that does not fit T, gives def.
        /// </summary>
        public static T StringConvertTo<T>(this string s, T def)
        {
            long nValue;

            if (!long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out nValue))
            {
                return def;
            }

            return ChangeType(nValue, def);
        }

        private static T ChangeType<T>(long nValue, T def)
        {
            try
            {
                return (T)Convert.ChangeType(nValue, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (OverflowException)
            {
                return def;
            }
        }
    }
}
