/*
 * Holds paging input: the page size, the page to fetch, the RowIndexBy text and a Wrap flag. The
 * two numeric setters clamp their values, so each always stays at 1 or above.
 */
namespace Connect.Adapter.SQL.Helper
{
    /// <summary>
    /// Paging input. PageSize and CurrrentPage start at 1 and fall back to 1 when given zero or a
    /// negative value.
    /// </summary>
    public class RowIndexSetting
    {
        public RowIndexSetting()
        {
            Wrap = true;
            // The assignment goes through both setters, so the backing fields start at 1.
            PageSize = CurrrentPage = 1;
        }


        /// <summary>
        /// The backing property is internal, so code in the same assembly can set it directly and
        /// skip the clamp.
        /// </summary>
        internal long _PageSize { get; set; }
        public long PageSize
        {
            get
            {
                return _PageSize;

            }

            set
            {
                // For example, PageSize = 0 or PageSize = -5 both store 1, and PageSize = 20
                // stores 20.
                if (value > 0)
                    _PageSize = value;
                else _PageSize = 1;
            }
        }
        public string RowIndexBy { get; set; }



        internal long _CurrrentPage { get; set; }
        public long CurrrentPage
        {
            get
            {
                return _CurrrentPage;

            }

            set
            {
                // The clamp matches PageSize, so CurrrentPage = 0 stores 1 and CurrrentPage = 3
                // stores 3.
                if (value > 0)
                    _CurrrentPage = value;
                else _CurrrentPage = 1;
            }
        }


        /// <summary>
        /// Wrap starts as true through the constructor.
        /// </summary>
        public bool Wrap { get; set; }


    }
}
