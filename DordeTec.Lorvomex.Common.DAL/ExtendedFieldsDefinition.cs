/*
 * Loads extended-field definitions from the rows DimDefinitionsAssign returns, and writes extended
 * field values into SSCOMMON tables whose names join a classification's prefix and table name. Get
 * maps the fetched rows in parallel, puts them back in input order and copies the source status
 * into a new ResultSet. Writes go through Update, which first makes sure a row for the ElementId
 * exists, inserting one if needed, and then runs a parameterized UPDATE of the chosen columns;
 * InsertUpdate only forwards to it. All statements run over the connection held by the instance,
 * and the nested GetForDim class fixes the ClasGuid filter for Get.
 */
using Connect.Adapter.SQL;
using Connect.Adapter.SQL.Helper;
using Connect.Adapter.SQL.Readers;
using DordeTec.Lorvomex.Common.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using System.Data;
using Connect.Adapter.Extensions.SharedExtensions;

namespace DordeTec.Lorvomex.Common.DAL
{


    public class ExtendedFieldsDefinition
    {
        /// <summary>
        /// In a new object the property is still null, so this always creates a new SqlConnection
        /// that has no connection string yet.
        /// </summary>
        public ExtendedFieldsDefinition()
        {
            this.connection = this.connection ?? new SqlConnection();
        }
        public ExtendedFieldsDefinition(SqlConnection connection)
        {
            this.connection = connection;
        }
        /// <summary>
        /// The single connection every query of this instance uses: Get passes it to
        /// DimDefinitionsAssign, and the write methods pass it to each Command.GetText call.
        /// </summary>
        private SqlConnection connection { get; set; }
        /// <summary>
        /// Fetches assignment rows with the given filters and maps each into a model definition. If
        /// the fetch fails, the returned set copies the Exception, Message and Succes of the
        /// failure but holds an empty list rather than null.
        /// </summary>
        public ResultSet<List<Model.ExtendedFieldsDefinition>> Get(List<AdvFilter> Filter)
        {
            var result = new DimDefinitionsAssign(connection).Get(Filter);
            var tmpDic = new ConcurrentDictionary<long, Model.ExtendedFieldsDefinition>();
            if (result.Succes)
            {
                // The index overload of Parallel.ForEach gives each row its position in the source
                // list, and that position is the dictionary key, so TryAdd never meets a duplicate
                // and the order of mapping does not matter.
                Parallel.ForEach(result.Object, (Model.DimDefinitionsAssign row, ParallelLoopState state, long index) =>
                {
                    var extended = Mapp(row);
                    tmpDic.TryAdd(index, extended);
                });
            }
            var rs = new Connect.Adapter.SQL.Helper.ResultSet<List<Model.ExtendedFieldsDefinition>>();
            rs.Exception = result.Exception;
            rs.Message = result.Message;
            rs.Succes = result.Succes;
            // Ordering by the index restores the source order: rows at positions 0, 1 and 2 that
            // are mapped in the order 2, 0, 1 come out as 0, 1, 2.
            rs.Object = tmpDic.ToDictionary(entry => entry.Key, entry => entry.Value).OrderBy(entry => entry.Key).ToDictionary(entry => entry.Key, entry => entry.Value).Values.ToList();
            return rs;
        }
        public ResultSet<List<Model.ExtendedFieldsDefinition>> Get()
        {
            // Passes an empty filter list, not null, so the filtered overload runs with no
            // AdvFilter entries.
            return Get(new List<AdvFilter>());
        }

        public ResultSet<List<Model.ExtendedFieldsDefinition>> Get(Guid ExtendedFieldsDefinitionEnuGuid)
        {
            List<AdvFilter> filter = new List<AdvFilter>();

            filter.Add(new AdvFilter
            {
                ColumnName = "ClasGuid",
                ColumnNameParameter = "@ClasGuid",
                DataTypeTsql = SqlDbType.UniqueIdentifier,
                Value = ExtendedFieldsDefinitionEnuGuid,
                Expression = " = "
            });

            return Get(filter);
        }
        /// <summary>
        /// Get calls this concurrently, so it only reads the row and fills a new object. The two
        /// SQL type names set here are the parameter types that Update binds: sqlTypeName goes with
        /// ColumnName for dictionary fields, and sqlTypeNameValue goes with ColumnNameValue for all
        /// other fields.
        /// </summary>
        private Model.ExtendedFieldsDefinition Mapp(Model.DimDefinitionsAssign row)
        {
            var rowCopy = row;
            // The source row is passed by ref through a local copy, so the constructor cannot
            // reassign the caller's row.
            var extended = new Model.ExtendedFieldsDefinition(ref rowCopy);
            extended.ColumnName = row.DimColumn;
            extended.DictionaryId = row.ElementKindId;
            extended.ExtendedName = row.DimSymbol;
            extended.ExtendedTitle = row.DimName;
            extended.ObjectType = row.r_CLRType;
            extended.ColumnNameValue = row.DimValColumn;
            extended.IsDictionary = row.IsDictionary;
            extended.sqlTypeName = row.r_CLRType.GetTypeByDataColumn();
            extended.sqlTypeNameValue = row.r_CLRTypeValue.GetTypeByDataColumn();
            return extended;
        }

