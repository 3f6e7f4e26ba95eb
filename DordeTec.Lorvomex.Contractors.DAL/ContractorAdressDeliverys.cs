/*
 * Reads delivery addresses from hm.AD, each row extended with a country code and name looked up in
 * SSCommon.STElements. Every query reuses the one SELECT in SQL_HM_AD, and the filtered lookups
 * only build AdvFilter lists and pass them through GetList to GetDataFor, which maps rows into
 * ContractorAdressDelivery objects. The single-row lookups then reduce the list to one result, and
 * they differ in what Object holds when nothing matched.
 */
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.SQL;
using Connect.Adapter.SQL.Helper;
using Connect.Adapter.SQL.Readers;
using DordeTec.Lorvomex.Contractors.Model;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using Connect.Adapter.Extensions.DataTableExtension;

namespace DordeTec.Lorvomex.Contractors.DAL
{
    public class ContractorAdressDeliverys
    {

        private SqlConnection connection { get; set; }
        private Helper.ContextApp ContextApp { get; set; }

        /// <summary>
        /// The LEFT JOIN keeps addresses whose idKraju has no matching element, so KodKraju and
        /// NazwaKraju come back null for them. TRY_CAST turns a non-numeric ElementId into NULL, so
        /// that element fails to match instead of breaking the query with a conversion error. The
        /// subquery selects the element kind by its Guid.
        /// </summary>
        private string SQL_HM_AD = @" select ad.*,e.Shortcut [KodKraju],e.Title [NazwaKraju] from hm.AD ad "+ "\r\n" +
        @" left join SSCommon.STElements e on e.ElementKindId = (select ElementKindId from SSCommon.STElementKinds where Guid = 'B4B8932D-E1DC-4150-9604-6DA76F492970') and TRY_CAST(e.ElementId as int)= ad.idKraju "+ "\r\n";
        /// <summary>
        /// Keeps both the context and its SqlConnection; the two other constructors leave
        /// ContextApp null.
        /// </summary>
        public ContractorAdressDeliverys(Helper.ContextApp ContextApp)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
        }

        public ContractorAdressDeliverys(SqlConnection connection) { this.connection = connection; }

        /// <summary>
        /// The new connection has no connection string set here, so one has to be assigned before
        /// any query can open it.
        /// </summary>
        public ContractorAdressDeliverys() { this.connection = new SqlConnection(); }

        public ResultSet<DataTable> Get(List<AdvFilter> filters)
        {
            // Same SQL and flag as GetList, but the rows stay in a raw DataTable instead of being
            // mapped.
            return new GetData(connection).GetTable(filters, SQL_HM_AD, true);
        }

        public ResultSet<List<ContractorAdressDelivery>> GetList(List<AdvFilter> filters)
        {
            return new GetDataFor<ContractorAdressDelivery>(connection).Get(filters, SQL_HM_AD, true);
        }
        /// <summary>
        /// One Int32 filter on idkh selects every delivery address of the given contractor.
        /// </summary>
        public ResultSet<List<ContractorAdressDelivery>> GetList_ByContractorId(Int32 ConractorId)
        {
            List<AdvFilter> filters = new List<AdvFilter>();

            filters.Add(new AdvFilter()
                        {
                            ColumnName = "idkh",
                            ColumnNameParameter = "@idkh",
                            DataTypeC = typeof(Int32),
                            DataTypeTsql = SqlDbType.Int,
                            Expression = "=",
                            Value = ConractorId
                        }
            );
            return GetList(filters);
        }

        public ResultSet<ContractorAdressDelivery> GetList_ByAdressDeliveryId(Int32 AdressDelivery_Id)
        {
            List<AdvFilter> filters = new List<AdvFilter>();

            filters.Add(new AdvFilter()
            {
                ColumnName = "id",
                ColumnNameParameter = "@id",
                DataTypeC = typeof(Int32),
                DataTypeTsql = SqlDbType.Int,
                Expression = "=",
                Value = AdressDelivery_Id
            }
                        );
            ResultSet<List<ContractorAdressDelivery>> addresses = GetList(filters);
            // Copies Exception, Message and Succes from the list result. When no row has that id,
            // Object is a new, empty ContractorAdressDelivery rather than null.
            return new ResultSet<ContractorAdressDelivery>() {
                        Exception = addresses.Exception,
                        Message = addresses.Message,
                        Succes = addresses.Succes,
                        Object = addresses.Object.FirstOrDefault() ?? new ContractorAdressDelivery()
                    };
        }

        /// <summary>
        /// Both filters must hold: idkh equals the contractor and nazwaAdr equals the given name,
        /// passed as NVarChar.
        /// </summary>
        public ResultSet<ContractorAdressDelivery> GetList_ByContractorIdAndAdressName(int ConractorId, string AdressName)
        {
            List<AdvFilter> filters = new List<AdvFilter>();

            filters.Add(new AdvFilter()
            {
                ColumnName = "idkh",
                ColumnNameParameter = "@idkh",
                DataTypeC = typeof(Int32),
                DataTypeTsql = SqlDbType.Int,
                Expression = "=",
                Value = ConractorId
            }
            );
            filters.Add(new AdvFilter()
            {
                ColumnName = "nazwaAdr",
                ColumnNameParameter = "@nazwaAdr",
                DataTypeC = typeof(String),
                DataTypeTsql = SqlDbType.NVarChar,
                Expression = "=",
                Value = AdressName
            }
            );
            // Exception, Message, ObjectCount and Succes come from the list result before Object
            // is decided.
            ResultSet<ContractorAdressDelivery> result = new ResultSet<ContractorAdressDelivery>();
            ResultSet<List<ContractorAdressDelivery>> addresses = GetList(filters);
            result.Exception = addresses.Exception;
            result.Message = addresses.Message;
            result.ObjectCount = addresses.ObjectCount;
            result.Succes = addresses.Succes;

            // Unlike the id lookup, Object stays null when nothing matched.
            if(!addresses.IsEmpty)
            {
                result.Object = addresses.Object.FirstOrDefault();
            }

            return result;
        }
    }
}
