/*
 * Reads reservation and delivery rows for foreign-order positions. GetTable runs a SQL query held
 * in the project resources through the shared GetData helper, applying the caller's filters. The
 * GetData method then maps each returned row into a model object, including the extended fields
 * described by FieldsDef. The two GetData_By methods build a single integer filter and delegate to
 * GetData. Every query uses the connection chosen by the constructor, so the constructor decides
 * which database and field definitions later calls work with.
 */
using Connect.Adapter.SQL.Helper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

using DordeTec.Lorvomex.ReservationAndDelivery.DAL.Properties;
using DordeTec.Lorvomex.ReservationAndDelivery.Model;
using static Connect.Adapter.Extensions.ConcurrentDictionaryExtensions.ConcurrentDictionaryExtensions;
using static Connect.Adapter.Extensions.DataRowsExtensions.DataRowsExtensions;
using DordeTec.Lorvomex.Common.Model;
using DordeTec.Lorvomex.Common.DAL;
using ExtendedFieldsDefinition = DordeTec.Lorvomex.Common.Model.ExtendedFieldsDefinition;

namespace DordeTec.Lorvomex.ReservationAndDelivery.DAL
{
    public class ForeignOrderPositionReservationDelivery
    {
        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }
        public ForeignOrderPositionReservationDelivery(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }
        /// <summary>
        /// Both null-coalescing checks run before anything has been assigned, so this constructor
        /// always creates a fresh, unconfigured SqlConnection and an empty field-definition list.
        /// </summary>
        public ForeignOrderPositionReservationDelivery()
        {
            this.connection = connection ?? new SqlConnection();
            this.FieldsDef = FieldsDef ?? new List<ExtendedFieldsDefinition>();
        }
        public ForeignOrderPositionReservationDelivery(SqlConnection connection, List<ExtendedFieldsDefinition> FieldsDef)
        {
            this.connection = connection;
            this.FieldsDef = FieldsDef;
        }

        public ForeignOrderPositionReservationDelivery(SqlConnection connection)
        {
            this.connection = connection;
            this.FieldsDef = FieldsDef ?? new List<ExtendedFieldsDefinition>();
        }
        private List<ExtendedFieldsDefinition> FieldsDef { get; set; }

        public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            var qry = Resources.ReservationAndDelivery_ForeignOrders;

            // GetData here is the helper type from the common data layer, not this class's GetData
            // method. It receives the filters and the query text and returns the raw table.
            return new GetData(connection).GetTable(Filter, qry,false);

        }

        public ResultSet<List<Model.ForeignOrderPositionReservationDelivery>> GetData(List<AdvFilter> filters)
        {

            var resultSet = GetTable(filters);

            var tmpDic = new ConcurrentDictionary<long, Model.ForeignOrderPositionReservationDelivery>();

            if (resultSet.Succes)
            {

                // Rows are mapped in parallel, so they finish in any order. Each item is stored
                // under its row's position index instead of being appended to a shared list. If
                // the query failed, this loop is skipped and the dictionary stays empty.
                Parallel.ForEach(resultSet.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    var item = row.Mapp<Model.ForeignOrderPositionReservationDelivery>(new Model.ForeignOrderPositionReservationDelivery());
                    tmpDic.TryAdd(index, item.MappExtendedFields(FieldsDef,row));
                });
            }
            // The wrapper copies the exception, message and success flag from the table result, so
            // callers see a query failure through the typed result as well.
            var resultSetCustom = new ResultSet<List<Model.ForeignOrderPositionReservationDelivery>>();
            resultSetCustom.Exception = resultSet.Exception;
            resultSetCustom.Message = resultSet.Message;
            resultSetCustom.Succes = resultSet.Succes;
            resultSetCustom.Object = tmpDic.ToListSorted();
            return resultSetCustom;

        }

        public ResultSet<List<Model.ForeignOrderPositionReservationDelivery>> GetData_ByPositionId(int PositionId)
        {
            var filters = new List<AdvFilter>();
            filters.Add(new AdvFilter { ColumnName = "OrderPositionId", ColumnNameParameter = "@OrderPositionId", DataTypeTsql = SqlDbType.Int, Value = PositionId });
            return GetData(filters);
        }

        public ResultSet<List<Model.ForeignOrderPositionReservationDelivery>> GetData_ByDocumentId(int DocumentId)
        {
            var filters = new List<AdvFilter>();
            filters.Add(new AdvFilter { ColumnName = "OrderId", ColumnNameParameter = "@OrderId", DataTypeTsql = SqlDbType.Int, Value = DocumentId });
            return GetData(filters);
        }
    }
}
