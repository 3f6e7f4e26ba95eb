/*
 * Reads reservation rows through one SQL text kept in the project resources, either as a raw
 * DataTable or as a list of Model.Reservation objects wrapped in a ResultSet. Each query method
 * builds a list of AdvFilter entries. Each entry names a column, its @-prefixed parameter, a SQL
 * Server type and a value. The method hands that list and the resource text to a new GetData or
 * GetDataFor helper created on the shared connection. The lookup methods differ only in the
 * filters they add: document-base and position-base codes from the model enums, a document or
 * position id, or a product or contractor with an optional location.
 */
using System.Collections.Generic;
using System.Linq;

using System.Data.SqlClient;
using System.Data;

using Connect.Adapter.Extensions.DataTableExtension;
using Connect.Adapter.SQL.Helper;

namespace DordeTec.Lorvomex.ReservationAndDelivery.DAL
{
    public class Reservation
    {
        /// <summary>
        /// The one connection every query method hands to its helper; it is set only in the
        /// constructors, so all queries of an instance run over it.
        /// </summary>
        private SqlConnection connection { get; set; }
        /// <summary>
        /// Set only by the ContextApp constructor; the other two constructors leave it null.
        /// </summary>
        private Helper.ContextApp ContextApp { get; set; }
        public Reservation(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            // Reads the connection from the context right away, so a null ContextApp throws
            // NullReferenceException here.
            connection = ContextApp.SqlConnection;
        }

        public Reservation()
        {
            // The connection property is still null when this runs, so the conditional always
            // takes its second branch and builds a new SqlConnection with its parameterless
            // constructor; ContextApp stays null.
            connection = connection != null ? connection : new SqlConnection();
        }

        public Reservation(SqlConnection connection)
        {
            // The given connection is stored as it is, null included; ContextApp is left null.
            this.connection = connection;
        }

        /// <summary>
        /// Returns untyped rows of the Reservation resource query for the caller's filters, for
        /// callers that want a DataTable rather than model objects.
        /// </summary>
        public ResultSet<DataTable> GetTable(List<AdvFilter> Filter)
        {
            string SqlCommand = Properties.Resources.Reservation;
            return new GetData(connection)
                .GetTable(Filter, SqlCommand);
        }

        /// <summary>
        /// Same resource query and filters as GetTable, but GetDataFor maps the rows to
        /// Model.Reservation objects; each GetData_ lookup below repeats this call with its own
        /// filter list.
        /// </summary>
        public ResultSet<List<Model.Reservation>> GetData(List<AdvFilter> Filter)
        {
            string SqlCommand = Properties.Resources.Reservation;
            return new GetDataFor<Model.Reservation>(connection)
                .Get(Filter, SqlCommand);
        }

        /// <summary>
        /// Finds reservations of one order position using three filters: the document base is fixed
        /// to OrderDocument, the position base to OrderPositionDocument, and PositionId takes the
        /// argument. The two base filters restrict the query to rows of the order kind, so a
        /// position id alone is not the only condition.
        /// </summary>
        public ResultSet<List<Model.Reservation>> GetData_OrderPosition(int PositionId)
        {
            List<AdvFilter> Filter = new List<AdvFilter>();
            // The enum member is cast to int because the filter is typed SqlDbType.Int;
            // ColumnNameParameter is ColumnName with an @ prefix, the pattern every filter in this
            // class follows.
            AdvFilter f1 = new AdvFilter
            {
                ColumnName = "DocumentBaseId",
                ColumnNameParameter = "@DocumentBaseId",
                DataTypeTsql = SqlDbType.Int,
                Value = (int)Model.enumValues.enumReservationDocumentBase.OrderDocument,
            };
            AdvFilter f2 = new AdvFilter
            {
                ColumnName = "PositionBaseId",
                ColumnNameParameter = "@PositionBaseId",
                DataTypeTsql = SqlDbType.Int,
                Value = (int)Model.enumValues.enumReservationDocumentPositionBase.OrderPositionDocument,
            };
            AdvFilter f3 = new AdvFilter
            {
                ColumnName = "PositionId",
                ColumnNameParameter = "@PositionId",
                DataTypeTsql = SqlDbType.Int,
                Value = PositionId,
            };
            // The three filters have distinct parameter names, so none of them binds the same
            // parameter twice.
            Filter.Add(f1);
            Filter.Add(f2);
            Filter.Add(f3);
            string SqlCommand = Properties.Resources.Reservation;
            return new GetDataFor<Model.Reservation>(connection)
                .Get(Filter, SqlCommand);
        }

