/*
 * Maps DataRow values onto objects and reads single cells, turning DBNull into null or a default.
 * Mapp looks up the writable properties of the target's runtime type once and caches them in a
 * shared concurrent dictionary. It then sends each matching cell through ConvertTo, which shapes
 * the value for the property type.
 */
using Connect.Adapter.ObjectPropertisAttributes;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Connect.Adapter.Extensions.DataRowsExtensions
{
    public static class DataRowsExtensions
    {
        /// <summary>
        /// Keyed by runtime type, so a subclass passed as T gets its own property list; the cache
        /// is shared by all threads.
        /// </summary>
        static readonly ConcurrentDictionary<Type, PropertyInfo[]> Properties = new ConcurrentDictionary<Type, PropertyInfo[]>();

        /// <summary>
        /// Copies each column into the settable public property of the same name (or of the name
        /// in SqlNameColumn), converted to the property type or to the type in SqlForcDataType.
        /// DBNull gives the default. Columns with no property and properties with no column are
        /// skipped.
        /// </summary>
        public static T Mapp<T>(this DataRow row, T target)
        {
            if (row == null || target == null) return target;
            var properties = Properties.GetOrAdd(target.GetType(), type => type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanWrite && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0).ToArray());

            foreach (var property in properties)
            {
                string name = property.GetCustomAttribute<SqlNameColumnAttribute>()?.Value ?? property.Name;
                // IndexOf returns -1 when the table has no such column, and that property is then
                // left untouched.
                int index = row.Table.Columns.IndexOf(name);
                if (index < 0) continue;

                Type type = property.GetCustomAttribute<SqlForcDataType>()?.Value ?? property.PropertyType;
                property.SetValue(target, ConvertTo(row[index], type));
            }
            return target;
        }

        static object ConvertTo(object value, Type type)
        {
            Type baseType = Nullable.GetUnderlyingType(type) ?? type;
            // DBNull gives 0 for an int property but null for int? or string, since only
            // non-nullable value types get an instance.
            if (value == null || value is DBNull)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (baseType.IsInstanceOfType(value)) return value;
            if (baseType == typeof(Guid)) return Guid.Parse(value.ToString());
            // Numbers become enum members by value, e.g. 2 becomes the member whose value is 2;
            // Convert.ToInt64 accepts short, int and long columns alike.
            if (baseType.IsEnum) return Enum.ToObject(baseType, Convert.ToInt64(value));
            if (baseType == typeof(string)) return value.ToString();
            // Everything else goes through Convert.ChangeType, e.g. a long 7 for an int? property
            // yields int 7.
            return Convert.ChangeType(value, baseType);
        }

        public static dynamic GetValue(this DataRow row, string columnName)
        {
            var value = row[columnName];
            return value is DBNull ? null : value;
        }

        public static int GetValue_AsInt(this DataRow row, string columnName)
        {
            // Unlike the other readers, DBNull is not mapped here, and Convert.ToInt32 throws for
            // it.
            return Convert.ToInt32(row[columnName]);
        }

        public static string GetValue_AsString(this DataRow row, string columnName)
        {
            var value = row[columnName];
            return value is DBNull ? null : value.ToString();
        }

        public static Guid GetValue_AsGuid(this DataRow row, string columnName)
        {
            var value = row[columnName];
            return value is DBNull ? Guid.Empty : value is Guid guid ? guid : Guid.Parse(value.ToString());
        }
    }
}
