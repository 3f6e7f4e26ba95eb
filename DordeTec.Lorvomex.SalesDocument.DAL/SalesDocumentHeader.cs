/*
 * Reads sales document headers by running the SalesDocumentHeader resource query through the
 * helper's GetTable with a list of filters, then maps each returned row into a header model and
 * adds its extended fields. Every lookup goes through GetData: the single Id and SalesGuid lookups
 * build one equality filter and keep the first mapped row. The list lookups drop duplicate keys,
 * split them into batches of 100, run one OR-joined query per batch and concatenate the rows. The
 * connection and the extended field definitions are set once by a constructor and used by every
 * query.
 */
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.Extensions.ListExtensions;
using Connect.Adapter.SQL.Helper;
using DordeTec.Lorvomex.Common.DAL;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using AdvFilter = Connect.Adapter.SQL.Helper.AdvFilter;
using ExtendedFieldsDefinition = DordeTec.Lorvomex.Common.Model.ExtendedFieldsDefinition;
using SalesDocumentHeaderModel = DordeTec.Lorvomex.SalesDocument.Model.SalesDocumentHeader;
using SqlDbType = System.Data.SqlDbType;
using TSQL = DordeTec.Lorvomex.SalesDocument.DAL.RES.TSQL;
using helper = Connect.Adapter.SQL.Helper;
namespace DordeTec.Lorvomex.SalesDocument.DAL
{
    public class SalesDocumentHeader
    {
        /// <summary>
        /// Handed to each helper GetData object that GetTable creates; none of the constructors
        /// here open it.
        /// </summary>
        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }

        /// <summary>
        /// Takes the connection from the context and leaves FieldsDef null.
        /// </summary>
        public SalesDocumentHeader(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            connection = ContextApp.SqlConnection;
        }

        public SalesDocumentHeader(Helper.ContextApp ContextApp, List<ExtendedFieldsDefinition> FieldsDef)
        {
            this.ContextApp = ContextApp;
            this.FieldsDef = FieldsDef;
            connection = ContextApp.SqlConnection;
        }

        /// <summary>
        /// Both properties are still null on entry, so this always creates a new SqlConnection with
        /// no connection string and an empty definition list.
        /// </summary>
        public SalesDocumentHeader()
        {

            connection = connection ?? new SqlConnection();
            FieldsDef = FieldsDef ?? new List<ExtendedFieldsDefinition>();
        }

        public SalesDocumentHeader(SqlConnection connection, List<ExtendedFieldsDefinition> FieldsDef)
        {
            this.connection = connection;
            this.FieldsDef = FieldsDef;
        }

        /// <summary>
        /// FieldsDef is null at this point, so this always sets an empty definition list.
        /// </summary>
        public SalesDocumentHeader(SqlConnection connection)
        {
            this.connection = connection;
            FieldsDef = FieldsDef ?? new List<ExtendedFieldsDefinition>();
        }

        private List<ExtendedFieldsDefinition> FieldsDef { get; set; }
        /// <summary>
        /// Each call creates a fresh helper over the shared connection; the no-argument GetData
        /// reaches this with an empty filter list.
        /// </summary>
        public helper.ResultSet<DataTable> GetTable(List<helper.AdvFilter> Filter)
        {
            string sql = TSQL.SalesDocumentHeader;

            return new helper.GetData(connection).GetTable(Filter, sql);

        }

        public helper.ResultSet<List<SalesDocumentHeaderModel>> GetData(List<helper.AdvFilter> filters)
        {
            helper.ResultSet<DataTable> data = GetTable(filters);
            var tmpDic = new ConcurrentDictionary<long, SalesDocumentHeaderModel>();
            // On a failed query no row is mapped and the dictionary stays empty, so the result
            // carries the failure info alongside an empty mapping.
            if (data.Succes)
                Parallel.ForEach(data.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    // Rows are mapped in parallel, so each model is stored under the row's index
                    // in the table rather than appended; the indexes are unique, so TryAdd never
                    // meets a duplicate key, and ToListSorted builds the list from these index
                    // keys.
                    var tmp = row.Mapp<SalesDocumentHeaderModel>(new SalesDocumentHeaderModel());
                    tmpDic.TryAdd(index, tmp.MappExtendedFields(FieldsDef, row));
                });

