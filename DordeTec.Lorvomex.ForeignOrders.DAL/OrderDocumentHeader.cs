/*
 * Loads foreign order headers from SQL Server and maps each result row onto a ForeignOrderHeader
 * object. GetData runs the ForeignOrderHeader resource query through GetTable, then maps rows in
 * parallel, adding the extended fields from FieldsDef to each one. It copies the query's success
 * flag, message and exception into the returned ResultSet. GetData_ById narrows the same path to a
 * single Id.
 */
using Connect.Adapter.Extensions;
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.Extensions.ListExtensions;
using Connect.Adapter.SQL.Helper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using DordeTec.Lorvomex.ForeignOrders.Model;
using DordeTec.Lorvomex.Common.Model;
using DordeTec.Lorvomex.Common.DAL;
using DordeTec.Lorvomex.ForeignOrders.DAL.Res;
using ExtendedFieldsDefinition = DordeTec.Lorvomex.Common.Model.ExtendedFieldsDefinition;

namespace DordeTec.Lorvomex.ForeignOrders.DAL
{
    public class OrderDocumentHeader
    {
        /// <summary>
        /// Takes the connection from the application context and leaves FieldsDef unset.
        /// </summary>
        public OrderDocumentHeader(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }
        public OrderDocumentHeader(Helper.ContextApp ContextApp, List<ExtendedFieldsDefinition> FieldsDef)
        {
            this.ContextApp = ContextApp;
            this.FieldsDef = FieldsDef;
            this.connection = ContextApp.SqlConnection;
        }

        /// <summary>
        /// Neither property has been assigned yet, so both coalescings always create a new empty
        /// SqlConnection and an empty definition list.
        /// </summary>
        public OrderDocumentHeader()
        {
            this.connection = this.connection ?? new SqlConnection();
            this.FieldsDef = this.FieldsDef ?? new List<ExtendedFieldsDefinition>();
        }
        public OrderDocumentHeader(SqlConnection connection, List<ExtendedFieldsDefinition> FieldsDef)
        {
            this.connection = connection;
            this.FieldsDef = FieldsDef;
        }
        public OrderDocumentHeader(SqlConnection connection)
        {
            this.connection = connection;
            this.FieldsDef = this.FieldsDef ?? new List<ExtendedFieldsDefinition>();
        }



        private SqlConnection connection { get; set; }

        private List<ExtendedFieldsDefinition> FieldsDef { get; set; }

        private Helper.ContextApp ContextApp { get; set; }


        /// <summary>
        /// Sends the caller's filters, together with the header query text, to GetData.GetTable,
        /// which builds and runs the query.
        /// </summary>
        public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            return new GetData(connection).GetTable(Filter, TSQL.ForeignOrderHeader);
        }

        /// <summary>
        /// Each row is keyed by its index in the table, because Parallel.ForEach finishes rows in
        /// no fixed order. Indices are unique, so TryAdd never rejects a row. When the query fails,
        /// no row is mapped and the dictionary stays empty.
        /// </summary>
        public ResultSet<List<ForeignOrderHeader>> GetData(List<AdvFilter> filters)
        {
            ResultSet<DataTable> dataTableResultSet = GetTable(filters);
            ConcurrentDictionary<long, ForeignOrderHeader> tmpDic = new ConcurrentDictionary<long, ForeignOrderHeader>();

            if (dataTableResultSet.Succes)
            {
                Parallel.ForEach(dataTableResultSet.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    ForeignOrderHeader ret = row.Mapp<ForeignOrderHeader>(new ForeignOrderHeader());
                    tmpDic.TryAdd(index, ret.MappExtendedFields(FieldsDef, row));
                });
            }
            return new ResultSet<List<ForeignOrderHeader>>()
            {
                Exception=dataTableResultSet.Exception,
                Message=dataTableResultSet.Message,
                Succes=dataTableResultSet.Succes,
                Object=tmpDic.ToListSorted()
            };
        }
        /// <summary>
        /// An empty filter list passes no conditions to GetTable.
        /// </summary>
        public ResultSet<List<ForeignOrderHeader>> GetData()
        {
            return GetData(new List<AdvFilter>());
        }

        public ResultSet<ForeignOrderHeader> GetData_ById(int OrderId)
        {
            ResultSet<ForeignOrderHeader> returnResultSet = new ResultSet<ForeignOrderHeader>();

            ResultSet<List<ForeignOrderHeader>> headersResultSet = GetData(new List<AdvFilter>() { new AdvFilter() { ColumnName= "Id", ColumnNameParameter="@Id", DataTypeC=typeof(int), DataTypeTsql=SqlDbType.Int, Expression="=", Value= OrderId } });

            returnResultSet.Exception = headersResultSet.Exception;
            returnResultSet.Message = headersResultSet.Message;
            // FirstOrDefault yields null when no header matches the Id.
            returnResultSet.Object = headersResultSet.Object.FirstOrDefault();
            returnResultSet.Succes = headersResultSet.Succes;
            return returnResultSet;
        }



    }
}
