/*
 * Loads dictionary element rows through filtered queries and returns them as DictionaryElements
 * lists wrapped in a ResultSet. Each lookup builds a list of AdvFilter and passes it to GetData,
 * which runs GetTable against the STElements resource statement. It maps the rows in parallel into
 * a ConcurrentDictionary keyed by row position, then turns that into a list with ToListSorted. The
 * list overload of GetDatata_ByElementId runs the single-id lookup once per id in parallel and
 * keeps the first match of each. Every query uses the connection set by the constructor.
 */
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using DordeTec.Lorvomex.Dictionarys.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Connect.Adapter.SQL;
using Connect.Adapter.SQL.Helper;
using Connect.Adapter.Extensions.DataRowsExtensions;

namespace DordeTec.Lorvomex.Dictionarys.DAL
{
    public class DictionaryElemenetsExAttributes
    {
        /// <summary>
        /// Shared by every query in this class. Only the ContextApp constructor also sets
        /// ContextApp.
        /// </summary>
        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }

        public DictionaryElemenetsExAttributes(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            connection = ContextApp.SqlConnection;
        }

        public DictionaryElemenetsExAttributes()
        {
            // The property has no initializer, so it is always null here and a new SqlConnection
            // is created with no connection string.
            connection = connection ?? new SqlConnection();
        }

        public DictionaryElemenetsExAttributes(SqlConnection connection)
        {
            this.connection = connection;
        }

        public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            // This `GetData` is a type taking the connection, not the GetData method below; the
            // STElements resource supplies the statement that the filters apply to.
            return new GetData(connection).GetTable(Filter, Properties.Resources.STElements);
        }

        public ResultSet<List<DictionaryElements>> GetData(List<AdvFilter> filters)
        {
            ResultSet<DataTable> ResData = GetTable(filters);
            ConcurrentDictionary<long, DictionaryElements> tmpDic = new ConcurrentDictionary<long, DictionaryElements>();
            // On failure no rows are mapped, so Object becomes an empty list while Exception and
            // Message are passed through.
            if (ResData.Succes)
            {
                // The loop index is each row's position in the table, so every key is unique and
                // TryAdd cannot collide even though rows finish in any order.
                Parallel.ForEach(ResData.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    // `row.Mapp` is called on a DataRow, so it binds to the imported DataRow
                    // extension that fills the new instance, not to the private Mapp of this
                    // class.
                    tmpDic.TryAdd(index, row.Mapp(new DictionaryElements()));
                });
            }

            return new ResultSet<List<DictionaryElements>>
            {
                Exception = ResData.Exception,
                Message = ResData.Message,
                Succes = ResData.Succes,
                Object = tmpDic.ToListSorted(),
            };

        }
        public ResultSet<List<DictionaryElements>> GetDatata_ByDictionary(int ElementKindId)
        {
            List<AdvFilter> Filter = new List<AdvFilter>
            {
                new AdvFilter()
                {
                    ColumnName = "ElementKindId",
                    ColumnNameParameter = "@ElementKindId",
                    DataTypeTsql = SqlDbType.Int,
                    Expression = "=",
                    Value = ElementKindId
                }

            };
            return GetData(Filter);
        }




        /// <summary>
        /// Finds elements of the kind whose GUID is given and whose ShortCut matches; all three
        /// filters go into one query.
        /// </summary>
        public ResultSet<List<DictionaryElements>> GetDatata_ByDictionaryGUIDAndShortuc(Guid ElementKindId, string  ShortCut)
        {
            List<AdvFilter> Filter = new List<AdvFilter>
            {
                new AdvFilter()
                {
                    // The column name is a subquery that turns the kind GUID into its
                    // ElementKindid; it is compared with the row's [ElementKindId], written as
                    // raw text (HasNullCustomOnValue), and the GUID is bound by the next filter.
                    ColumnName = $" ( select ElementKindid from sscommon.stelementkinds where guid = @ElementKindId) ",
                    ColumnNameParameter = "@ElementKindId",
                    DataTypeTsql = SqlDbType.UniqueIdentifier,
                    Expression = "",
                    Value = "[ElementKindId]",
                    hasCustomOnName=true,
                    HasCustomOnValue= true,
                    HasNullCustomOnValue = true
                },
                new AdvFilter()
                {
                    // Only binds @ElementKindId for the subquery above; IsParameterValue keeps it
                    // out of the WHERE text.
                    ColumnNameParameter = "@ElementKindId",
                    DataTypeTsql = SqlDbType.UniqueIdentifier,
                    Value = ElementKindId,
                    IsParameterValue = true
                },
                 new AdvFilter()
                {
                    ColumnName = "ShortCut",
                    ColumnNameParameter = "@ShortCut",
                    DataTypeTsql = SqlDbType.NVarChar,
                    Expression = "=",
                    Value = ShortCut
                }

            };
            return GetData(Filter);
        }


        /// <summary>
        /// Filters on a single ElementId; callers such as the list overload take only the first row
        /// of the result.
        /// </summary>
        public ResultSet<List<DictionaryElements>> GetDatata_ByElementId(int ElementId)
        {
            List<AdvFilter> Filter = new List<AdvFilter>
            {
                new AdvFilter()
                {
                    ColumnName = "ElementId",
                    ColumnNameParameter = "@ElementId",
                    DataTypeTsql = SqlDbType.Int,
                    Expression = "=",
                    Value = ElementId
                }

            };
            return GetData(Filter);
        }

        public ResultSet<List<DictionaryElements>> GetDatata_ByElementId(List<int> ElementId)
        {
            ResultSet<List<DictionaryElements>> result = new ResultSet<List<DictionaryElements>>();
            ConcurrentDictionary<long, DictionaryElements> tmpDic = new ConcurrentDictionary<long, DictionaryElements>();
            // Starts as success. Any failed id overwrites Exception, Message and Succes, and with
            // several failures the last thread to write wins. An empty input returns success with
            // an empty list.
            result.Succes = true;

            Parallel.ForEach(ElementId, (id, state, index) =>
            {
                ResultSet<List<DictionaryElements>> elementResult = GetDatata_ByElementId(id);
                if (elementResult.Succes)
                {
                    // The key is the id's position in the input, not the id. FirstOrDefault yields
                    // null when no row matched, so null entries can reach the list.
                    tmpDic.TryAdd(index, elementResult.Object.FirstOrDefault());
                }
                else
                {
                    result.Exception = elementResult.Exception;
                    result.Message = elementResult.Message;
                    result.Succes = elementResult.Succes;
                }
            });
            result.Object = tmpDic.ToListSorted();
            // Counts every stored entry, including nulls from ids with no match, but not ids whose
            // query failed.
            result.ObjectCount = result.Object.Count;

            return result;
        }
        /// <summary>
        /// Builds an element by reading each named column with GetValue; a renamed column in the
        /// query would need the matching name changed here.
        /// </summary>
        private DictionaryElements Mapp(DataRow row)
        {
            return new DictionaryElements()
            {
                AccountNo = row.GetValue("AccountNo"),
                Active = row.GetValue("Active"),
                Description = row.GetValue("Description"),
                ElementId = row.GetValue("ElementId"),
                ElementKindId = row.GetValue("ElementKindId"),
                Guid = row.GetValue("Guid"),
                Position = row.GetValue("Position"),
                Shortcut = row.GetValue("Shortcut"),
                Title = row.GetValue("Title")
            };
        }

    }
}
