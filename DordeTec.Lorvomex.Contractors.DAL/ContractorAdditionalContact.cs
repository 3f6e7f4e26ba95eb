/*
 * Reads additional contact rows from CM.Contacts with one shared select, either as a raw DataTable
 * through Get or as typed models through GetList. Each query is narrowed by a list of AdvFilter
 * entries naming a column, parameter name, type, comparison and value. GetData and GetData_ById
 * each build a single equality filter and route through GetList; GetData_ById then reduces the
 * list to one model while keeping the list's status fields.
 */
using Connect.Adapter.SQL.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace DordeTec.Lorvomex.Contractors.DAL
{
    public class ContractorAdditionalContact
    {
        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }
        /// <summary>
        /// Base query used by both Get and GetList; the filter list passed alongside it narrows the
        /// rows.
        /// </summary>
        private string SQL_CM_Contacts = " select * from CM.Contacts ";

        public ContractorAdditionalContact(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            connection = ContextApp.SqlConnection;
        }

        public ContractorAdditionalContact(SqlConnection connection)
        {
            this.connection = connection;
        }

        public ContractorAdditionalContact()
        {
            // The parameterless constructor creates a SqlConnection with no connection string set.
            connection = new SqlConnection();
        }

        public ResultSet<DataTable> Get(List<AdvFilter> filters)
        {
            return new GetData(connection).GetTable(filters, SQL_CM_Contacts);
        }
        public ResultSet<List<Model.ContractorAdditionalContact>> GetList(List<AdvFilter> filters)
        {
            return new GetDataFor<Model.ContractorAdditionalContact>(connection).Get(filters, SQL_CM_Contacts, false);
        }

        public ResultSet<List<Model.ContractorAdditionalContact>> GetData(int ContractorID)
        {
            List<AdvFilter> filter = new List<AdvFilter>();
            // Matching on ContractorId returns every additional contact of that contractor, so the
            // result may hold zero, one or many rows.
            filter.Add(new AdvFilter { ColumnName = "ContractorId", ColumnNameParameter = "@ContractorId", DataTypeC = typeof(int), DataTypeTsql = System.Data.SqlDbType.Int, Expression = "=", Value = ContractorID });

            return GetList(filter);
        }
        public ResultSet<Model.ContractorAdditionalContact> GetData_ById(int ContactdId)
        {
            //get AdditionalContact
            List<AdvFilter> filter = new List<AdvFilter>();
            filter.Add(new AdvFilter { ColumnName = "ContactId", ColumnNameParameter = "@ContactId", DataTypeC = typeof(int), DataTypeTsql = System.Data.SqlDbType.Int, Expression = "=", Value = ContactdId });

            var resultGenericFirst = GetList(filter);

            // If the list is empty, Object keeps its default value while the status fields are
            // still copied.
            var read = new ResultSet<Model.ContractorAdditionalContact>();
            // Status fields are copied one by one; emptiness is read from the list result.
            read.Exception = resultGenericFirst.Exception;
            read.Message = resultGenericFirst.Message;
            read.ObjectCount = resultGenericFirst.ObjectCount;
            read.Succes = resultGenericFirst.Succes;

            if (!resultGenericFirst.IsEmpty)
            {
                // When several rows share the ContactId, only the first one returned is kept.
                read.Object = resultGenericFirst.Object.FirstOrDefault();
            }

            return read;
        }
    }
}
