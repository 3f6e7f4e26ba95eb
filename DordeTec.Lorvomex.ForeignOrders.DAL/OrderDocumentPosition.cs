/*
 * Loads foreign order positions and can attach related data to each one. GetTable adds the
 * optional CustomWhere text to the position query. GetData then maps rows in parallel. The Load
 * flags decide which extra queries run for every row: reservation, reservation delivery, sales
 * settlement and warehouse settlement. Callers set those flags and CustomWhere before calling
 * GetData. The two ById methods are shortcuts that filter on the document id or the position id.
 */
using Connect.Adapter.Extensions;
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.Extensions.ListExtensions;
using Connect.Adapter.Extensions.SharedExtensions;
using Connect.Adapter.SQL.Helper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using DordeTec.Lorvomex.ForeignOrders.Model;
using DordeTec.Lorvomex.Common.Model;
using DordeTec.Lorvomex.ReservationAndDelivery.Model;
using DordeTec.Lorvomex.ReservationAndDelivery.DAL;
using DordeTec.Lorvomex.Common.DAL;
using ExtendedFieldsDefinition = DordeTec.Lorvomex.Common.Model.ExtendedFieldsDefinition;

namespace DordeTec.Lorvomex.ForeignOrders.DAL
{
    public class OrderDocumentPosition
    {
        /// <summary>
        /// connection is still null here, so the coalescing always creates a new unopened
        /// SqlConnection.
        /// </summary>
        public OrderDocumentPosition()
        {
            this.connection = this.connection ?? new SqlConnection();
            this.FieldsDef = new List<ExtendedFieldsDefinition>();
        }
        public OrderDocumentPosition(SqlConnection connection)
        {
            this.connection = connection ?? new SqlConnection();
            this.FieldsDef = new List<ExtendedFieldsDefinition>();
        }
        public OrderDocumentPosition(SqlConnection connection, List<ExtendedFieldsDefinition> FieldsDef)
        {
            this.FieldsDef = FieldsDef;
            this.connection = connection ?? new SqlConnection();
        }

        /// <summary>
        /// The connection property is unassigned at this point, so this constructor always uses a
        /// new SqlConnection.
        /// </summary>
        public OrderDocumentPosition(List<ExtendedFieldsDefinition> FieldsDef)
        {
            this.connection = connection ?? new SqlConnection();
            this.FieldsDef = FieldsDef;
        }

        /// <summary>
        /// Raw SQL text appended to the end of the position query whenever it is not blank.
        /// </summary>
        public string CustomWhere { get; set; }
        /// <summary>
        /// Fixed alias string offered to callers that build CustomWhere.
        /// </summary>
        public string AliasObjectCustomWhere { get { return "position"; } }


        /// <summary>
        /// Each Load flag adds one extra query per position row, using the shared connection, so a
        /// result with 100 rows and all four flags set runs 400 extra queries.
        /// </summary>
        public bool LoadReservation { get; set; }
        public bool LoadReservationDelivery { get; set; }
        public bool LoadSettlemntWareHause { get; set; }
        public bool LoadSettlemntSales { get; set; }

        private List<ExtendedFieldsDefinition> FieldsDef { get; set; }

        private SqlConnection connection { get; set; }

   

        /// <summary>
        /// Whitespace-only CustomWhere is ignored, so the resource query runs unchanged.
        /// </summary>
        public ResultSet<System.Data.DataTable> GetTable(List<AdvFilter> filters)
        {
            string Cmds = DAL.Res.TSQL.ForeignOrderPosition;

            if(!string.IsNullOrWhiteSpace(CustomWhere))
            {
                Cmds += CustomWhere;
            }

            return new GetData(connection).GetTable(filters, Cmds);
        }

