/*
 * Carries one page of results together with its paging counts. RowIndexPage<T> takes its page
 * number, page size, total pages and total rows from a RowIndexInPage through Set, and holds the
 * page data in Page. LongSortedRowIndexInPage pairs a long key with a RowIndexInPage.
 */
using Connect.Adapter.Extensions.SharedExtensions;
using Connect.Adapter.ObjectPropertisAttributes;
using System.Collections.Concurrent;

namespace Connect.Adapter.SQL.Helper
{
    public class RowIndexPage<T>
    {


        /// <summary>
        /// Only the page-level counts are copied. RowIndex is not copied and Page is left
        /// unchanged, so the data must be assigned separately.
        /// </summary>
        public void Set
            (RowIndexInPage RowInPage)
        {
            this.PageIndex = RowInPage.PageIndex;
            this.PageSize = RowInPage.PageSize;
            this.TotalPages = RowInPage.TotalPages;
            this.TotalRows = RowInPage.TotalRows;


        }
        public long PageIndex { get; internal set; }
        public long PageSize { get; internal set; }
        public long TotalPages { get; internal set; }
        public long TotalRows { get; internal set; }

        public T Page { get; set; }




    }
    public class LongSortedRowIndexInPage
    {
        /// <summary>
        /// Both values are stored as given; the key and the paging record are not checked against
        /// each other.
        /// </summary>
        public LongSortedRowIndexInPage
            (long key, RowIndexInPage rowPage)
        {
            this.Key = key;
            this.RowPage = rowPage;
        }
        public long Key { get; set; }
        public RowIndexInPage RowPage { get; set; }


    }
}
