/*
 * Builds the grid's HTML as one fixed-layout outer table and fills it with smaller inner tables
 * and divs. RenderContents lays out pager, header, content, total, status and scroll regions in a
 * fixed order. It then writes client-side schemes, data and a pageCount script after the table.
 * The frozen and scrolling header renderers share one pattern: a colgroup whose col attributes
 * carry per-column metadata, then header rows taken from multirow XML when present or else one row
 * per column. The empty-row helpers build filler markup whose size follows emptyRowCount and the
 * visible columns.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Windows.Forms.Design;
using System.Xml;
#endregion
namespace ObneLin.UI.WebControls
{
	public partial class SmartGrid : System.Web.UI.WebControls.WebControl, IPostBackEventHandler, IPostBackDataHandler
	{
        /// <summary>
        /// The order of writes fixes the client DOM: each region is wrapped in an element whose id
        /// is ClientID plus a suffix (_Pager, _Head, _Content, _SumRow and so on). Client code that
        /// finds these ids relies on both the names and the nesting.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
	    {
            EnsurePagedDataSource();

            // The inline script sets the control's parent cell to align top, then finds itself by
            // the id tempScript and removes itself from the DOM, so it runs once while the page
            // parses.
            writer.Write("<script id='tempScript'>\r\n" +
                         "                             document.getElementById('" + this.ClientID + "').parentElement.vAlign='Top';\r\n" +
                         "                             document.getElementById('" + this.ClientID + "').parentElement.style.verticalAlign='Top';\r\n" +
                         "                             var cur=document.getElementById('tempScript');\r\n" +
                         "                             var parentC=cur.parentNode;\r\n" +
                         "                             parentC.removeChild(cur);\r\n" +
                         "                           </script>");
            // With frozen columns the outer table has two columns: a fixed one as wide as
            // CalcFrozenWidth, and one that takes the rest. Without them it has a single column,
            // which is why every full-width row below uses colspan 2 or 1.
            writer.Write("<table cellspacing=\"0\" cellpadding=\"0\" border=\"0\" style=\"TABLE-LAYOUT:fixed\">");
            writer.Write("<colgroup>");
            if (this.HasFrozenCols())
            {
                writer.Write("<col width=\"" + this.CalcFrozenWidth().ToString() + "\"/>");
            }
            writer.Write("<col />");
            writer.Write("</colgroup>");

            #region 渲染顶部页码条
            // A pager bar is rendered when renderPagerHandler is set or AllowPaging is on, and only for the
            // matching PagerPosition. The top bar is one unit taller than PagerHeight and keeps
            // the same unit type, so 24px becomes 25px.
            if ((this.renderPagerHandler != null || this.AllowPaging) && (this.PagerPosition == PagerPosition.Top || this.PagerPosition == PagerPosition.TopAndBottom))
            {
                writer.Write("<tr height=\"" + (new Unit(this.PagerHeight.Value + 1, this.PagerHeight.Type)) + "\" id=\"" + base.ClientID + "_Pager\">");
                writer.Write("<td  colspan=\"" + (this.HasFrozenCols() ? 2 : 1) + "\">");
                this.RenderPagerHtml(writer, true);
                writer.Write("</td>");
                writer.Write("</tr>");
            }
            #endregion

            #region 渲染表头
            writer.Write("<tr>");
            // The top-left frozen cell is the corner header for the frozen columns and sits above
            // the frozen content in the next row.
            if (this.HasFrozenCols())
            {
                writer.Write("<td nowrap style=\"vertical-align:top;text-align:left;\">");
                writer.Write("<SPAN id=\"" + base.ClientID + "_corner\">");
                this.RenderFrozenHeadHtml(writer);
                writer.Write("</SPAN>");
                writer.Write("</td>");
            }

            writer.Write("<td nowrap style=\"vertical-align:top;text-align:left;\">");
            writer.Write("<span id=\"" + base.ClientID + "_Head\" style=\"OVERFLOW: hidden; position:static;border:0;\">");
            this.RenderHeadHtml(writer);
            writer.Write("</SPAN>");
            // In quick page mode the header cell is closed early and an 18px cell is opened. The
            // _headright span then lands above the scrollbar column added to the content row, not
            // inside the header cell.
            if (this.EnableQuickPageMode)
            {
                writer.Write("</td>");
                writer.Write("<td width='18px'>");
            }
            writer.Write("<span id=\"" + base.ClientID + "_headright\" class=\"rowHeaderCellStyle\" style=\"display:none;height:20px;\">");
            writer.Write("<span/></SPAN>");
            writer.Write("</td>");
            writer.Write("</tr>");
            #endregion

            writer.Write("<tr>");
            // The frozen content div ends with _EmptyHeader. When the total row shows, that div
            // gets a 20px bottom margin so the frozen side lines up with the total row under the
            // scrolling content.
            if (this.HasFrozenCols())
            {
                writer.Write("<td nowrap  style=\"vertical-align:top;text-align:left;\">");
                writer.Write("<div id=\"" + base.ClientID + "_PHead\" style=\"OVERFLOW: hidden; position:static;border:0;BACKGROUND-COLOR: white\">");
                this.RenderFrozenContentHtml(writer);
                writer.Write("<div id = \"" + base.ClientID + "_EmptyHeader\" RowHeight=\"" + this.RowHeight + "\" " +
                             "style=\"height:20px;border:0;" + (this.TotalRowVisible ? "margin-bottom:20px;" : string.Empty) + "\">");
                writer.Write("</div>");
                writer.Write("</div>");

                if (this.TotalRowVisible)
                {
                    writer.Write("<div id=\"" + base.ClientID + "_PSum\" " +
                      "style=\"OVERFLOW: hidden; position:static;border:0;BACKGROUND-COLOR: window\">");
                    this.RenderFrozenTotalHtml(writer);
                    writer.Write("</div>");
                }

                writer.Write("<span id=\"" + base.ClientID + "_TotalLeft\" class=\"rowHeaderCellStyle\" style=\" position:static;border:0;font-size:1pt;\" >");
                writer.Write("</span>");
                writer.Write("</td>");
            }
            
            writer.Write("<td nowrap  style=\"vertical-align:top;text-align:left;\">");
            // Quick page mode hides vertical overflow because vertical scrolling moves to the
            // separate _scrollBar column. Otherwise the content div scrolls both ways.
            writer.Write("<div id=\"" + base.ClientID + "_Content\" style=\"BACKGROUND-COLOR:white;position:static;border:0;" +
                (this.EnableQuickPageMode ? "overflow-y:hidden;overflow-x:auto;" : "overflow:auto;" )+ "\">");
            this.RenderContentHtml(writer);
            this.RenderColumnControlXML(writer); // 要支持列级的扩展控件
            writer.Write("<Div id=\"" + base.ClientID + "_EmptyDiv\" " + (this.TotalRowVisible ? "style=\"margin-bottom:20px\"" : string.Empty) +
                         " RowHeight=\"" + this.RowHeight + "\">");
            writer.Write("</Div>");
            writer.Write("</div>");
            // Only in the designer, where a Site is present and in design mode, a fixed-size
            // centred text block is drawn inside the content cell.
            if (this.Site != null && this.Site.DesignMode)
            {
                writer.WriteLine("<table width='100%' height='100%' style=\"TABLE-LAYOUT: fixed;position:static;\" >"
                                 + "<tr><td align='center' valign='middle'>"
                                 + "<div align='left' valign='middle' style='FONT-SIZE: 9pt;color:green;height:60px;width:150px;overflow:hidden' >"
                                    + "示例软件公司<br>www.vendor.example<br>授权给：#WATERMARK2#"
                                 + "</div>"
                                 + "</td></tr></table>");
            }
            if (this.TotalRowVisible)
            {
                // The TableBorder attribute is copied onto _SumRow only when it is set on the
                // control. Excel export takes a different total-row renderer.
                writer.Write("<div id=\"" + base.ClientID + "_SumRow\" " +
                             "style=\"overflow:hidden;position:static;border:0;BACKGROUND-COLOR:window;\" RowHeight=\"" + this.RowHeight + "\" " + (this.Attributes["TableBorder"] != null ? "TableBorder=\"" + this.Attributes["TableBorder"] + "\"" : string.Empty) + ">");
                if (!this.IsExport2Excel)//不是导出execl
                    this.RenderContentSumHtml(writer);
                else
                    this.RenderContentSumHtml2Excel(writer);
                writer.Write("</div>");
            }
            writer.Write("</td>");

            #region 右侧滑块
            if (this.EnableQuickPageMode)
            { 
                // The hidden image sets the scroll height. For example, ScrollBarRowCount 100,
                // EmptyRowCount 5 and RowHeight 20 give an image 2100px tall, so the native
                // scrollbar's range matches the row count.
                writer.Write("<td valign='top' width='18px'><div style='height:100px;width:18px;overflow-x:hidden;overflow-y:scroll;' id='" + base.ClientID + "_scrollBar' ScrollBarRowCount='" + this.ScrollBarRowCount + "'>" +
                "<img style='visibility:hidden;height:" + ((this.ScrollBarRowCount + this.EmptyRowCount) * this.RowHeight.Value).ToString() + "px;'/></div></td>");
            }
            #endregion

            writer.Write("</tr>");

            #region 渲染状态区
            if(this.StatusBarVisible)
            {
                writer.Write("<tr height=\"" + this.StatusBarHeight + "\" id=\"" + base.ClientID + "_Bar\">");
                writer.Write("<td colspan=\"" + (this.HasFrozenCols() ? 2 : 1) + "\">");
                this.RenderStatusHtml(writer);
                writer.Write("</td>");
                writer.Write("</tr>");
            }
            #endregion

            #region 渲染页码条
            if ((this.renderPagerHandler != null || this.AllowPaging) && (this.PagerPosition == PagerPosition.Bottom || this.PagerPosition == PagerPosition.TopAndBottom))
            {
                // The bottom pager uses PagerHeight as it is, unlike the top bar, and passes false
                // to RenderPagerHtml to mark it as the bottom bar.
                writer.Write("<tr height=\"" + this.PagerHeight + "\" id=\"" + base.ClientID + "_Pager\">");
                writer.Write("<td  colspan=\"" + (this.HasFrozenCols() ? 2 : 1) + "\">");
                this.RenderPagerHtml(writer, false);
                writer.Write("</td>");
                writer.Write("</tr>");
            }
            #endregion

            writer.Write("</table>");

            // These are written after the closing table tag, outside the visible layout. The data
            // XML, editors and row XML are written only when the grid is editable.
            this.RenderRowSchemeHtml(writer);

            if (this.HasFrozenCols())
            {
                this.RenderFrozenRowSchemeHtml(writer);
            }
            if (!this.ReadOnly)
            {
                this.RenderDataXml(writer);
                this.RenderEditorsHtml(writer);
            }

            if (!this.ReadOnly)
            {
                this.RenderRowXml(writer);
            }
            this.RenderValueHtml(writer);
            //把pagecount添加进去
            writer.Write("\r\n<script language=\"javascript\">");
            // The pageCount value is written as a property of a client object named by ClientID.
            // That object must already exist when this script runs.
            writer.Write(ClientID + ".pageCount=" + PageCount);
            writer.Write("</script>");
	    }

	    private void RenderFrozenHeadHtml(HtmlTextWriter output)
		{
			RenderFrozenHeadHtml(output, false);
		}

        #region 渲染空行
        /// <summary>
        /// The number of filler rows used by both empty-row builders and by the quick page scroll
        /// height.
        /// </summary>
        public int EmptyRowCount
        {
            get { return emptyRowCount; }
            set { emptyRowCount = value; }
        }

        public Boolean IsRenderDefaultRow
        {
            get { return isRenderDefaultRow; }
            set { isRenderDefaultRow = value; }
        }

        //附属列，空格等级，树型，树型数据来源于名为IndentedColumn的列
        public String IndentedColumn
        {
            get { return indentedColumn; }
            set
            {
                indentedColumn = value;
                Attributes["IndentedColumn"] = value;
                Attributes["indentedLength"] = String.Empty + indentedLength;
            }
        }
        public String IndentedLevelColumn
        {
            get { return indentedLevelColumn; }
            set
            {
                indentedLevelColumn = value;
                Attributes["IndentedLevelColumn"] = value;
            }
        }
        /// <summary>
        /// Stored in the field and also written to the attributes as a string, so the client sees
        /// the same start index.
        /// </summary>
        public int IndentedStartIndex
        {
            get { return indentedStartIndex; }
            set
            {
                indentedStartIndex = value;
                Attributes["indentedStartIndex"] = value.ToString();
            }
        }
        #endregion

        /// <summary>
        /// One row template is built once and appended emptyRowCount times. With a count of zero,
        /// the result is an empty table shell. Hidden columns are left out entirely rather than
        /// rendered hidden, but colIndex keeps the column's position in Columns. For example, three
        /// columns with the middle one hidden give cells with colIndex 0 and 2.
        /// </summary>
        public StringBuilder getEmptyRowsTableHTML()
        {
            StringBuilder sb = new StringBuilder(512);
            sb.Append("<table style='BORDER-RIGHT: 0px; TABLE-LAYOUT: fixed; BORDER-TOP: 0px; BORDER-LEFT: 0px; BORDER-BOTTOM: 0px; POSITION: static' cellSpacing='0' cellPadding='0' border='1'>");
            StringBuilder sb2 = new StringBuilder(256);
            sb2.Append("<tr class='rowStyle' height='20'>");
            for (int i = 0; i < Columns.Count; i++)
            {
                if (!Columns[i].Visible) continue;
                // Amount-line columns get the AmountCellStyle class instead of cellStyle. Each
                // cell holds an invisible non-breaking space so the row keeps its height.
                if (Columns[i].ShowAmountLine)
                {
                    sb2.Append("<td class='AmountCellStyle' colIndex='" + i + "' width='" + Columns[i].Width + "'><" + TDChildTag + " style='visibility:hidden;'>&nbsp;</" + TDChildTag + "></td>");
                    continue;
                }
                sb2.Append("<td class='cellStyle' colIndex='" + i + "' width='" + Columns[i].Width + "'><" + TDChildTag + " style='visibility:hidden;'>&nbsp;</" + TDChildTag + "></td>");
            }
            sb2.Append("</tr>");

            for (int j = 0; j < emptyRowCount; j++)
            {
                sb.Append(sb2);
            }
            sb.Append("</table>");
            return sb;
        }
        
        /// <summary>
        /// Counts rows only when the data source is a DataTable. Any other source type, and a null
        /// source, give 0.
        /// </summary>
        public int RowCount
        {
            get 
            {
                if (dataSource is DataTable)
                {
                    DataTable dt = (DataTable)dataSource;
                    if (dt == null)
                        return 0;
                    else
                        return dt.Rows.Count;
                }
                else
                    return 0;
           }
        }
        public String NegativeFormatColor
        {
            get { return negativeFormatColor; }
            set { negativeFormatColor = value; }
        }

        /// <summary>
        /// Numbering carries on from the data rows: start = max(RowCount, 1) + RowHeaderStartIndex
        /// + i. For example, with 10 data rows, RowHeaderStartIndex 1 and 2 empty rows, the labels
        /// are 11 and 12. With no data and start index 0, they are 1 and 2.
        /// </summary>
        public String getEmptyRowsHeadHTML()
        {
            String emptyHeadHTML = "<TABLE style='BORDER-RIGHT: 0px; TABLE-LAYOUT: fixed; BORDER-TOP: 0px; BORDER-LEFT: 0px; WIDTH: 100%; BORDER-BOTTOM: 0px' cellSpacing='0' cellPadding='0' RowHeight=\"" + this.RowHeight + "\">" +
                                "<COLGROUP><COL align='center' width='35' /></COLGROUP>" +
                                "<TBODY>";
            
            int emptyRowIndex = RowCount;
            if (emptyRowIndex < 1)
                emptyRowIndex = 1;
            for (int i = 0; i < emptyRowCount; i++)
            {
                String rowindex = (emptyRowIndex + RowHeaderStartIndex + i).ToString();
                // The number appears both as the cell's value attribute and as its text. The inner
                // element forwards clicks to the cell.
                emptyHeadHTML += "<TR class='frozenRowStyle' height='20'><TD class='rowHeaderCellStyle' title='' style='COLOR: #dbdada' value='" + rowindex + "'>" +
                                  "<" + TDChildTag + " onclick='this.parentElement.click()'>" + rowindex + "</" + TDChildTag + "></TD></TR>";
            }
            emptyHeadHTML += "</TBODY></TABLE>";
            return emptyHeadHTML;
        }

        /// <summary>
        /// For export, the table gets a 1px border instead of the zero-border style, and hidden
        /// columns are skipped. Otherwise hidden columns stay in the output as display:none, so
        /// column positions match the data rows.
        /// </summary>
        private void RenderFrozenHeadHtml(HtmlTextWriter output, bool forExport)
		{
			SmartGridColumnCollection columns = this.FrozenColumns;

			output.Write("<TABLE cellSpacing=\"0\" cellPadding=\"0\" " + (forExport ? "border=\"1px\"" : string.Empty) + " style=\"" 
				+ (!forExport ? "BORDER-RIGHT:0px;BORDER-TOP:0px;BORDER-LEFT:0px;BORDER-BOTTOM:0px;" : string.Empty)
				+ "TABLE-LAYOUT:fixed;HEIGHT:100%\">");

			#region 定义表格每列的宽度
			output.Write("<COLGROUP>");
			// Row header and select columns come first in the colgroup, so they must also come
			// first in every header row below.
			if (this.RowHeaderVisible)
			{
                output.Write("<COL width=\"" + this.RowHeaderWidth + "\" align=\"center\" id=\"" + ClientID + "_RowHead\" />");
			}

			if (this.SelectColumnVisible)
			{
                output.Write("<COL width=\"" + this.SelectColumnWidth + "\" align=\"center\" />");
			}

			if (columns != null && columns.Count > 0)
			{
				foreach (SmartGridColumn col in columns)
				{
					if (forExport && !col.Visible)
						continue;
					
					// The col attributes come from the column's settings. A is the column name, B
					// is TypeConvert2 of the data type, C is Scale, and CT is the column type. FT
					// is written only when Format is neither empty nor "Amount", and R=true only
					// when the column is sizeable.
					output.Write("<COL width=\"" + col.Width + "\"" + (col.Sizeable ? " R=true" : string.Empty) + "  IsMergeColumn=\""+col.IsMergeColumn+"\"" + ( col.IsGroupColumn ? " IsGroupColumn=\""+col.IsGroupColumn+"\"" : string.Empty)
						+ ( string.IsNullOrEmpty(col.BooleanText) ? string.Empty : " BT=\"" + col.BooleanText + "\" " )
						+ " align=\"center\" A=\"" + col.ColumnName + "\" "
						+ (col.OnColumnTotal != null ? " onColTotal=\"" + col.OnColumnTotal + "\"" : string.Empty)
						+ " B=" + TypeConvert2(col.DataType)
						+ " style=\"OVERFLOW:hidden;TEXT-OVERFLOW:ellipsis;" + (col.Visible ? string.Empty : "display:none") + "\" C=\"" + col.Scale + "\" "
                        + (col.Format != string.Empty && col.Format != "Amount" ? "FT=\"" + col.Format + "\"" : string.Empty) + " CT=\"" + col.ColumnType + "\"  />");
				}
			}
			output.Write("</COLGROUP>");
			#endregion

			#region 生成表头脚本
			// Every child of the frozen multirow XML is one header row and must be an element,
			// because each is cast to XmlElement. Its child elements are the cells.
			if (this.SmartFrozenMultirowHeaderXml != null)
			{
				XmlNodeList rows = this.SmartFrozenMultirowHeaderXml.ChildNodes;
				int count = rows.Count;
				for (int i = 0; i < count; i++)
				{
					XmlElement row = (XmlElement)rows[i];

					output.Write("<TR  class=\"" + this.HeaderRowStyleName + "\" HEIGHT=\"" + this.RowHeight + "\">");

					// The row number and select cells appear only in the first XML row and span
					// CalcExtraRowCount()+1 rows, which covers the rows below them.
					if (i == 0)
					{
						if (this.RowHeaderVisible)
						{
							output.Write("<TD class=\"" + this.RowHeaderCellStyleName + "\" style=\"border-left:#f2f2f2 0px solid;padding-left:2px;padding-right:2px;\" rowspan=\"" + (CalcExtraRowCount() + 1) + "\">" + SR.GetString("LT_No") + "</TD>");
						}

						if (this.SelectColumnVisible)
						{
							output.Write("<TD class=\"" + this.RowHeaderCellStyleName + "\" rowspan=\"" + (CalcExtraRowCount() + 1) + "\" onclick=\"javascript:" + ClientID + ".selectAll();\">" + SR.GetString("LT_SelectColumn") + "</TD>");
						}
					} 

					XmlNodeList cells = row.ChildNodes;
					foreach (XmlElement cell in cells)
					{
						// A missing or empty rowSpan or colSpan defaults to 1. A non-numeric value
						// makes int.Parse throw a FormatException.
						XmlAttribute attr = cell.Attributes["rowSpan"];
						string str = string.Empty;
						int rowspan = 1;
						if (attr != null)
						{
							str = attr.Value;
							if (str.Length != 0)
							{
								rowspan = int.Parse(str);
							}
						}

						attr = cell.Attributes["colSpan"];
						int colspan = 1;
						if (attr != null)
						{
							str = attr.Value;
							if (str.Length != 0)
							{
								colspan = int.Parse(str);
							}
						}

                        output.Write("<TD class=\"" + this.HeaderCellStyleName + "\" rowspan=\"" + rowspan + "\" colspan=\"" + colspan + "\">" + cell.InnerText + "</TD>");
					}
					output.Write("</TR>");
				}
			}
			else
			{
				// Without multirow XML, the header is at least one row tall. Each column cell
				// spans rowcount rows so all columns stay aligned.
				int rowcount = this.CalcExtraRowCount();
				if (rowcount < 1)
				{
					rowcount = 1;
				}
				output.Write("<TR class=\"" + this.HeaderRowStyleName + "\" HEIGHT=\"" + this.RowHeight + "\">");
				if (this.SmartFrozenMultirowHeaderXml == null || this.SmartFrozenMultirowHeaderXml.ChildNodes.Count == 0)
				{
					if (this.RowHeaderVisible)
					{
                        output.Write("<TD class=\"" + this.RowHeaderCellStyleName + "\" style=\"border-left:#f2f2f2 0px solid;padding-left:2px;padding-right:2px;\" rowspan=\"" + this.CalcExtraRowCount() + "\">" + SR.GetString("LT_No") + "</TD>");
					}
					if (this.SelectColumnVisible)
					{
                        output.Write("<TD class=\"" + this.RowHeaderCellStyleName + "\" rowspan=\"" + this.CalcExtraRowCount() + "\"  onclick=\"javascript:" + ClientID + ".selectAll();\">" + SR.GetString("LT_SelectColumn") + "</TD>");
					}
				}
				if (columns != null && columns.Count > 0)
				{
					foreach (SmartGridColumn col in columns)
					{
						if (forExport && !col.Visible)
							continue;

						output.Write("<TD" + (col.Visible ? string.Empty : " style=\"display:none\"") + " rowspan=\"" + rowcount + "\" class=\"" + this.HeaderCellStyleName + "\">"
							+ (col.HeaderText.Length == 0 ? col.ColumnName : col.HeaderText) + "</TD>");

					}
				}
				output.Write("</TR>");
				// Empty rows are added after the first one, giving the rowspans real rows to span.
				// For example, a rowcount of 3 writes one filled row and two empty rows.
				for (int i = 1; i < rowcount; i++)
				{
					output.Write("<TR class=\"" + this.HeaderRowStyleName + "\" HEIGHT=\"" + this.RowHeight + "\"></TR>");
				}
			}
			#endregion
			
			output.Write("</TABLE>");
		}

		private void RenderHeadHtml(HtmlTextWriter output)
		{
			RenderHeadHtml(output, false);
		}

		/// <summary>
		/// Hides a cell only in HTML 4.01 mode, which is read once per instance from the request
		/// parameter html4 == "1" and then cached. For example, with html4=1, visible false and
		/// includeStyle true, the result is ` style="display:none;" `. In every other case it
		/// returns an empty string.
		/// </summary>
		internal String TDVisible(Boolean visible, Boolean includeStyle)
		{
            if (!isHTML401.HasValue)
                isHTML401 = System.Web.HttpContext.Current != null && System.Web.HttpContext.Current.Request != null && System.Web.HttpContext.Current.Request["html4"] == "1";

			if (!isHTML401.Value || visible) return string.Empty;
			
			if(includeStyle) return " style=\"display:none;\" ";
			return "display:none;";
		}


		/// <summary>
		/// Same layout as the frozen header but over all Columns. The col tags also carry the
		/// HTML-encoded header text in T, sorting permission in AS, the lowercased alignment, and S
		/// for a sort direction other than None.
		/// </summary>
		private void RenderHeadHtml(HtmlTextWriter output, bool forExport)
		{
			SmartGridColumnCollection columns = this.Columns;

			output.Write("<table  cellspacing=\"0\" cellpadding=\"0\" " + (forExport ? "border=\"1px\"" : string.Empty) 
                + " style=\"TABLE-LAYOUT:fixed;position:static; " 
				+ (!forExport ? "BORDER-RIGHT:0px;BORDER-TOP:0px;BORDER-LEFT:0px;BORDER-BOTTOM:0px" : String.Empty)
				+ "\">");

			#region 定义表格每列的宽度
			output.Write("<colgroup>");

            foreach (SmartGridColumn col in columns)
			{
                if (forExport && !col.Visible)
                    continue;

                String visibleStr = col.Visible ? string.Empty : " style=\"display:none\"";
                // A hidden column whose ExtendedProperties starts with the marker loses the prefix
                // for good. It also stops being sizeable and is drawn 1px wide instead of hidden,
                // so only the first render sees the marker. Sizeable is cleared before the R=true
                // check below, so that col is not written as resizable.
                if (!col.Visible && col.ExtendedProperties.StartsWith("isFirtNotVisibleChildColumn"))
                {
                    col.ExtendedProperties = col.ExtendedProperties.Substring("isFirtNotVisibleChildColumn".Length);
                    col.Sizeable = false;
                    visibleStr = " style=\"width:1px;\"";
                }

                output.Write("<col width=\"" + col.Width + "\"  IsMergeColumn=\"" + col.IsMergeColumn + "\""
                    + (col.IsGroupColumn ? " IsGroupColumn=\"" + col.IsGroupColumn + "\"" : string.Empty) 
                    + ( string.IsNullOrEmpty(col.BooleanText) ? string.Empty : "BT=\"" + col.BooleanText + "\" " )
                    + " AS=\"" + col.AllowSorting + "\" align=\"" + col.HorizontalAlign.ToString().ToLower() + "\" A=\"" + col.ColumnName + "\" T=\"" + HttpUtility.HtmlEncode(col.HeaderText)
                    + "\" B=" + TypeConvert2(col.DataType)
                    + (col.Sizeable ? " R=true" : string.Empty) + ((col.SortDirection != SortDirection.None) ? (" S=" + (col.SortDirection == SortDirection.Asc ? "ASC" : "DESC")) : string.Empty)
                    + visibleStr + " C=\"" + col.Scale + "\" " 
                    + (col.Format != string.Empty && col.Format != "Amount" ? "FT=\"" + col.Format + "\"" : string.Empty) + " CT=\"" + col.ColumnType + "\"  />");
			}
			output.Write("</colgroup>");
			#endregion

			#region 生成表头脚本
			output.Write("<tbody>");

			if (SmartMultirowHeaderXml != null)
			{
				XmlNodeList rows = SmartMultirowHeaderXml.ChildNodes;

				int count = rows.Count;

				for (int i = 0; i < count; i++)
				{
					XmlElement row = (XmlElement)rows[i];

					output.Write("<TR  class=\"" + this.HeaderRowStyleName + "\" HEIGHT=\"" + this.RowHeight + "\">");

					XmlNodeList cells = row.ChildNodes;

					foreach (XmlElement cell in cells)
					{
						XmlAttribute attr = cell.Attributes["rowSpan"];
						string str = string.Empty;
						int rowspan = 1;

                        if (attr != null)
                        {
                            str = attr.Value;
                            if (str.Length != 0)
                            {
                                rowspan = int.Parse(str);
                            }
                        }

						attr = cell.Attributes["colSpan"];
						int colspan = 1;
						if (attr != null)
						{
							str = attr.Value;
							if (str.Length != 0)
							{
								colspan = int.Parse(str);
							}
						}

						// Name becomes mColName and parentColumnName becomes mParntColName, so the
						// client can tie merged header cells to columns. delid is copied only when
						// it is non-empty.
						attr = cell.Attributes["Name"];

						string att = string.Empty;

						if (attr != null)
						{
							att += " mColName=\"" + attr.Value + "\" ";
						}

						attr = cell.Attributes["parentColumnName"];

						if (attr != null)
						{
							att += " mParntColName=\"" + attr.Value + "\" ";
						}

                        string delid = cell.Attributes["delid"] == null ? null : cell.Attributes["delid"].Value;

						output.Write("<TD class=\"" + this.HeaderCellStyleName + "\" rowspan=\"" + rowspan + "\" colspan=\"" + colspan + "\" " + att + " " 
                            + (String.IsNullOrEmpty(delid) ? String.Empty : String.Format("delid=\"{0}\"", delid)) + " noWrap>" + cell.InnerText + "</TD>");
					}
					output.Write("</TR>");
				}
			}
			else
			{
				int rowcount = CalcExtraRowCount();
				if (rowcount < 1)
				{
					rowcount = 1;
				}
				output.Write("<TR class=\"" + this.HeaderRowStyleName + "\" HEIGHT=\"" + this.RowHeight + "\">");
				string headerCellStyle = this.HeaderCellStyleName;
				foreach (SmartGridColumn col in columns)
				{
					if (forExport && !col.Visible)
						continue;

					// These cells use the fixed class e, and hide through TDVisible rather than a
					// display:none style. Outside HTML 4.01 mode, a hidden column's header cell
					// therefore gets no hiding style of its own.
					output.Write("<TD"  
						+ TDVisible(col.Visible, true) + " rowspan=\"" + rowcount + "\" class=\"e\" "
                        + (String.IsNullOrEmpty(col.DelID) ? String.Empty : String.Format("delid=\"{0}\"", col.DelID)) + ">" 
						+ "<" + TDChildTag + ">"
						+ (col.HeaderText.Length == 0 ? col.ColumnName : col.HeaderText) 
						+ "</" + TDChildTag + "></TD>");
				}
				output.Write("</TR>");
				for (int i = 1; i < rowcount; i++)
				{
					output.Write("<TR  HEIGHT=\"" + this.RowHeight + "\"></TR>");
				}
			}
			output.Write("</tbody>");
			#endregion
			
			output.Write("</table>");
		}

		private void RenderFrozenContentHtml(HtmlTextWriter output)
		{
			RenderFrozenContentHtml(output, false);
		}
	}
}