        public ResultSet<List<ForeignOrderPosition>> GetData(List<AdvFilter> filters)
        {
            ResultSet<DataTable> dataTableResultSet = GetTable(filters);
            ConcurrentDictionary<long, ForeignOrderPosition> tmpDic = new ConcurrentDictionary<long, ForeignOrderPosition>();


            if (dataTableResultSet.Succes)
            {
                // The row index becomes the dictionary key so that each position keeps its place
                // in the table even though rows complete in arbitrary order.
                Parallel.ForEach(dataTableResultSet.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    ForeignOrderPosition ret = row.Mapp<ForeignOrderPosition>(new ForeignOrderPosition());


                    if (LoadReservation)
                    {
                        // The related lookups use ret.Id, so they can only run after the row has
                        // been mapped.
                        ret.Reservation = new ReservationAndDelivery.DAL.Reservation(connection).GetData_OrderPosition(ret.Id).Object.NewForEmpty();
                    }

                    if (LoadReservationDelivery)
                    {
                        ret.ReservationDelivery = new ReservationAndDelivery.DAL.ForeignOrderPositionReservationDelivery(connection).GetData_ByPositionId(ret.Id).Object.NewForEmpty();
                    }

                    if (LoadSettlemntSales)
                    {
                        ret.SalesSettlement = new ForeignOrderPositionSalesSettlements(connection).GetData_ByPositionId(ret.Id).Object.NewForEmpty();
                    }

                    if (LoadSettlemntWareHause)
                    {
                        ret.WarehauseSettlement = new ForeignOrderPositionWareHauseSettlements(connection).GetData_ByPositionId(ret.Id).Object.NewForEmpty();
                    }

                    // A null or empty definition list skips extended-field mapping, and the plain
                    // mapped position is stored instead.
                    if (FieldsDef==null|| FieldsDef.Count() == 0)
                    {
                        tmpDic.TryAdd(index, ret);
                    }
                    else
                    {
                        tmpDic.TryAdd(index, ret.MappExtendedFields(FieldsDef, row));
                    }

                });
            }

            ResultSet<List<ForeignOrderPosition>> result = new ResultSet<List<ForeignOrderPosition>>();
            // SetInfo copies the status of the table query into the result. On failure the Object
            // is built from the still-empty dictionary.
            result.SetInfo(dataTableResultSet.Info);

            result.Object = tmpDic.ToListSorted();

            return result;
        }


        /// <summary>
        /// Filters on the DocumentId column, so one call returns every position of one order
        /// document.
        /// </summary>
        public ResultSet<List<ForeignOrderPosition>> GetData_ByDocumentId(int OrderId)
        {
            ResultSet<List<ForeignOrderPosition>> returnResultSet = new ResultSet<List<ForeignOrderPosition>>();

            ResultSet<List<ForeignOrderPosition>> positionsResultSet = GetData(new List<AdvFilter>() { new AdvFilter() { ColumnName = "DocumentId", ColumnNameParameter = "@DocumentId", DataTypeC = typeof(int), DataTypeTsql = SqlDbType.Int, Expression = "=", Value = OrderId } });
            returnResultSet.SetInfo(positionsResultSet.Info);
            returnResultSet.Object = positionsResultSet.Object.NewForEmpty();
            return returnResultSet;
        }

        /// <summary>
        /// Filters on the Id column. FirstOrNew is applied to the matching list to produce the
        /// single returned position.
        /// </summary>
        public ResultSet<ForeignOrderPosition> GetData_ByPositionId(int PosisionId)
        {
            ResultSet<ForeignOrderPosition> returnResultSet = new ResultSet<ForeignOrderPosition>();

            ResultSet<List<ForeignOrderPosition>> positionsResultSet = GetData(new List<AdvFilter>() { new AdvFilter() { ColumnName = "Id", ColumnNameParameter = "@Id", DataTypeC = typeof(int), DataTypeTsql = SqlDbType.Int, Expression = "=", Value = PosisionId } });
            returnResultSet.SetInfo(positionsResultSet.Info);
            returnResultSet.Object = positionsResultSet.Object.FirstOrNew();
            return returnResultSet;
        }


    }
}
