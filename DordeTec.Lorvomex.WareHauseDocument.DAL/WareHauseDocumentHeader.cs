/*
 * Reads warehouse document headers from SQL Server and turns each row into a
 * `Model.WareHauseDocumentHeader`. The query text comes from a resource and is filtered by a list
 * of `AdvFilter` items. `GetData` is the single path to the database. The single-value lookups (by
 * Id, Guid or `CorrectedDocumentId`) wrap one equality filter and keep the first mapped row. The
 * list lookups remove duplicate keys and query in batches of at most 100, with each key in a batch
 * becoming its own OR'd filter. The connection and the extended-field definitions given at
 * construction are shared by every query.
 */
using DordeTec.Lorvomex.WareHauseDocument.DAL.Properties;
using DordeTec.Lorvomex.WareHauseDocument.Model;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data.SqlClient;
using Connect.Adapter.SQL.Helper;
using System.Threading.Tasks;
using System.Data;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using DordeTec.Lorvomex.Common.Model;
using DordeTec.Lorvomex.Common.DAL;
using System.Linq;
using Connect.Adapter.Extensions.ListExtensions;
using ExtendedFieldsDefinition = DordeTec.Lorvomex.Common.Model.ExtendedFieldsDefinition;

namespace DordeTec.Lorvomex.WareHauseDocument.DAL
{
    public class WareHauseDocumentHeader
    {
        /// <summary>
        /// Passed to the `GetData` helper on every `GetTable` call, so each query of this instance
        /// runs on this one connection.
        /// </summary>
        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }

        /// <summary>
        /// Takes the connection from the context and leaves `FieldsDef` unset.
        /// </summary>
        public WareHauseDocumentHeader(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }
        public WareHauseDocumentHeader(Helper.ContextApp ContextApp, List<ExtendedFieldsDefinition> FieldsDef)
        {
            this.ContextApp = ContextApp;
            this.FieldsDef = FieldsDef;
            this.connection = ContextApp.SqlConnection;
        }
        public WareHauseDocumentHeader()
        {
            this.connection = this.connection ?? new SqlConnection();
            this.FieldsDef = this.FieldsDef ?? new List<ExtendedFieldsDefinition>();
        }
        public WareHauseDocumentHeader(SqlConnection connection, List<ExtendedFieldsDefinition> FieldsDef)
        {
            this.connection = connection;
            this.FieldsDef = FieldsDef;
        }

        public WareHauseDocumentHeader(SqlConnection connection)
        {
            this.connection = connection;
            this.FieldsDef = this.FieldsDef ?? new List<ExtendedFieldsDefinition>();
        }

        internal ResultSet<List<Model.WareHauseDocumentHeader>> GetData_ByGuid_chunk(List<Guid> value)
        {
            List<AdvFilter> filters = new List<AdvFilter>();

            int additonalColumnNameParameter = 1;

            foreach (Guid item in value)
            {
                filters.Add(new AdvFilter
                {
                    ColumnName = "WareHauseDocumentGuid",
                    ColumnNameParameter = "@WareHauseDocumentGuid" + additonalColumnNameParameter,
                    DataTypeC = typeof(Guid),
                    DataTypeTsql = SqlDbType.UniqueIdentifier,
                    Expression = " = ",
                    Next = " or ",
                    Value = item
                });
                additonalColumnNameParameter++;
            }

            return GetData(filters);
        }

        internal ResultSet<List<Model.WareHauseDocumentHeader>> GetData_ById_chunk(List<int> value)
        {
            List<AdvFilter> filters = new List<AdvFilter>();

            int additonalColumnNameParameter = 1;

            foreach (int item in value)
            {
                filters.Add(new AdvFilter
                {
                    ColumnName = "Id",
                    ColumnNameParameter = "@Id" + additonalColumnNameParameter,
                    DataTypeC = typeof(int),
                    DataTypeTsql = SqlDbType.Int,
                    Expression = " = ",
                    Next = " or ",
                    Value = item
                });
                additonalColumnNameParameter++;
            }

            return GetData(filters);
        }

        /// <summary>
        /// Definitions that `GetData` passes to `MappExtendedFields` for every row. They are set
        /// only by the constructors that take a list.
        /// </summary>
        private List<ExtendedFieldsDefinition> FieldsDef { get; set; }
        /// <summary>
        /// Runs the resource query with the given filters and returns the raw table along with the
        /// helper's status.
        /// </summary>
        public ResultSet<System.Data.DataTable> GetTable(List<AdvFilter> Filter)
        {
            string query = Resources.WareHauseDocumentHeader;

            return new GetData(connection).GetTable(Filter, query , false, null,null);
        }
        /// <summary>
        /// Gives back a list even when the table query fails. In that case the list is empty and
        /// the failure is carried in the copied info.
        /// </summary>
        public ResultSet<List<Model.WareHauseDocumentHeader>> GetData(List<AdvFilter> filters)
        {

            ResultSet<DataTable> Table = GetTable(filters);

            ConcurrentDictionary<long, Model.WareHauseDocumentHeader> tmpDic = new ConcurrentDictionary<long, Model.WareHauseDocumentHeader>();
            if (Table.Succes == true)
            {
                // Rows are mapped concurrently. Each result is stored under the row's index in the
                // table, so every row has a distinct key and `TryAdd` never discards one.
                Parallel.ForEach(Table.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    Model.WareHauseDocumentHeader item = row.Mapp<Model.WareHauseDocumentHeader>(new Model.WareHauseDocumentHeader());

                    // Adds the extended-field values from the same row to the already mapped
                    // model.
                    tmpDic.TryAdd(index, item.MappExtendedFields(FieldsDef, row));
                });
            }


