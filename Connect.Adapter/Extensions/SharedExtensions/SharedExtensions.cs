/*
 * Extension helpers for the ADO.NET layer. They apply GlobalSettings (connection string, timeout,
 * date-format prefix) to SqlConnection and SqlCommand objects, convert values leniently and
 * replace nulls with empty defaults. They also build a SELECT from a model's attributes by
 * reflection, map .NET types to SqlDbType and make a truncated MD5 hex digest. Each global setter
 * checks its own GlobalSettings switch independently, so a caller applies them before opening or
 * executing. GetQuerySelectFromObject relies on IsColumnType to decide which properties count as
 * columns.
 */
using Connect.Adapter.ObjectPropertisAttributes;
using Connect.Adapter.SQL;
using Connect.Adapter.SQL.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Connect.Adapter.Extensions.SharedExtensions
{
    public static class SharedExtensions
    {
        /// <summary>
        /// When the global connection is in use, the connection takes its string (with the
        /// application name given to GlobalSettings.Connection.Set).
        /// </summary>
        public static void MsSQLSetConnectionGlobal(this SqlConnection connection)
        {
            if (connection == null || !GlobalSettings.Connection.Use || GlobalSettings.Connection.Get.AsSqlConnection() == null) return;
            // ADO.NET throws when ConnectionString is set on an open connection, so a connection
            // that is not closed keeps its string.
            if (connection.State != ConnectionState.Closed) return;
            connection.ConnectionString = GlobalSettings.Connection.Get.AsString();
        }

        public static void MsSQLSetTimeoutGlobal(this SqlCommand command)
        {
            // Only when UseTimeOut is set; otherwise the command keeps its own timeout.
            if (GlobalSettings.TimeOut.UseTimeOut) command.CommandTimeout = GlobalSettings.TimeOut.QueryTimeOut;
        }

        public static void MsSQLSetDateFormatGlobal(this SqlCommand command)
        {
            // The date-format text is prefixed to the batch; stored-procedure commands are skipped
            // because their CommandText is only the procedure name.
            if (GlobalSettings.DateFormat.Use && command.CommandType == CommandType.Text)
                command.CommandText = GlobalSettings.DateFormat.DateFormate + command.CommandText;
        }

        public static bool TryCast<T>(this object value, out T result)
        {
            result = default(T);
            if (value == null || value is DBNull) return false;
            // An exact type match returns without conversion; otherwise a Nullable target converts
            // to its underlying type, so a long 5 cast to int? gives 5.
            if (value is T t) { result = t; return true; }
            try
            {
                Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                // Guid is not IConvertible, so it is parsed from the value's text instead of going
                // through ChangeType.
                if (type == typeof(Guid)) { result = (T)(object)Guid.Parse(value.ToString()); return true; }
                if (!(value is IConvertible)) return false;
                result = (T)Convert.ChangeType(value, type);
                return true;
            }
            catch (Exception)
            {
                // Any parse or conversion failure, such as "abc" to int, gives false with result
                // left at default.
                return false;
            }
        }

        public static List<T> NewIfEmpty<T>(this List<T> list)
        {
            return list ?? new List<T>();
        }

        public static T NewForEmpty<T>(this T value) where T : new()
        {
            return value == null ? new T() : value;
        }

        public static string AllMessage(this Exception exception, int level)
        {
            if (exception == null) return "";
            var messages = new List<string>();
            // i counts depth from 1 for the outer exception, and messages are kept from depth
            // level on, one per line. Level 2 skips the outer message and keeps the inner ones;
            // level 1 or less keeps all.
            for (int i = 1; exception != null; i++, exception = exception.InnerException)
                if (i >= level) messages.Add(exception.Message);
            return string.Join(Environment.NewLine, messages);
        }

        public static object GetDBValue<T>(this object value)
        {
            return value ?? DBNull.Value;
        }

        /// <summary>
        /// SELECT of the model's columns from [schema].[table], named by SqlNameTableSchema,
        /// SqlNameTable and SqlNameColumn (else dbo, the class name and the property name).
        /// primaryKey keeps the IsPrimaryKey columns only. With paging unwrapped the row-number
        /// columns are selected too.
        /// </summary>
        public static string GetQuerySelectFromObject(this object model, RowIndexSetting indexSetting = null, bool primaryKey = false)
        {
            // model may be a Type itself or an instance, whose runtime type is used.
            Type type = model as Type ?? model.GetType();
            string schema = type.GetCustomAttribute<SqlNameTableSchemaAttribute>()?.Value ?? "dbo";
            string table = type.GetCustomAttribute<SqlNameTableAttribute>()?.Value ?? type.Name;

            // Only readable and writable public instance properties of a column type become
            // columns, so collection or object properties are left out.
            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && IsColumnType(p.PropertyType)).ToList();
            // When no property is marked IsPrimaryKey, primaryKey has no effect and every column
            // stays.
            if (primaryKey && properties.Any(p => p.GetCustomAttribute<IsPrimaryKeyAttribute>()?.Value == true))
                properties = properties.Where(p => p.GetCustomAttribute<IsPrimaryKeyAttribute>()?.Value == true).ToList();

            string rowIndex = "";
            // Row-number columns are added only when paging is not wrapped and RowIndexBy is set;
            // the template's placeholders get the page size and the order text.
            if (indexSetting != null && !indexSetting.Wrap && !String.IsNullOrEmpty(indexSetting.RowIndexBy))
                rowIndex = RowIndexHelper.Query.Replace(RowIndexHelper.Replace_PageSize, indexSetting.PageSize.ToString()).Replace(RowIndexHelper.Replace_OrderBy, indexSetting.RowIndexBy);

            string columns = string.Join(", ", properties.Select(p => "[" + (p.GetCustomAttribute<SqlNameColumnAttribute>()?.Value ?? p.Name) + "]"));
            return "Select " + rowIndex + columns + " from [" + schema + "].[" + table + "] " + new AdvFilterQuerys().ReplaceFromString;
        }

        internal static bool IsColumnType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                || type == typeof(Guid) || type == typeof(byte[]) || type == typeof(TimeSpan) || type == typeof(DateTimeOffset);
        }

        public static int GetColumnId(this SqlDataReader dataReader, string columnName)
        {
            return dataReader.GetOrdinal(columnName);
        }

        public static SqlDbType GetTypeByDataColumn(this Type type)
        {
            // null, and any type not listed below (string, char, enums, TimeSpan, DateTimeOffset),
            // maps to NVarChar; a nullable type uses its underlying type.
            if (type == null) return SqlDbType.NVarChar;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(int)) return SqlDbType.Int;
            if (type == typeof(long)) return SqlDbType.BigInt;
            if (type == typeof(short)) return SqlDbType.SmallInt;
            if (type == typeof(byte)) return SqlDbType.TinyInt;
            if (type == typeof(bool)) return SqlDbType.Bit;
            if (type == typeof(decimal)) return SqlDbType.Decimal;
            if (type == typeof(double)) return SqlDbType.Float;
            if (type == typeof(float)) return SqlDbType.Real;
            if (type == typeof(DateTime)) return SqlDbType.DateTime;
            if (type == typeof(Guid)) return SqlDbType.UniqueIdentifier;
            if (type == typeof(byte[])) return SqlDbType.VarBinary;
            return SqlDbType.NVarChar;
        }

        public static SqlDbType GetTypeByDataColumn(this System.Data.DataColumn column)
        {
            return GetTypeByDataColumn(column?.DataType);
        }

        public static string MD5checksum(this byte[] content, int length)
        {
            using (var md5 = MD5.Create())
            {
                var hash = new StringBuilder();
                // Each hash byte becomes two lowercase hex digits, 32 characters in all; null
                // content is hashed as an empty array.
                foreach (byte b in md5.ComputeHash(content ?? new byte[0])) hash.Append(b.ToString("x2"));
                // A length above 32 is capped, so 40 returns the full 32-digit digest and 8 keeps
                // the first 8 digits.
                return hash.ToString().Substring(0, Math.Min(length, hash.Length));
            }
        }

        public static Guid NewIdIfEmpty(Guid? value)
        {
            // Both null and Guid.Empty get a fresh random Guid; any other value is kept.
            return value == null || value == Guid.Empty ? Guid.NewGuid() : value.Value;
        }
    }
}
