/*
 * Reads sales document positions by running the SalesDocumentPosition resource query with a list
 * of filters and mapping each returned row into a position model. Every lookup goes through
 * GetData: the no-argument read passes an empty filter list, the Id lookup keeps the first match,
 * and the DocumentId lookup returns the whole list. Extended fields are added only when a
 * non-empty definition list was set by a constructor; the connection and that list are shared by
 * every query.
 */
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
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
using SalesDocumentPositionModel = DordeTec.Lorvomex.SalesDocument.Model.SalesDocumentPosition;
using SqlDbType = System.Data.SqlDbType;
using TSQL = DordeTec.Lorvomex.SalesDocument.DAL.RES.TSQL;
using helper = Connect.Adapter.SQL.Helper;
namespace DordeTec.Lorvomex.SalesDocument.DAL
{
    public class SalesDocumentPosition
    {
        private SqlConnection connection { get; set; }
        /// <summary>
        /// Set by the context constructors; no method here reads it.
        /// </summary>
        private Helper.ContextApp ContextApp { get; set; }

        public SalesDocumentPosition(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            connection = ContextApp.SqlConnection;
        }

        public SalesDocumentPosition(Helper.ContextApp ContextApp, List<ExtendedFieldsDefinition> FieldsDef)
        {
            this.ContextApp = ContextApp;
            this.FieldsDef = FieldsDef;
            connection = ContextApp.SqlConnection;
        }

        /// <summary>
        /// Both properties are null on entry, so this always creates a new SqlConnection with no
        /// connection string and an empty definition list.
        /// </summary>
        public SalesDocumentPosition()
        {
            connection = connection ?? new SqlConnection();
            FieldsDef = FieldsDef ?? new List<ExtendedFieldsDefinition>();
        }

        public SalesDocumentPosition(SqlConnection connection, List<ExtendedFieldsDefinition> FieldsDef)
        {
            this.connection = connection;
            this.FieldsDef = FieldsDef;
        }

        /// <summary>
        /// FieldsDef is null here, so this always sets an empty definition list.
        /// </summary>
        public SalesDocumentPosition(SqlConnection connection)
        {
            this.connection = connection;
            FieldsDef = FieldsDef ?? new List<ExtendedFieldsDefinition>();
        }

        private List<ExtendedFieldsDefinition> FieldsDef { get; set; }
        public helper.ResultSet<DataTable> GetTable(List<helper.AdvFilter> Filter)
        {
            string sql = TSQL.SalesDocumentPosition;

            return new helper.GetData(connection).GetTable(Filter, sql);

        }

        public helper.ResultSet<List<SalesDocumentPositionModel>> GetData(List<helper.AdvFilter> filters)
        {
            helper.ResultSet<DataTable> data = GetTable(filters);
            var tmpDic = new ConcurrentDictionary<long, SalesDocumentPositionModel>();
            if (data.Succes)
                Parallel.ForEach(data.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    var tmp = row.Mapp<SalesDocumentPositionModel>(new SalesDocumentPositionModel());
                    // A null or empty definition list skips extended field mapping, so the
                    // context-only constructor, which leaves FieldsDef null, still gives plain
                    // mapped rows.
                    if (FieldsDef == null || FieldsDef.Count() == 0)
                    {
                        tmpDic.TryAdd(index, tmp);
                    }
                    else
                    {
                        tmpDic.TryAdd(index, tmp.MappExtendedFields(FieldsDef, row));

                    }
                });

            var rs = new helper.ResultSet<List<SalesDocumentPositionModel>>();
            // The table result's status is copied field by field; on a failed query no row was
            // mapped, so the failure comes back with nothing added to the dictionary.
            rs.Exception = data.Exception;
            rs.Message = data.Message;
            rs.Succes = data.Succes;
            rs.Object = tmpDic.ToListSorted();
            return rs;
        }

        public helper.ResultSet<List<SalesDocumentPositionModel>> GetData()
        {
            return GetData(new List<helper.AdvFilter>());
        }

        /// <summary>
        /// Object is null when no line item has this Id or when the query failed.
        /// </summary>
        public helper.ResultSet<SalesDocumentPositionModel> GetData_ById(int Id)
        {
            var rs = new helper.ResultSet<SalesDocumentPositionModel>();
            List<helper.AdvFilter> filters = new List<helper.AdvFilter>{ new helper.AdvFilter()
                {
                    ColumnName = "Id",
                    ColumnNameParameter = "@Id",
                    DataTypeC = typeof(int),
                    DataTypeTsql = SqlDbType.Int,
                    Expression = "=",
                    Value = Id
                }
            };
            var rsTemp = GetData(filters);
            rs.Exception = rsTemp.Exception;
            rs.Message = rsTemp.Message;
            // If several rows match, only the first in the list is kept.
            rs.Object = rsTemp.Object.FirstOrDefault();
            rs.Succes = rsTemp.Succes;
            return rs;
        }

        /// <summary>
        /// Filters on DocumentId and returns every matching position rather than only the first.
        /// </summary>
        public helper.ResultSet<List<SalesDocumentPositionModel>> GetData_ByDocumentId(int DocumentId)
        {
            var rs = new helper.ResultSet<List<SalesDocumentPositionModel>>();
            List<helper.AdvFilter> filters = new List<helper.AdvFilter>{ new helper.AdvFilter()
                {
                    ColumnName = "DocumentId",
                    ColumnNameParameter = "@DocumentId",
                    DataTypeC = typeof(int),
                    DataTypeTsql = SqlDbType.Int,
                    Expression = "=",
                    Value = DocumentId
                }
            };
            var rsTemp = GetData(filters);
            rs.Exception = rsTemp.Exception;
            rs.Message = rsTemp.Message;
            // The list is passed through as it is, so a document with no positions gives whatever
            // GetData builds from an empty dictionary.
            rs.Object = rsTemp.Object;
            rs.Succes = rsTemp.Succes;
            return rs;
        }

    }
}
