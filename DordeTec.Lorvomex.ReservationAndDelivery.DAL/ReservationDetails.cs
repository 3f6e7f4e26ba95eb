/*
 * Reads reservation detail rows through the ReservationDetails resource query and returns either a
 * DataTable or a list of Model.ReservationDetails in a ResultSet. Each lookup builds a single
 * AdvFilter and routes it through GetData, so all typed queries use the same resource text and
 * helper. The connection chosen by a constructor is shared by every query of the instance.
 */
using System.Collections.Generic;

using System.Data.SqlClient;
using System.Data;

using Connect.Adapter.Extensions.DataTableExtension;
using Connect.Adapter.SQL.Helper;

namespace DordeTec.Lorvomex.ReservationAndDelivery.DAL
{
    public class ReservationDetails
    {
        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }
        public ReservationDetails(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            connection = ContextApp.SqlConnection;
        }

        public ReservationDetails()
        {
            // The property is still null when it is checked here, so the parameterless constructor
            // always creates a new SqlConnection, and ContextApp stays null.
            connection = connection != null ? connection : new SqlConnection();
        }

        public ReservationDetails(SqlConnection connection)
        {
            this.connection = connection;
        }

        public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            // GetData appends the WHERE clause built from the filters to the resource query, so the
            // column names in the filters must exist in that query's result.
            string SqlCommand = Properties.Resources.ReservationDetails;
            return new GetData(connection)
                .GetTable(Filter, SqlCommand);
        }

        /// <summary>
        /// Passes the bare resource query and the filters separately, as GetTable does.
        /// </summary>
        public ResultSet<List<Model.ReservationDetails>> GetData(List<AdvFilter> Filter)
        {
            string SqlCommand = Properties.Resources.ReservationDetails;
            return new GetDataFor<Model.ReservationDetails>(connection)
                .Get(Filter, SqlCommand);
        }

        /// <summary>
        /// Wraps one Int filter on ReservationId and delegates to GetData, so this lookup runs the
        /// same resource query as a filter list built by the caller.
        /// </summary>
        public ResultSet<List<Model.ReservationDetails>> GetData_ReservationId(int ReservationId)
        {
            List<AdvFilter> Filter = new List<AdvFilter>();
            AdvFilter f1 = new AdvFilter
            {
                ColumnName = "ReservationId",
                ColumnNameParameter = "@ReservationId",
                DataTypeTsql = SqlDbType.Int,
                Value = ReservationId
            };
            Filter.Add(f1);

            return GetData(Filter);
        }

        /// <summary>
        /// Same shape as GetData_ReservationId, but the filter is on DeliveryId.
        /// </summary>
        public ResultSet<List<Model.ReservationDetails>> GetData_DeliveryId(int DeliveryId)
        {
            List<AdvFilter> Filter = new List<AdvFilter>();
            AdvFilter f1 = new AdvFilter
            {
                ColumnName = "DeliveryId",
                ColumnNameParameter = "@DeliveryId",
                DataTypeTsql = SqlDbType.Int,
                Value = DeliveryId
            };
            Filter.Add(f1);

            return GetData(Filter);
        }

        /// <summary>
        /// The only text filter here, typed NVarChar. Whatever string arrives, null included, goes
        /// into Value unchanged, with no trimming or case change in this method.
        /// </summary>
        public ResultSet<List<Model.ReservationDetails>> GetData_DeliveryName(string DeliveryName)
        {
            List<AdvFilter> Filter = new List<AdvFilter>();
            AdvFilter f1 = new AdvFilter
            {
                ColumnName = "DeliveryName",
                ColumnNameParameter = "@DeliveryName",
                DataTypeTsql = SqlDbType.NVarChar,
                Value = DeliveryName
            };
            Filter.Add(f1);

            return GetData(Filter);
        }
    }
}
