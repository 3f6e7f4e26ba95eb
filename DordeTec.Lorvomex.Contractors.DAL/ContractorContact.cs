/*
 * Reads contact records from SSCommon.STTeleItContacts and returns them as a DataTable or as
 * mapped Model.ContractorContact objects. Get runs the SQL and turns the adapter's out-values into
 * a ResultSet. GetData maps the rows in parallel and rebuilds them into a list. The lookup methods
 * only build filters for GetData, and the single-result ones keep the first match. This class
 * shares its name with the model type, so the model is always written as Model.ContractorContact.
 */
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.SQL;
using Connect.Adapter.SQL.Helper;
using Connect.Adapter.SQL.Readers;
using DordeTec.Lorvomex.Contractors.Model;

using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using Connect.Adapter.Extensions.DataTableExtension;
using System.Collections.Concurrent;
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using System.Threading.Tasks;
using System;

namespace DordeTec.Lorvomex.Contractors.DAL
{
    public class ContractorContact
    {

        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }

        public ContractorContact(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }

        public ContractorContact(SqlConnection connection) { this.connection = connection; }

        public ContractorContact() { this.connection = new SqlConnection(); }

        /// <summary>
        /// The same filter list yields two things. GetWhere_AdvFilter supplies the WHERE text
        /// appended to the SELECT, and GetWhere_AdvFilterASParameter supplies the parameter set
        /// handed to GetText, so filter names and parameters must agree.
        /// </summary>
        public ResultSet<DataTable> Get(List<AdvFilter> filters)
        {
            String SqlText = @" select * from SSCommon.STTeleItContacts ";
            String SqlTextWhere = "";
            SqlTextWhere = SqlTextWhere + SqlText + filters.GetWhere_AdvFilter();

            ICommand Adapter_MSSQL_Server_Command = new Command();

            IAdapter adapter = new Adapter();

            // The adapter reports its outcome only through out-values: success, the exception,
            // whether a result set arrived, and a row count. Here only Succes and ex are used.
            DataTable result = adapter.SQL_GetFrom(Adapter_MSSQL_Server_Command.GetText(connection, filters.GetWhere_AdvFilterASParameter(), SqlTextWhere), out bool Succes, out Exception ex, out bool NoDataSet_ReceivedFromSQl, out int RowCount);
            ResultSet<DataTable> ret = new ResultSet<DataTable>();
            // On failure Object stays null and Succes stays false; the exception and its message
            // are copied only then.
            if (Succes)
            {
                ret.Object = result;
                ret.Succes = Succes;
            }
            // On success Exception is null and Message is the empty string.
            ret.Exception = Succes ? null : ex;
            ret.Message = ret.Exception == null ? "" : ret.Exception.Message;

            return ret;
        }

