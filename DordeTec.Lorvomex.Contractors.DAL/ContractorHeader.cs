/*
 * Loads contractor headers from SQL Server and maps them to model objects, optionally enriched
 * with the configured extended fields. A list of AdvFilter is turned into WHERE text plus matching
 * SQL parameters, which are combined with a query template from the resources. Get runs that query
 * into a DataTable, and GetData maps its rows in parallel and then restores the row order. Lookups
 * by id or GUID build filters and go through GetData; list lookups query in sets of 20 with
 * OR-joined filters. A separate search path maps rows to IdentContractorHeader, whose
 * ContractorIds can be fed back into Get_byId.
 */
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.Extensions.DataTableExtension;
using Connect.Adapter.Extensions.ListExtensions;
using Connect.Adapter.Extensions.SharedExtensions;
using Connect.Adapter.SQL;
using Connect.Adapter.SQL.Helper;
using Connect.Adapter.SQL.Readers;
using DordeTec.Lorvomex.Common.Model;
using DordeTec.Lorvomex.Contractors.Model;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using DordeTec.Lorvomex.Common.DAL;
using ExtendedFieldsDefinition = DordeTec.Lorvomex.Common.Model.ExtendedFieldsDefinition;

namespace DordeTec.Lorvomex.Contractors.DAL
{
    public class ContractorHeader
    {
        public string Query => Properties.Resources.ContractorHeader.Replace("[@ReplaceNested@]", QueryForNested);
      
        public string QueryForNested => Properties.Resources.ContractorHeader_Nested;
        public string QueryForNestedSearch => Properties.Resources.COntractorHeader_NeastedSearch.Replace("[@ReplaceNested@]", QueryForNested);

        SqlConnection connection { get; set; }
        /// <summary>
        /// Only the ContextApp constructor sets this. The parameterless SetExtendedFieldList reads
        /// it, so that overload needs an instance built with a context.
        /// </summary>
        Helper.ContextApp ContextApp { get; set; }
        public ContractorHeader(Helper.ContextApp ContextApp, List<ExtendedFieldsDefinition> FieldsDef = null)
        {
            this.ContextApp = ContextApp;
            this.connection = ContextApp.SqlConnection;
            if (FieldsDef == null)
                this.FieldsDef = new List<ExtendedFieldsDefinition>();
            else
                this.FieldsDef = FieldsDef;
        }

        public ContractorHeader(SqlConnection connection, List<ExtendedFieldsDefinition> FieldsDef = null)
        {
            this.connection = connection;
            if (FieldsDef == null)
                this.FieldsDef = new List<ExtendedFieldsDefinition>();
            else
                this.FieldsDef = FieldsDef;
        }


        public ContractorHeader(List<ExtendedFieldsDefinition> FieldsDef = null)
        {
            this.connection = new SqlConnection();
            if (FieldsDef == null)
                this.FieldsDef = new List<ExtendedFieldsDefinition>();
            else
                this.FieldsDef = FieldsDef;
        }

        /// <summary>
        /// Decides whether GetData maps extended fields. The constructors replace a null argument
        /// with an empty list, but SetExtendedFieldList(list) stores whatever it is given, so
        /// GetData treats null and empty the same way.
        /// </summary>
        List<ExtendedFieldsDefinition> FieldsDef { get; set; }

        /// <summary>
        /// Ustawienie Zdefioniowanych Pól rozszerzajacych listy
        /// </summary>
        public void SetExtendedFieldList(List<ExtendedFieldsDefinition> FieldsDef)
        {
            this.FieldsDef = FieldsDef;
        }

        /// <summary>
        /// Ustawia domyślnie listę dla Kontrahentów z symfonii
        /// </summary>
        public void SetExtendedFieldList()
        {
            // Replaces any current definitions with the ones stored for contractor dimension
            // classification, read through the context's connection. Only the Object of the
            // returned result is kept.
            FieldsDef = new DordeTec.Lorvomex.Common.DAL.ExtendedFieldsDefinition(this.ContextApp.SqlConnection).Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_Kontrahentow).Object;
        }