        /// <summary>
        /// Uses the same two base filters as GetData_OrderPosition, but the third filter is on
        /// DocumentId instead of PositionId, so the lookup is keyed by the order document rather
        /// than by one of its positions.
        /// </summary>
        public ResultSet<List<Model.Reservation>> GetData_OrderDocument(int DocumentId)
        {
            List<AdvFilter> Filter = new List<AdvFilter>();
            AdvFilter f1 = new AdvFilter
            {
                ColumnName = "DocumentBaseId",
                ColumnNameParameter = "@DocumentBaseId",
                DataTypeTsql = SqlDbType.Int,
                Value = (int)Model.enumValues.enumReservationDocumentBase.OrderDocument,
            };
            AdvFilter f2 = new AdvFilter
            {
                ColumnName = "PositionBaseId",
                ColumnNameParameter = "@PositionBaseId",
                DataTypeTsql = SqlDbType.Int,
                Value = (int)Model.enumValues.enumReservationDocumentPositionBase.OrderPositionDocument,
            };
            AdvFilter f3 = new AdvFilter
            {
                ColumnName = "DocumentId",
                ColumnNameParameter = "@DocumentId",
                DataTypeTsql = SqlDbType.Int,
                Value = DocumentId,
            };
            Filter.Add(f1);
            Filter.Add(f2);
            Filter.Add(f3);
            string SqlCommand = Properties.Resources.Reservation;
            return new GetDataFor<Model.Reservation>(connection)
                .Get(Filter, SqlCommand);
        }

        /// <summary>
        /// Sales counterpart of GetData_OrderPosition: the base filters use SalesDocument and
        /// SalesPositionDocument, and PositionId takes the argument.
        /// </summary>
        public ResultSet<List<Model.Reservation>> GetData_SalesPosition(int PositionId)
        {
            List<AdvFilter> Filter = new List<AdvFilter>();
            AdvFilter f1 = new AdvFilter
            {
                ColumnName = "DocumentBaseId",
                ColumnNameParameter = "@DocumentBaseId",
                DataTypeTsql = SqlDbType.Int,
                Value = (int)Model.enumValues.enumReservationDocumentBase.SalesDocument,
            };
            AdvFilter f2 = new AdvFilter
            {
                ColumnName = "PositionBaseId",
                ColumnNameParameter = "@PositionBaseId",
                DataTypeTsql = SqlDbType.Int,
                Value = (int)Model.enumValues.enumReservationDocumentPositionBase.SalesPositionDocument,
            };
            AdvFilter f3 = new AdvFilter
            {
                ColumnName = "PositionId",
                ColumnNameParameter = "@PositionId",
                DataTypeTsql = SqlDbType.Int,
                Value = PositionId,
            };
            Filter.Add(f1);
            Filter.Add(f2);
            Filter.Add(f3);
            string SqlCommand = Properties.Resources.Reservation;
            return new GetDataFor<Model.Reservation>(connection)
                .Get(Filter, SqlCommand);
        }
        /// <summary>
        /// Sales counterpart of GetData_OrderDocument, filtering on DocumentId under the
        /// SalesDocument and SalesPositionDocument base codes.
        /// </summary>
        public ResultSet<List<Model.Reservation>> GetData_SalesDocument(int DocumentId)
        {
            List<AdvFilter> Filter = new List<AdvFilter>();
            AdvFilter f1 = new AdvFilter
            {
                ColumnName = "DocumentBaseId",
                ColumnNameParameter = "@DocumentBaseId",
                DataTypeTsql = SqlDbType.Int,
                Value = (int)Model.enumValues.enumReservationDocumentBase.SalesDocument,
            };
            AdvFilter f2 = new AdvFilter
            {
                ColumnName = "PositionBaseId",
                ColumnNameParameter = "@PositionBaseId",
                DataTypeTsql = SqlDbType.Int,
                Value = (int)Model.enumValues.enumReservationDocumentPositionBase.SalesPositionDocument,
            };
            AdvFilter f3 = new AdvFilter
            {
                ColumnName = "DocumentId",
                ColumnNameParameter = "@DocumentId",
                DataTypeTsql = SqlDbType.Int,
                Value = DocumentId,
            };
            Filter.Add(f1);
            Filter.Add(f2);
            Filter.Add(f3);
            string SqlCommand = Properties.Resources.Reservation;
            return new GetDataFor<Model.Reservation>(connection)
                .Get(Filter, SqlCommand);
        }

