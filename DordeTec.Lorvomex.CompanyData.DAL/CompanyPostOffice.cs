/*
 * Queries the SSCommon.STPostOfficeAddresses table, either as a raw DataTable through GetData or
 * as a list of Model.CompanyPostOffice through GetDataFor. Each lookup method builds a list of
 * equality filters on ContactGuid, AddressName or Guid and passes it to GetList. Only
 * GetList_ByContactGuidAndAdressName records its info in the inherited ResultInfo list and reduces
 * the list to one object.
 */
using Connect.Adapter.SQL.Helper;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace DordeTec.Lorvomex.CompanyData.DAL
{
    public class CompanyPostOffice: ResultInfoCollection
    {
        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }
        private string tsql = " select * from SSCommon.STPostOfficeAddresses ";

        public CompanyPostOffice(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }
        public CompanyPostOffice(SqlConnection connection)
        {
            this.connection = connection;
        }
        public CompanyPostOffice()
        {
            connection = new SqlConnection();
        }
        /// <summary>
        /// Returns the unmapped rows; Get and GetList pass the same query, filters and flag,
        /// differing only in whether rows are mapped to the model.
        /// </summary>
        public ResultSet<DataTable> Get(List<AdvFilter> filters)
        {
            return new GetData(connection).GetTable(filters, tsql, true);
        }
        public ResultSet<List<Model.CompanyPostOffice>> GetList(List<AdvFilter> filters)
        {
            return new GetDataFor<Model.CompanyPostOffice>(connection).Get(filters, tsql, true);
        }
        /// <summary>
        /// Returns every matching address of the contact; Company.GetCurrent takes the first of
        /// them.
        /// </summary>
        public ResultSet<List<Model.CompanyPostOffice>> GetList_ByContactGuid(System.Guid ContactGuid)
        {
            List<AdvFilter> filters = new List<AdvFilter>()
            {
                new AdvFilter() { ColumnName="ContactGuid", ColumnNameParameter="@ContactGuid", DataTypeC=typeof(int),  DataTypeTsql=System.Data.SqlDbType.UniqueIdentifier, Expression="=", Value=ContactGuid},
            };
            return GetList(filters);
        }
        /// <summary>
        /// Same contact filter with a second filter on the AddressName column.
        /// </summary>
        public ResultSet<List<Model.CompanyPostOffice>> GetList_ByContactGuid(System.Guid ContactGuid, string AdressName)
        {
            List<AdvFilter> filters = new List<AdvFilter>()
            {
                new AdvFilter() { ColumnName="ContactGuid", ColumnNameParameter="@ContactGuid", DataTypeC=typeof(int),  DataTypeTsql=System.Data.SqlDbType.UniqueIdentifier, Expression="=", Value=ContactGuid},
                new AdvFilter() { ColumnName="AddressName", ColumnNameParameter="@AddressName", DataTypeC=typeof(int),  DataTypeTsql=System.Data.SqlDbType.NVarChar, Expression="=", Value=AdressName},
            };
            return GetList(filters);
        }
        /// <summary>
        /// Filters on the Guid column instead of ContactGuid; the result is still a list, which
        /// callers reduce themselves.
        /// </summary>
        public ResultSet<List<Model.CompanyPostOffice>> GetList_ByGuid(System.Guid guid)
        {
            List<AdvFilter> filters = new List<AdvFilter>()
            {
                new AdvFilter() { ColumnName="Guid", ColumnNameParameter="@Guid", DataTypeC=typeof(System.Guid),  DataTypeTsql=System.Data.SqlDbType.UniqueIdentifier, Expression="=", Value=guid}
            };
            return GetList(filters);
        }
        public ResultSet<Model.CompanyPostOffice> GetList_ByContactGuidAndAdressName(System.Guid ContactGuid, string AdressName)
        {
            List<AdvFilter> filters = new List<AdvFilter>()
            {
                new AdvFilter() { ColumnName="ContactGuid", ColumnNameParameter="@ContactGuid", DataTypeC=typeof(System.Guid),  DataTypeTsql=System.Data.SqlDbType.UniqueIdentifier, Expression="=", Value=ContactGuid},
                new AdvFilter() { ColumnName="AddressName", ColumnNameParameter="@AddressName", DataTypeC=typeof(string),  DataTypeTsql=System.Data.SqlDbType.NVarChar, Expression="=", Value=AdressName},
            };
            // Info is recorded whether or not the query succeeded.
            ResultSet<List<Model.CompanyPostOffice>> r = GetList(filters);
            ResultSet<Model.CompanyPostOffice> ret = new ResultSet<Model.CompanyPostOffice>();
            ret.SetInfo(r.Info);
            ResultInfo.Add(ret.Info);
            ret.Object = r.Object.FirstOrDefault();
            // When no row matches, an empty CompanyPostOffice takes the place of null, so callers
            // can read its members without a null check; the info still shows whether the query
            // ran.
            if(ret.Object == null)
            {
                ret.Object = new Model.CompanyPostOffice();
            }
            return ret;
        }

    }
}