        /// <summary>
        /// Pobieranie nagłówków kontrahentów na podstawie filtrów
        /// </summary>
        public ResultSet<System.Data.DataTable> Get(List<AdvFilter> filters)
        {
            string SQL = Query;
            string SQLFilter = "";
            // The WHERE text built from the filters is appended to the end of Query, so the
            // template has to end where a condition can follow.
            SQLFilter += SQL + filters.GetWhere_AdvFilter();
            ICommand command = new Command();
            Adapter adapter = new Adapter();
            // The command text and its parameter list come from the same filters, so each
            // ColumnNameParameter used in the text has a matching parameter. The null flag and the
            // row count returned by SQL_GetFrom are not used.
            var retval = adapter.SQL_GetFrom(command.GetText(connection, filters.GetWhere_AdvFilterASParameter(), SQLFilter), out bool IsSucc, out System.Exception exInner, out bool _isNull, out int _rowsCount);
            ResultSet<System.Data.DataTable> result = new ResultSet<System.Data.DataTable>();
            // On failure Object and Succes keep their defaults. Exception and Message are copied
            // only on failure, so Message is empty on success.
            if (IsSucc)
            {
                result.Object = retval; result.Succes = IsSucc;
            }
            result.Exception = IsSucc ? null : exInner; result.Message = result.Exception?.Message ?? "";
            return result;
        }



        public ResultSet<List<Model.ContractorHeader>> GetData(List<AdvFilter> filters)
        {
            ResultSet<List<Model.ContractorHeader>> result = new ResultSet<List<Model.ContractorHeader>>();
            var retval = Get(filters);
            // Rows are keyed by their index from Parallel.ForEach, because the mapping runs in no
            // fixed order. Each index occurs once, so TryAdd never meets an existing key.
            ConcurrentDictionary<long, Model.ContractorHeader> tmpDic = new ConcurrentDictionary<long, Model.ContractorHeader>();
            if (retval.Succes)
                Parallel.ForEach(retval.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    var ValueObject = row.Mapp<Model.ContractorHeader>(new Model.ContractorHeader());


                    // Extended fields are mapped from the same row only when at least one
                    // definition is set; otherwise the plain mapped object is stored.
                    if (FieldsDef == null || FieldsDef.Count() == 0)
                    {
                        tmpDic.TryAdd(index, ValueObject);
                    }
                    else
                    {
                        tmpDic.TryAdd(index, ValueObject.MappExtendedFields(FieldsDef, row));
                    }

                });
            // When the query fails no rows are mapped, so Object becomes an empty list and
            // ObjectCount is 0, while Exception and Message carry the failure.
            result.Exception = retval.Exception;
            result.Message = retval.Message;
            result.Succes = retval.Succes;
            // Sorting by index puts the rows back in query order. For example, if rows finish in
            // the order 2, 0, 1, the list comes out as 0, 1, 2. The second sort and dictionary
            // step leave that order unchanged.
            result.Object = tmpDic.OrderBy(entry => entry.Key).ToDictionary(entry => entry.Key, entry => entry.Value).OrderBy(entry => entry.Key).ToDictionary(pair => pair.Key, pair => pair.Value).Values.ToList();
            result.ObjectCount = result.Object.Count;

