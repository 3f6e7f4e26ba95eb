/*
 * Reads table-configuration data as a DataTable: GetTable hands the caller's filters and the
 * SSCommon_STTAbleConfig query text to the adapter's GetData helper over the instance's
 * connection. The ContextApp constructor keeps the context and takes its SqlConnection.
 */
using Connect.Adapter.SQL.Helper;
using static DordeTec.Lorvomex.Helper;
using System.Data.SqlClient;

namespace DordeTec.Lorvomex.Common.DAL
{
    public class TableConfig
    {
        private ContextApp ContextApp { get; set; }
        public TableConfig(ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }

        public TableConfig()
        {
            // The property is null in a new object, so this always creates a SqlConnection that
            // has no connection string.
            this.connection = this.connection ?? new SqlConnection();
        }
        public TableConfig(SqlConnection connection)
        {
            this.connection = connection;
        }
        private SqlConnection connection { get; set; }
        public ResultSet<System.Data.DataTable> GetTable(System.Collections.Generic.List<AdvFilter> Filter)
        {

            return new Connect.Adapter.SQL.Helper.GetData
                    (
                        this.connection
                    ).GetTable(
                          Filter,
                          Res.TSQL.SSCommon_STTAbleConfig
                    );
        }
    }
}
