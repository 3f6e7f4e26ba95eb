/*
 * Reads warehouse document position rows with a SQL query stored as a resource and maps each row
 * into a Model.WareHauseDocumentPosition, including the extended fields described by FieldsDef.
 * Every lookup builds a list of AdvFilter conditions and passes it to GetData, which calls
 * GetTable on the instance's connection, maps the rows in parallel and copies the query's status
 * info into its result. Single-key lookups send one equality filter. List lookups drop duplicate
 * keys, split them into groups of 100 and send each group as one query of conditions joined by "
 * or ", appending rows until a group fails. The connection and field definitions are set by a
 * constructor and shared by every call on the instance.
 */
using Connect.Adapter.Extensions.ConcurrentDictionaryExtensions;
using Connect.Adapter.Extensions.DataRowsExtensions;
using Connect.Adapter.Extensions.ListExtensions;
using Connect.Adapter.SQL.Helper;
using DordeTec.Lorvomex.Common.DAL;
using DordeTec.Lorvomex.Common.Model;
using static DordeTec.Lorvomex.Helper;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using ExtendedFieldsDefinition = DordeTec.Lorvomex.Common.Model.ExtendedFieldsDefinition;

namespace DordeTec.Lorvomex.WareHauseDocument.DAL
{
  public class WareHauseDocumentPosition
{
     private SqlConnection connection { get; set; }
     private ContextApp ContextApp { get; set; }

     /// <summary>
     /// FieldsDef is not assigned here, so for instances built this way GetData passes a null field
     /// list to MappExtendedFields.
     /// </summary>
     public WareHauseDocumentPosition(ContextApp ContextApp)
     {
          this.ContextApp = ContextApp;
          connection = ContextApp.SqlConnection;
     }

     public WareHauseDocumentPosition(ContextApp ContextApp, List<ExtendedFieldsDefinition> FieldsDef)
     {
          this.ContextApp = ContextApp;
          this.FieldsDef = FieldsDef;
          connection = ContextApp.SqlConnection;
     }

     public WareHauseDocumentPosition()
     {
          // Both properties are still null inside a constructor, so both conditionals take the new
          // instance: an unopened connection with an empty connection string, and an empty field
          // list.
          connection = (connection != null) ? connection : new SqlConnection();
          FieldsDef = (FieldsDef != null) ? FieldsDef : new List<ExtendedFieldsDefinition>();
     }

     public WareHauseDocumentPosition(SqlConnection connection, List<ExtendedFieldsDefinition> FieldsDef)
     {
          this.connection = connection;
          this.FieldsDef = FieldsDef;
     }

     public WareHauseDocumentPosition(SqlConnection connection)
     {
          this.connection = connection;
          // FieldsDef is null at this point, so it always becomes an empty list.
          FieldsDef = (FieldsDef != null) ? FieldsDef : new List<ExtendedFieldsDefinition>();
     }

     internal ResultSet<List<Model.WareHauseDocumentPosition>> GetData_ByGuid_chunk(List<Guid> value)
     {
          List<AdvFilter> Filters = new List<AdvFilter>();
          int cnt = 1;
          foreach (var item in value)
          {
               Filters.Add(new AdvFilter()
               {
                    ColumnName = "WareHausePostionGuid",
                    ColumnNameParameter = "@WareHausePostionGuid" + cnt,
                    DataTypeC = typeof(Guid),
                    DataTypeTsql = System.Data.SqlDbType.UniqueIdentifier,
                    Expression = " = ",
                    Next = " or ",
                    Value = item
               }
               );
               // The counter starts at 1 and rises once per key, so parameter names stay unique
               // within the query; the list overloads pass at most 100 keys, so the highest suffix
               // is 100.
               cnt++;
          }


          return GetData(Filters);
     }

     internal ResultSet<List<Model.WareHauseDocumentPosition>> GetData_ById_chunk(List<int> value)
     {
          List<AdvFilter> Filters = new List<AdvFilter>();
          int cnt = 1;
          foreach (var item in value)
          {
               Filters.Add(new AdvFilter()
               {
                    ColumnName = "Id",
                    ColumnNameParameter = "@Id" + cnt,
                    DataTypeC = typeof(int),
                    DataTypeTsql = System.Data.SqlDbType.Int,
                    Expression = " = ",
                    Next = " or ",
                    Value = item
               }
               );
               cnt++;
          }


          return GetData(Filters);
     }

     /// <summary>
     /// Same pattern, matching positions by their parent document's GUID; one key can return many
     /// rows.
     /// </summary>
     internal ResultSet<List<Model.WareHauseDocumentPosition>> GetData_ByWareHauseDocumentGuid_chunk(List<Guid> value)
     {
          List<AdvFilter> Filters = new List<AdvFilter>();
          int cnt = 1;
          foreach (var item in value)
          {
               Filters.Add(new AdvFilter()
               {
                    ColumnName = "WareHauseDocumentGuid",
                    ColumnNameParameter = "@WareHauseDocumentGuid" + cnt,
                    DataTypeC = typeof(Guid),
                    DataTypeTsql = System.Data.SqlDbType.UniqueIdentifier,
                    Expression = " = ",
                    Next = " or ",
                    Value = item
               }
               );
               cnt++;
          }


          return GetData(Filters);
     }

