using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.Extensions.SharedExtensions;
using Connect.Adapter.SQL;
using Connect.Adapter.SQL.Helper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace DordeTec.Lorvomex.Common.DAL
{
    public class DimClasifications
    {
        private Helper.ContextApp ContextApp { get; set; }
        /// <summary>
        /// Method Clasifications initialize ContexApp to set this same ConnectiononString to SqlConnection
        /// </summary>
        /// <param name="ContextApp">ContextApp</param>
        public DimClasifications(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            // Uses the context's connection, so it is shared with everything else that uses the
            // same context.
            connection = ContextApp.SqlConnection;
        }

        /// <summary>
        /// Method Clasifications initialize Connection to new instance
        /// </summary>
        public DimClasifications()
        {
            // The connection property is always null here, so an empty SqlConnection is created
            // that still needs a connection string.
            connection = connection ?? new SqlConnection();
        }
        /// <summary>
        /// Method Clasifications initialize Connection to parameter connection
        /// </summary>
        /// <param name="connection"></param>
        public DimClasifications(SqlConnection connection)
        {
            this.connection = connection;
        }
        private SqlConnection connection { get; set; }

        #region Get DataTable
        /// <summary>
        /// GetTable : Method Get Datatable container on ResultSet  with Filters AdvFilters
        /// </summary>
        /// <param name="Filter">Filter AdvFilters for get infromation only this data fulfil advanced filter</param>
        /// <returns>Return resultset containg datatable </returns>
        public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            return new GetData(connection).GetTable(Filter, Res.TSQL.DimDefinitionsAssign);
        }
        #endregion Get DataTable
        #region Get
        /// <summary>
        /// Get List DimClasifications on Filter
        /// </summary>
        /// <param name="Filter">Filter AdvFilters for get infromation only this data fulfil advanced filter</param>
        /// <returns>Return resultset containg List DimClasifications</returns>
        public ResultSet<List<Model.DimClasifications>> Get(List<AdvFilter> Filter)
        {
            ResultSet<DataTable> DataSql = GetTable(Filter);
            ConcurrentDictionary<long, Model.DimClasifications> tmpDic = new ConcurrentDictionary<long, Model.DimClasifications>();
            if (DataSql.Succes)
            {
                // Rows are mapped in parallel, so Mapp and the model constructor must not share
                // mutable state; each row's position is kept as the dictionary key.
                Parallel.ForEach(DataSql.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    Model.DimClasifications clas = row.Mapp<Model.DimClasifications>(new Model.DimClasifications());
                    // Keys are distinct row positions, so TryAdd never rejects a row.
                    tmpDic.TryAdd(index, clas);
                });
            }
            ResultSet<List<Model.DimClasifications>> result = new ResultSet<List<Model.DimClasifications>>();
            result.SetInfo(DataSql.Info);
            // Sorting by the key restores the query's row order after the parallel mapping. On a
            // failed query the list is empty but not null.
            result.Object = tmpDic.ToListSorted();
            return result;
        }
        /// <summary>
        /// GetTable : Method Get Datatable container on ResultSet
        /// </summary>
        /// <returns>Return resultset containg datatable</returns>
        public ResultSet<DataTable> GetTable()
        {
            return GetTable(new List<AdvFilter>());
        }

        /// <summary>
        /// Get List DimClasifications 
        /// </summary>
        /// <returns>Return resultset containg List DimClasifications</returns>
        public ResultSet<List<Model.DimClasifications>> Get()
        {
            return Get(new List<AdvFilter>());
        }

        /// <summary>
        /// Get One DimClasifications in for Clasification on parameter Guid
        /// </summary>
        /// <param name="ClasGuid">Guid Clasification</param>
        /// <returns>Return resultset containg One DimClasifications on Clasification value Guid</returns>
        public ResultSet<Model.DimClasifications> Get_ByClasGuid(Guid ClasGuid)
        {

            List<AdvFilter> filter = new List<AdvFilter>();
            // ColumnNameParameter is set explicitly here, unlike the filters in Clasifications,
            // which rely on the default parameter naming.
            filter.Add(new AdvFilter { ColumnName = "ClasGuid", ColumnNameParameter = "@ClasGuid", DataTypeTsql = SqlDbType.UniqueIdentifier, Expression = "=", Value = ClasGuid });
            ResultSet<Model.DimClasifications> result = new ResultSet<Model.DimClasifications>();
            var tmp = Get(filter);
            // No match gives an empty model rather than null, so callers cannot tell a missing
            // assignment from an empty one by the object alone; they must check ObjectCount or
            // Succes.
            result.Object = tmp.Object.FirstOrDefault() ?? new Model.DimClasifications();
            result.Exception = tmp.Exception;
            result.Message = tmp.Message;
            result.ObjectCount = tmp.ObjectCount;
            result.Succes = tmp.Succes;
            return result;
        }
        #endregion Get

    }
}
