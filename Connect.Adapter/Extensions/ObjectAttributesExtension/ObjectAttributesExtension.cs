using Connect.Adapter.Extensions.SharedExtensions;
using Connect.Adapter.ObjectPropertisAttributes;
using System;
using System.Data;
using System.Reflection;

namespace Connect.Adapter.Extensions.ObjectAttributesExtension
{
    public static class ObjectAttributesExtension
    {
        /// <summary>
        /// The SqlType attribute of the value's type, else the SQL type of its CLR type.
        /// </summary>
        public static SqlDbType GetAttribute_SqlTypeAttribute(object value)
        {
            if (value == null) return SqlDbType.NVarChar;
            var attribute = value.GetType().GetCustomAttribute<SqlTypeAttribute>();
            return attribute != null ? attribute.Value : value.GetType().GetTypeByDataColumn();
        }

        /// <summary>
        /// The SizeLimit attribute of the value's type, or null.
        /// </summary>
        public static int? GetAttribute_LenghString(object value)
        {
            if (value == null) return null;
            return value.GetType().GetCustomAttribute<SizeLimitAttribute>()?.Value;
        }
    }
}
