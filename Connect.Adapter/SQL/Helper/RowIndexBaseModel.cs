using Connect.Adapter.Extensions.SharedExtensions;
using Connect.Adapter.ObjectPropertisAttributes;
using System;

namespace Connect.Adapter.SQL.Helper
{
    /// <summary>
    /// Row-numbering columns added to paged query results. The attributes pin each property to its
    /// column name and to the long type.
    /// </summary>
    public class RowIndexBaseModel
    {
        [SqlForcDataType(typeof(long))]
        [SqlNameColumn("UniqRowIndexKey")]
        public long UniqRowIndexKey { get; set; }
        [SqlForcDataType(typeof(long))]
        [SqlNameColumn("UniqRowIndexPage")]
        public long UniqRowIndexPage { get; set; }
        [SqlForcDataType(typeof(long))]
        [SqlNameColumn("UniqRowIndexCount")]
        public long UniqRowIndexCount { get; set; }
        [SqlForcDataType(typeof(long))]
        [SqlNameColumn("UniqRowIndexPageSize")]
        public long UniqRowIndexPageSize { get; set; }


        /// <summary>
        /// Quotient rounded up, 0 when the size or count is not positive. For example, 25 rows with
        /// a page size of 10 give 3.
        /// </summary>
        public long UniqRowIndexTotalPages
        {
            get
            {
                if (this.UniqRowIndexPageSize > 0 && this.UniqRowIndexCount > 0)
                {
                    long remainder;
                  return  Math.DivRem(this.UniqRowIndexCount, this.UniqRowIndexPageSize, out remainder) + (remainder > 0 ? 1 : 0);
                }
                return 0;
            }
        }

    }
    internal static class RowIndexHelper
    {
        /// <summary>
        /// Select prefix for paging. UniqRowIndexPage is ROW_NUMBER - 1 divided by the page size
        /// using integer division, plus 1. With a page size of 10, rows 1 to 10 get page 1, rows 11
        /// to 20 get page 2, and so on.
        /// </summary>
        internal static string Query { get => "\r\n top 100 percent TRY_CAST( ROW_NUMBER() over (order by [$OrderBy]) as BIGINT) UniqRowIndexKey ,\r\nTRY_CAST( (ROW_NUMBER() over (order by [$OrderBy] ) - 1)/[$PageSize] + 1 as BIGINT) UniqRowIndexPage,\r\nTRY_CAST( COUNT(*) over () as BIGINT)  UniqRowIndexCount,\r\nTRY_CAST([$PageSize] as BIGINT)  UniqRowIndexPageSize,"; }

        internal static string SubName { get => " RowIndexResult "; }

        /// <summary>
        /// Filters the wrapped query to one page number. The placeholder is replaced before the
        /// query runs.
        /// </summary>
        internal static string WhereIndex { get => " Where (UniqRowIndexPage)=[$CurrentPage]"; }

        internal static string Replace_OrderBy { get => "[$OrderBy]"; }

        internal static string Replace_PageSize { get => "[$PageSize]"; }

        internal static string Replace_CurrentPage { get => "[$CurrentPage]"; }
    }
}
