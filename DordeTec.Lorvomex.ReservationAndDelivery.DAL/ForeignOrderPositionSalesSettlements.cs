/*
 * Reads foreign order position sales settlements through one SQL text kept in the project
 * resources. GetTable returns the rows as a DataTable, GetDate maps the same query onto
 * ForeignOrderPositionSettlements objects, and GetData_ByPositionId narrows GetDate to one order
 * position. Every read is built on the connection set by the constructor.
 */
#region Imports

using Connect.Adapter.Extensions.DataTableExtension;
using Connect.Adapter.SQL.Helper;
using DordeTec.Lorvomex.ReservationAndDelivery.Model;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using static DordeTec.Lorvomex.Helper;
using DordeTec.Lorvomex.ReservationAndDelivery.DAL.Properties;
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using DordeTec.Lorvomex.Common.DAL;
using Connect.Adapter.Extensions.DataRowsExtensions;

#endregion

namespace DordeTec.Lorvomex.ReservationAndDelivery.DAL
{
	public class ForeignOrderPositionSalesSettlements
	{
		private SqlConnection connection { get; set; }
		private ContextApp ContextApp { get; set; }

		#region InitData

		public ForeignOrderPositionSalesSettlements(ContextApp ContextApp) {
			this.ContextApp = ContextApp;
			connection = ContextApp.SqlConnection;
		}

		public ForeignOrderPositionSalesSettlements() {
			// The property is still null here, so the ?? always creates a new SqlConnection with
			// no connection string. ContextApp stays null in this constructor and in the
			// SqlConnection one.
			connection = connection ?? new SqlConnection();
		}

		public ForeignOrderPositionSalesSettlements(SqlConnection connection)
		{
			this.connection = connection;
		}

		#endregion

		#region Method
		/// <summary>
		/// Get DataTable
		/// </summary>
		/// <returns></returns>
		public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
		{
			// Like the warehouse reader, this passes the bare query and lets GetData apply
			// Filter.
			var qry = Resources.ForeignOrderPositionSalesSettlements;
			return new GetData(connection).GetTable(Filter, qry);
		}

		/// <summary>
		/// Get ForeignOrderPositionSettlements
		/// </summary>
		/// <returns></returns>
		public ResultSet<List<ForeignOrderPositionSettlements>> GetDate(List<AdvFilter> Filter)
		{
			var qry = Resources.ForeignOrderPositionSalesSettlements;
			// Runs the same query as GetTable, but GetDataFor maps each row onto a
			// ForeignOrderPositionSettlements instance.
			return new GetDataFor<ForeignOrderPositionSettlements>(connection).Get(Filter, qry);
		}

		/// <summary>
		/// Get ForeignOrderPositionSettlements By PositionId
		/// </summary>
		/// <returns></returns>
		public ResultSet<List<ForeignOrderPositionSettlements>> GetData_ByPositionId(int id)
		{
			// Builds one Int parameter filter on OrderPositionId. No Expression is set, so the
			// comparison is whatever AdvFilter uses by default.
			return GetDate(new List<AdvFilter> {
				new AdvFilter{ ColumnName = "OrderPositionId", ColumnNameParameter = "@OrderPositionId", DataTypeTsql =SqlDbType.Int, Value = id },
			});
		}

		#endregion
	}
}
