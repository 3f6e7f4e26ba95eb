/*
 * Reads contact rows from SSCommon.STTeleItContacts and turns them into contact models. Get runs
 * the base query with a filter list. GetData maps the returned rows in parallel and rebuilds them
 * in table order. The lookup methods each build a filter list for a Guid, a ContactGuid, or a
 * ContactGuid plus Name, and pass it to GetData. The single-result lookups keep only the first
 * contact found.
 */
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.SQL.Helper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace DordeTec.Lorvomex.CompanyData.DAL
{
    /// <summary>
    /// Reads contacts from SSCommon.STTeleItContacts and maps the rows in parallel.
    /// </summary>
    public class CompanyContact: ResultInfoCollection
    {
        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }
        /// <summary>
        /// The base query has no where clause; any conditions come from the filter list passed to
        /// GetData.GetTable.
        /// </summary>
        private string tsql = " select * from SSCommon.STTeleItContacts ";
        public CompanyContact(Helper.ContextApp ContextApp)
        {
            // Only this constructor keeps ContextApp; the other constructors leave it null, and
            // the lookups use only the connection.
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }
        public CompanyContact(SqlConnection connection)
        {
            this.connection = connection;
        }
        public CompanyContact()
        {
            // A new SqlConnection has no connection string, so queries made through this instance
            // have no database to reach until one is set.
            this.connection = new SqlConnection();
        }
        public ResultSet<DataTable> Get(List<AdvFilter> filters)
        {
            return new GetData(connection).GetTable(filters, tsql);
        }
        /// <summary>
        /// This method does not add its info to ResultInfo, so callers have to check the returned
        /// info themselves.
        /// </summary>
        public ResultSet<List<Model.CompanyContact>> GetData(List<AdvFilter> filters)
        {
            ResultSet<List<Model.CompanyContact>> ret = new ResultSet<List<Model.CompanyContact>>();
            ResultSet<DataTable> tmp = Get(filters);
            var tmpDic = new ConcurrentDictionary<long, Model.CompanyContact>();
            if (tmp.Succes)
            {
                // The row index is the dictionary key, so ToListSorted returns the contacts in the
                // table's order.
                Parallel.ForEach(tmp.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    // Each row is mapped into its own new model, so the parallel iterations share
                    // no result object.
                    var item = row.Mapp(new Model.CompanyContact());
                    // Parallel.ForEach indexes are unique per row, so TryAdd never rejects an
                    // entry.
                    tmpDic.TryAdd(index, item);
                });
            }

            // SetInfo copies the query's success flag and error details, so a failure still comes
            // back to the caller.
            ret.SetInfo(tmp.Info);
            // A failed query leaves the dictionary empty, so Object is an empty list rather than
            // null.
            ret.Object = tmpDic.ToListSorted();
            return ret;
        }

        public ResultSet<List<Model.CompanyContact>> GetData_ByContactGuid(Guid ContactGuid)
        {
            // The Guid is sent as a UniqueIdentifier parameter, not written into the SQL text.
            List<AdvFilter> filters = new List<AdvFilter>()
            {
                new AdvFilter() { ColumnName="ContactGuid", ColumnNameParameter="@ContactGuid", DataTypeC=typeof(Guid),  DataTypeTsql=System.Data.SqlDbType.UniqueIdentifier, Expression="=", Value=ContactGuid}
            };
            return GetData(filters);
        }
        public ResultSet<List<Model.CompanyContact>> GetData_ByContactGuid(Guid ContactGuid, string Name)
        {
            // A null Name is passed as a parameter value like any other.
            List<AdvFilter> filters = new List<AdvFilter>()
            {
                new AdvFilter() { ColumnName="ContactGuid", ColumnNameParameter="@ContactGuid", DataTypeC=typeof(Guid),  DataTypeTsql=System.Data.SqlDbType.UniqueIdentifier, Expression="=", Value=ContactGuid},
                new AdvFilter() { ColumnName="Name", ColumnNameParameter="@Name", DataTypeC=typeof(string),  DataTypeTsql=System.Data.SqlDbType.NVarChar, Expression="=", Value=Name}
            };
            return GetData(filters);
        }

        public ResultSet<Model.CompanyContact> GetData_ByGuid(Guid Guid)
        {
            List<AdvFilter> filters = new List<AdvFilter>()
            {
                new AdvFilter() { ColumnName="Guid", ColumnNameParameter="@Guid", DataTypeC=typeof(Guid),  DataTypeTsql=System.Data.SqlDbType.UniqueIdentifier, Expression="=", Value=Guid}
            };
            ResultSet<Model.CompanyContact> ret = new ResultSet<Model.CompanyContact>();
            ResultSet<List<Model.CompanyContact>> items = GetData(filters);
            ret.SetInfo(items.Info);
            // Object stays unset when no row has the Guid, so callers should check for null.
            if (!items.IsEmpty)
            {
                // If several rows share the Guid, only the first in table order is kept.
                ret.Object = items.Object.FirstOrDefault();
            }
            return ret;
        }
        /// <summary>
        /// Filters on ContactGuid and Name together, and takes the first match if there are
        /// several.
        /// </summary>
        public ResultSet<Model.CompanyContact> GetData_ByContactGuidAndContactName(Guid ContactGuid, string Name)
        {
            ResultSet<Model.CompanyContact> ret = new ResultSet<Model.CompanyContact>();
            ResultSet<List<Model.CompanyContact>> items = GetData_ByContactGuid(ContactGuid, Name);
            ret.SetInfo(items.Info);
            // Object stays null when no contact matches both values or the query failed; the
            // copied info shows which.
            if (!items.IsEmpty)
            {
                ret.Object = items.Object.FirstOrDefault();
            }
            return ret;
        }

    }
}
