using System;
using System.Collections.Generic;

namespace Zaldetor
{
    /// <summary>
    /// The library's settings, shared by every builder.
    /// </summary>
    public class LibConfig
    {
        private static readonly LibConfig m_instance = new LibConfig();

        public static LibConfig Instance
        {
            get { return m_instance; }
        }

        public int UserLevel;

        private LibConfig()
        {
        }

        /// <summary>
        /// The field layout of a table, by field id. No table has its layout set here, so each
        /// comes back empty.
        /// </summary>
        public Dictionary<int, FieldInfo> GetTableSchema(int nTable)
        {
            return new Dictionary<int, FieldInfo>();
        }

        /// <summary>
        /// Reads an integer field of nSize bytes, least significant byte first. nType is the
        /// field's type id; every integer type is stored the same way.
        /// </summary>
        public static long GetInteager(int nType, int nSize, byte[] btValue)
        {
            long nValue = 0;

            for (int i = Math.Min(nSize, btValue.Length) - 1; i >= 0; i--)
            {
                nValue = (nValue << 8) | btValue[i];
            }

            return nValue;
        }
    }

    /// <summary>
    /// One field of a table layout.
    /// </summary>
    public class FieldInfo
    {
    }
}
