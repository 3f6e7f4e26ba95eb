/*
 * Loads contact records from SSCommon.STContacts and turns them into a single contact model. Get
 * appends the where clause built from the filter list to a fixed select, runs it through the
 * adapter with the filters as parameters, and wraps the table and its outcome in a ResultSet.
 * GetData calls Get, maps the rows in parallel and keeps only the first contact. GetData_ByGuid
 * and the header overload only build one Guid equality filter and call GetData. Every query goes
 * through the connection set by the constructor, so the caller decides which connection an
 * instance reads through.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;

using Helper = DordeTec.Lorvomex.Helper;

using System.Data;
using System.Data.SqlClient;

using Connect.Adapter.SQL;
using Connect.Adapter.SQL.Helper;
using Connect.Adapter.SQL.Readers;

using Connect.Adapter.Extensions.DataTableExtension;
using Connect.Adapter.Extensions.ListExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;



namespace DordeTec.Lorvomex.Contractors.DAL
{
    public class ContractorMainContact
    {
        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }
        public ContractorMainContact(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            // Both the context and its connection are kept; the connection-only constructor leaves
            // ContextApp unset.
            this.connection = ContextApp.SqlConnection;
        }
        public ContractorMainContact(SqlConnection connection)
        {
            this.connection = connection;
        }

        public ContractorMainContact()
        {
            connection = new SqlConnection();
        }

        public ResultSet<DataTable> Get(List<AdvFilter> filters)
        {
            string sql = $@" select * from SSCommon.STContacts ";//STContacts

            string WHERE = "";

            // WHERE holds the whole statement, which is the base select followed by the clause
            // built from the filters; the filter values travel separately as parameters in the
            // GetText call below.
            WHERE = sql + filters.GetWhere_AdvFilter();

            ICommand sqlCommand = new Command();
            IAdapter adapter = new Adapter();

            DataTable dt;
            bool result;
            Exception error;
            bool isNull;
            int rowsCount;
            dt = adapter.SQL_GetFrom(
                sqlCommand.GetText(connection, filters.GetWhere_AdvFilterASParameter(), WHERE), out result, out error, out isNull, out rowsCount
                );
            ResultSet<DataTable> rs = new ResultSet<DataTable>();
            // The table and the success flag are set only when the query succeeded; the exception
            // and message only when it failed, with an empty message when there is no error.
            if (result)
            {
                rs.Object = dt;
                rs.Succes = result;
            }
            rs.Exception = result ? null : error;
            rs.Message = rs.Exception?.Message ?? "";

            return rs;
        }
        public ResultSet<Model.ContractorMainContact> GetData(List<AdvFilter> filters)
        {
            ResultSet<Model.ContractorMainContact> rs = new ResultSet<Model.ContractorMainContact>();
            ResultSet<DataTable> table = Get(filters);

            ConcurrentDictionary<long, Model.ContractorMainContact> tmpDic = new ConcurrentDictionary<long, Model.ContractorMainContact>();

            // When the query failed, nothing is mapped and the dictionary stays empty.
            if (table.Succes)
            {
                // Rows are mapped in parallel and can finish in any order; keying each contact by
                // its row index makes every key distinct, so TryAdd never drops a row.
                Parallel.ForEach(
                    table.Object.Rows.Cast<DataRow>(),
                    (row, state, index) =>
                    {
                        Model.ContractorMainContact contact = row.Mapp(new Model.ContractorMainContact());

                        tmpDic.TryAdd(index, contact);
                    });

            }
            rs.SetInfo(table.Info);
            // Only the first contact is kept; with no rows the result falls back to a new, empty
            // model.
            rs.Object = tmpDic.ToListSorted().FirstOrNew();

            // Object is never null on return, even after a failed query, so an empty model alone
            // does not show whether the query failed or simply matched nothing.
            if (rs.Object == null)
            {
                rs.Object = new Model.ContractorMainContact();
            }

            return rs;
        }
        public ResultSet<Model.ContractorMainContact> GetData_ByGuid(Guid ContactGuid)
        {
            List<AdvFilter> rules = new List<AdvFilter>() {
                new AdvFilter
                {
                    ColumnName = "Guid",
                    ColumnNameParameter ="@Guid",
                    DataTypeC = typeof(Guid),
                    DataTypeTsql = SqlDbType.UniqueIdentifier,
                    Expression ="=",
                    Value = ContactGuid
                }
            };
            return GetData(rules);
        }
        /// <summary>
        /// Filters on header.ContactGuid the same way GetData_ByGuid filters on its argument; a
        /// null header throws NullReferenceException before any query runs.
        /// </summary>
        public ResultSet<Model.ContractorMainContact> GetData(Model.ContractorHeader header)
        {
            List<AdvFilter> rules = new List<AdvFilter>() {
                new AdvFilter
                {
                    ColumnName = "Guid",
                    ColumnNameParameter ="@Guid",
                    DataTypeC = typeof(Guid),
                    DataTypeTsql = SqlDbType.UniqueIdentifier,
                    Expression ="=",
                    Value = header.ContactGuid
                }
            }; 
            return GetData(rules);
        }

        /// <summary>
        /// Maps five named columns of a row onto a new contact through the typed getters.
        /// </summary>
        Model.ContractorMainContact Mapp(DataRow row)
        {
            Model.ContractorMainContact contact = new Model.ContractorMainContact();
            contact.Name = row.GetValue_AsString("Name");
            contact.Guid = row.GetValue_AsGuid("Guid");
            contact.Id = row.GetValue_AsInt("Id");
            contact.MainPostOfficeAddress = row.GetValue_AsGuid("MainPostOfficeAddress");
            contact.MainTeleITContact = row.GetValue_AsGuid("MainTeleITContact");
            return contact;
        }

    }
}
