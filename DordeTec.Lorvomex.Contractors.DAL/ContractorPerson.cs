/*
 * Reads person rows from SSCommon.STPersons, either as a raw DataTable or as typed
 * ContractorPerson models. The connection comes from whichever constructor was used. Each lookup
 * builds a single equality filter on a guid column, either ContactGuid or Guid, and passes it to
 * GetList, so every lookup returns a list even when at most one row is expected.
 */
using Connect.Adapter.SQL.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DordeTec.Lorvomex.Contractors.DAL
{
    public class ContractorPerson
    {
        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }
        /// <summary>
        /// Base query shared by Get and GetList; the filters narrow it.
        /// </summary>
        private string SQL_STPersons = " select * from SSCommon.STPersons ";

        public ContractorPerson(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            connection = ContextApp.SqlConnection;
        }

        public ContractorPerson(SqlConnection connection)
        {
            this.connection = connection;
        }

        public ContractorPerson()
        {
            // The parameterless constructor creates a SqlConnection with no connection string set.
            connection = new SqlConnection();
        }

        public ResultSet<DataTable> Get(List<AdvFilter> filters)
        {
            return new GetData(connection).GetTable(filters, SQL_STPersons);
        }
        public ResultSet<List<Model.ContractorPerson>> GetList(List<AdvFilter> filters)
        {
            return new GetDataFor<Model.ContractorPerson>(connection).Get(filters, SQL_STPersons);
        }

        /// <summary>
        /// Get Contractor Person.
        /// </summary>
        /// <param name="ContactGuid">ContactGuid.</param>
        /// <returns>ContractorPerson.</returns>
        public ResultSet<List<Model.ContractorPerson>> GetList_ByContactGuid(Guid ContactGuid)
        {
            List<AdvFilter> filters = new List<AdvFilter>();

            // Matches rows whose ContactGuid equals the given value, so all persons tied to one
            // contact are returned.
            filters.Add(new AdvFilter { ColumnName = "ContactGuid", ColumnNameParameter = "@ContactGuid", DataTypeC = typeof(int), DataTypeTsql = SqlDbType.UniqueIdentifier, Expression = "=", Value = ContactGuid });

            return GetList(filters);
        }

        /// <summary>
        /// Get Contractor Person.
        /// </summary>
        /// <param name="guid">Guid.</param>
        /// <returns>ContractorPerson.</returns>
        public ResultSet<List<Model.ContractorPerson>> GetList_ByGuid(Guid guid)
        {
            List<AdvFilter> filters = new List<AdvFilter>();

            // Matches on the Guid column.
            filters.Add(new AdvFilter { ColumnName = "Guid", ColumnNameParameter = "@Guid", DataTypeC = typeof(Guid), DataTypeTsql = SqlDbType.UniqueIdentifier, Expression = "=", Value = guid });

            return GetList(filters);
        }

        /// <summary>
        /// Get Contractor Person.
        /// </summary>
        /// <param name="guid">Guid.</param>
        /// <returns>ContractorPerson.</returns>
        public ResultSet<List<Model.ContractorPerson>> Get_ByGuid(Guid guid)
        {
            List<AdvFilter> filters = new List<AdvFilter>();

            // Builds the same filter as GetList_ByGuid and returns the same list type.
            filters.Add(new AdvFilter { ColumnName = "Guid", ColumnNameParameter = "@Guid", DataTypeC = typeof(Guid), DataTypeTsql = SqlDbType.UniqueIdentifier, Expression = "=", Value = guid });

            return GetList(filters);
        }
    }
}