        /// <summary>
        /// Position lookup built the same way, with WareHauseDocument and WareHausePositionDocument
        /// as the base codes.
        /// </summary>
        public ResultSet<List<Model.Reservation>> GetData_WareHausePosition(int PositionId)
        {
            List<AdvFilter> Filter = new List<AdvFilter>();
            AdvFilter f1 = new AdvFilter
            {
                ColumnName = "DocumentBaseId",
                ColumnNameParameter = "@DocumentBaseId",
                DataTypeTsql = SqlDbType.Int,
                Value = (int)Model.enumValues.enumReservationDocumentBase.WareHauseDocument,
            };
            AdvFilter f2 = new AdvFilter
            {
                ColumnName = "PositionBaseId",
                ColumnNameParameter = "@PositionBaseId",
                DataTypeTsql = SqlDbType.Int,
                Value = (int)Model.enumValues.enumReservationDocumentPositionBase.WareHausePositionDocument,
            };
            AdvFilter f3 = new AdvFilter
            {
                ColumnName = "PositionId",
                ColumnNameParameter = "@PositionId",
                DataTypeTsql = SqlDbType.Int,
                Value = PositionId,
            };
            Filter.Add(f1);
            Filter.Add(f2);
            Filter.Add(f3);
            string SqlCommand = Properties.Resources.Reservation;
            return new GetDataFor<Model.Reservation>(connection)
                .Get(Filter, SqlCommand);
        }
        /// <summary>
        /// Document lookup under the WareHauseDocument and WareHausePositionDocument base codes,
        /// with DocumentId as the third filter.
        /// </summary>
        public ResultSet<List<Model.Reservation>> GetData_WareHauseDocument(int DocumentId)
        {
            List<AdvFilter> Filter = new List<AdvFilter>();
            AdvFilter f1 = new AdvFilter
            {
                ColumnName = "DocumentBaseId",
                ColumnNameParameter = "@DocumentBaseId",
                DataTypeTsql = SqlDbType.Int,
                Value = (int)Model.enumValues.enumReservationDocumentBase.WareHauseDocument,
            };
            AdvFilter f2 = new AdvFilter
            {
                ColumnName = "PositionBaseId",
                ColumnNameParameter = "@PositionBaseId",
                DataTypeTsql = SqlDbType.Int,
                Value = (int)Model.enumValues.enumReservationDocumentPositionBase.WareHausePositionDocument,
            };
            AdvFilter f3 = new AdvFilter
            {
                ColumnName = "DocumentId",
                ColumnNameParameter = "@DocumentId",
                DataTypeTsql = SqlDbType.Int,
                Value = DocumentId,
            };
            Filter.Add(f1);
            Filter.Add(f2);
            Filter.Add(f3);
            string SqlCommand = Properties.Resources.Reservation;
            return new GetDataFor<Model.Reservation>(connection)
                .Get(Filter, SqlCommand);
        }

