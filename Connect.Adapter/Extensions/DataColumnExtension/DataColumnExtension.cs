/*
 * Stores and reads per-column metadata in DataColumn.ExtendedProperties, a Hashtable-based
 * collection, under fixed string keys. Setters for display name, search-as text, search key,
 * visibility and cell format remove an existing entry before adding, so they can be called
 * repeatedly. The SQL type, C# type, foreign source/table/column and searchable setters call Add
 * directly; because Add throws on a duplicate key, call each of them only once per column. Getters
 * fall back to "", false, the column name, SqlDbType.Int or typeof(Nullable) when a key is
 * missing. Both search-key setters also set the CanInDictionaryKey flag to true.
 */
using Connect.Adapter.Extensions.SharedExtensions;
using System;
using System.Data;
using System.Windows;

namespace Connect.Adapter.Extensions.DataColumnExtension
{
    public static class DataColumnExtension
    {
        /// <summary>
        /// These properties supply the key strings; note that SearchInDictionaryKey maps to the
        /// text "InDictionaryKey".
        /// </summary>
        private static string SystemTypeOfC { get => "SystemTypeOfC"; } //System type : Variable type(int, long, string, etc.)
        private static string DisplayName { get => "DisplayName"; } //Display name 
        private static string SystemDataSqlDbType { get => "SystemDataSqlDbType"; } // Sql type(Int int, BigInt long, VarChar string, etc..)
        private static string IsVisible { get => "IsVisible"; }
        private static string CellStyleFormat { get => "CellStyleFormat"; }
        private static string SearchAs { get => "SearchAs"; }
        private static string SearchInDictionaryKey { get => "InDictionaryKey"; }
        private static string CanInDictionaryKey { get => "CanInDictionaryKey"; }
        public static void SetSqlType(this DataColumn column, SqlDbType value)
        {
            // Throws ArgumentException if a SQL type is already stored for this column.
            column.ExtendedProperties.Add(SystemDataSqlDbType, value);
        }
        public static void SetTypeOfC(this DataColumn column, Type value)
        {
            // Stores the type's FullName string rather than the Type itself; GetTypeOfC resolves
            // that name back into a Type.
            column.ExtendedProperties.Add(SystemTypeOfC, value.FullName);
        }
        public static void SetDisplayName(this DataColumn column, string value)
        {
            if (column.ExtendedProperties.ContainsKey(DisplayName) == false)
            {
                column.ExtendedProperties.Add(DisplayName, value);
            }
            else
            {
                column.ExtendedProperties.Remove(DisplayName);
                column.ExtendedProperties.Add(DisplayName, value);
            }

        }
        public static void SetSearchAs(this DataColumn column, string value)
        {
            if (column.ExtendedProperties.ContainsKey(SearchAs))
            {
                column.ExtendedProperties.Remove(SearchAs);
            }
            column.ExtendedProperties.Add(SearchAs, value);

        }
        public static string GetSearchAs(this DataColumn column)
        {
            // The Hashtable indexer yields null for a missing key, which makes this method return
            // "".
            var result = column.ExtendedProperties[SearchAs];
            return result == null ? "" : (string)result;
        }

        public static void SetSearchInDictionaryKey(this DataColumn column, int value)
        {
            if (column.ExtendedProperties.ContainsKey(SearchInDictionaryKey))
            {
                column.ExtendedProperties.Remove(SearchInDictionaryKey);
            }
            column.ExtendedProperties.Add(SearchInDictionaryKey, value);
            // Marks the column so that GetCanInDictionaryKey returns true.
            SetCanInDictionaryKey(column);
        }
        /// <summary>
        /// Reads the stored value through ToString and parses it. It returns false with keyDic = 0
        /// when nothing is stored or the text is not an int, for example when a Guid was stored.
        /// </summary>
        public static bool GetSearchInDictionaryKey(this DataColumn column, out int keyDic)
        {
            bool result = true;
            object stored = column.ExtendedProperties[SearchInDictionaryKey];
            keyDic = 0;
            if (stored != null)
            {
                if (int.TryParse(stored.ToString(), out int k))
                {
                    keyDic = k;
                }
                else
                {
                    result = false;
                }
            }
            else result = false;

            return result;
        }


        //GUID
        public static void SetSearchInDictionaryKey(this DataColumn column, Guid value)
        {
            if (column.ExtendedProperties.ContainsKey(SearchInDictionaryKey))
            {
                column.ExtendedProperties.Remove(SearchInDictionaryKey);
            }
            column.ExtendedProperties.Add(SearchInDictionaryKey, value);
            SetCanInDictionaryKey(column);
        }
        /// <summary>
        /// A stored int such as 5 becomes the text "5", which fails Guid.TryParse; in that case the
        /// method returns false with Guid.Empty.
        /// </summary>
        public static bool GetSearchInDictionaryKey(this DataColumn column, out Guid keyDic)
        {
            bool result = true;
            object stored = column.ExtendedProperties[SearchInDictionaryKey];
            keyDic = Guid.Empty;
            if (stored != null)
            {
                if (Guid.TryParse(stored.ToString(), out Guid k))
                {
                    keyDic = k;
                }
                else
                {
                    result = false;
                }
            }
            else result = false;

            return result;
        }