            var rs = new helper.ResultSet<List<SalesDocumentHeaderModel>>();
            rs.SetInfo(data.Info);
            rs.Object = tmpDic.ToListSorted();
            return rs;
        }

        public helper.ResultSet<List<SalesDocumentHeaderModel>> GetData()
        {
            return GetData(new List<helper.AdvFilter>());
        }

        /// <summary>
        /// Object is null when no row has this Id or when the query failed; the failure comes back
        /// in Succes, Message and Exception.
        /// </summary>
        public helper.ResultSet<SalesDocumentHeaderModel> GetData_ById(int value)
        {

            var rs = new helper.ResultSet<SalesDocumentHeaderModel>();
            // One equality filter on Id whose value is passed through the @Id parameter.
            List<helper.AdvFilter> filters = new List<helper.AdvFilter>{ new helper.AdvFilter()
                {
                    ColumnName = "Id",
                    ColumnNameParameter = "@Id",
                    DataTypeC = typeof(int),
                    DataTypeTsql = SqlDbType.Int,
                    Expression = "=",
                    Value = value
                }
            };
            var rsTemp = GetData(filters);
            rs.Exception = rsTemp.Exception;
            rs.Message = rsTemp.Message;
            // If more than one row comes back, only the first in the list is kept.
            rs.Object = rsTemp.Object.FirstOrDefault();
            rs.Succes = rsTemp.Succes;
            return rs;
        }

        /// <summary>
        /// Same as the Id lookup: Object is null when no document has this SalesGuid.
        /// </summary>
        public helper.ResultSet<SalesDocumentHeaderModel> GetData_ByGuid(System.Guid value)
        {

            var rs = new helper.ResultSet<SalesDocumentHeaderModel>();
            // One equality filter on SalesGuid whose value is passed through the @SalesGuid
            // parameter.
            List<helper.AdvFilter> filters = new List<helper.AdvFilter>{ new helper.AdvFilter()
                {
                    ColumnName = "SalesGuid",
                    ColumnNameParameter = "@SalesGuid",
                    DataTypeC = typeof(System.Guid),
                    DataTypeTsql = SqlDbType.UniqueIdentifier,
                    Expression = "=",
                    Value = value
                }
            };
            var rsTemp = GetData(filters);
            rs.Exception = rsTemp.Exception;
            rs.Message = rsTemp.Message;
            rs.Object = rsTemp.Object.FirstOrDefault();
            rs.Succes = rsTemp.Succes;
            return rs;
        }

        internal helper.ResultSet<List<SalesDocumentHeaderModel>> GetData_ByGuid_chunk(List<System.Guid> value)
        {
            List<AdvFilter> filters = new List<helper.AdvFilter>();
            int index = 1;
            foreach (var id in value)
            {
                filters.Add(new AdvFilter()
                {
                    ColumnName = "SalesGuid",
                    ColumnNameParameter = "@SalesGuid" + index.ToString(),
                    DataTypeC = typeof(System.Guid),
                    DataTypeTsql = SqlDbType.UniqueIdentifier,
                    Expression = " = ",
                    Next = " or ",
                    Value = id
                });
                index++;
            }
            return GetData(filters);
        }

        internal helper.ResultSet<List<SalesDocumentHeaderModel>> GetData_ById_chunk(List<int> value)
        {
            List<AdvFilter> filters = new List<helper.AdvFilter>();
            int index = 1;
            foreach (var id in value)
            {
                filters.Add(new AdvFilter()
                {
                    ColumnName = "Id",
                    ColumnNameParameter = "@Id" + index.ToString(),
                    DataTypeC = typeof(int),
                    DataTypeTsql = SqlDbType.Int,
                    Expression = " = ",
                    Next = " or ",
                    Value = id
                });
                index++;
            }
            return GetData(filters);
        }
        public helper.ResultSet<List<SalesDocumentHeaderModel>> GetData_ById(List<int> value)
        {
            var rs = new helper.ResultSet<List<SalesDocumentHeaderModel>>();
            rs.Object = new List<SalesDocumentHeaderModel>();
            // Duplicates are removed before batching, so 250 ids with 10 repeats become 240
            // distinct ids sent as three queries of 100, 100 and 40.
            foreach (var chunk in value.Distinct().ToList().ChunkBy(100))
            {
                var rsTemp = GetData_ById_chunk(chunk);
                // Each batch's info replaces the last one's, and a failed batch ends the loop, so
                // its failure is returned; an empty input list makes no query and leaves the info
                // unset.
                rs.SetInfo(rsTemp.Info);
                if (!rsTemp.Succes) break;
                // Rows from batches that succeeded before a failure stay in the list, so a failed
                // result can still hold part of the matches.
                if (rsTemp.Object != null)
                {
                    if (rsTemp.Object.Count() > 0)
                        rs.Object.AddRange(rsTemp.Object);
                }
            }
            return rs;
        }

        /// <summary>
        /// Batches exactly like the Id list lookup: duplicate guids are dropped, batches of up to
        /// 100 each run one query, and a failed batch stops the loop with its info returned.
        /// </summary>
        public helper.ResultSet<List<SalesDocumentHeaderModel>> GetData_ByGuid(List<System.Guid> value)
        {
            helper.ResultSet<List<SalesDocumentHeaderModel>> rs = new helper.ResultSet<List<SalesDocumentHeaderModel>>();
            rs.Object = new List<SalesDocumentHeaderModel>();
            foreach (var chunk in value.Distinct().ToList().ChunkBy(100))
            {

                var rsTemp = GetData_ByGuid_chunk(chunk);
                // Info is overwritten by each batch, so a successful result reports the last
                // batch; an empty input list runs no query and leaves the info unset.
                rs.SetInfo(rsTemp.Info);
                if (!rsTemp.Succes) break;
                if (rsTemp.Object != null)
                {
                    if (rsTemp.Object.Count() > 0)
                        rs.Object.AddRange(rsTemp.Object.ToArray());
                }
            }
            return rs;
        }

    }
}
