using Backend.Tests.Fixture;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace Backend.Tests.Reservations
{
    /// <summary>
    /// Inserts rows into the project's reservation and delivery objects: a row is a column → value
    /// map, built from a full default row with the test's values put over it.
    /// </summary>
    static class Rows
    {
        public static void Insert(SqlServerFixture fixture, string cs, string table, Dictionary<string, object> row, params (string Column, object Value)[] values)
        {
            foreach (var v in values) row[v.Column] = v.Value;
            fixture.Execute(cs, "INSERT INTO dbo." + table + " (" + string.Join(", ", row.Keys.Select(k => "[" + k + "]")) + ") VALUES ("
                + string.Join(", ", row.Keys.Select(k => "@" + k)) + ")", row.Select(kv => new SqlParameter("@" + kv.Key, kv.Value ?? DBNull.Value)).ToArray());
        }

        /// <summary>
        /// A delivery of product 10 (P10) in warehouse 1 (MAG), issued, not exhausted, with the
        /// given available quantity.
        /// </summary>
        public static Dictionary<string, object> Delivery(int id, DateTime date, decimal available) => new Dictionary<string, object>
        {
            ["Delivery_Id"] = id, ["Delivery_guid"] = Guid.NewGuid(), ["Delivery_Name"] = "D/" + id, ["Delivery_Date"] = date,
            ["Delivery_InventoryId"] = 1, ["Delivery_InventoryCode"] = "MAG", ["Delivery_ProductId"] = 10, ["Delivery_ProductCode"] = "P10",
            ["Delivery_AvailableQuantity"] = available, ["Delivery_AvailableValue"] = available * 2, ["Delivery_Price"] = 2m,
            ["Delivery_StockQuantity"] = available + 1, ["Delivery_StockValue"] = available * 2 + 2,
            ["Delivery_IsExhausted"] = false, ["Delivery_IsIssued"] = true, ["Delivery_IsQuantityReservation"] = false,
        };

        /// <summary>
        /// The same delivery as one row of dbo.View_Deliverys_WithOperationDate.
        /// </summary>
        public static Dictionary<string, object> WithOperation(Dictionary<string, object> delivery, DateTime operationDate, decimal quantity)
        {
            delivery["SalesQuantityFromOperation"] = quantity;
            delivery["DocumentDateFromOperation"] = operationDate;
            delivery["SalesQuantityFromReservation"] = 1m;
            delivery["SalesQuantityFromWareHause"] = quantity - 1;
            return delivery;
        }
    }
}