        /// <summary>
        /// Takes the table name from the definition's ClasTableNamePrefix and ClasTableName,
        /// selects Guid for the given ElementId and returns true when the adapter counts at least
        /// one row, so two matching rows also give true.
        /// </summary>
        public bool CheckExists(Model.ExtendedField extendedField,Int32 ElementId)
        {
            IParameters parameters =new Parameters();
            string sqlU = @"Select Guid from [SSCOMMON].[" +
                            extendedField.Definition.Definition.ClasTableNamePrefix +
                            extendedField.Definition.Definition.ClasTableName + "] ";
            parameters.Add("@ElementId", SqlDbType.Int, ElementId);



            sqlU += @" where [ElementId]=@ElementId";

            Connect.Adapter.SQL.Command command = new Connect.Adapter.SQL.Command();
            var adapter = new Connect.Adapter.SQL.Readers.Adapter();
            bool success;
            Exception ex;
            bool isNull;
            int count;

            adapter.SQL_GetFrom(command.GetText(connection, parameters, sqlU),
                                out success, out ex, out isNull, out count);
            // A failed query is thrown, so it does not read as "no row".
            if (!success) throw ex;
            if (count > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Runs the same query as the overload above, but takes the table straight from a
        /// DimClasifications; the list overload of Update uses this one.
        /// </summary>
        public bool CheckExists(Model.DimClasifications dimClasifications, Int32 ElementId)
        {
            IParameters parameters = new Parameters();
            string sqlU = @"Select Guid from [SSCOMMON].[" +
                            dimClasifications.ClasTableNamePrefix +
                            dimClasifications.ClasTableName + "] ";
            parameters.Add("@ElementId", SqlDbType.Int, ElementId);

            sqlU += @" where [ElementId]=@ElementId";

            Connect.Adapter.SQL.Command command = new Connect.Adapter.SQL.Command();
            var adapter = new Connect.Adapter.SQL.Readers.Adapter();
            bool success;
            Exception ex;
            bool isNull;
            int count;

            adapter.SQL_GetFrom(command.GetText(connection, parameters, sqlU),
                                out success, out ex, out isNull, out count);
            // As in the other overload, a failed query throws the adapter's exception instead of
            // returning false.
            if (!success) throw ex;
            if (count > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Inserts a row with a fresh server-side GUID and only ElementId set; other columns get
        /// their defaults. It does not check for an existing row, so call it after CheckExists.
        /// A failed insert is thrown.
        /// </summary>
        public void CreateNewRow(Model.ExtendedField extendedField, Int32 ElementId)
        {
            IParameters parameters = new Parameters();
            string sqlU = @"Insert into [SSCOMMON].[" +
                            extendedField.Definition.Definition.ClasTableNamePrefix +
                            extendedField.Definition.Definition.ClasTableName + "] (Guid,ElementId)";
            parameters.Add("@ElementId", SqlDbType.Int, ElementId);

            sqlU += @" Values (NEWID(),@ElementId)";

            Connect.Adapter.SQL.Command command = new Connect.Adapter.SQL.Command();
            var adapter = new Connect.Adapter.SQL.Readers.Adapter();
          
            Exception ex;
            if (!adapter.SQL_Noreturn(command.GetText(connection, parameters, sqlU),
                                out ex)) throw ex;
        }
        /// <summary>
        /// Runs the same insert as the overload above, with the table named by a DimClasifications;
        /// like that overload, it neither checks for an existing row nor catches a failed insert.
        /// </summary>
        public void CreateNewRow(Model.DimClasifications dimClasifications, Int32 ElementId)
        {
            IParameters parameters = new Parameters();
            string sqlU = @"Insert into [SSCOMMON].[" +
                            dimClasifications.ClasTableNamePrefix +
                            dimClasifications.ClasTableName + "] (Guid,ElementId)";
            parameters.Add("@ElementId", SqlDbType.Int, ElementId);

            sqlU += @" Values (NEWID(),@ElementId)";

            Connect.Adapter.SQL.Command command = new Connect.Adapter.SQL.Command();
            var adapter = new Connect.Adapter.SQL.Readers.Adapter();

            Exception ex;
            if (!adapter.SQL_Noreturn(command.GetText(connection, parameters, sqlU),
                                out ex)) throw ex;
        }
        /// <summary>
        /// Writes one field's value into the row for ElementId, creating the row first if needed.
        /// An error from the check or the insert comes back in Exception, and a failed UPDATE comes
        /// back as Succes false with the adapter's exception.
        /// </summary>
        public ResultSet<bool> Update(Model.ExtendedField extendedField, Int32 ElementId)
        {

            var rs = new ResultSet<bool>();
            try
            {
                // Ensures a row exists before the UPDATE, which otherwise would touch zero rows.
                // An exception from the check or insert is returned and the UPDATE does not run.
                if (!CheckExists(extendedField, ElementId))
                {
                    CreateNewRow(extendedField, ElementId);

                }
            }
            catch (Exception e)
            {
                rs.Exception = e;
                return rs;
            }
            IParameters parameters = new Parameters();
                 string sqlU = @"Update [SSCOMMON].[" + 
                             extendedField.Definition.Definition.ClasTableNamePrefix +
                             extendedField.Definition.Definition.ClasTableName +"] ";
                sqlU += " set ";
            // The flag on Definition.Definition chooses the target column: a dictionary field
            // writes its ColumnName typed by sqlTypeName, and any other field writes its
            // ColumnNameValue typed by sqlTypeNameValue. For a dictionary field with ColumnName C1
            // the text becomes "Update [SSCOMMON].[<prefix><table>]  set [C1]=@C1 where
            // [ElementId]=@ElementId".
            if (!extendedField.Definition.Definition.IsDictionary)
            {
                sqlU += "[" + extendedField.Definition.ColumnNameValue + "]= @"+extendedField.Definition.ColumnNameValue;
                parameters.Add("@"+ extendedField.Definition.ColumnNameValue, extendedField.Definition.sqlTypeNameValue, extendedField.Value);

            }
            else
            {
                sqlU += "[" + extendedField.Definition.ColumnName + "]=@" + extendedField.Definition.ColumnName;
                parameters.Add("@" + extendedField.Definition.ColumnName, extendedField.Definition.sqlTypeName, extendedField.Value);
            }
            
            // @ElementId is bound as an int for the where clause appended next. The field value is
            // only ever passed as a parameter and never becomes part of the text.
            parameters.Add("@ElementId", SqlDbType.Int, ElementId);


            sqlU += @" where [ElementId]=@ElementId";

            Connect.Adapter.SQL.Command command = new Connect.Adapter.SQL.Command();
            var adapter = new Connect.Adapter.SQL.Readers.Adapter();

            Exception ex;
           rs.Succes= adapter.SQL_Noreturn(command.GetText(connection, parameters, sqlU),
                                out ex);
            // The adapter's exception is kept only on failure (it is a placeholder on success),
            // and Object repeats Succes.
            rs.Exception = !rs.Succes ? ex : null;
            rs.Object = rs.Succes;

            return rs;
        }
        /// <summary>
        /// Writes several fields of one row in a single UPDATE. Every item goes to the table named
        /// by dimClasifications, not to the table of the item's own definition, so all items must
        /// belong to that table.
        /// </summary>
        public ResultSet<bool> Update(List<Model.ExtendedField> extendedField, Int32 ElementId, Model.DimClasifications dimClasifications)
        {
            var rs = new ResultSet<bool>();
            // As in the single-field overload, an error from the existence check or insert is
            // returned and the UPDATE does not run.
            try
            {
                if (!CheckExists(dimClasifications, ElementId))
                {
                    CreateNewRow(dimClasifications, ElementId);

                }
            }
            catch (Exception e)
            {
                rs.Exception = e;
                return rs;
            }
            IParameters parameters = new Parameters();
            string sqlU = @"Update [SSCOMMON].[" +
                            dimClasifications.ClasTableNamePrefix +
                            dimClasifications.ClasTableName + "] ";

            // The first item opens the set clause and each later item adds a comma. For example, a
            // non-dictionary item writing V1 followed by a dictionary item writing C2 gives " set
            // [V1]= @V1, [C2]=@C2". With an empty list no set clause is added, though the
            // existence check and the insert still run.
            bool first = true;
            foreach (var item in extendedField)
            {
                sqlU += first ? " set " : ", ";
                first = false;
                // For each item, the column and the parameter type are chosen by the same
                // IsDictionary rule as in the single-field overload.
                if (!item.Definition.Definition.IsDictionary)
                {
                    sqlU += "[" + item.Definition.ColumnNameValue + "]= @" + item.Definition.ColumnNameValue;
                    parameters.Add("@" + item.Definition.ColumnNameValue, item.Definition.sqlTypeNameValue, item.Value);

                }
                else
                {
                    sqlU += "[" + item.Definition.ColumnName + "]=@" + item.Definition.ColumnName;
                    parameters.Add("@" + item.Definition.ColumnName, item.Definition.sqlTypeName, item.Value);
                }
            }

            parameters.Add("@ElementId", SqlDbType.Int, ElementId);


            sqlU += @" where [ElementId]=@ElementId";

            Connect.Adapter.SQL.Command command = new Connect.Adapter.SQL.Command();
            var adapter = new Connect.Adapter.SQL.Readers.Adapter();

            Exception ex;
            rs.Succes = adapter.SQL_Noreturn(command.GetText(connection, parameters, sqlU),
                                 out ex);
            rs.Exception = !rs.Succes ? ex : null;
            rs.Object = rs.Succes;

            return rs;
        }
        /// <summary>
        /// Only forwards to Update, which already inserts the row when it is missing, so both names
        /// behave the same.
        /// </summary>
        public ResultSet<bool> InsertUpdate(Model.ExtendedField extendedField, Int32 ElementId)
        {
            return Update(extendedField, ElementId);
        }
        public ResultSet<bool> InsertUpdate(List<Model.ExtendedField> extendedField, Int32 ElementId,Model.DimClasifications dimClasifications)
        {
            return Update(extendedField, ElementId,dimClasifications);
        }


        /// <summary>
        /// Each method passes one fixed ExtendedFieldsDefinitionEnuGuid value to Get(Guid) as the
        /// ClasGuid filter. As a nested class, it can set the outer class's private connection.
        /// </summary>
        public class GetForDim : ExtendedFieldsDefinition
        {
            /// <summary>
            /// The base default constructor runs first and already assigns a SqlConnection, so the
            /// null check keeps that one.
            /// </summary>
            public GetForDim()
            {
                this.connection = this.connection ?? new SqlConnection();
            }
            /// <summary>
            /// The base default constructor still runs first and creates a SqlConnection, which
            /// this assignment then replaces with the caller's connection.
            /// </summary>
            public GetForDim(SqlConnection connection)
            {
                this.connection = connection;
            }

            public ResultSet<List<Model.ExtendedFieldsDefinition>> pozycji_dokumentow_magazynowych_HMF()
            {
                return Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_pozycji_dokumentow_magazynowych_HMF);
            }
            public ResultSet<List<Model.ExtendedFieldsDefinition>> pozycji_dokumentow_sprzedazy_HMF()
            {
                return Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_pozycji_dokumentow_sprzedazy_HMF);
            }
            public ResultSet<List<Model.ExtendedFieldsDefinition>> pozycji_dokumentow_zakupu_HMF()
            {
                return Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_pozycji_dokumentow_zakupu_HMF);
            }
            public ResultSet<List<Model.ExtendedFieldsDefinition>> pozycji_zamowien_obcych_HMF()
            {
                return Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_pozycji_zamowien_obcych_HMF);
            }
            public ResultSet<List<Model.ExtendedFieldsDefinition>> pozycji_zamowien_wlasnych_HMF()
            {
                return Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_pozycji_zamowien_wlasnych_HMF);
            }
            public ResultSet<List<Model.ExtendedFieldsDefinition>> Towarow_HMF()
            {
                return Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_towarow_HMF);
            }

