/*
 * Reads company rows from SSCommon.STCompany over a connection handed in or taken from the app
 * context. GetData returns them as a DataTable, while GetList maps them to Model.CompanyMain
 * objects. GetList_ByGuid and GetList_ById each build a single equality filter and delegate to
 * GetList. Every query appends its Info to the inherited ResultInfo list.
 */
using DordeTec.Lorvomex.Common.DAL;
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.SQL.Helper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DordeTec.Lorvomex.Common.Model;

namespace DordeTec.Lorvomex.CompanyData.DAL
{
    /// <summary>
    /// Reads company rows from SSCommon.STCompany.
    /// </summary>
    public class CompanyMain: ResultInfoCollection
    {
        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }
        /// <summary>
        /// Shared by GetData and GetList, so both read the same base query before the filters are
        /// applied.
        /// </summary>
        private string SQL_STCompany = " select * from SSCommon.STCompany ";

        public CompanyMain(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }
        public CompanyMain(SqlConnection connection)
        {
            this.connection = connection;
        }
        public CompanyMain()
        {
            connection = new SqlConnection();
        }
        /// <summary>
        /// A null filter list becomes an empty one, so the whole table is returned.
        /// </summary>
        public ResultSet<DataTable> GetData(List<AdvFilter> filters = null)
        {
            filters = filters ?? new List<AdvFilter>();
            ResultSet<DataTable> ret = new GetData(connection).GetTable(filters, SQL_STCompany, true);
            // The info is added whether the query succeeded or failed, unlike Company.Recorded,
            // which keeps only failures.
            ResultInfo.Add(ret.Info);
            return ret;
        }
        public ResultSet<List<Model.CompanyMain>> GetList(List<AdvFilter> filters = null)
        {
            filters = filters ?? new List<AdvFilter>();
            // Each call appends its info to ResultInfo, so repeated calls build up entries.
            ResultSet<List<Model.CompanyMain>> ret = new GetDataFor<Model.CompanyMain>(connection).Get(filters, SQL_STCompany, true);
            ResultInfo.Add(ret.Info);
            return ret;
        }
        public ResultSet<List<Model.CompanyMain>> GetList_ByGuid(Guid guid)
        {
            // A single equality test on the Guid column, sent as the @Guid uniqueidentifier
            // parameter rather than written into the SQL text.
            List<AdvFilter> filters = new List<AdvFilter>()
            {
                new AdvFilter() { ColumnName="Guid", ColumnNameParameter="@Guid", DataTypeC=typeof(System.Guid),  DataTypeTsql=System.Data.SqlDbType.UniqueIdentifier, Expression="=", Value=guid}
            };
            return GetList(filters);
        }

        public ResultSet<List<Model.CompanyMain>> GetList_ById(int Id)
        {
            // Same pattern as GetList_ByGuid, but on the id column with an int parameter.
            List<AdvFilter> filters = new List<AdvFilter>()
            {
                new AdvFilter() { ColumnName="id", ColumnNameParameter="@id", DataTypeC=typeof(int),  DataTypeTsql=System.Data.SqlDbType.Int, Expression="=", Value=Id}
            };
            return GetList(filters);
        }

    }
}