        /// <summary>
        /// Finds reservations of a product. Location defaults to None, which adds no DocumentBaseId
        /// filter, so no document base is excluded. For example, GetData_ProductId(42) sends one
        /// filter on ProductId, while GetData_ProductId(42,
        /// enumReservationDocumentBase.SalesDocument) sends two, the second holding the int value
        /// of SalesDocument. Unlike the position and document lookups, no PositionBaseId filter is
        /// ever added.
        /// </summary>
        public ResultSet<List<Model.Reservation>> GetData_ProductId(int ProductId, Model.enumValues.enumReservationDocumentBase Location = Model.enumValues.enumReservationDocumentBase.None)
        {
            List<AdvFilter> Filter = new List<AdvFilter>();
            AdvFilter f1 = new AdvFilter
            {
                ColumnName = "ProductId",
                ColumnNameParameter = "@ProductId",
                DataTypeTsql = SqlDbType.Int,
                Value = ProductId
            };
            Filter.Add(f1);
            // None is the only value treated as no location; any other value is cast to int and
            // sent as the DocumentBaseId filter.
            if (Location != Model.enumValues.enumReservationDocumentBase.None)
            {
                AdvFilter f2 = new AdvFilter
                {
                    ColumnName = "DocumentBaseId",
                    ColumnNameParameter = "@DocumentBaseId",
                    DataTypeTsql = SqlDbType.Int,
                    Value = ((int)Location),
                };
                Filter.Add(f2);
            }

            string SqlCommand = Properties.Resources.Reservation;
            return new GetDataFor<Model.Reservation>(connection)
                .Get(Filter, SqlCommand);
        }

        /// <summary>
        /// Contractor counterpart of GetData_ProductId: one ContractorId filter, plus the
        /// DocumentBaseId filter when Location is not None.
        /// </summary>
        public ResultSet<List<Model.Reservation>> GetData_ContractorId(int ContractorId, Model.enumValues.enumReservationDocumentBase Location = Model.enumValues.enumReservationDocumentBase.None)
        {
            List<AdvFilter> Filter = new List<AdvFilter>();
            AdvFilter f1 = new AdvFilter
            {
                ColumnName = "ContractorId",
                ColumnNameParameter = "@ContractorId",
                DataTypeTsql = SqlDbType.Int,
                Value = ContractorId
            };
            Filter.Add(f1);
            if (Location != Model.enumValues.enumReservationDocumentBase.None)
            {
                AdvFilter f2 = new AdvFilter
                {
                    ColumnName = "DocumentBaseId",
                    ColumnNameParameter = "@DocumentBaseId",
                    DataTypeTsql = SqlDbType.Int,
                    Value = ((int)Location),
                };
                Filter.Add(f2);
            }

            string SqlCommand = Properties.Resources.Reservation;
            return new GetDataFor<Model.Reservation>(connection)
                .Get(Filter, SqlCommand);
        }

        /// <summary>
        /// Sends both the ContractorId and ProductId filters, so both ids constrain the same query.
        /// The DocumentBaseId filter is added only when Location is not None, so the list holds two
        /// or three entries.
        /// </summary>
        public ResultSet<List<Model.Reservation>> GetData_ContractorIdAndProductId(int ContractorId, int ProductId, Model.enumValues.enumReservationDocumentBase Location = Model.enumValues.enumReservationDocumentBase.None)
        {
            List<AdvFilter> Filter = new List<AdvFilter>();
            AdvFilter f1 = new AdvFilter
            {
                ColumnName = "ContractorId",
                ColumnNameParameter = "@ContractorId",
                DataTypeTsql = SqlDbType.Int,
                Value = ContractorId
            };
            Filter.Add(f1);
            AdvFilter f2 = new AdvFilter
            {
                ColumnName = "ProductId",
                ColumnNameParameter = "@ProductId",
                DataTypeTsql = SqlDbType.Int,
                Value = ProductId
            };
            Filter.Add(f2);
            if (Location != Model.enumValues.enumReservationDocumentBase.None)
            {
                AdvFilter f3 = new AdvFilter
                {
                    ColumnName = "DocumentBaseId",
                    ColumnNameParameter = "@DocumentBaseId",
                    DataTypeTsql = SqlDbType.Int,
                    Value = ((int)Location),
                };
                Filter.Add(f3);
            }

            string SqlCommand = Properties.Resources.Reservation;
            return new GetDataFor<Model.Reservation>(connection)
                .Get(Filter, SqlCommand);
        }
    }
}