     /// <summary>
     /// Same pattern on WareHauseDocumentId, so each key can return every position of that
     /// document.
     /// </summary>
     internal ResultSet<List<Model.WareHauseDocumentPosition>> GetData_ByWareHauseDocumentId_chunk(List<int> value)
     {
          List<AdvFilter> Filters = new List<AdvFilter>();
          int cnt = 1;
          foreach (var item in value)
          {
               Filters.Add(new AdvFilter()
               {
                    ColumnName = "WareHauseDocumentId",
                    ColumnNameParameter = "@WareHauseDocumentId" + cnt,
                    DataTypeC = typeof(int),
                    DataTypeTsql = System.Data.SqlDbType.Int,
                    Expression = " = ",
                    Next = " or ",
                    Value = item
               }
               );
               cnt++;
          }


          return GetData(Filters);
     }



     #region Private 

     /// <summary>
     /// Field definitions handed to MappExtendedFields for each mapped row.
     /// </summary>
     private List<ExtendedFieldsDefinition> FieldsDef { get; set; }


     public ResultSet<System.Data.DataTable> GetTable(List<AdvFilter> Filter)
     {
          // The base SELECT comes from the WareHauseDocumentPosition resource, which reads
          // WareHausePostion; filter column names must exist in that query.
          var TSQL = Properties.Resources.WareHauseDocumentPosition;
          GetData gd = new GetData(connection);
          return gd.GetTable(Filter, TSQL, false, null, null);
     }

#endregion

     /// <summary>
     /// Maps the filtered table into models; both the single-key and the list lookups reach the
     /// database only through this method.
     /// </summary>
     public ResultSet<List<Model.WareHauseDocumentPosition>> GetData(List<AdvFilter> filters)
     {
          var rstbl = GetTable(filters);
          ConcurrentDictionary<long, Model.WareHauseDocumentPosition> tmpDic = new ConcurrentDictionary<long, Model.WareHauseDocumentPosition>();
          // When the query fails the dictionary stays empty, so the result carries no rows while
          // SetInfo below still passes on the failure info.
          if (rstbl.Succes)
               Parallel.ForEach(rstbl.Object.Rows.Cast<System.Data.DataRow>(), (row, state, index) =>
               {
                    // Mapp fills a fresh model from the row's columns, and the extended fields are
                    // then read from the same row.
                    var tmp = row.Mapp(new Model.WareHauseDocumentPosition());
                    // The key is the row's position in the table, so it is unique and TryAdd never
                    // rejects an entry; keying by position records the table order even though
                    // rows finish on different threads.
                    tmpDic.TryAdd(index, Common.DAL.CommonExtension.MappExtendedFields(tmp, FieldsDef, row));
               });

          var res = (new ResultSet<List<Model.WareHauseDocumentPosition>>());
          res.SetInfo(rstbl.Info);
          res.Object = tmpDic.ToListSorted();
          return res;
     }

