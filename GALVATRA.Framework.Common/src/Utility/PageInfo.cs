/*
 * Builds an HTML paging bar from the record count, the current page and the page size. Its links
 * set the query parameter named by linkUrl, and Css is copied onto every link.
 */
using System.Text;

namespace GALVATRA.Framework.Common.Utility
{
    /// <summary>
    /// 分页条
    /// </summary>
    public class PageInfo
    {
        private int recordCount;
        private int page;
        private string linkUrl;
        private int pageSize;
        /// <summary>
        /// 语言：0 中文，其他 英文
        /// </summary>
        public int Language;
        /// <summary>
        /// 链接的样式
        /// </summary>
        public string Css;

        /// <param name="recordCount">记录总数</param>
        /// <param name="page">当前页</param>
        /// <param name="linkUrl">页码所在的Url参数名称</param>
        /// <param name="pageSize">每页记录数</param>
        public PageInfo(int recordCount, int page, string linkUrl, int pageSize)
        {
            this.recordCount = recordCount;
            this.page = page;
            this.linkUrl = linkUrl;
            this.pageSize = pageSize;
        }
        /// <summary>
        /// 首页 上一页 页码 下一页 尾页，当前页不加链接
        /// </summary>
        public string ToHtml()
        {
            // Ceiling division: 45 records at 10 per page give 5 pages, and 0 records give 0
            // pages; a pageSize of 0 throws here.
            int pages = (recordCount + pageSize - 1) / pageSize;
            string[] words = Language == 0 ? new[] { "首页", "上一页", "下一页", "尾页" } : new[] { "First", "Prev", "Next", "Last" };
            StringBuilder html = new StringBuilder();
            // On page 1, First and Prev become plain spans, so a target of page 0 is never linked.
            html.Append(Link(1, words[0], page > 1)).Append(Link(page - 1, words[1], page > 1));
            // Every page number is listed, with no window around the current page, and the current
            // page is shown as a span.
            for (int i = 1; i <= pages; i++)
                html.Append(Link(i, i.ToString(), i != page));
            // On the last page, Next and Last become spans; with 0 pages the test page < pages
            // also fails, so they stay unlinked.
            html.Append(Link(page + 1, words[2], page < pages)).Append(Link(pages, words[3], page < pages));
            return html.ToString();
        }
        private string Link(int target, string text, bool isLink)
        {
            if (!isLink) return "<span>" + text + "</span> ";
            // Example: linkUrl pages, target 2 and Css pg give <a href="?pages=2" class="pg">2</a>
            // followed by a space. The link replaces the whole query string.
            return "<a href=\"?" + linkUrl + "=" + target + "\" class=\"" + Css + "\">" + text + "</a> ";
        }
    }
}