            ResultSet<List<Model.WareHauseDocumentHeader>> Result = new ResultSet<List<Model.WareHauseDocumentHeader>>();
            Result.SetInfo(Table.Info);
            // Builds the returned list from the index-keyed dictionary instead of in the order the
            // parallel tasks finished.
            Result.Object = tmpDic.ToListSorted();
            
            return Result;
        }

        /// <summary>
        /// With no filters, this returns every row the resource query yields.
        /// </summary>
        public ResultSet<List<Model.WareHauseDocumentHeader>> GetData()
        {
            return GetData(new List<AdvFilter>());
        }
        /// <summary>
        /// Queries with a single "=" filter on Id. If no row matches, `Result.Object` keeps its
        /// default. If several match, the first in the mapped list is returned.
        /// </summary>
        public ResultSet<Model.WareHauseDocumentHeader> GetData_ById(int value)
        {
            ResultSet<Model.WareHauseDocumentHeader> Result = new ResultSet<Model.WareHauseDocumentHeader>();

            ResultSet<List<Model.WareHauseDocumentHeader>> Data = GetData(new List<AdvFilter>() {
                new AdvFilter
                {
                    ColumnName = "Id",
                    ColumnNameParameter = "@Id",
                    DataTypeC = typeof(int),
                    DataTypeTsql = SqlDbType.Int,
                    Expression = "=",
                    Value = value
                }
            });

            Result.Exception = Data.Exception;
            Result.Message = Data.Message;
            if (Data.Object.Count > 0) Result.Object = Data.Object.First();
            Result.Succes = Data.Succes;

            return Result;
        }
        /// <summary>
        /// Looks up the header whose `CorrectedDocumentId` equals the given value and keeps only
        /// the first match, in the same way as `GetData_ById`.
        /// </summary>
        public ResultSet<Model.WareHauseDocumentHeader> GetCorrectionData_ByDocumnetId(int value)
        {
            ResultSet<Model.WareHauseDocumentHeader> Result = new ResultSet<Model.WareHauseDocumentHeader>();

            ResultSet<List<Model.WareHauseDocumentHeader>> Data = GetData(new List<AdvFilter>() {
                new AdvFilter
                {
                    ColumnName = "CorrectedDocumentId",
                    ColumnNameParameter = "@CorrectedDocumentId",
                    DataTypeC = typeof(int),
                    DataTypeTsql = SqlDbType.Int,
                    Expression = "=",
                    Value = value
                }
            });

            Result.Exception = Data.Exception;

            Result.Message = Data.Message;
            if (Data.Object.Count > 0) Result.Object = Data.Object.First();
            Result.Succes = Data.Succes;
            return Result;
        }
        /// <summary>
        /// Single-Guid form of the lookup: status and message are copied from the list query and
        /// only the first matched header is kept.
        /// </summary>
        public ResultSet<Model.WareHauseDocumentHeader> GetData_ByGuid(Guid value)
        {
            ResultSet<Model.WareHauseDocumentHeader> Result = new ResultSet<Model.WareHauseDocumentHeader>();

            ResultSet<List<Model.WareHauseDocumentHeader>> Data = GetData(new List<AdvFilter>() {
                new AdvFilter
                {
                    ColumnName = "WareHauseDocumentGuid",
                    ColumnNameParameter = "@WareHauseDocumentGuid",
                    DataTypeC = typeof(Guid),
                    DataTypeTsql = SqlDbType.UniqueIdentifier,
                    Expression = "=",
                    Value = value
                }
            });

            Result.Exception = Data.Exception;
            Result.Message = Data.Message;

            if (Data.Object.Count > 0) Result.Object = Data.Object.First();
            Result.Succes = Data.Succes;
            return Result;
        }

        /// <summary>
        /// Duplicates are removed before batching so that no Id is queried twice. For example, 250
        /// distinct Ids become batches of 100, 100 and 50, which means three queries. An empty list
        /// runs no query and returns an empty list with the status left at its initial value.
        /// </summary>
        public ResultSet<List<Model.WareHauseDocumentHeader>> GetData_ById(List<int> value)
        {
            ResultSet<List<Model.WareHauseDocumentHeader>> Result = new ResultSet<List<Model.WareHauseDocumentHeader>>();
            Result.Object = new List<Model.WareHauseDocumentHeader>();

            foreach (List<int> chunk in value.Distinct().ToList().ChunkBy(100))
            {
                ResultSet<List<Model.WareHauseDocumentHeader>> Data = GetData_ById_chunk(chunk);
                // Each batch's info replaces the last one's; a failed batch ends the loop, so its
                // failure is what the result reports.
                Result.SetInfo(Data.Info);
                if (!Data.Succes) break;
                if (Data.Object != null)
                {
                    if (Data.Object.Count() > 0) Result.Object.AddRange(Data.Object);
                }
            }

            return Result;
        }
        public ResultSet<List<Model.WareHauseDocumentHeader>> GetData_ByGuid(List<Guid> value)
        {
            ResultSet<List<Model.WareHauseDocumentHeader>> Result = new ResultSet<List<Model.WareHauseDocumentHeader>>();
            Result.Object = new List<Model.WareHauseDocumentHeader>();
            // Same batching as the Id list version, including replacing the info per batch and
            // stopping at the first failed batch. Headers from the batches that succeeded before
            // the failure stay in `Result.Object`.
            foreach (List<Guid> chunk in value.Distinct().ToList().ChunkBy(100))
            {
                ResultSet<List<Model.WareHauseDocumentHeader>> Data = GetData_ByGuid_chunk(chunk);

                Result.SetInfo(Data.Info);
                if (!Data.Succes) break;
                if (Data.Object != null)
                {
                    if (Data.Object.Count() > 0) Result.Object.AddRange(Data.Object.ToArray());
                }
            }
            return Result;
        }
    }

}
