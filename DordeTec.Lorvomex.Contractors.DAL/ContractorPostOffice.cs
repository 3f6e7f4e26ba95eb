/*
 * Reads post office address rows from SSCommon.STPostOfficeAddresses through the connection chosen
 * by the constructor. Get hands the fixed select and the filters to a GetData helper and returns
 * the raw table, while GetList uses GetDataFor to return the rows as ContractorPostOffice models.
 * The remaining methods only build equality filters on ContactGuid, Guid or AddressName and pass
 * them to GetList. GetList_ByContactGuidAndAdressName then narrows the resulting list to one
 * address.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Helper = DordeTec.Lorvomex.Helper;

using System.Data;
using System.Data.SqlClient;

using Connect.Adapter.SQL;
using Connect.Adapter.SQL.Helper;

namespace DordeTec.Lorvomex.Contractors.DAL
{
    public class ContractorPostOffice
    {
        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }

        /// <summary>
        /// Shared by Get and GetList, so both read the same table, with the filters applied by the
        /// helpers.
        /// </summary>
        private string SQL_STPostOfficeAddresses = $@" select * from SSCommon.STPostOfficeAddresses ";//STPostOfficeAddresses

        public ContractorPostOffice(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }
        public ContractorPostOffice(SqlConnection connection)
        {
            this.connection = connection;
        }

        public ContractorPostOffice()
        {
            connection = new SqlConnection();
        }
        public ResultSet<DataTable> Get(List<AdvFilter> filters)
        {
            // A new helper is built for every call and is bound to this instance's connection.
            return new GetData(connection).GetTable(filters, SQL_STPostOfficeAddresses);
        }
        public ResultSet<List<Model.ContractorPostOffice>> GetList(List<AdvFilter> filters)
        {
            return new GetDataFor<Model.ContractorPostOffice>(connection).Get(filters, SQL_STPostOfficeAddresses);
        }
        public ResultSet<List<Model.ContractorPostOffice>> GetList_ByContactGuid(Guid ContactGuid)
        {
            // A single equality filter on ContactGuid, so every address of that contact comes back
            // as a list.
            List<AdvFilter> rules = new List<AdvFilter>() {
                new AdvFilter
                {
                    ColumnName = "ContactGuid",
                    ColumnNameParameter ="@ContactGuid",
                    DataTypeC = typeof(int),
                    DataTypeTsql = SqlDbType.UniqueIdentifier,
                    Expression ="=",
                    Value = ContactGuid
                }
            };
            return GetList(rules);
        }
        public ResultSet<List<Model.ContractorPostOffice>> GetList_ByContactGuid(Guid ContactGuid,string AdressName)
        {
            // Adds an AddressName filter next to the ContactGuid one, and both go to GetList in a
            // single list.
            List<AdvFilter> rules = new List<AdvFilter>() {
                new AdvFilter
                {
                    ColumnName = "ContactGuid",
                    ColumnNameParameter ="@ContactGuid",
                    DataTypeC = typeof(int),
                    DataTypeTsql = SqlDbType.UniqueIdentifier,
                    Expression ="=",
                    Value = ContactGuid
                },
                new AdvFilter
                {
                    ColumnName = "AddressName",
                    ColumnNameParameter ="@AddressName",
                    DataTypeC = typeof(int),
                    DataTypeTsql = SqlDbType.NVarChar,
                    Expression ="=",
                    Value = AdressName
                }
            };
            return GetList(rules);
        }
        public ResultSet<List<Model.ContractorPostOffice>> GetList_ByGuid(Guid guid)
        {
            // Filters on the address's own Guid but still returns a list, so callers read the
            // match from that list.
            List<AdvFilter> rules = new List<AdvFilter>() {
                new AdvFilter
                {
                    ColumnName = "Guid",
                    ColumnNameParameter ="@Guid",
                    DataTypeC = typeof(Guid),
                    DataTypeTsql = SqlDbType.UniqueIdentifier,
                    Expression ="=",
                    Value = guid
                }
            };
            return GetList(rules);
        }

        public ResultSet<Model.ContractorPostOffice> GetList_ByContactGuidAndAdressName(Guid ContactGuid, string AdressName)
        {
            List<AdvFilter> rules = new List<AdvFilter>() {
                new AdvFilter
                {
                    ColumnName = "ContactGuid",
                    ColumnNameParameter ="@ContactGuid",
                    DataTypeC = typeof(Guid),
                    DataTypeTsql = SqlDbType.UniqueIdentifier,
                    Expression ="=",
                    Value = ContactGuid
                },
                new AdvFilter
                {
                    ColumnName = "AddressName",
                    ColumnNameParameter ="@AddressName",
                    DataTypeC = typeof(string),
                    DataTypeTsql = SqlDbType.NVarChar,
                    Expression ="=",
                    Value = AdressName
                }
            };

            // Runs the same two-filter query as the list version, then reshapes the list result
            // into a single-object ResultSet.
            ResultSet<List<Model.ContractorPostOffice>> get = GetList(rules);
            ResultSet<Model.ContractorPostOffice> rs = new ResultSet<Model.ContractorPostOffice>();
            // The status fields are copied one by one, so the single result reports the same
            // outcome as the list query.
            rs.Exception = get.Exception;
            rs.Message = get.Message;
            rs.Succes = get.Succes;
            // Keeps the first matching address, or null when the list is empty.
            rs.Object = get.Object.FirstOrDefault();
            // Object is never null on return: when nothing matched, it becomes a new, empty
            // address. An empty model with Succes set therefore means no address matched, while
            // Succes, Exception and Message show whether the query failed.
            if (rs.Object == null)
            {
                rs.Object = new Model.ContractorPostOffice();
            }

            return rs;
        }


    }
}