            return result;
        }


        internal ResultSet<List<Model.ContractorHeader>> GetData(int ConractorId)
        {
            List<AdvFilter> filters = new List<AdvFilter>
            {
                 new AdvFilter()
                {
                    ColumnName = "ContractorId",
                    ColumnNameParameter = "@ContractorId",
                    DataTypeC = typeof(System.Int32),
                    DataTypeTsql = SqlDbType.Int,
                    Expression = "=",
                    Value = ConractorId
                },
                
            };
            return GetData(filters);
        }


        /// <summary>
        /// Same as the id overload, but filters ContractorGuid as a uniqueidentifier parameter.
        /// </summary>
        internal ResultSet<List<Model.ContractorHeader>> GetData(Guid ConractorGuid)
        {
            List<AdvFilter> filters = new List<AdvFilter>
            {
                 new AdvFilter()
                {
                    ColumnName = "ContractorGuid",
                    ColumnNameParameter = "@ContractorGuid",
                    DataTypeC = typeof(System.Guid),
                    DataTypeTsql = SqlDbType.UniqueIdentifier,
                    Expression = "=",
                    Value = ConractorGuid
                },

            };
            return GetData(filters);
        }

        /// <summary>
        /// Status fields are copied from the list result. When IsEmpty is false, only the first
        /// header is kept and ObjectCount is forced to 1; for example, three matching rows give
        /// their first row with ObjectCount 1.
        /// </summary>
        public ResultSet<Model.ContractorHeader> Get_byId(int ContractorId)
        {
            ResultSet<Model.ContractorHeader> result = new ResultSet<Model.ContractorHeader>();
            var rtValue = GetData(ContractorId);
            result.Exception = rtValue.Exception;
            result.Message = rtValue.Message;
            result.ObjectCount = rtValue.ObjectCount;
            result.Succes = rtValue.Succes;
            if (!rtValue.IsEmpty)
            {
                result.Object = rtValue.Object.FirstOrDefault();
                result.ObjectCount = 1;
            }
            return result;
        }

        public ResultSet<Model.ContractorHeader> Get_byGuid(Guid ConractorGuid)
        {
            ResultSet<Model.ContractorHeader> result = new ResultSet<Model.ContractorHeader>();
            var rtValue = GetData(ConractorGuid);
            result.Exception = rtValue.Exception;
            result.Message = rtValue.Message;
            result.ObjectCount = rtValue.ObjectCount;
            result.Succes = rtValue.Succes;

            // Unlike Get_byId, ObjectCount is not reset here, so it stays at the number of rows
            // that matched.
            if (!rtValue.IsEmpty)
            {
                result.Object = rtValue.Object.FirstOrDefault();
                
            }
            return result;
        }


        /// <summary>
        /// Each set produced by SplitIntoSets(20) becomes one query with at most that many
        /// OR-joined GUID filters. Each chunk's Info is handed to SetInfo in turn, and the headers
        /// are added in chunk order.
        /// </summary>
        public ResultSet<List<Model.ContractorHeader>> Get_byGuid(List<Guid> ConractorGuid)
        {
            ResultSet<List<Model.ContractorHeader>> result = new ResultSet<List<Model.ContractorHeader>>();
            result.Object = new List<Model.ContractorHeader>();

            foreach (var SetOfChunks in ConractorGuid.SplitIntoSets(20))
            {
                var chunkResult = GetChunks_byGuid(SetOfChunks.ToList());
                result.SetInfo(chunkResult.Info);
                result.Object.AddRange(chunkResult.Object);
            }
             

            return result;
        }

        /// <summary>
        /// Pobieranie nagłówków kontrahentów na podstawie listy identyfikatorów
        /// </summary>
        public ResultSet<List<Model.ContractorHeader>> Get_byId(List<int> Conractorid)
        {
            ResultSet<List<Model.ContractorHeader>> rtVal = new ResultSet<List<Model.ContractorHeader>>();
            rtVal.Object = new List<Model.ContractorHeader>();
            // With a null list no query runs, and an empty header list is returned with the
            // default status.
            if (Conractorid != null)
            {
                foreach (var SetOfChunks in Conractorid.SplitIntoSets(20))
                {
                    var chunkResult = GetChunks_byId(SetOfChunks.ToList());
                    rtVal.SetInfo(chunkResult.Info);
                    if (chunkResult.Object != null || chunkResult.Object.Count > 0)
                        rtVal.Object.AddRange(chunkResult.Object);
                }
            }


            return rtVal;
        }


        /// <summary>
        /// Pobieranie danych na podstawie listy kontrahentow z użyciem QueryFor_Nested
        /// </summary>
        internal ResultSet<List<Model.ContractorHeader>> GetChunks_byGuid(List<Guid> ConractorGuid)
        {
            ResultSet<List<Model.ContractorHeader>> rtVal = new ResultSet<List<Model.ContractorHeader>>();

            List<AdvFilter> filters = new List<AdvFilter>();
            // The counter gives each filter its own parameter name, @A1, @A2 and so on; three
            // GUIDs therefore use @A1 to @A3. The names restart with every chunk, because each
            // chunk builds its own command.
            var i = 0;
            // Every GUID becomes its own filter on ContractorGuid, joined by " or ".
            foreach (var id in ConractorGuid)
            {
                i++;
                filters.Add(new AdvFilter()
                {
                    ColumnName = "ContractorGuid",
                    ColumnNameParameter = "@A" + i.ToString(),
                    DataTypeTsql = SqlDbType.UniqueIdentifier,
                    Value = id,
                    Next = " or ",


                });
            }
            var headers = GetData(filters);
            rtVal.Exception = headers.Exception;
            rtVal.Message = headers.Message;
            rtVal.ObjectCount = headers.ObjectCount;
            rtVal.Succes = headers.Succes;
            rtVal.Object = headers.Object.NewIfEmpty();


            return rtVal;
        }


        /// <summary>
        /// Pobieranie danych na podstawie listy indeksów z użyciem QueryFor_Nested 
        /// </summary>
        internal ResultSet<List<Model.ContractorHeader>> GetChunks_byId(List<int> Conractorid)
        {
            ResultSet<List<Model.ContractorHeader>> rtVal = new ResultSet<List<Model.ContractorHeader>>();

            List<AdvFilter> filters = new List<AdvFilter>();
            var i = 0;
            // Mirrors GetChunks_byGuid for int ids: for example, ids 5 and 9 become ContractorId
            // filters with @A1 = 5 and @A2 = 9, joined by " or ".
            foreach (var id in Conractorid)
            {
                i++;
                filters.Add(new AdvFilter()
                {
                    ColumnName = "ContractorId",
                    ColumnNameParameter = "@A" + i.ToString(),
                    DataTypeTsql = SqlDbType.Int,
                    Value = id,
                    Next = " or ",


                });
            }
            // The merged filters run as one query through GetData, so extended fields are mapped
            // here as well when definitions are set.
            var headers = GetData(filters);
            rtVal.Exception = headers.Exception;
            rtVal.Message = headers.Message;
            rtVal.ObjectCount = headers.ObjectCount;
            rtVal.Succes = headers.Succes;
            rtVal.Object = headers.Object.NewIfEmpty();


            return rtVal;
        }



        internal ResultSet<System.Data.DataTable> GetIdentHeaderSearchTable(List<AdvFilter> filters)
        {
            string SQL = QueryForNestedSearch;
            string SQLFilter = "";
            // Here the WHERE text goes into the "[@RepleaceSearch]" placeholder inside the search
            // template instead of being appended at the end. The parameters still come from the
            // same filters.
            SQLFilter += SQL.Replace("[@RepleaceSearch]", filters.GetWhere_AdvFilter());
            ICommand command = new Command();
            Adapter adapter = new Adapter();
            var retval = adapter.SQL_GetFrom(command.GetText(connection, filters.GetWhere_AdvFilterASParameter(), SQLFilter), out bool IsSucc, out System.Exception exInner, out bool _isNull, out int _rowsCount);
            ResultSet<System.Data.DataTable> result = new ResultSet<System.Data.DataTable>();
            if (IsSucc)
            {
                result.Object = retval; result.Succes = IsSucc;
            }
            // Same status handling as Get: Exception and Message are set only on failure, and
            // Object stays unset then.
            result.Exception = IsSucc ? null : exInner; result.Message = result.Exception?.Message ?? "";
            return result;
        }


        public ResultSet<List<IdentContractorHeader>> GetIdentHeaderSearch(List<AdvFilter> filters)
        {
            ResultSet<List<IdentContractorHeader>> result = new ResultSet<List<IdentContractorHeader>>();
            var retval = GetIdentHeaderSearchTable(filters);
            // Same parallel mapping and index-based ordering as GetData, but extended fields are
            // never applied to search results.
            ConcurrentDictionary<long, IdentContractorHeader> tmpDic = new ConcurrentDictionary<long, Model.IdentContractorHeader>();
            if (retval.Succes)
                Parallel.ForEach(retval.Object.Rows.Cast<DataRow>(), (row, state, index) =>
                {
                    var ValueObject = row.Mapp<Model.IdentContractorHeader>(new Model.IdentContractorHeader());
                    tmpDic.TryAdd(index, ValueObject);

                });
            result.Exception = retval.Exception;
            result.Message = retval.Message;
            result.Succes = retval.Succes;
            result.Object = tmpDic.OrderBy(entry => entry.Key).ToDictionary(entry => entry.Key, entry => entry.Value).OrderBy(entry => entry.Key).ToDictionary(pair => pair.Key, pair => pair.Value).Values.ToList();
            result.ObjectCount = result.Object.Count;

            return result;
        }


        /// <summary>
        /// Pobieranie nagłówków kontrahentów na podstawie wyników wyszukiwania
        /// </summary>
        public ResultSet<List<Model.ContractorHeader>> GetByIdentHeaderSearch(List<IdentContractorHeader> Ident)
        {
            // Only the ContractorId of each search hit is used; the full headers are loaded again
            // through the chunked Get_byId. A null Ident makes Select throw before any query runs.
            return Get_byId(Ident.Select(v => v.ContractorId).ToList());
        }


    }
}
