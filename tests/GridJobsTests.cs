/*
 * Exercises the grid's server-side jobs by loading test pages with a query such as "case=edit",
 * posting form fields and matching the returned HTML with regular expressions. Three helpers
 * prepare posted XML and pull the message span or a grid's XML island out of the markup. Each
 * Browser holds the last response in Html, and each Post replaces it, so a test's later assertions
 * check the page after its posts. The cases cover data sources, sorting and search, row edits,
 * column moves and view state, cell settings, layout, the pager, export, script and style
 * registration, and the rejection of bad values.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using ObneLin.UI.WebControls;
using Xunit;

namespace SmartGrid.Tests
{
    /// <summary>
    /// The grid's server-side jobs, each run through tests/pages/Grid.aspx in ASP.NET's host.
    /// </summary>
    public class GridJobsTests
    {
        /// <summary>
        /// Posted grid fields carry raw XML, so it is URL-encoded to survive as a form value.
        /// </summary>
        static string Enc(string xml)
        {
            return HttpUtility.UrlEncode(xml);
        }

        /// <summary>
        /// HTML-decodes the text of the span with id "Msg", so assertions can compare plain XML or
        /// text. Without RegexOptions.Singleline the span must sit on one line. No match gives an
        /// empty string, not an exception.
        /// </summary>
        static string Msg(string html)
        {
            return HttpUtility.HtmlDecode(Regex.Match(html, "<span id=\"Msg\">(.*?)</span>").Groups[1].Value);
        }

        /// <summary>
        /// Returns the inner text of the XML island whose ID is "Grid1_" plus id. A missing island
        /// gives an empty string, so Contains fails and DoesNotContain passes.
        /// </summary>
        static string Island(string html, string id)
        {
            return Regex.Match(html, "<XML ID=\"Grid1_" + id + "\"[^>]*>(.*?)</XML>").Groups[1].Value;
        }

        [Fact]
        public void XmlReaderAndObjectSourcesCarryTheirRowsAndXmlTakesThePostedRows()
        {
            Browser xml = new Browser("Grid.aspx", "case=xml");
            Assert.Contains("<row name=\"Bob\" qty=\"2\" rowNo=\"1\" RowState=\"Unchanged\" />", Island(xml.Html, "data"));
            // The posted row differs from the bound one, so the message and the re-rendered island
            // both showing "Zed" prove the posted XML replaced the grid's rows.
            xml.Post("Grid1_d", Enc("<data><row rowNo=\"0\" RowState=\"Modified\" name=\"Zed\" qty=\"5\"/></data>"), "Save", "Save");
            Assert.Contains("<data><row rowNo=\"0\" RowState=\"Modified\" name=\"Zed\" qty=\"5\" /></data>", Msg(xml.Html));
            Assert.Contains("Zed", Island(xml.Html, "data"));

            Assert.Contains("id=\"3\" name=\"Bob\" amount=\"7.25\"", Island(new Browser("Grid.aspx", "case=reader").Html, "data"));
            Assert.Contains("<row Name=\"Ann\" Qty=\"1\" rowNo=\"0\" RowState=\"Unchanged\" />", Island(new Browser("Grid.aspx", "case=list").Html, "data"));
        }

        [Fact]
        public void SortAndSearchPostBacksRaiseTheirEvents()
        {
            Browser sort = new Browser("Grid.aspx", "case=sort");
            Assert.Contains("sortcol=\"id\"", sort.Html);
            // The argument "Sort:2" names the zero-based column index: with columns id, name and
            // amount, index 2 is amount. It becomes Asc, the other columns report None, and
            // sortcol moves from "id" to "amount".
            sort.Post("__EVENTTARGET", "Grid1", "__EVENTARGUMENT", "Sort:2");
            Assert.Equal("sort id=None|sort name=None|sort amount=Asc|", Msg(sort.Html));
            Assert.Contains("sortcol=\"amount\"", sort.Html);

            string html = new Browser("Default.aspx").Post("__EVENTTARGET", "Grid1", "__EVENTARGUMENT", "Search:name:Ann");
            Assert.Contains("Search: Ann in name", html);
        }

        [Fact]
        public void PostedRowsChangeABoundTableByKeyOrRowNo()
        {
            Browser edit = new Browser("Grid.aspx", "case=edit");
            // One post mixes a Modified row (rowNo 1), an Added row (rowNo 3) and a Deleted row
            // (rowNo 2). The expected message lists them in row order with the added row last.
            // "Grid1_cv" holds "row;column;", so "1;name;" sets the current row to 1 and the
            // current column to name.
            edit.Post("Grid1_d", Enc("<data><row rowNo=\"1\" RowState=\"Modified\" id=\"2\" name=\"Robert\"/>"
                + "<row rowNo=\"3\" RowState=\"Added\" id=\"4\" name=\"New\"/><row rowNo=\"2\" RowState=\"Deleted\" id=\"3\"/></data>"),
                "Grid1_cv", "1;name;", "Save", "Save");
            Assert.Equal("Unchanged Ann|Modified Rob|Deleted|Added New|row 1 col name|", Msg(edit.Html));
            Assert.Contains("currentRowIndex=\"1\"", edit.Html);
            Assert.Contains("currentColumnName=\"name\"", edit.Html);

            // This case has no key column, so the posted row is matched by rowNo alone: rowNo 0
            // changes the first row and leaves Bob unchanged.
            Browser byRow = new Browser("Grid.aspx", "case=editrow");
            byRow.Post("Grid1_d", Enc("<data><row rowNo=\"0\" RowState=\"Modified\" name=\"Zoe\"/></data>"), "Save", "Save");
            Assert.StartsWith("Modified Zoe|Unchanged Bob|", Msg(byRow.Html));

            // A posted Modified row with no original in _m serves as its own original.
            string html = new Browser("Default.aspx").Post("Grid1_d", Enc("<data><row rowNo=\"0\" RowState=\"Modified\" name=\"Item 1b\" price=\"1\" active=\"true\"/></data>"),
                "Grid1_m", Enc("<data/>"), "Save", "Save");
            Assert.Contains("Saved: Modified(Item 1b)", html);
        }

        [Fact]
        public void MovedAndResizedColumnsReorderHideAndSetTheHeader()
        {
            Browser move = new Browser("Grid.aspx", "case=move");
            // Columns are posted in the new order amount, id, name. A width of "0" hides a column,
            // and the head row's cell with colSpan 2 becomes a header spanning two columns.
            move.Post("Grid1", Enc("<cols><head><h><row><cell colSpan=\"2\">Top</cell></row></h></head><list>"
                + "<col name=\"amount\" w=\"90\"/><col name=\"id\" w=\"0\"/><col name=\"name\" w=\"50\"/></list></cols>"), "Save", "Save");
            // Each match yields the column name from A, then its width, then "display:none" when
            // present, so a hidden column reads "id:display:none" with an empty width.
            string cols = string.Join(" ", Regex.Matches(move.Html, "<col width=\"([^\"]*)\" align=\"\\w+\" vAlign=\"\\w+\" A=\"(\\w+)\".*?(display:none)?;?\" N").Cast<Match>()
                .Select(m => m.Groups[2].Value + ":" + m.Groups[1].Value + m.Groups[3].Value));
            Assert.Equal("amount:90px id:display:none name:50px", cols);
            Assert.Contains("colspan=\"2\"   noWrap>Top</TD>", move.Html);
        }
    
        [Fact]
        public void ColumnsAndTheirSettingsComeBackFromViewStateAndAHiddenGridKeepsItsRows()
        {
            // Posting only Save, with no grid fields, forces the columns and their settings to be
            // rebuilt from view state rather than from the page markup.
            Browser state = new Browser("Grid.aspx", "case=state");
            state.Post("Save", "Save");
            // The pattern captures width, A (column name), T (title) and an optional display:none,
            // joined as "name:title:width".
            string cols = string.Join(" ", Regex.Matches(state.Html, "<col width=\"([^\"]*)\"  IsMergeColumn=\"False\" AS=\"True\" align=\"\\w+\" A=\"(\\w+)\" T=\"(\\w*)\"[^>]*?(display:none)?\"? C=").Cast<Match>()
                .Select(m => m.Groups[2].Value + ":" + m.Groups[3].Value + ":" + m.Groups[1].Value + m.Groups[4].Value));
            Assert.Equal("id::display:none name:Who: amount::77px", cols);
            Assert.Contains("IsMergeColumn=\"True\" align=\"center\" A=\"id\"", state.Html);
            Assert.Contains("class=\"headerCellStyle\">Code</TD>", state.Html);

            // The hidden grid renders no data island at first, yet after a post its rows come
            // back, which shows they survived while the grid was not rendered.
            Browser hidden = new Browser("Grid.aspx", "case=hidden");
            Assert.DoesNotContain("Grid1_data", hidden.Html);
            hidden.Post("Save", "Save");
            Assert.Contains("name=\"Bobby\" amount=\"-3\" rowNo=\"1\" RowState=\"Modified\"", Island(hidden.Html, "data"));
            // The "Grid1_m" hidden field holds the original rows HTML-encoded inside its value
            // attribute, so quotes appear as &quot;.
            Assert.Contains("name=&quot;Bob&quot;", Regex.Match(hidden.Html, "name=\"Grid1_m\"[^>]*").Value);
            Assert.Contains("name=&quot;Ann&quot;", Regex.Match(hidden.Html, "name=\"Grid1_m\"[^>]*").Value);
        }

        [Fact]
        public void CellRowAndColumnSettingsReachTheCellsAndTheControlInfo()
        {
            string html = new Browser("Grid.aspx", "case=cells").Html;
            // The ColXML island carries column aliases and colours, and per-row entries for
            // disabled cells, cell colours, errors, row selectability and row colour. The TD
            // checks below confirm each setting reached the rendered cells.
            Assert.Contains("<Column ColAlias=\"c2\" ColName=\"amount\" ColColor=\"green\" />", Island(html, "ColXML"));
            Assert.Contains("<R D=\"c2\"><CC c1=\"red\" /><error c1=\"bad\" /></R><R RowEnableSelect=\"false\" RC=\"blue\" N=\"c1\" />", Island(html, "ColXML"));
            Assert.Contains("<TD class=\"cellStyle\" style=\"background-color:red;\">", html);
            Assert.Contains("<TD class=\"disabledCellStyle\" value=\"10.5\" D=1  style=\"background-color:green;\">", html);
            Assert.Contains("<TD class=\"cellStyle\" allowNull='False'  style=\"background-color:blue;\">", html);
            Assert.Contains("rowEnableSelect=\"false\"", html);
        }

        [Fact]
        public void LayoutFollowsTheGridsSettings()
        {
            string html = new Browser("Grid.aspx", "case=layout").Html;
            Assert.Contains("id=\"Grid1_corner\"", html);
            Assert.Contains("id=\"Grid1_PHead\"", html);
            Assert.Contains(">Key</TD>", html);
            Assert.Contains("colspan=\"2\"   noWrap>Group</TD>", html);
            Assert.Contains("class=\"firstMergeStyle\"", html);
            Assert.Contains("padding-left:30px;", html);
            Assert.Contains("<TD  class=\"AmountCellStyle\" value=\"0.25\" style=\"padding-right:0px;\"><NOBR>025</NOBR>", html);
            Assert.Contains("<NOBR style=\"color:purple;\">-3.00</NOBR>", html);
            Assert.Contains(",amount,10,2,,,,1,0,14.75", html);
            Assert.Contains("key='add'", html);
            Assert.Contains("key=\"delete\"", html);

            // With quick=1 the layout renders a spacer image of fixed height, and the first-merge
            // styling is not present.
            html = new Browser("Grid.aspx", "case=layout&quick=1").Html;
            Assert.Contains("<img style='visibility:hidden;height:100px;'/>", html);
            Assert.DoesNotContain("firstMergeStyle", html);
        }

        [Fact]
        public void PagerIsPlacedAsSetAndAHandlerCanReplaceIt()
        {
            // The pager text must appear exactly once and its position relative to "Grid1_Content"
            // shows Top or Bottom placement.
            string html = new Browser("Grid.aspx", "case=pager&pos=Top").Html;
            Assert.Single(Regex.Matches(html, "Page 1 of 2"));
            Assert.True(html.IndexOf("Page 1 of 2") < html.IndexOf("Grid1_Content"));
            html = new Browser("Grid.aspx", "case=pager&pos=Bottom").Html;
            Assert.True(html.IndexOf("Page 1 of 2") > html.IndexOf("Grid1_Content"));
            // With TopAndBottom and a custom handler, the handler's output appears twice and the
            // default pager text not at all.
            html = new Browser("Grid.aspx", "case=pager&pos=TopAndBottom&custom=1").Html;
            Assert.Equal(2, Regex.Matches(html, "CUSTOM PAGER").Count);
            Assert.DoesNotContain("Page 1 of 2", html);
        }

        [Fact]
        public void ExportSendsTheVisibleColumnsRowsAndTotalsAsAnAttachment()
        {
            string html = new Browser("Default.aspx").Post("Export", "Export");
            Assert.Contains("Content-Disposition: attachment;filename=items.xls", html);

            html = new Browser("Grid.aspx", "case=export").Post("Export", "Export");
            // Default.aspx's export names its file, while this case's attachment name has the
            // 36-character form of a GUID.
            Assert.Matches("Content-Disposition: attachment;filename=[0-9a-f-]{36}\\.xls", html);
            // The response body starts after the first blank line, past the headers; the hidden id
            // column must be absent from it and the total 15 present.
            string body = html.Substring(html.IndexOf("\n\n") + 2);
            Assert.Contains("<NOBR>name</NOBR>", body);
            Assert.DoesNotContain("<NOBR>id</NOBR>", body);
            Assert.Contains("<NOBR>Bob</NOBR>", body);
            Assert.Contains("<NOBR>15</NOBR>", body);
        }

        [Fact]
        public void LocalizedScriptsAreRegisteredOncePerPage()
        {
            // Two grids share one page; Grid2_data proves the second one rendered, and the script
            // variables must still appear only once.
            string html = new Browser("Grid.aspx", "case=twice").Html;
            Assert.Contains("Grid2_data", html);
            Assert.Single(Regex.Matches(html, "var SG_NUMLIST="));
            Assert.Single(Regex.Matches(html, "var SG_ConfirmDelete"));
        }

        [Fact]
        public void BadSourcesAndSettingsAreRefused()
        {
            Assert.Contains("The CurrentPageIndex value is not valid", new Browser("Grid.aspx", "case=badpage").Html);
            Assert.Contains("Paging a data source that is not a collection needs", new Browser("Grid.aspx", "case=readerpaged").Html);

            // Bad values are refused directly by property setters, so these checks need no page.
            ObneLin.UI.WebControls.SmartGrid grid = new ObneLin.UI.WebControls.SmartGrid();
            Assert.Contains("The data source must be", Assert.Throws<ArgumentException>(() => grid.DataSource = 5).Message);
            Assert.Throws<ArgumentOutOfRangeException>(() => grid.PageSize = 0);
            Assert.Throws<ArgumentOutOfRangeException>(() => grid.CurrentPageIndex = -1);
            Assert.Throws<ArgumentOutOfRangeException>(() => grid.RowHeight = new System.Web.UI.WebControls.Unit(-1));
            Assert.Throws<ArgumentOutOfRangeException>(() => grid.PagerHeight = new System.Web.UI.WebControls.Unit(-1));
        }
    
        [Fact]
        public void DefaultStyleSheetIsLinkedOnceUnlessTurnedOff()
        {
            string html = new Browser("Grid.aspx", "case=twice").Html;
            MatchCollection links = Regex.Matches(html, "<link rel=\"stylesheet\" type=\"text/css\" href=\"/WebResource.axd\\?([^\"]+)\" />");
            Assert.Single(links);
            // The link's query string is HTML-decoded, because "&" is encoded in the attribute,
            // before it is sent back to the host to fetch the stylesheet.
            string css = GridHost.Instance.Process("WebResource.axd", HttpUtility.HtmlDecode(links[0].Groups[1].Value), null);
            Assert.Contains(".smartGrid { BORDER: #aca899 1px solid;}", css);

            Assert.DoesNotContain("rel=\"stylesheet\"", new Browser("Grid.aspx", "case=nocss").Html);
        }
    }
}