        /// <summary>
        /// When Get fails, nothing is mapped, and Object is built from an empty dictionary. The
        /// status is still carried over through SetInfo.
        /// </summary>
        public ResultSet<List<Model.ContractorContact>> GetData(List<AdvFilter> filters)
        {
            ResultSet<List<Model.ContractorContact>> ret = new ResultSet<List<Model.ContractorContact>>();

            var data = Get(filters);
            ConcurrentDictionary<long, Model.ContractorContact> tmpDic = new ConcurrentDictionary<long, Model.ContractorContact>();
            if (data.Succes)
            {

                // This overload of Parallel.ForEach supplies each row's position in the source
                // sequence as index. Rows can finish on any thread in any order. For example, rows
                // 0, 1 and 2 may complete as 2, 0, 1, yet their keys stay 0, 1 and 2.
                Parallel.ForEach(data.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    Model.ContractorContact value = row.Mapp(new Model.ContractorContact());

                    // Each index occurs once, so TryAdd never meets an existing key and no row is
                    // dropped.
                    tmpDic.TryAdd(index, value);

                });
            }
            ret.SetInfo(data.Info);
            // Turns the index-keyed dictionary back into a list, so the mapped contacts can be
            // returned in their row order.
            ret.Object = tmpDic.ToListSorted();
            return ret;
        }


        /// <summary>
        /// Filters on the ContactGuid column, not on the contact's own Guid column, so several
        /// contacts can match.
        /// </summary>
        public ResultSet<List<Model.ContractorContact>> GetData_ByContactGuid(Guid ContactGuid)
        {
            List<AdvFilter> filters = new List<AdvFilter>();

            filters.Add(new AdvFilter()
            {
                ColumnName = "ContactGuid",
                ColumnNameParameter = "@ContactGuid",
                DataTypeC = typeof(Guid),
                DataTypeTsql = SqlDbType.UniqueIdentifier,
                Expression = "=",
                Value = ContactGuid
            }
            );
            return GetData(filters);
        }
        /// <summary>
        /// Adds a Name filter with NVarChar type. Both conditions must hold for a row to be
        /// returned.
        /// </summary>
        public ResultSet<List<Model.ContractorContact>> GetData_ByContactGuid(Guid ContactGuid, string Name)
        {
            List<AdvFilter> filters = new List<AdvFilter>();

            filters.Add(new AdvFilter()
            {
                ColumnName = "ContactGuid",
                ColumnNameParameter = "@ContactGuid",
                DataTypeC = typeof(Guid),
                DataTypeTsql = SqlDbType.UniqueIdentifier,
                Expression = "=",
                Value = ContactGuid
            }
            );
            filters.Add(new AdvFilter()
            {
                ColumnName = "Name",
                ColumnNameParameter = "@Name",
                DataTypeC = typeof(string),
                DataTypeTsql = SqlDbType.NVarChar,
                Expression = "=",
                Value = Name
            }
            );
            return GetData(filters);
        }

        /// <summary>
        /// Matches the Guid column, so it targets one contact record and not the ContactGuid group.
        /// </summary>
        public ResultSet<Model.ContractorContact> GetData_ByGuid(Guid Guid)
        {
            List<AdvFilter> filters = new List<AdvFilter>();

            filters.Add(new AdvFilter()
            {
                ColumnName = "Guid",
                ColumnNameParameter = "@Guid",
                DataTypeC = typeof(Guid),
                DataTypeTsql = SqlDbType.UniqueIdentifier,
                Expression = "=",
                Value = Guid
            }
            );
            // Object is assigned only when IsEmpty is false; otherwise it stays null, next to the
            // copied status.
            ResultSet<Model.ContractorContact> result = new ResultSet<Model.ContractorContact>();
            ResultSet<List<Model.ContractorContact>> contacts = GetData(filters);
            result.Exception = contacts.Exception;
            result.Message = contacts.Message;
            result.ObjectCount = contacts.ObjectCount;
            result.Succes = contacts.Succes;

            if (!contacts.IsEmpty)
            {
                result.Object = contacts.Object.FirstOrDefault();
            }

            return result;
        }

        /// <summary>
        /// Uses the two-filter overload and then reduces the list to one contact, as GetData_ByGuid
        /// does.
        /// </summary>
        public ResultSet<Model.ContractorContact> GetData_ByContactGuidAndContactName(Guid ContactGuid, string Name)
        {
            ResultSet<Model.ContractorContact> result = new ResultSet<Model.ContractorContact>();
            ResultSet<List<Model.ContractorContact>> contacts = GetData_ByContactGuid(ContactGuid, Name);
            result.Exception = contacts.Exception;
            result.Message = contacts.Message;
            result.ObjectCount = contacts.ObjectCount;
            result.Succes = contacts.Succes;

            // Only the first matching contact is returned when the owner has duplicates of the
            // name.
            if (!contacts.IsEmpty)
            {
                result.Object = contacts.Object.FirstOrDefault();
            }

            return result;
        }

    }
}
