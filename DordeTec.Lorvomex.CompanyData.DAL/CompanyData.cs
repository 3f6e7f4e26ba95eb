/*
 * Reads rows from the sscommon.stCompanyData table and maps them to Model.CompanyData objects,
 * filling extended fields from FieldsDef. GetData runs the filtered query, maps the rows in
 * parallel and wraps the list with the query's info. GetData_ById narrows that to one row, and
 * GetLastData picks the row with the latest EndDate. GetData, GetData_ById and GetLastData add
 * their info to the inherited ResultInfo list.
 */
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.SQL.Helper;
using DordeTec.Lorvomex.Common.DAL;
using DordeTec.Lorvomex.Common.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using ExtendedFieldsDefinition = DordeTec.Lorvomex.Common.Model.ExtendedFieldsDefinition;


namespace DordeTec.Lorvomex.CompanyData.DAL
{
    public class CompanyData: ResultInfoCollection
    {
        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }
        /// <summary>
        /// Base query; GetTable passes it with the filters, and GetLastData appends a where clause
        /// to it.
        /// </summary>
        private string tsql = "select * from sscommon.stCompanyData";

        public CompanyData(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }


        public CompanyData(Helper.ContextApp ContextApp, List<ExtendedFieldsDefinition> FieldsDef)
        {
            this.ContextApp = ContextApp;
            this.FieldsDef = FieldsDef;
            this.connection = ContextApp.SqlConnection;
        }

        public CompanyData()
        {
            connection = connection ?? new SqlConnection();
            FieldsDef = FieldsDef ?? new List<ExtendedFieldsDefinition>();
        }
        public CompanyData(SqlConnection connection, List<ExtendedFieldsDefinition> FieldsDef)
        {
            this.connection = connection;
            this.FieldsDef = FieldsDef;
        }
        public CompanyData(SqlConnection connection)
        {
            this.connection = connection;
            FieldsDef = FieldsDef ?? new List<ExtendedFieldsDefinition>();
        }
        /// <summary>
        /// Definitions for extended fields; the SqlConnection-only and parameterless constructors
        /// start it as an empty list.
        /// </summary>
        private List<ExtendedFieldsDefinition> FieldsDef { get; set; }
        public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {

            return new GetData(connection).GetTable(Filter, tsql);
        }
        public ResultSet<List<Model.CompanyData>> GetData(List<AdvFilter> filters)
        {
            ResultSet<DataTable> tmp = GetTable(filters);
            var tmpDic = new ConcurrentDictionary<long, Model.CompanyData>();
            if (tmp.Succes)
            {
                // The index overload gives each row its position in the table; keying the
                // concurrent dictionary by it lets rows mapped on different threads keep their
                // position, and TryAdd never meets a duplicate key.
                Parallel.ForEach(tmp.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    var item = row.Mapp(new Model.CompanyData());
                    tmpDic.TryAdd(index, item.MappExtendedFields(FieldsDef, row));
                });
            }
            // When the query failed, no rows were mapped, so Object is built from the empty
            // dictionary while the info carries the failure.
            ResultSet<List<Model.CompanyData>> ret = new ResultSet<List<Model.CompanyData>>();
            ret.SetInfo(tmp.Info);
            ret.Object = tmpDic.ToListSorted();
            ResultInfo.Add(ret.Info);
            return ret;
        }
        public ResultSet<List<Model.CompanyData>> GetData()
        {
            return GetData(new List<AdvFilter>());
        }

        public ResultSet<Model.CompanyData> GetData_ById(int id)
        {
            ResultSet<Model.CompanyData> ret = new ResultSet<Model.CompanyData>();
            List<AdvFilter> filters = new List<AdvFilter>()
            {
                new AdvFilter() { ColumnName="Id", ColumnNameParameter="@Id", DataTypeC=typeof(int),  DataTypeTsql=System.Data.SqlDbType.Int, Expression="=", Value=id}
            };
            // Object is null when no row has this Id or the query failed; the info says which.
            ResultSet<List<Model.CompanyData>> r = GetData(filters);
            ret.SetInfo(r.Info);
            ResultInfo.Add(ret.Info);
            ret.Object = r.Object.FirstOrDefault();
            return ret;
        }
        
        public ResultSet<Model.CompanyData> GetLastData()
        {
            ResultSet<Model.CompanyData> ret = new ResultSet<Model.CompanyData>();
            // Only rows whose EndDate equals the table's maximum match: with EndDate values 1, 3
            // and 3, both rows with 3 are returned and the first is kept. An empty table or
            // all-null EndDate gives a null maximum, so no row matches and Object is null.
            // FieldsDef is not passed here, unlike in GetData.
            ResultSet<List<Model.CompanyData>> r = new GetDataFor<Model.CompanyData>(connection).Get(new List<AdvFilter>(), tsql+ " where EndDate = (select MAX(EndDate) from SSCommon.STCompanyData)");
            ret.SetInfo(r.Info);
            ret.Object = r.Object.FirstOrDefault();
            ResultInfo.Add(ret.Info);
            return ret;
        }
    }
}
