/*
 * Returns a DataTable of rows from the DocumentAttachment resource query, narrowed by the caller's
 * filters. Each call creates a new GetData helper on the SqlConnection passed to the constructor.
 */
using Connect.Adapter.SQL;
using Connect.Adapter.SQL.Helper;
using DordeTec.Lorvomex.DocumentRepository.DAL.Properties;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DordeTec.Lorvomex.DocumentRepository.DAL
{
    public class Documents
    {
        private SqlConnection connection { get; set; }


        public Documents(SqlConnection connection)
        {
            this.connection = connection;
        }

        public Connect.Adapter.SQL.Helper.ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            return new GetData(connection).GetTable(Filter, Resources.DocumentAttachment);
        }
    }
}
