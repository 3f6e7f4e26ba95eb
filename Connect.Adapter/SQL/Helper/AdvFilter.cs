/*
 * Plain data classes that describe the pieces of a SQL filter. AdvFilter is one condition: the
 * column, its parameter name, the comparison text, the value, C# and SQL Server types, the joining
 * word to the next condition, and a group number. AdvFilterQuerys collects such conditions in a
 * list, together with the text that opens the condition block and a placeholder string.
 * AdvFilterOrderBy gives one sort column with its position and direction. ComplexIdents carries an
 * identifier as int, long or Guid, each nullable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;

namespace Connect.Adapter.SQL.Helper
{
    public class AdvFilter
    {
        /// <summary>
        /// The defaults give a condition that joins with " and " (with spaces on both sides), sits
        /// in group 0 and is typed as BigInt. Setting DataTypeTsql_ here means the DataTypeTsql
        /// getter can be read right away without throwing.
        /// </summary>
        public AdvFilter()
        {
            GroupId = 0;
            Next = " and ";
            RowNumberSeletor = false;
            DataTypeTsql_ = SqlDbType.BigInt;
            SequentialId = 0;
            IsParameterValue = false;




        }
        
        
        public string ColumnName { get; set; }

        public string ColumnNameSchema { get; set; }




        /// <summary>
        /// Default/Empty = "@" + ColumnName
        /// </summary>
        public string ColumnNameParameter
        {

            get
            {
                // The fallback applies to null, empty and whitespace-only values. For example,
                // with ColumnName "Age" and nothing set, or "  " set, the getter returns "@Age";
                // with ColumnName also null it returns just "@".
                return string.IsNullOrWhiteSpace(this.ColumnNameParameter_) ? "@" + this.ColumnName
                        : this.ColumnNameParameter_;
            }

            set
            {
                this.ColumnNameParameter_ = value;

            }
        }
        /// <summary>
        /// This backing value is internal, so code in the same assembly can read whether a
        /// parameter name was set explicitly, without the "@" fallback.
        /// </summary>
        internal string ColumnNameParameter_ { get; set; }


        public object Value { get; set; }

        /// <summary>
        /// Default/Empty = ' = '
        /// </summary>
        public string Expression
        {
            get
            {
                // A null or whitespace Expression_ reads back as " = ", so a condition with no
                // operator set compares for equality.
                return string.IsNullOrWhiteSpace(this.Expression_) ? " = " : this.Expression_;
            }

            set
            {
                this.Expression_ = value;

            }
        }
        /// <summary>
        /// The backing field is public, so callers can see the raw value, which is null when no
        /// operator was set.
        /// </summary>
        public string Expression_ { get; set; }
        public Type DataTypeC { get; set; }





        /// <summary>
        /// Default = DataType.BigInt
        /// </summary>
        public SqlDbType DataTypeTsql
        {
            get
            {
                // Reading .Value throws InvalidOperationException if DataTypeTsql_ was set to
                // null; DataTypeTsql_HasValue lets callers check this first.
                return this.DataTypeTsql_.Value;
            }

            set
            {
                this.DataTypeTsql_ = value;

            }
        }
        /// <summary>
        /// Default = DataType.BigInt
        /// </summary>
        public SqlDbType? DataTypeTsql_ { get; set; }
        public bool DataTypeTsql_HasValue { get { return DataTypeTsql_.HasValue; } }

        /// <summary>
        ///  Default = false
        /// </summary>
        public bool hasCustomOnName { get; set; }

        /// <summary>
        /// Default = false
        /// </summary>
        public bool HasCustomOnValue { get; set; }
        /// <summary>
        /// Default = false
        /// </summary>
        public bool HasNullCustomOnValue { get; set; }

        /// <summary>
        /// Default = and
        /// </summary>
        public string Next { get; set; }
        /// <summary>
        /// Group id
        /// </summary>
        public int GroupId { get; set; }

        public int SequentialId { get; set; }
        public bool RowNumberSeletor { get; set; }

        public bool IsParameterValue { get; set; }
    }



    public class AdvFilterOrderBy
    {
        public AdvFilterOrderBy()
        {
            Direction = DirectionSort.Ascending;
        }


        public int OrderOf { get; set; }


        public string ColumnName { get; set; }


        public string ParenAlias { get; set; }



        public DirectionSort Direction { get; set; }






    }



    public class AdvFilterQuerys
    {
        public AdvFilterQuerys()
        {
            inGroup = 0;
            // The opening text " Where " has spaces on both sides. ReplaceFromString defaults to
            // the marker "[%@Query%]", and the filter list starts empty rather than null.
            BeginConditionForm = " Where ";
            Filter = new List<AdvFilter>();
            ReplaceFromString = "[%@Query%]";
        }


        public string ReplaceFromString { get; set; }
        public string BeginConditionForm { get; set; }

        public List<AdvFilter> Filter { get; set; }

        public int inGroup { get; set; }
    }



    public class ComplexIdents
    {
        /// <summary>
        /// Each identifier form is nullable, so null means that form was not given.
        /// </summary>
        public int? Id { get; set; }
        public long? LongId { get; set; }
        public Guid? Guid { get; set; }
    }
}
