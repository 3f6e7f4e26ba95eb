/*
 * Builds T-SQL text from DataTable schemas, using the table's Prefix as the schema and TableName
 * as the table. The select, insert, update and delete builders share GetHeaderQuery and
 * GetHeaderFrom and name each parameter @ColumnName, so the caller's parameters must use those
 * names. Dynamic filters come from AdvFilter lists: GetQuery_AdvFilter writes the where text and
 * GetWhere_AdvFilterASParameter the matching parameters, and both need the same Iteration flag for
 * numbered names to agree. Other helpers search rows with DataTable.Select, convert to and from
 * XML, split a table into batches and copy rows between tables of different shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.Windows.Forms;
using Connect.Adapter.SQL.Helper;
using Connect.Adapter.SQL;
using Connect.Adapter.Extensions.DataColumnExtension;

namespace Connect.Adapter.Extensions.DataTableExtension
{
    public static class eDataTableExtension
    {
        /// <summary>
        /// Produces a key string, e.g. PrefixKey K, Prefix dbo and TableName Users give
        /// K_[dbo].[Users].
        /// </summary>
        public static string GetKeyName(this DataTable DT, string PrefixKey)
        {
            return PrefixKey + "_[" + DT.Prefix + "].[" + DT.TableName + "]";
        }

        public static string TVariable(this DataColumn Dc)
        {
            return "@" + Dc.ColumnName;
        }
        /// <summary>
        /// Sets the name and type; MaxLength is applied only to string columns with a positive
        /// size, so zero or a negative size leaves the column's existing limit.
        /// </summary>
        public static void Compile(this DataColumn DC, Type typeOf_, string Name_, int SizeOf)
        {
            DC.ColumnName = Name_;
            DC.DataType = typeOf_;
            if (typeOf_ == typeof(string))
            {
                if (SizeOf > 0)
                    DC.MaxLength = SizeOf;
            }
        }
        #region SQL Query
        /// <summary>
        /// Get Header Of Select Statement for table
        /// </summary>
        /// <param name="DT">DataTable</param>
        /// <returns></returns>
        public static string GetHeaderQuery(this DataTable DT)
        {
            var Query = "";
            Query = " Select ";
            int Colunmcounter = 0, Totalcolumns = DT.Columns.Count;
            foreach (DataColumn dc in DT.Columns)
            {
                // Each column is aliased to its own name, and a comma follows every column but the
                // last, e.g. columns Id and Name give [Id] as [Id] , [Name] as [Name], then the
                // From clause.
                Query += Environment.NewLine + " [" + dc.ColumnName + "] as [" + dc.ColumnName + "] ";
                Colunmcounter++;
                if (Colunmcounter < Totalcolumns)
                {
                    Query += ",";
                }
            }
            Query += GetHeaderFrom(DT);
            return Query;
        }

        public static string GetWhere_AsNested(this DataTable DT, List<DataColumn> ViewColumns, List<AdvFilter> NestedFilter,List<AdvFilter> filters)
        {
            // The inner query applies NestedFilter without numbered parameter names. The outer
            // query selects only ViewColumns from the derived table Nested and then applies
            // filters to that result.
            var NestedQuery = GetHeaderQueryWhere(DT, NestedFilter);

            int Colunmcounter = 0, Totalcolumns = ViewColumns.Count;
            var columnq = "Select ";
            foreach (DataColumn dc in ViewColumns)
            {
                columnq += Environment.NewLine + " [Nested].[" + dc.ColumnName + "] ";
                Colunmcounter++;
                if (Colunmcounter < Totalcolumns)
                {
                    columnq += ",";
                }
            }
            // When filters is empty or holds only IsParameterValue entries, nothing follows the
            // derived table, because GetWhere_AdvFilter then returns an empty string.
            return columnq + Environment.NewLine + " from ( "  +  NestedQuery +" )Nested " + filters.GetWhere_AdvFilter();
        }
        public static string GetQuery_AdvFilter(this List<AdvFilter> filters, bool Iteration = false, string First = "")
        {
            // Filters flagged IsParameterValue add no text here; GetWhere_AdvFilterASParameter
            // still adds them as parameters under their own unnumbered name.
            var AF = filters.Where(v => v.IsParameterValue == false).ToList();
            var sValue = "";

            if (AF.Count > 0)
            {
                // First, e.g. " Where ", is written only when at least one filter remains, so an
                // empty list returns an empty string.
                sValue += First;
                var cnt = 1;
                string Cntname = "";
                int Acount = AF.Count;
                var GroupIdLoop = 0;
                string Joiner = "";

                foreach (var x in AF)
                {
                    // With Iteration, the running count is appended to each parameter name, e.g.
                    // @Price1 and @Price2, so the same column can appear in several filters.
                    if (Iteration)
                    {
                        Cntname = cnt + "";
                    }

                    // GroupId 0 means ungrouped. A run of equal positive GroupIds is wrapped in
                    // one pair of parentheses, so filters of one group must sit next to each other
                    // in the list to share them.
                    if (x.GroupId != GroupIdLoop)
                    {
                        // A group closes before the joiner of its last item, then the next opens.
                        if (GroupIdLoop > 0) sValue = sValue.Remove(sValue.Length - Joiner.Length) + Environment.NewLine + " )" + Joiner;
                        if (x.GroupId > 0) sValue = sValue + Environment.NewLine + " (" + Environment.NewLine;
                    }
                    // Example with Expression = : A (group 0, Next AND), B (group 1, Next OR) and
                    // C (group 1) give Where [A] = @A AND ( [B] = @B OR [C] = @C ); the final
                    // parenthesis comes from the check after the loop.
                    GroupIdLoop = x.GroupId;
                    // Remembered so that the group close above knows how many characters to strip
                    // from the end before writing the parenthesis.
                    Joiner = " " + x.Next + " ";
                    // Parameter form: the column is written as Schema.[ColumnName], or
                    // [ColumnName] with no schema. With hasCustomOnName, ColumnName is written raw
                    // as an expression. Expression and the parameter name follow.
                    if (!x.HasCustomOnValue)
                    {
                        // Every filter but the last is followed by its Next joiner; the Next of
                        // the last filter is not written.
                        if (cnt < Acount)
                        {
                            sValue = sValue + Environment.NewLine + (x.hasCustomOnName == false ? (string.IsNullOrWhiteSpace(x.ColumnNameSchema) == true ? "" : x.ColumnNameSchema + ".") + "[" + x.ColumnName + "] " : x.ColumnName) + x.Expression + " " + x.ColumnNameParameter +
                                     Cntname.ToString() +
                                     " " + x.Next + " ";
                        }
                        else
                        {
                            sValue = sValue + Environment.NewLine + (x.hasCustomOnName == false ? (string.IsNullOrWhiteSpace(x.ColumnNameSchema) == true ? "" : x.ColumnNameSchema + ".") + "[" + x.ColumnName + "] " : x.ColumnName) + x.Expression + " " + x.ColumnNameParameter +
                                     Cntname.ToString() +
                                     "  ";
                        }
                    }
                    else
                    {
                        // Value form: the value is inlined instead of passed as a parameter.
                        // Unless HasNullCustomOnValue is set, it is quoted with inner quotes
                        // doubled, e.g. O'Brien becomes 'O''Brien'; with the flag, it is written
                        // bare.
                        if (cnt < Acount)
                        {
                            sValue = sValue + Environment.NewLine + (x.hasCustomOnName == false ? (string.IsNullOrWhiteSpace(x.ColumnNameSchema) == true ? "" : x.ColumnNameSchema + ".") + "[" + x.ColumnName + "] " : x.ColumnName) + x.Expression +
                                     (x.HasNullCustomOnValue == false ? " '" + ((string)x.Value)?.Replace("'", "''") + "' " : " " + (string)x.Value + " ") +
                                     " " + x.Next + " ";
                        }
                        else
                        {
                            sValue = sValue + Environment.NewLine + (x.hasCustomOnName == false ? (string.IsNullOrWhiteSpace(x.ColumnNameSchema) == true ? "" : x.ColumnNameSchema+".")+ "[" + x.ColumnName + "] " : x.ColumnName) + x.Expression +
                                     (x.HasNullCustomOnValue == false ? " '" + ((string)x.Value)?.Replace("'", "''") + "' " : " " + (string)x.Value + " ");
                        }
                    }

                    // cnt counts every written filter, inlined-value ones included.
                    // GetWhere_AdvFilterASParameter reproduces this numbering.
                    cnt = cnt + 1;
                }
                // A group still open after the last filter is closed here, since no following
                // filter changed GroupId.
                if(GroupIdLoop > 0)
                {
                    sValue = sValue + Environment.NewLine + ")";
                }
            }

            return sValue;
        }

        #region AdvFilterProcedure

        public static string GetProcedure_AdvFilter(this List<AdvFilterProcdure> procedureFilters)
        {
            var sValue = "";
            // A null list is treated as empty and yields an empty string.
            if (procedureFilters == null)
            {
                procedureFilters = new List<AdvFilterProcdure>();
            }

            if (procedureFilters.Count > 0)
            {
                var cnt = 1;
                int Acount = procedureFilters.Count();

                sValue += Environment.NewLine;
                // Parameter names are written in OrderOf order, comma separated after a leading
                // newline, e.g. @From, @To. GetProcedure_Parameter adds their values in the same
                // order.
                var OBA = procedureFilters.OrderBy(v => v.OrderOf).ToList();

                foreach (var x in OBA)
                {
                    var ssValue = "";
                    ssValue += x.Parameter;

                    if (cnt < Acount)
                    {
                        ssValue += ", ";
                    }

                    cnt++;
                    sValue += ssValue;
                }
            }

            return sValue;
        }

        /// <summary>
        /// Adds one parameter per filter, named by Parameter with its DataTypeTsql and Value,
        /// sorted by OrderOf as in GetProcedure_AdvFilter.
        /// </summary>
        public static IParameters GetProcedure_Parameter(this List<AdvFilterProcdure> procedureFilters)
        {
            var psValue = new Parameters().GetInterface();

            var OBA = procedureFilters.OrderBy(v => v.OrderOf).ToList();

            foreach (var x in OBA)
            {
                psValue.Add(x.Parameter, x.DataTypeTsql, x.Value);
            }

            return psValue;
        }

        #endregion
        #region AdvFilterOrderBy
        public static string GetOrderBy_AdvFilter(this List<AdvFilterOrderBy> OrderBy)
        {


            var sValue = "";
            // A null list is treated as empty, and no Order By is written.
            if (OrderBy == null)
            {
                OrderBy = new List<AdvFilterOrderBy>();
            }

            if (OrderBy.Count > 0)
            {
                
                var cnt = 1;
                int Acount = OrderBy.Count();

                sValue = sValue +Environment.NewLine+ " Order By " +Environment.NewLine;
                // Entries are sorted by OrderOf. Each is [ParenAlias].[ColumnName], or just
                // [ColumnName] without an alias, e.g. alias Nested, column Name, ascending gives
                // [Nested].[Name] Asc.
                var OBA = OrderBy.OrderBy(v => v.OrderOf).ToList();

                foreach (var x in OBA)
                {
                    var ssValue = "";

                    if(string.IsNullOrEmpty(x.ParenAlias) == false)
                    {
                        ssValue = ssValue + "[" + x.ParenAlias + "].";
                    }

                    ssValue = ssValue + "[" + x.ColumnName +"]";

                    // Any Direction other than Ascending sorts descending.
                    if (x.Direction == DirectionSort.Ascending)
                        ssValue += " Asc";
                    else
                        ssValue += " Desc";

                    if (cnt < Acount)
                    {
                        ssValue += ", ";
                    }

                    cnt++;
                    sValue += ssValue;
                }
            }


            return sValue;
        }
        #endregion


        public static string GetWhere_AdvFilter(this List<AdvFilter> filters, bool Iteration = false)
        {
            // Same text as GetQuery_AdvFilter, opened by " Where " only when a filter is actually
            // written.
            return GetQuery_AdvFilter(filters, Iteration, " Where ");
        }

        public static IParameters GetWhere_AdvFilterASParameter(this List<AdvFilter> filters, bool Iteration = false)
        {
            // Builds the parameters that match the text from GetQuery_AdvFilter; it must be called
            // with the same Iteration flag for the numbered names to agree.
            IParameters Adv = new Parameters();
            if (filters.Count > 0)
            {
                var cnt = 1;
                string Cntname = "";
                int Acount = filters.Count;
                foreach (var x in filters)
                {
                    if (Iteration)
                    {
                        // Numbered as GetQuery_AdvFilter numbers the text; an IsParameterValue
                        // filter is not in that text and keeps its own name.
                        Cntname = x.IsParameterValue ? "" : cnt + "";
                    }

                    // Filters with HasCustomOnValue get no parameter because their value is
                    // inlined in the text, but they still advance the count below.
                    if (!x.HasCustomOnValue)
                    {
                        if (cnt <= Acount)
                        {
                            Adv.Add(x.ColumnNameParameter + Cntname, x.DataTypeTsql, x.Value);
                        }
                    }
                    else
                    {
                    }

                    // IsParameterValue filters do not advance the count, matching
                    // GetQuery_AdvFilter, which drops them before counting. With Iteration, A, P
                    // (IsParameterValue) and B yield A1, P and B2 appended to their
                    // ColumnNameParameter values.
                    if (!x.IsParameterValue) cnt = cnt + 1;
                }
            }

            return Adv;

        }

        public static string GetHeaderAsNeastedQuery(this DataTable DT)
        {
            var Query = "";
            // Wraps the aliased select as Select * from ( ... ) Nested, so a where or order by
            // written against Nested can be appended.
            Query = " Select * from " + Environment.NewLine + "(" + Environment.NewLine +
                    " Select ";
            int Colunmcounter = 0, Totalcolumns = DT.Columns.Count;
            foreach (DataColumn dc in DT.Columns)
            {
                Query += Environment.NewLine + " [" + dc.ColumnName + "] as [" + dc.ColumnName + "] ";
                Colunmcounter++;
                if (Colunmcounter < Totalcolumns)
                {
                    Query += ",";
                }
            }

            Query += GetHeaderFrom(DT);
            Query = Query + " ) " + Environment.NewLine + " Nested ";
            return Query;
        }

        /// <summary>
        /// Select Header with TOP N
        /// </summary>
        /// <param name="DT"></param>
        /// <param name="TOP"></param>
        /// <returns></returns>
        public static string GetHeaderQueryTOP(this DataTable DT, int TOP)
        {
            var Query = "";
            // TOP(n) limits the row count. Unlike GetHeaderQuery, the columns are not aliased,
            // e.g. TOP 10 on Id and Name gives Select TOP(10) [Id] , [Name] From ...
            Query = " Select TOP(" + TOP + ") ";
            int Colunmcounter = 0, Totalcolumns = DT.Columns.Count;
            foreach (DataColumn dc in DT.Columns)
            {
                Query += Environment.NewLine + " [" + dc.ColumnName + "] ";
                Colunmcounter++;
                if (Colunmcounter < Totalcolumns)
                {
                    Query += ",";
                }
            }
            Query += GetHeaderFrom(DT);
            return Query;
        }
        public static string GetHeaderFrom(this DataTable DT)
        {
            var Query = "";
            // Shared From clause, e.g. Prefix dbo and TableName Users give From [dbo]. [Users].
            Query += Environment.NewLine + " From " +
                     " [" + DT.Prefix + "]." +
                     " [" + DT.TableName + "] ";
            return Query;
        }
        public static string GetHeaderByPrimaryKey(this DataTable DT)
        {
            var Query = "";

            Query = GetHeaderQuery(DT);

            DataColumn[] dcP = DT.PrimaryKey;
            int Colunmcounter = 0;
            // Each primary key column adds an equality on @ColumnName, the first with where and
            // the rest with and. A table without a primary key gets no where and selects every
            // row.
            foreach (DataColumn dc in dcP)
            {
                if (Colunmcounter == 0)
                {
                    Query = Query + Environment.NewLine + " where [" + dc.ColumnName + "] = @" + dc.ColumnName;
                }
                else
                {
                    Query = Query + Environment.NewLine + " and [" + dc.ColumnName + "] = @" + dc.ColumnName;
                }

                Colunmcounter++;
            }

            return Query;
        }

        /// <summary>
        /// Delete By primarykey
        /// </summary>
        /// <param name="DT"></param>
        /// <returns></returns>
        public static string GetDeleteByPrimaryKey(this DataTable DT)
        {
            var Query = "";

            Query = Query + " Delete from " + Environment.NewLine +
                     " [" + DT.Prefix + "]." +
                     " [" + DT.TableName + "] " + Environment.NewLine + " where ";

            // The where keyword is always written, so the table needs at least one primary key
            // column for the text to be complete.
            DataColumn[] dcP = DT.PrimaryKey;
            int Colunmcounter = 0;
            foreach (DataColumn dc in dcP)
            {
                if (Colunmcounter == 0)
                {
                    Query = Query + Environment.NewLine + "[" + dc.ColumnName + "] = @" + dc.ColumnName;
                }
                else
                {
                    Query = Query + Environment.NewLine + " and [" + dc.ColumnName + "] = @" + dc.ColumnName;
                }

                Colunmcounter++;
            }

            return Query;
        }
        /// <summary>
        /// Build SqlUpdate Command
        /// 
        /// for [myTable]
        /// @param  p_col1
        /// @param  p_col2
        /// 
        /// [col1]      Value=@p_col1
        /// [col2]      Value=@p_col1
        /// 
        /// Parameter Will be [@col1] , [@col2]
        /// 
        /// where
        /// [PK_col] = PK_paramvalue
        /// 
        /// Parameter will be PK_col
        /// </summary>
        /// <param name="DT"></param>
        /// <returns></returns>
        public static string GetUpdateByPrimaryKey(this DataTable DT)
        {
            var Query = "";

            Query = Query + " update " + Environment.NewLine +
                     " [" + DT.Prefix + "]." +
                     " [" + DT.TableName + "] set ";

            DataColumn[] dcP = DT.PrimaryKey;
            int Colunmcounter = 0;
            // Key columns are left out of the set list and used only in the where clause, e.g. key
            // Id and columns Name and Age give set [Name] = @Name , [Age] = @Age where [Id] = @Id.
            foreach (DataColumn dc in DT.Columns)
            {
                if (!dcP.Contains(dc))
                {
                    if (Colunmcounter == 0)
                    {
                        Query = Query + Environment.NewLine + "   [" + dc.ColumnName + "] = @" + dc.ColumnName;
                    }
                    else
                    {
                        Query = Query + Environment.NewLine + " , [" + dc.ColumnName + "] = @" + dc.ColumnName;
                    }

                    Colunmcounter++;
                }
            }

            Colunmcounter = 0;
            foreach (DataColumn dc in dcP)
            {
                if (Colunmcounter == 0)
                {
                    Query = Query + Environment.NewLine + " where [" + dc.ColumnName + "] = @" + dc.ColumnName;
                }
                else
                {
                    Query = Query + Environment.NewLine + " and [" + dc.ColumnName + "] = @" + dc.ColumnName;
                }

                Colunmcounter++;
            }

            return Query;
        }

        /// <summary>
        /// 
        /// Commond Update
        /// 
        /// for [myTable]
        /// @param  p_col1
        /// @param  p_col2
        /// 
        /// [coll]      Value= @PK_col
        /// 
        /// Parameter will be [@col1] , [@col2]
        /// 
        /// where
        /// [col1] = PK_paramvalue
        /// 
        /// Parameter will be PK_col
        /// 
        /// 
        /// For col1 if it parameter with PK_paramvalue it will be like this
        /// [col1] = @col1 + @PK_col
        /// 
        /// PK_col = PK_paramvalue
        /// 
        /// 
        /// </summary>
        /// <param name="DT"></param>
        /// <returns></returns>
        public static string GetUpdateForByColumns(this DataTable DT, string ForColumn, string WhereColumn)
        {
            var Query = "";
            // Returns an empty string unless both columns exist in DT.
            if (DT.Columns.Contains(ForColumn) == true && DT.Columns.Contains(WhereColumn) == true)
            {
                Query = " update " +
                         " [" + DT.Prefix + "]." +
                         " [" + DT.TableName + "] set ";
                // The trailing underscore gives the new value its own parameter, so ForColumn and
                // WhereColumn may be the same column, e.g. Code and Code give [Code]=@Code_ where
                // [Code]=@Code.
                Query = Query + " [" + ForColumn + "]" + "=" + "@" + ForColumn + "_";
                Query = Query + " where [" + WhereColumn + "]" + "=" + "@" + WhereColumn;
            }

            return Query;
        }

        /// <summary>
        /// Commond Update Pk or Col
        /// 
        /// for [myTable]
        /// @param  p_col
        /// @param  p_PKvalue
        /// 
        /// [coll]      Value=@p_col
        /// 
        /// Parameter will be "@col1"
        /// 
        /// where
        /// [PK_col] = @p_PKvalue
        /// 
        /// Parameter will be @p_PKvalue
        /// </summary>
        /// <param name="DT"></param>
        /// <param name="ColumnName"></param>
        /// <returns></returns>
        public static string GetUpdateByPrimaryKeyFor(this DataTable DT, string ColumnName)
        {
            var Query = "";

            Query = Query + " update " +
                     " [" + DT.Prefix + "]." +
                     " [" + DT.TableName + "] set ";

            DataColumn[] dcP = DT.PrimaryKey;
            // Only ColumnName is set, from @ColumnName, and it is not checked against DT.Columns.
            // If it is itself a key column, the set and the where share one parameter.
            Query = Query + "   [" + ColumnName + "] = @" + ColumnName;
            var Colunmcounter = 0;
            foreach (DataColumn dc in dcP)
            {
                if (Colunmcounter == 0)
                {
                    Query = Query + Environment.NewLine + " where [" + dc.ColumnName + "] = @" + dc.ColumnName;
                }
                else
                {
                    Query = Query + Environment.NewLine + " and [" + dc.ColumnName + "] = @" + dc.ColumnName;
                }

                Colunmcounter++;
            }

            return Query;
        }
        /// <summary>
        /// Insert Commond
        /// </summary>
        /// <param name="DT"></param>
        /// <param name="ReturnType">
        /// Enum=0 Will Return Insert Query
        /// 
        /// 
        /// Enum=1 
        ///     Insert Query with Primary key
        ///     Insert Into Table Output Query
        ///     
        ///     Output Will Be
        ///     OUTPUT  INSERTED.identity
        /// </param>
        /// <returns></returns>
        public static string GetInsert(this DataTable DT, int ReturnType = 0)
        {
            var Query = "";
            Query = Query + " Insert into " +
                     " [" + DT.Prefix + "]." +
                     " [" + DT.TableName + "]   ";
            // ReturnType 0 lists every column that is not AutoIncrement. ReturnType 1 also leaves
            // out primary key columns and returns the first key column through OUTPUT INSERTED, so
            // it needs a primary key.
            DataColumn[] dcP = DT.PrimaryKey;
            int Colunmcounter = 0;

            Query += "(";
            /*
             *   Loop For Table Column Name
             */
            foreach (DataColumn dc in DT.Columns)
            {
                // The column list and the values list below apply the same tests in the same
                // column order, so each name lines up with its @parameter.
                if (ReturnType == 0)
                {
                    if (dc.AutoIncrement == false)
                    {
                        if (Colunmcounter == 0)
                        {
                            Query = Query + Environment.NewLine + "[" + dc.ColumnName + "]";
                        }
                        else
                        {
                            Query = Query + Environment.NewLine + ",[" + dc.ColumnName + "]";
                        }

                        Colunmcounter++;
                    }
                }
                else
                {
                    if (ReturnType == 1)
                    {
                        if (dc.AutoIncrement == false && !dcP.Contains(dc))
                        {
                            if (Colunmcounter == 0)
                            {
                                Query = Query + Environment.NewLine + "[" + dc.ColumnName + "]";
                            }
                            else
                            {
                                Query = Query + Environment.NewLine + ",[" + dc.ColumnName + "]";
                            }

                            Colunmcounter++;
                        }
                    }
                }
            }

            Colunmcounter = 0;
            if (ReturnType == 0)
            {
                Query = Query + ") " + Environment.NewLine + "Values (";
            }
            else
            {
                if (ReturnType == 1)
                {
                    // Example: Id (key, not AutoIncrement) and Name give ([Id],[Name]) Values
                    // (@Id,@Name) for 0, and ([Name]) OUTPUT INSERTED.[Id] Values (@Name) for 1.
                    Query = Query + ")" + Environment.NewLine + " OUTPUT INSERTED.[" + dcP[0].ColumnName + "] " +
                            Environment.NewLine + " Values (";
                }
            }


            /*
             *   Loop For Table Column Name
             */
            foreach (DataColumn dc in DT.Columns)
            {
                if (ReturnType == 0)
                {
                    if (dc.AutoIncrement == false)
                    {
                        if (Colunmcounter == 0)
                        {
                            Query = Query + Environment.NewLine + "@" + dc.ColumnName;
                        }
                        else
                        {
                            Query = Query + Environment.NewLine + ",@" + dc.ColumnName;
                        }

                        Colunmcounter++;
                    }
                }
                else
                {
                    if (ReturnType == 1)
                    {
                        if (dc.AutoIncrement == false && !dcP.Contains(dc))
                        {
                            if (Colunmcounter == 0)
                            {
                                Query = Query + Environment.NewLine + "@" + dc.ColumnName;
                            }
                            else
                            {
                                Query = Query + Environment.NewLine + ",@" + dc.ColumnName;
                            }

                            Colunmcounter++;
                        }
                    }
                }
            }

            Query = Query + Environment.NewLine + ")";
            return Query;
        }
        /// <summary>
        /// Get Table Tablename 
        /// Delete where ColumnName = Parameter
        /// </summary>
        /// <param name="DT"></param>
        /// <param name="ColumnName"></param>
        /// <returns></returns>
        public static string GetDeleteByColumn(this DataTable DT, string ColumnName, string Parameter)
        {
            var Query = "";
            Query = Query + " Delete from " +
                     " [" + DT.Prefix + "]." +
                     " [" + DT.TableName + "] where ";
            // Parameter is inserted verbatim, so the caller supplies the full right-hand side,
            // such as @Id or a literal.
            Query = Query + Environment.NewLine + "[" + ColumnName + "] = " + Parameter;
            return Query;
        }
        /// <summary>
        /// Get Table Tablename 
        /// Delete where ColumnName = Parameter
        /// </summary>
        /// <param name="DT"></param>
        /// <param name="ColumnName"></param>
        /// <returns></returns>
        public static string GetDeleteByColumn(this DataTable DT, string ColumnName)
        {
            var Query = "";
            Query = Query + " Delete from " +
                     " [" + DT.Prefix + "]." +
                     " [" + DT.TableName + "] where ";
            // The value always comes from the parameter named @ColumnName.
            Query = Query + Environment.NewLine + "[" + ColumnName + "] = @" + ColumnName;
            return Query;
        }
        #endregion



        #region SqlCommond Extensions

        /// <summary>
        /// Switch Command connection
        /// </summary>
        /// <param name="command">SqlCommand</param>
        /// <param name="Newconnection">New SqlConnection String</param>
        /// <returns></returns>
        public static SqlCommand SwithDataBase(this SqlCommand command, SqlConnection Newconnection)
        {
            var oldc = command.Connection;
            if (oldc.DataSource.ToLower() == Newconnection.DataSource.ToLower() &&
                oldc.Credential == Newconnection.Credential)
            {
            }

            // Newconnection is assigned to the command and the same instance is returned, so calls
            // can be chained.
            command.Connection = Newconnection;
            return command;

        }
        #endregion
        #region local GetValue from table
        public static string SelectWhereEqual(this DataTable DT, string ColumnName)
        {

            // Equality select; the helpers below differ only in the operator, and each reads its
            // value from @ColumnName.
            return DT.GetHeaderQueryWhere(ColumnName, "@" + ColumnName);
        }

        public static string SelectWherBiger(this DataTable DT, string ColumnName)
        {

            return DT.GetHeaderQueryWhereOperator(ColumnName, "@" + ColumnName, ">");
        }

        public static string SelectWherBigerEquel(this DataTable DT, string ColumnName)
        {

            return DT.GetHeaderQueryWhereOperator(ColumnName, "@" + ColumnName, ">=");
        }

        public static string SelectWherSmaller(this DataTable DT, string ColumnName)
        {

            return DT.GetHeaderQueryWhereOperator(ColumnName, "@" + ColumnName, "<");
        }

        public static string SelectWherSmallerEquel(this DataTable DT, string ColumnName)
        {

            return DT.GetHeaderQueryWhereOperator(ColumnName, "@" + ColumnName, "<=");
        }

        public static string SelectWherNotEquel(this DataTable DT, string ColumnName)
        {

            return DT.GetHeaderQueryWhereOperator(ColumnName, "@" + ColumnName, "!=");
        }

        public static string SelectWherLike(this DataTable DT, string ColumnName)
        {

            // With like, any wildcards must be in the parameter value, since the text holds only
            // @ColumnName.
            return DT.GetHeaderQueryWhereOperator(ColumnName, "@" + ColumnName, "like");
        }

        public static string SelectWherDifrent(this DataTable DT, string ColumnName)
        {

            return DT.GetHeaderQueryWhereOperator(ColumnName, "@" + ColumnName, "<>");
        }
        /// <summary>
        /// parameterName is written as given, so it must carry its own @ when it names a parameter.
        /// </summary>
        public static string GetHeaderQueryWhere(this DataTable DT, string ColumnName, string parameterName)
        {
            var Query = "";
            Query = DT.GetHeaderQuery();
            Query += " where " +
                     "[" + ColumnName + "]" +
                     " = " + parameterName;
            return Query;
        }

        public static string GetHeaderQueryWhere(this DataTable DT, List<AdvFilter> filters ,bool Iteration = false)
        {
            var Query = "";
            Query = DT.GetHeaderQuery();
            // Filter text is added only for a non-empty list. Iteration is passed on, so the
            // parameters must come from GetWhere_AdvFilterASParameter with the same flag.
            if (filters.Count > 0)
            {
                Query += filters.GetWhere_AdvFilter(Iteration);
            }
            return Query;
        }
        /// <summary>
        /// Order of col, compareTo
        /// </summary>
        /// <param name="DT"></param>
        /// <param name="Column">
        /// Key > Value >> Value will be column Name 
        /// Value = Key ... <> ... #ColumnName === ParameterName
        /// </param>
        /// <returns></returns>
        public static string GetHeaderQueryWhere(this DataTable DT, Dictionary<string, string> Column)
        {
            var Query = "";
            Query = DT.GetHeaderQuery();
            Query += Environment.NewLine + " where ";

            int Colunmcounter = 1, Totalcolumns = Column.Count;
            foreach (KeyValuePair<string, string> dc in Column)
            {
                // Each entry gives [Value] = Key, e.g. key @id with value Id gives [Id] = @id.
                // Entries are joined with and in dictionary enumeration order. The where keyword
                // is always written, so at least one entry is expected.
                Query = Query + Environment.NewLine + " [" + dc.Value + "]" + " = " + dc.Key;
                if (Colunmcounter < Totalcolumns)
                {
                    Query = Query + Environment.NewLine + " and " ;
                }
                Colunmcounter++;
            }
            return Query;
        }

        public static string GetHeaderQueryWhere(this DataTable DT, List<DataColumn> Column)
        {
            var Query = "";
            Query = DT.GetHeaderQuery();
            Query += Environment.NewLine + " where ";

            int Colunmcounter = 1, Totalcolumns = Column.Count;
            foreach (DataColumn dc in Column)
            {
                // The right-hand side of each equality comes from GetSqlParamPrefix for that
                // column, and entries are joined with and.
                Query = Query + Environment.NewLine + " [" + dc.ColumnName + "]" + " = " + dc.GetSqlParamPrefix();
                if (Colunmcounter < Totalcolumns)
                {
                    Query = Query + Environment.NewLine + " and ";
                }
                Colunmcounter++;

            }
            return Query;
        }

        public static string GetHeaderQueryWhereOperator(this DataTable DT, string ColumnName, string parameterName, string operators)
        {
            var Query = "";
            Query = DT.GetHeaderQuery();
            // operators sits between the column and parameterName with a space on each side, e.g.
            // >= gives [Price] >= @Price.
            Query += Environment.NewLine + " where " +
                     "[" + ColumnName + "]" +
                     " " + operators + " " + parameterName;
            return Query;
        }
        /// <summary>
        /// Get Or find from DataTable to DataTable
        /// </summary>
        /// <param name="DT">Table</param>
        /// <param name="DemandColumn">The Column that return if Searched</param>
        /// <param name="SerachColumn">Search Intable</param>
        /// <param name="SerchValue">String Search Value</param>
        /// <returns>Object return to you </returns>
        /// 

        public static object GetSearchValue(this DataTable DT, string DemandColumn, string SerachColumn, string SerchValue)
        {
            object found = null;
            if (DT != null && DT.Rows.Count > 0)
            {
                DataRow[] result;
                // Single quotes in SerchValue are doubled so the value stays one string literal in
                // the DataTable.Select filter, e.g. O'Brien becomes 'O''Brien'.
                var filterExpression = Environment.NewLine + " [" + SerachColumn + "] = '" + SerchValue?.Replace("'", "''") + "'";
                result = DT.Select(filterExpression);
                // The loop overwrites found, so with several matches the DemandColumn of the last
                // one is returned; no match, an empty table or a null table gives null.
                for (var i = 0; i < result.Length; i++)
                {
                    found = result[i][DemandColumn];
                }
            }

            return found;
        }

        /// <summary>
        /// Static form of GetSearchValue for callers that do not use extension syntax.
        /// </summary>
        public static object OnTableGetSearchValue(DataTable DT, string DemandColumn, string SerachColumn,
            string SerchValue)
        {
            return GetSearchValue(DT, DemandColumn, SerachColumn, SerchValue);
        }

        public static DataRow GetSearchRowValue(this DataTable DT, string SerachColumn,
            string SerchValue)
        {
            // Starts from a blank row made by NewRow but never added to DT; that row is returned
            // when nothing matches.
            var row = DT.NewRow();
            if (DT != null || DT.Rows.Count > 0)
            {
                DataRow[] result;
                var filterExpression = Environment.NewLine + " [" + SerachColumn + "] = '" + SerchValue?.Replace("'", "''") + "'";
                result = DT.Select(filterExpression);
                // As in GetSearchValue, the last matching row wins.
                for (var i = 0; i < result.Length; i++)
                {
                    row = result[i];
                }
            }

            return row;
        }

        /// <summary>
        /// Static form of GetSearchRowValue for callers that do not use extension syntax.
        /// </summary>
        public static DataRow OnTableGetSearchRowValue(DataTable DT, string SerachColumn, string SerchValue)
        {
            return GetSearchRowValue(DT, SerachColumn, SerchValue);
        }


        #endregion


        #region Table Data2xml
        /// <summary>
        /// Get String XML By from Table
        /// </summary>
        /// <param name="DT"></param>
        /// <returns></returns>
        public static string Data2xml_String(this DataTable DT)
        {
            var sw = new System.IO.StringWriter();
            // With writeHierarchy set to true, WriteXml writes the rows of this table and of its
            // child tables, without a schema.
            DT.WriteXml(sw, true);
            return sw.ToString();
        }
        /// <summary>
        /// Table From XML String
        /// </summary>
        /// <param name="DT"></param>
        /// <param name="XML"></param>
        /// <returns></returns>
        public static DataTable StringXML2_DataTable(this DataTable DT, string XML)
        {
            var sr = new System.IO.StringReader(XML);
            // Rows are loaded into DT itself, and the same instance is returned for chaining.
            DT.ReadXml(sr);
            return DT;
        }
        #endregion

        public static List<DataTable> SplitTable(this DataTable originalTable, int batchSize)
        {
            // Splits the rows into tables of batchSize rows named Table_0, Table_1 and so on, each
            // with the original's columns. A table with batchSize rows or fewer, including an
            // empty one, comes back whole as Table_0.
            List<DataTable> tables = new List<DataTable>();
            int i = 0;
            int j = 0;
            DataTable newDt = new DataTable();
            newDt = originalTable.Clone();

            if (originalTable.Rows.Count <= batchSize)
            {
                newDt = originalTable.Copy();
                newDt.TableName = "Table_" + j;
                tables.Add(newDt.Copy());
            }
            else
            {
                for (int l = 0; l < originalTable.Rows.Count; l++)
                {
                    newDt.NewRow();

                    newDt.ImportRow(originalTable.Rows[l]);

                    // The last row always flushes the current batch, even a partial one. Example:
                    // 5 rows and batchSize 2 give Table_0 with rows 0 and 1, Table_1 with 2 and 3,
                    // and Table_2 with row 4. With batchSize zero or less, i never matches, so all
                    // rows land in one table.
                    if (((l + 1) == originalTable.Rows.Count))
                    {
                        newDt.TableName = "Table_" + j;
                        // A copy is stored because newDt is cleared and reused for the next batch.
                        tables.Add(newDt.Copy());
                        newDt.Rows.Clear();
                        j++;
                    }
                    else if ((i = (i + 1)) == batchSize)
                    {
                        newDt.TableName = "Table_" + j;
                        tables.Add(newDt.Copy());
                        newDt.Rows.Clear();
                        j++;
                        i = 0;
                    }
                }
            }

            return tables;
        }
        /// <summary>
        /// Static form of SplitTable for callers that do not use extension syntax.
        /// </summary>
        public static List<DataTable> OnTableSplitToListTable(DataTable originalTable, int batchSize)
        {
            return SplitTable(originalTable,batchSize);
        }
        public static DataTable CopyRows(DataTable Original, DataTable Destination)
        {
            // Appends every row of Original to Destination and returns Destination. Only as many
            // leading columns as both tables have are copied, converted to Destination's column
            // types by RemoveColumnsAbove.
            if (Destination.Columns.Count > 0 && Original.Columns.Count > 0)
            {
                int i = 0;
                // i becomes the smaller column count, e.g. 5 source columns and 3 destination
                // columns copy columns 0 to 2, matched by position rather than by name.
                if (Original.Columns.Count > Destination.Columns.Count)
                {
                    i = Destination.Columns.Count;
                }
                else if (Original.Columns.Count < Destination.Columns.Count)
                {
                    i = Original.Columns.Count;
                }
                else if (Original.Columns.Count == Destination.Columns.Count)
                {
                    i = Original.Columns.Count;
                }

                // The clone gives RemoveColumnsAbove Destination's columns without its rows.
                var template = Destination.Clone();
                foreach (DataRow dr in Original.Rows)
                {
                    Destination.ImportRow(RemoveColumnsAbove(dr, i, template));
                    // AcceptChanges after each import marks every copied row Unchanged rather than
                    // Added, together with any changes already pending in Destination.
                    Destination.AcceptChanges();
                }

                return Destination;
            }
            else
            {
                // When either table has no columns, nothing is copied: Original is returned if it
                // has columns, otherwise a new empty table.
                if (Original.Columns.Count > 0)
                {
                    return Original;
                }
                else
                {
                    return new DataTable();
                }
            }
        }

        public static DataRow RemoveColumnsAbove(DataRow Dr, int RemoveAbove, DataTable ReturnDT)
        {
            // Builds a row of ReturnDT's shape from the first RemoveAbove values of Dr, converted
            // by target column type. The row is returned attached to a fresh clone of ReturnDT
            // that holds only this row.
            var i = 0;
            var RETURNTABLE = new DataTable();
            RETURNTABLE = ReturnDT.Clone();

            var nrow = RETURNTABLE.NewRow();

            // Both branches convert alike. When Dr has exactly RemoveAbove values, a non-null
            // value for a string column is cast to string instead of copied as it is.
            if (Dr.ItemArray.Count() != RemoveAbove)
            {
                while (i < RemoveAbove)
                {
                    var column = RETURNTABLE.Columns[i];
                    // Strings and DBNull pass through. Decimal and float are parsed from the
                    // value's text in the current culture, while double first turns commas into
                    // dots and parses invariantly, e.g. "3,5" gives 3.5.
                    if (column.DataType == typeof(string) || Dr.ItemArray[i] == System.DBNull.Value)
                    {
                        nrow[i] = Dr.ItemArray[i];
                    }
                    else if (column.DataType == typeof(decimal))
                    {
                        nrow[i] = Convert.ToDecimal(Dr.ItemArray[i].ToString()); ;
                    }
                    else if (column.DataType == typeof(double))
                    {
                        var text = Dr.ItemArray[i].ToString();
                        nrow[i] = Convert.ToDouble(text.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if (column.DataType == typeof(float))
                    {
                        nrow[i] = float.Parse(Dr.ItemArray[i].ToString());
                    }
                    else
                    {
                        nrow[i] = Dr.ItemArray[i];
                    }
                    i++;
                }
            }
            else
            {
                while (i < RemoveAbove)
                {
                    var column = RETURNTABLE.Columns[i];
                    if (column.DataType == typeof(string) || Dr.ItemArray[i] == System.DBNull.Value)
                    {
                        if (Dr.ItemArray[i] == System.DBNull.Value)
                        {
                            nrow[i] = Dr.ItemArray[i];
                        }
                        else
                        {
                            nrow[i] = (string)Dr.ItemArray[i];
                        }
                    }
                    else if (column.DataType == typeof(decimal))
                    {
                        nrow[i] = Convert.ToDecimal(Dr.ItemArray[i].ToString());
                        ;
                    }
                    else if (column.DataType == typeof(double))
                    {
                        var text = Dr.ItemArray[i].ToString();
                        nrow[i] = Convert.ToDouble(text.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if (column.DataType == typeof(float))
                    {
                        nrow[i] = float.Parse(Dr.ItemArray[i].ToString());
                    }
                    else
                    {
                        nrow[i] = Dr.ItemArray[i];
                    }
                    i++;
                }
            }

            RETURNTABLE.Rows.Add(nrow);

            // Rows[0] is the row just added, since the clone starts empty; CopyRows imports it
            // into the real destination.
            return RETURNTABLE.Rows[0];
        }
    }
}
