/*
 * Selects the rows of one page from a grid's data source. DataSource turns any enumerable into a
 * collection so it can be counted, and Count and GetEnumerator use the paging settings with
 * CurrentPageIndex to pick the page's offset and length. Under custom paging or SmartCreated the
 * source already holds only the current page, so its rows are taken from its start.
 */
using System;
using System.Collections;

namespace ObneLin.UI.WebControls
{
    /// <summary>
    /// Pages the grid's rows as System.Web's PagedDataSource does. SmartCreated marks a source
    /// that the grid rebuilt from the posted rows, which are one page already: all its rows are
    /// shown and the page index is not checked against them.
    /// </summary>
    public class PagedDataSource
    {
        private IEnumerable dataSource;
        /// <summary>
        /// Zero-based; under custom paging it does not offset the rows.
        /// </summary>
        private int currentPageIndex = 0;
        private int pageSize = 10;
        private bool allowPaging = false;
        private bool allowCustomPaging = false;
        private int virtualCount = 0;
        private bool smartCreated = false;

        /// <summary>
        /// A source that is not a collection (a data reader) is read once into a list, so it can
        /// be counted and enumerated again.
        /// </summary>
        public IEnumerable DataSource
        {
            get { return dataSource; }
            set
            {
                // Collections are kept as given, so the later casts to ICollection hold; a null
                // source makes PageCount and Count zero.
                if (value == null || value is ICollection)
                {
                    dataSource = value;
                }
                else
                {
                    ArrayList rows = new ArrayList();
                    foreach (object row in value)
                        rows.Add(row);
                    dataSource = rows;
                }
            }
        }

        public int CurrentPageIndex
        {
            get { return currentPageIndex; }
            set { currentPageIndex = value; }
        }

        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }

        public bool AllowPaging
        {
            get { return allowPaging; }
            set { allowPaging = value; }
        }

        public bool AllowCustomPaging
        {
            get { return allowCustomPaging; }
            set { allowCustomPaging = value; }
        }

        public int VirtualCount
        {
            get { return virtualCount; }
            set { virtualCount = value; }
        }

        public bool SmartCreated
        {
            get { return smartCreated; }
            set { smartCreated = value; }
        }

        public bool IsPagingEnabled
        {
            // A PageSize of zero turns paging off even when AllowPaging is set.
            get { return allowPaging && pageSize != 0; }
        }

        public bool IsCustomPagingEnabled
        {
            get { return IsPagingEnabled && allowCustomPaging; }
        }

        private int DataSourceCount
        {
            get
            {
                if (dataSource == null)
                    return 0;
                // Under custom paging the source holds only the current page, so the total comes
                // from VirtualCount.
                if (IsCustomPagingEnabled)
                    return virtualCount;
                return ((ICollection)dataSource).Count;
            }
        }

        public int PageCount
        {
            get
            {
                if (dataSource == null)
                    return 0;
                int count = DataSourceCount;
                // Rounds up: 25 rows at 10 per page give (25 + 9) / 10 = 3; an empty source or
                // paging off counts as one page.
                int pages = (IsPagingEnabled && count > 0) ? (count + pageSize - 1) / pageSize : 1;
                // A rebuilt source holds one page, so its count alone would understate the pages;
                // keeping at least CurrentPageIndex + 1 leaves the index in range, e.g. 10 rows on
                // page 4 give Math.Max(1, 5) = 5.
                return smartCreated ? Math.Max(pages, currentPageIndex + 1) : pages;
            }
        }

        /// <summary>
        /// The number of rows on the current page.
        /// </summary>
        public int Count
        {
            get
            {
                if (dataSource == null)
                    return 0;
                if (smartCreated || !IsPagingEnabled)
                    return ((ICollection)dataSource).Count;
                if (IsCustomPagingEnabled)
                    return Math.Min(pageSize, ((ICollection)dataSource).Count);
                // For 25 rows at 10 per page: page 2 gives Math.Min(10, 25 - 20) = 5, and page 3
                // gives Math.Max(0, -5) = 0.
                return Math.Max(0, Math.Min(pageSize, DataSourceCount - currentPageIndex * pageSize));
            }
        }

        public IEnumerator GetEnumerator()
        {
            // Offset into the source: zero when it already holds just this page or paging is off,
            // else CurrentPageIndex * PageSize, e.g. 20 for page 2.
            int first = (smartCreated || !IsPagingEnabled || IsCustomPagingEnabled) ? 0 : currentPageIndex * pageSize;
            int count = Count;
            IList list = dataSource as IList;
            ArrayList page = new ArrayList(count);
            if (list != null)
            {
                for (int i = first; i < first + count; i++)
                    page.Add(list[i]);
            }
            else
            {
                // A collection without an indexer is walked from its start, skipping rows before
                // first and stopping once first + count rows are passed.
                int i = 0;
                foreach (object row in dataSource)
                {
                    if (i >= first + count)
                        break;
                    if (i++ >= first)
                        page.Add(row);
                }
            }
            return page.GetEnumerator();
        }
    }
}
