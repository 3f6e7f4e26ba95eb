using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Connect.Adapter.SQL
{
    public interface IConnectionExtension
    {


        /// <summary>
        /// Reports whether the given port accepts connections.
        /// </summary>
        bool CheckOpenedPort(int port);

        // Get a list of SqlServerInstances  
        Dictionary<int, string> GetSqlServerInstanceList();

        // Try to open specified connection  
        bool TryOpenConnection(SqlConnection connection, out Exception errorMsg);
    }
}