		/// <summary>
		/// Returns true only when the stored value's text parses as a true bool; a missing or
		/// unparsable value gives false.
		/// </summary>
		public static bool GetCanInDictionaryKey(this DataColumn column)
		{
			bool result = true;
			object stored = column.ExtendedProperties[CanInDictionaryKey];
			if (stored != null)
			{
				if (bool.TryParse(stored.ToString(), out var k))
				{
					result = k;
				}
				else
				{
					result = false;
				}
			}
			else result = false;

			return result;
		}
		/// <summary>
		/// Called only by the two SetSearchInDictionaryKey overloads, and always stores true.
		/// </summary>
		private static void SetCanInDictionaryKey(this DataColumn column)
        {
            if (column.ExtendedProperties.ContainsKey(CanInDictionaryKey)) column.ExtendedProperties.Remove(CanInDictionaryKey);
            column.ExtendedProperties.Add(CanInDictionaryKey, true);
        }

        public static void SetVisible(this DataColumn column, bool value)
        {
            if (column.ExtendedProperties.ContainsKey(IsVisible)) column.ExtendedProperties.Remove(IsVisible);
            column.ExtendedProperties.Add(IsVisible, value);
        }
        public static void SetCellStyleFormat(this DataColumn column, string value)
        {
            // The HasCellStyleFormat flag is removed only together with CellStyleFormat, so the
            // two entries stay in step.
            if (column.ExtendedProperties.ContainsKey(CellStyleFormat))
            {
                column.ExtendedProperties.Remove(CellStyleFormat);
                column.ExtendedProperties.Remove("HasCellStyleFormat");
            }

            column.ExtendedProperties.Add(CellStyleFormat, value);
            column.ExtendedProperties.Add("HasCellStyleFormat", 1);

        }

        /// <summary>
        /// Returns the TryCast output boxed as object, even though T is the type being requested.
        /// </summary>
        public static object GetProperty<T>(this DataColumn column, string PropertyName)
        {
            var result = column.ExtendedProperties[PropertyName];
            SharedExtensions.SharedExtensions.TryCast<T>(result, out T value);
            return value;
        }
        public static string GetSqlParamPrefix(this DataColumn column)
        {
            // Removes spaces, dots and commas, then adds an @ prefix; for example, "Unit
            // Price.Net" becomes "@UnitPriceNet".
            string s = "@" + column.ColumnName.Replace(" ", "").Replace(".", "").Replace(",", "");
            return s ?? "";
        }
        public static string GetDisplayName(this DataColumn column)
        {

            var result = column.ExtendedProperties[DisplayName];
            // Falls back to ColumnName when no display name has been set.
            return result == null ? column.ColumnName : (string)result;
        }
        public static bool GetCellStyleFormat(this DataColumn column, out string CellFormat)
        {
            //here if we have CellFormat
            var result = column.ExtendedProperties["HasCellStyleFormat"];
            // The check uses the flag entry rather than the format entry itself;
            // SetCellStyleFormat always writes both entries together.
            if (result != null)
            {
                CellFormat = (string)column.ExtendedProperties[CellStyleFormat];
                return true;
            }
            else
            {
                CellFormat = "";
                return false;
            }

        }
        public static string GetForeignSource(this DataColumn column)
        {
            var result = column.ExtendedProperties["IsForeignSource"];
            return result == null ? "" : (string)result;
        }
        public static void SetForeignSource(this DataColumn column, string value)
        {
            // Add throws if a foreign source is already stored; the same applies to the foreign
            // table and foreign column setters.
            column.ExtendedProperties.Add("IsForeignSource", value);
        }
        public static string GetForeignTable(this DataColumn column)
        {
            var result = column.ExtendedProperties["IsForeignTable"];
            return result == null ? "" : (string)result;
        }
        public static void SetForeignTable(this DataColumn column, string value)
        {
            column.ExtendedProperties.Add("IsForeignTable", value);
        }
        public static string GetForeignColumn(this DataColumn column)
        {
            var result = column.ExtendedProperties["IsForeignColumn"];
            return result == null ? "" : (string)result;
        }
        public static void SetForeignColumn(this DataColumn column, string value)
        {
            column.ExtendedProperties.Add("IsForeignColumn", value);
        }
        public static bool GetVisible(this DataColumn column)
        {
            // A null column reads as not visible instead of throwing.
            if (column != null)
            {
                var result = column.ExtendedProperties["IsVisible"];
                // The (bool) cast throws InvalidCastException if a non-bool value was stored under
                // IsVisible.
                return result == null ? false : (bool)result;
            }
            return false;
        }
        public static bool GetForeignReadToView(this DataColumn column)
        {
            var result = column.ExtendedProperties["IsForeignReadToView"];
            return result == null ? false : (bool)result;
        }
        /// <summary>
        /// Missing entry or null column both give false; a stored non-bool makes the cast throw.
        /// </summary>
        public static bool GetSearchable(this DataColumn column)
        {
            if (column != null)
            {
                var result = column.ExtendedProperties["IsSearchable"];
                return result == null ? false : (bool)result;
            }
            return false;
        }
        public static void SetSearchable(this DataColumn column, bool value)
        {

            column.ExtendedProperties.Add("IsSearchable", value);
        }
        public static Type GetTypeOfC(this DataColumn column)
        {
            var result = column.ExtendedProperties[SystemTypeOfC];
            // Type.GetType is called with throwOnError false and ignoreCase true, so an
            // unresolvable name returns null rather than throwing. A FullName such as
            // "System.Int32" resolves, but names of types in other assemblies may not.
            if (result != null)
                return Type.GetType(result.ToString(), false, true);
            // When no type name is stored, typeof(Nullable) serves as the marker result.
            return typeof(Nullable);

        }
        public static SqlDbType GetSqlType(this DataColumn column)
        {
            var result = column.ExtendedProperties[SystemDataSqlDbType];
            // A column with no stored SQL type reads as SqlDbType.Int.
            return result == null ? SqlDbType.Int : (SqlDbType)result;
        }
    }
}