     public ResultSet<List<Model.WareHauseDocumentPosition>> GetData()
{
// An empty filter list, the same input the chunk methods produce when given no keys.
return GetData(new List<AdvFilter> { });
}
public ResultSet<Model.WareHauseDocumentPosition> GetData_ById(int value)
{
var Res = new ResultSet<Model.WareHauseDocumentPosition>();
// Only one condition is sent, so Expression is "=" and Next is left unset.
var rs = GetData(new List<AdvFilter>{new AdvFilter()
     { ColumnName = "Id", ColumnNameParameter = "@Id",DataTypeC=typeof(int),DataTypeTsql= System.Data.SqlDbType.Int, Expression = "=", Value = value }});
Res.Exception = rs.Exception;
Res.Message = rs.Message;
// FirstOrDefault gives null when no row matches, and Succes still reflects the query, so a caller
// must check Object as well as Succes.
Res.Object = rs.Object.FirstOrDefault();
Res.Succes = rs.Succes;
return Res;
}
public ResultSet<Model.WareHauseDocumentPosition> GetData_ByGuid(Guid value)
{
var Res = new ResultSet<Model.WareHauseDocumentPosition>();
// Same single-row lookup, keyed on the position GUID column.
var rs = GetData(new List<AdvFilter>{new AdvFilter()
     { ColumnName = "WareHausePostionGuid", ColumnNameParameter = "@WareHausePostionGuid",DataTypeC=typeof(Guid),DataTypeTsql= System.Data.SqlDbType.UniqueIdentifier, Expression = "=", Value = value }});
Res.Exception = rs.Exception;
Res.Message = rs.Message;
Res.Object = rs.Object.FirstOrDefault();
Res.Succes = rs.Succes;
return Res;
}
public ResultSet<List<Model.WareHauseDocumentPosition>> GetData_ByWareHauseDocumentId(int value)
{
var Res = new ResultSet<List<Model.WareHauseDocumentPosition>>();
// Returns the whole list, since one document can own many positions.
var rs = GetData(new List<AdvFilter>{new AdvFilter()
     { ColumnName = "WareHauseDocumentId", ColumnNameParameter = "@WareHauseDocumentId",DataTypeC=typeof(int),DataTypeTsql= System.Data.SqlDbType.Int, Expression = "=", Value = value }});
Res.Exception = rs.Exception;
Res.Message = rs.Message;
Res.Object = rs.Object;
Res.Succes = rs.Succes;
return Res;
}
public ResultSet<List<Model.WareHauseDocumentPosition>> GetData_ByWareHauseDocumentGuid(Guid value)
{
var Res = new ResultSet<List<Model.WareHauseDocumentPosition>>();
// Same as the document Id overload, filtered on the document GUID.
var rs = GetData(new List<AdvFilter>{new AdvFilter()
     { ColumnName = "WareHauseDocumentGuid", ColumnNameParameter = "@WareHauseDocumentGuid",DataTypeC=typeof(Guid),DataTypeTsql= System.Data.SqlDbType.UniqueIdentifier, Expression = "=", Value = value }});
Res.Exception = rs.Exception;
Res.Message = rs.Message;
Res.Object = rs.Object;
Res.Succes = rs.Succes;
return Res;
}

public ResultSet<List<Model.WareHauseDocumentPosition>> GetData_ById(List<int> value)
{
var Res = new ResultSet<List<Model.WareHauseDocumentPosition>>();
Res.Object = new List<Model.WareHauseDocumentPosition>();
foreach (var chunk in value.Distinct().ToList().ChunkBy(100))
{
var rs = GetData_ById_chunk(chunk);
// SetInfo runs once per chunk; a failed chunk ends the loop, so its failure is the info returned.
// Rows from the chunks before it are kept.
Res.SetInfo(rs.Info);
if (!rs.Succes) break;
if (rs.Object != null)
{
// Empty chunks add nothing; rows are appended in chunk order.
if (rs.Object.Count() > 0)
Res.Object.AddRange(rs.Object);
}
}
return Res;
}
/// <summary>
/// Same chunked loop as the Id list overload, using the position GUID chunk query.
/// </summary>
public ResultSet<List<Model.WareHauseDocumentPosition>> GetData_ByGuid(List<Guid> value)
{
var Res = new ResultSet<List<Model.WareHauseDocumentPosition>>();
Res.Object = new List<Model.WareHauseDocumentPosition>();
foreach (var chunk in value.Distinct().ToList().ChunkBy(100))
{
var rs = GetData_ByGuid_chunk(chunk);
Res.SetInfo(rs.Info);
if (!rs.Succes) break;
if (rs.Object != null)
{
if (rs.Object.Count() > 0)
Res.Object.AddRange(rs.Object.ToArray());
}
}
return Res;
}
/// <summary>
/// Chunked lookup by document Id; each chunk can return many rows per key.
/// </summary>
public ResultSet<List<Model.WareHauseDocumentPosition>> GetData_ByWareHauseDocumentId(List<int> value)
{
var Res = new ResultSet<List<Model.WareHauseDocumentPosition>>();
Res.Object = new List<Model.WareHauseDocumentPosition>();
foreach (var chunk in value.Distinct().ToList().ChunkBy(100))
{
var rs = GetData_ByWareHauseDocumentId_chunk(chunk);
Res.SetInfo(rs.Info);
if (!rs.Succes) break;
if (rs.Object != null)
{
if (rs.Object.Count() > 0)
Res.Object.AddRange(rs.Object);
}
}
return Res;
}
/// <summary>
/// Chunked lookup by document GUID, with the same stop-on-failure behaviour as the other list
/// overloads.
/// </summary>
public ResultSet<List<Model.WareHauseDocumentPosition>> GetData_ByWareHauseDocumentGuid(List<Guid> value)
{
var Res = new ResultSet<List<Model.WareHauseDocumentPosition>>();
Res.Object = new List<Model.WareHauseDocumentPosition>();
foreach (var chunk in value.Distinct().ToList().ChunkBy(100))
{
var rs = GetData_ByWareHauseDocumentGuid_chunk(chunk);
Res.SetInfo(rs.Info);
if (!rs.Succes) break;
if (rs.Object != null)
{
if (rs.Object.Count() > 0)
Res.Object.AddRange(rs.Object.ToArray());
}
}
return Res;
}
}
}