            public ResultSet<List<Model.ExtendedFieldsDefinition>> Kontrahentow()
            {
                return Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_Kontrahentow);
            }

            public ResultSet<List<Model.ExtendedFieldsDefinition>> dokumentow_Dostaw_HMF()
            {
                return Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_dokumentow_Dostaw_HMF);
            }
            public ResultSet<List<Model.ExtendedFieldsDefinition>> dokumentow_magazynowych_HMF()
            {
                return Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_dokumentow_magazynowych_HMF);
            }
            public ResultSet<List<Model.ExtendedFieldsDefinition>> dokumentow_sprzedazy_HMF()
            {
                return Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_dokumentow_sprzedazy_HMF);
            }
            public ResultSet<List<Model.ExtendedFieldsDefinition>> dokumentow_zakupu_HMF()
            {
                return Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_wymiarow_dokumentow_zakupu_HMF);
            }
            public ResultSet<List<Model.ExtendedFieldsDefinition>> zamowien_obcych_HMF()
            {
                return Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_zamowien_obcych_HMF);
            }
            public ResultSet<List<Model.ExtendedFieldsDefinition>> zamowien_wlasne_HMF()
            {
                return Get(ExtendedFieldsDefinitionEnuGuid.Klasyfikacja_Wymiarow_zamowien_wlasne_HMF);
            }
        }
    }
}
