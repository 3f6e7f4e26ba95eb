using Connect.Adapter.Extensions.SharedExtensions;
using Connect.Adapter.ObjectPropertisAttributes;
using System;

namespace Connect.Adapter.SQL.Helper
{
    /// <summary>
    /// Position of one row within paged results. TotalPages is the row count divided by the page size, rounded up.
    /// </summary>
    public class RowIndexInPage
    {
        public RowIndexInPage() { }
        public RowIndexInPage(RowIndexBaseModel InputModel)
        {
            this.RowIndex = InputModel.UniqRowIndexKey;
            this.PageSize = InputModel.UniqRowIndexPageSize;
            this.PageIndex = InputModel.UniqRowIndexPage; ;
            this.TotalRows = InputModel.UniqRowIndexCount;
            // The guard stops a division by zero. When the guard fails, TotalPages stays 0.
            if (this.PageSize > 0 && this.TotalRows > 0)
            {
                long remainder;

                // A remainder adds a last, partly filled page. For example, 25 rows with a page size
                // of 10 give 3.
                this.TotalPages = Math.DivRem(this.TotalRows, this.PageSize, out remainder) + (remainder > 0 ? 1 : 0);
            }
        }
        public RowIndexInPage(long RowIndex, long PageIndex, long PageSize, long TotalRows)
        {
            this.RowIndex = RowIndex;
            this.PageSize = PageSize;
            this.PageIndex = PageIndex;
            this.TotalRows = TotalRows;
            long remainder;

            // There is no guard here, so a PageSize of 0 throws DivideByZeroException.
            this.TotalPages = Math.DivRem(TotalRows, PageSize, out remainder) + (remainder > 0 ? 1 : 0);
        }


        public long RowIndex { get; internal set; }
        public long PageIndex { get; internal set; }
        public long PageSize { get; internal set; }

        public long TotalPages { get; internal set; }
        public long TotalRows { get; internal set; }
    }
}
