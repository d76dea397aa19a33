/*
 * Renders the frozen (left-pinned) and scrolling parts of the grid as HTML tables, and writes an
 * XML data island that carries per-column aliases and per-row settings to the client. The table
 * renderers call BindData, which walks the paged data source built by EnsurePagedDataSource and
 * hands each item to a row renderer. The row renderers use GetRenderCellText and GetFormatCellText
 * to read and format cell values. The setters at the end store row, cell and column settings in
 * the shared htRows table. The row renderers read those settings back through GetLastCellColor,
 * and RenderColumnControlXML turns them into the XML island.
 */
using System; 
using System.Collections; 
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Management;
using System.Web; 
using System.Web.UI; 
using System.Web.UI.WebControls;
using System.Xml;

namespace ObneLin.UI.WebControls
{
	public partial class SmartGrid : WebControl, IPostBackEventHandler, IPostBackDataHandler
	{
        /// <summary>
        /// Writes the frozen-column table: a COLGROUP with one COL per shown column, then a body.
        /// In quick page mode the body is a single placeholder row of blank cells; otherwise it
        /// holds the bound rows or a default row. When forExport is true the table gets a 1px
        /// border and the inline zero borders are left out.
        /// </summary>
        private void RenderFrozenContentHtml(HtmlTextWriter output,bool forExport)
        {
            SmartGridColumnCollection columns = this.frozenColumns;
            output.Write("<TABLE  cellSpacing=\"0\" cellPadding=\"0\" " + (forExport ? "border=\"1px\"" : string.Empty) + " style=\"TABLE-LAYOUT:fixed;WIDTH:100%;" + (!forExport ? "BORDER-RIGHT:0px;BORDER-TOP:0px;BORDER-LEFT:0px;BORDER-BOTTOM:0px;" : string.Empty) + "\">");
            output.Write("<COLGROUP>");
            if (RowHeaderVisible)
            {
                output.Write("<COL width=\"" + this.RowHeaderWidth + "\" align=\"center\" />");
            }
            if (SelectColumnVisible)
            {
                output.Write("<COL width=\"" + this.SelectColumnWidth + "\" align=\"center\" />");
            }
            if (columns != null && columns.Count > 0)
            {
                int index = 0;
                foreach (SmartGridColumn col in columns)
                {
                    // In export mode a hidden column gets no COL at all, and index counts only the
                    // columns that are written, so it starts at 1 for the first one.
                    if (forExport && !col.Visible)
                    { }
                    else
                    {
                        index++;
                        this.RenderContentColHtml(output, col, index, true);
                    }
                }
            }
            output.Write("</COLGROUP>");
            output.Write("<tbody>");
            // Quick page mode writes one row without touching the data source. Its header cell
            // shows RowHeaderStartIndex itself, not an offset from a row number.
            if (this.EnableQuickPageMode)
            {
                output.Write("<TR  HEIGHT=\"" + this.RowHeight + "\" class=\"" + this.FrozenRowStyleName + "\">");
                if (this.RowHeaderVisible)
                {
                    output.Write("<TD class=\"" + this.RowHeaderCellStyleName + "\"><" + TDChildTag + ">" + this.RowHeaderStartIndex +
                        "</" + TDChildTag + ">");
                    output.Write("</TD>");
                }
                if (this.SelectColumnVisible)
                {
                    output.Write("<TD class=\"" + this.RowHeaderCellStyleName + "\"><" + TDChildTag + ">&nbsp;</"+ TDChildTag + ">");
                    output.Write("</TD>");
                }
                if (columns != null && columns.Count > 0)
                {
                    foreach (SmartGridColumn col in columns)
                    {
                        if (IsExport2Excel && !col.Visible)
                        { }
                        else
                        {
                            // The MultiSelect column always gets a white background and skips
                            // TDVisible, so its cell is not hidden through that call.
                            if (col.ColumnName == "MultiSelect")
                                output.Write("<TD class=\"" + this.frozenCellStyleName + "\" style=\"background-color: white;\"");
                            else
                                output.Write("<TD" + this.TDVisible(col.Visible, true) + " class=\"" + this.frozenCellStyleName + "\"");
                            // Embedded editor cells get an empty value attribute and zero padding
                            // so the client-side editor can fill the cell.
                            if (col.EditMode == EditMode.Embedding)
                            {
                                output.Write(" value=\"\"");
                                output.Write(" style=\"PADDING:0px;\"");
                            }
                            output.Write("><" + TDChildTag + ">&nbsp;</" + TDChildTag + "></TD>");
                        }
                    }
                }
                output.Write("</TR>");
            }
            else
            {
                // The default row is rendered with number -1 when the grid is read-only and 0
                // otherwise. The number feeds the row-header text and the even/odd style choice.
                if (this.DataSource != null && this.pagedDataSource.Count > 0)
                {
                    this.BindData(output, this.RenderFrozenContentRowHtml);
                }
                else if (this.isRenderDefaultRow)
                {
                    this.RenderFrozenContentRowHtml(output, RowXml,  this.ReadOnly ? -1 : 0, null, null);
                }
            }
            output.Write("</tbody>");
            output.Write("</TABLE>");
        }
		/// <summary>
		/// Writes a client XML island named "&lt;ClientID&gt;_ColXML". If ControlInfoXML is set, it
		/// is written verbatim and the method stops, so the count attribute is left out. Otherwise
		/// it builds a ControlInfo document with Columns and Rows and always writes the island
		/// tags. The document itself is written only when a column color exists or htRows has any
		/// entry.
		/// </summary>
		private void RenderColumnControlXML(HtmlTextWriter output)
		{
            if (this.ControlInfoXML != null)
            {
                output.Write("<XML ID=\"" + base.ClientID + "_ColXML\">");
                output.Write(this.ControlInfoXML.OuterXml);
                output.Write("</XML>");
                return;
            }
			SmartGridColumnCollection dataColumns = this.Columns;
			SmartGridColumnCollection frozenColumns = this.frozenColumns;
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml("<?xml version='1.0' ?><ControlInfo><Columns/><Rows/></ControlInfo>");
			XmlNode colsNode = xmlDoc.DocumentElement.ChildNodes[0];
			XmlNode rowsNode = xmlDoc.DocumentElement.ChildNodes[1];
			// Maps each column name to its alias. Frozen columns are numbered first, then data
			// columns continue the same counter. With two frozen and three data columns the
			// aliases are c0–c1 and c2–c4. A duplicate name keeps the alias of its first
			// occurrence.
			Dictionary<string, string> cs = new Dictionary<string, string>();
			bool hasColumnColor = false;
			int j = 0;
            foreach (SmartGridColumn col in frozenColumns)
            {
                XmlElement el = xmlDoc.CreateElement("Column");
                string xmlAlias = "c" + j.ToString();
                el.SetAttribute("ColAlias", xmlAlias);
                el.SetAttribute("ColName", col.ColumnName);
                el.SetAttribute("Frozen", "true");
                string cc = getColumnColor(col.ColumnName);
                if (!string.IsNullOrEmpty(cc))
                {
                    hasColumnColor = true;
                    el.SetAttribute("ColColor", cc);
                }
                colsNode.AppendChild(el);
                if (!cs.ContainsKey(col.ColumnName)) cs.Add(col.ColumnName, xmlAlias);
                j++;
            }
			foreach (SmartGridColumn col in dataColumns)
			{
				XmlElement el = xmlDoc.CreateElement("Column");
				string xmlAlias = "c" + j.ToString();
				el.SetAttribute("ColAlias", xmlAlias);
				el.SetAttribute("ColName", col.ColumnName);
				string cc = getColumnColor(col.ColumnName);
				if (!string.IsNullOrEmpty(cc))
				{
					hasColumnColor = true;
					el.SetAttribute("ColColor", cc);
				}
				colsNode.AppendChild(el);
                if (!cs.ContainsKey(col.ColumnName)) cs.Add(col.ColumnName, xmlAlias);
				j++;
			}
			Hashtable ht = null;
			XmlElement rowEl = null;
			XmlElement rowColorEl = null;
            int count = pagedDataSource.Count;
			XmlAttribute attrCount = xmlDoc.CreateAttribute("count");
            attrCount.Value = count + string.Empty;
			rowsNode.Attributes.Append(attrCount);
			// Any entry in htRows turns this branch on, including the "Col" entry that
			// setColumnColor adds. That entry is not an integer row index, so ContainsKey(i) never
			// finds it, and it only makes the island get written.
			if (htRows.Count > 0)
			{
                hasColumnColor = true;
				// One R element is written for every row of the current page, even empty ones, so
				// the client can match the Nth R to the Nth row.
				for (int i = 0; i < count; i++)
				{
					rowEl = xmlDoc.CreateElement("R");
					rowsNode.AppendChild(rowEl);
                    if (!htRows.ContainsKey(i))
                    { }
                    else
                    {
                        ht = (Hashtable)htRows[i];
                        // 记录行设置属性，如辑、背景颜色
                        string noEdit = string.Empty;
                        string disabled = string.Empty;
                        rowColorEl = null;
                        // Each key is checked in order: RowColor becomes RC, and RowEnableSelect
                        // "false" becomes an attribute. A ".allowNull" or ".enabled" set to false
                        // adds the column alias to the N or D list. A ".color" key becomes an
                        // attribute on a single CC child. Keys on columns with unknown names are
                        // skipped.
                        foreach (DictionaryEntry de in ht)
                        {
                            string key = de.Key.ToString();
                            string val = de.Value.ToString();
                            if (key == "RowColor")
                            {
                                rowEl.SetAttribute("RC", val);
                            }
                            else if (key == "RowEnableSelect")
                            {
                                if (val.ToLower() == "false")
                                    rowEl.SetAttribute("RowEnableSelect", "false");
                            }
                            else if (key.IndexOf(".allowNull") >= 0 && val.ToLower() == "false")
                            {
                                string columnName = key.Replace(".allowNull", string.Empty);
                                if (!cs.ContainsKey(columnName)) continue;
                                noEdit += "," + cs[columnName];
                            }
                            else if (key.IndexOf(".enabled") >= 0 && val.ToLower() == "false")
                            {
                                string columnName = key.Replace(".enabled", string.Empty);
                                if (!cs.ContainsKey(columnName)) continue;
                                disabled += "," + cs[columnName];
                            }
                            else if (key.IndexOf(".color") >= 0)
                            {
                                string columnName = key.Replace(".color", string.Empty);
                                if (!cs.ContainsKey(columnName)) continue;
                                // One CC element per row holds every cell color as alias="color".
                                // A row with colors for c0 and c3 gives <CC c0="red" c3="blue"/>.
                                if (rowColorEl == null)
                                {
                                    rowColorEl = xmlDoc.CreateElement("CC");
                                    rowEl.AppendChild(rowColorEl);
                                }
                                rowColorEl.SetAttribute(cs[columnName], val);
                            }
                            else
                            {
                                // A key without a dot becomes an attribute on R. A "column.field"
                                // key becomes a child element named after field, with the column
                                // alias as an attribute. For example, setCellError(2, "Price",
                                // "bad") stores "Price.error" and gives <error c4="bad"/> under
                                // the third R if Price has alias c4. A key ending in a dot is
                                // dropped.
                                int dot = key.IndexOf('.');
                                if (dot < 0)
                                {
                                    rowEl.SetAttribute(key, val);
                                }
                                else if (dot != key.Length - 1)
                                {
                                    string columnName = key.Substring(0, dot);
                                    if (!cs.ContainsKey(columnName)) continue;
                                    string col = cs[columnName];
                                    string field = key.Substring(dot + 1);
                                    XmlNode colNode = rowEl.SelectSingleNode(field);
                                    if (colNode == null)
                                    {
                                        colNode = xmlDoc.CreateNode(XmlNodeType.Element, field, null);
                                        rowEl.AppendChild(colNode);
                                    }
                                    XmlAttribute attr = xmlDoc.CreateAttribute(col);
                                    attr.Value = val;
                                    colNode.Attributes.Append(attr);
                                }
                            }
                        }
                        // The lists were built with a leading comma, so Substring(1) strips it.
                        // "D" and "N" then read like "c1,c3".
                        if (disabled != string.Empty) rowEl.SetAttribute("D", disabled.Substring(1));
                        if (noEdit != string.Empty) rowEl.SetAttribute("N", noEdit.Substring(1));
                    }
				}
			}
			// count is the number of items on the current page, taken from pagedDataSource, and is
			// written even when the inner document is left out.
			output.Write("<XML ID=\"" + base.ClientID + "_ColXML\" count=" + count + ">");
			if (hasColumnColor)
			{
				output.Write(xmlDoc.OuterXml);
			}
			output.Write("</XML>");
		}

        /// <summary>
        /// Renders one frozen-pane row. number is the zero-based row index on the page; it picks
        /// the alternating row and cell styles and looks up per-row settings in htRows. dataR may
        /// be an XmlElement, a data record, a DataRowView or any object DataBinder can evaluate.
        /// dataKeyFields and nextDataRow are accepted to match DataBindDelegate but are not read
        /// here.
        /// </summary>
        private void RenderFrozenContentRowHtml(HtmlTextWriter output, object dataR,int number, string[] dataKeyFields, object nextDataRow)
		{	 
			string dataText = string.Empty;
			string fCell = FrozenCellStyleName;//列固定样式。
			string fACell = FrozenAlternatingCellStyleName;//单数行固定样式。
			SmartGridColumnCollection fColumns = this.frozenColumns;
     
					/************** 渲染数据行 ***********/
			string rowEnableSelect=  getRowEnableSelect(number) ? string.Empty : " rowEnableSelect=\"false\" ";
			// The rowEnableSelect attribute is written only when getRowEnableSelect returns false,
			// so rows with no setting stay selectable.
			output.Write("<TR " + rowEnableSelect + "  HEIGHT=\"" + this.RowHeight + "\" class=\"" + (number % 2 == 0 ? FrozenRowStyleName : FrozenAlternatingRowStyleName) + "\">");
			if (RowHeaderVisible)//序号头
			{
                // Row header text is number + RowHeaderStartIndex. With a start index of 1 the
                // first data row (number 0) shows "1", and the read-only default row (number -1)
                // shows "0".
                output.Write("<TD class=\"" + this.RowHeaderCellStyleName + "\"><" + TDChildTag + ">" + (number + RowHeaderStartIndex) +
                    "</" + TDChildTag + ">");
				output.Write("</TD>");
			}
            if (SelectColumnVisible)
			{
                output.Write("<TD class=\"" + this.RowHeaderCellStyleName + "\"><" + TDChildTag + ">&nbsp;</" + TDChildTag + ">"); 
				output.Write("</TD>");
			}
			if (fColumns!= null && fColumns.Count > 0)
			{
				foreach (SmartGridColumn dataCol in fColumns)
				{
					if (IsExport2Excel && !dataCol.Visible)
					{
					}
					else
					{
						// GetRenderCellText returns an empty string rather than null when the
						// field or value is missing, so the later Length check sees an empty
						// string.
						dataText = GetRenderCellText(dataR, dataCol.ColumnName);
						if (dataText != null) {
							dataText = dataText.Trim();
							dataText = GetFormatCellText(dataText, dataCol);
                        }
						output.Write("<TD" + this.TDVisible(dataCol.Visible, true) + " class=\"" + (number % 2 == 0 ? fCell : fACell) + "\"");
						string style = string.Empty;
						if (dataCol.EditMode == EditMode.Embedding)
						{
							output.Write(" value=\"" + HttpUtility.HtmlAttributeEncode(dataText) + "\"");
							style = "PADDING:0px;";
						}
						// The color chosen follows GetLastCellColor's order, cell then row then
						// column. When a color is found it replaces the padding style instead of
						// being added to it.
						string color = GetLastCellColor(number, dataCol.ColumnName);
						if (dataCol.ColumnName == "MultiSelect") color = "white";
						if (!string.IsNullOrEmpty(color)) style = "background-color:" + color + ";";
						if (style.Length > 0) output.Write(" style=\"" + style + "\"");
						output.Write("><" + TDChildTag + ">");
						if (dataCol.EditMode == EditMode.Embedding)
						{
							// The same column object is reused for every row, so Value is
							// overwritten before each Render. Every embedded column except
							// MultiSelect is forced read-only in the frozen pane.
							dataCol.Value = dataText;
							if (dataCol.ColumnName != "MultiSelect") dataCol.ReadOnly = true;
							dataCol.Render(output);
						}
						else
						{
							// Empty text becomes a non-breaking space so the cell keeps its
							// height. Columns with BooleanText show mapped text, and any other
							// value is HTML-encoded before it is written.
							if (dataText.Length == 0)
							{
								dataText = "&nbsp;";
							}
							else if (!string.IsNullOrEmpty(dataCol.BooleanText))
							{
								dataText = dataCol.GetBooleanText(dataText);
							}
							else
							{
								dataText = (HttpUtility.HtmlEncode(dataText));
							}
							output.Write(dataText);
						}
						output.Write("</"+ TDChildTag + "></TD>");
					}
				}
			}
			/************** 渲染数据行 END ***********/
			output.Write("</TR>");
		}

		/// <summary>
		/// Writes the frozen-pane totals table. Each COL carries column metadata in short
		/// attributes: A is the name, B is the result of TypeConvert2 on the data type, and C is
		/// the scale. T, L and G are written only when the format, format function or null text is
		/// non-empty. P and Q are flags written only when true.
		/// </summary>
		private void RenderFrozenTotalHtml(HtmlTextWriter output)
		{
			SmartGridColumnCollection fColumns = this.frozenColumns;
			output.Write("<table border=\"1\" cellspacing=\"0\" cellpadding=\"0\" style=\"BORDER-RIGHT:0px;position:static;TABLE-LAYOUT:fixed;BORDER-TOP:0px;BORDER-LEFT:0px;WIDTH:100%;BORDER-BOTTOM:0px;\">");
			/*************  渲染列COL *************/
			output.Write("<COLGROUP>");
			if (RowHeaderVisible)
			{
                output.Write("<COL width=\"" + this.RowHeaderWidth + "\" align=\"center\" />");
			}
			if (SelectColumnVisible)
			{
                output.Write("<COL width=\"" + this.SelectColumnWidth + "\" align=\"center\" />");
			}
			if (fColumns != null && fColumns.Count > 0)
			{
				foreach (SmartGridColumn col in fColumns)
				{
					if (IsExport2Excel && !col.Visible)
					{}
					else
					{
						output.Write("<COL width=\"" + col.Width + "\" align=\"" + col.HorizontalAlign.ToString().ToLower()
						+"\" style=\"OVERFLOW:hidden;TEXT-OVERFLOW:ellipsis;"
						+ (col.Visible ? string.Empty : "display:none;")
						+ "\"");
						output.Write(" A=\"" + col.ColumnName + "\"");
						output.Write(" B=" + TypeConvert2(col.DataType));
						output.Write(" C=\"" + col.Scale + "\"");
						if (col.Format.Length != 0)
						{
							output.Write(" T=\"" +col.Format + "\"");
						}
						if (col.FormatFunction.Length != 0)
						{
							output.Write(" L=\"" + col.FormatFunction + "\"");
						}
						if (col.NullText != null && col.NullText.Length != 0)
						{
							output.Write(" G=\"" + col.NullText + "\"");
						}
                        if (col.AllowTotal)
                        {
                            output.Write(" P=true");
                        }
                        if (col.MonetaryAmountInWords)
                        {
                            output.Write(" Q=true");
                        }
						output.Write(" />");
					}
				}
			}
			output.Write("</COLGROUP>");

			/*************  渲染数据行 *************/
			output.Write("<TR HEIGHT=\"" + RowHeight + "\" class=\"" + this.FrozenTotalRowStyleName + "\">");
			// The "Total" label takes the header columns. With both the row header and the select
			// column visible it spans two cells; with one of them visible it fills one cell; with
			// neither, no label is written.
			if (RowHeaderVisible && SelectColumnVisible)
			{
				output.Write("<TD colspan='2' class=\"" + this.RowHeaderCellStyleName + "\"><" + TDChildTag + ">" + SR.GetString("Total") +
                    "</" + TDChildTag + "></TD>");
			}
			else if (SelectColumnVisible || RowHeaderVisible)
			{
                output.Write("<TD  class=\"" + this.RowHeaderCellStyleName + "\"><" + TDChildTag + ">" + SR.GetString("Total") +
                    "</" + TDChildTag + "></TD>");
			}
			// Every frozen column gets a blank total cell, hidden ones too, because TDVisible
			// decides whether a cell is shown.
			if (fColumns !=null && fColumns.Count > 0)
			{
				foreach (SmartGridColumn col in fColumns)
				{
                    output.Write("<TD" + this.TDVisible(col.Visible, true) + " class=\"" + FrozenTotalCellStyleName +
                        "\"  ><" + TDChildTag + ">&nbsp;</" + TDChildTag + "></TD>");
				}
			}
			output.Write("</TR>");
			/************  渲染数据行 END*************/
			output.Write("</table>");
		}
        /// <summary>
        /// Writes the scrolling-column table in the same way as the frozen one, using Columns and
        /// the row renderer RenderContentRowHtml.
        /// </summary>
        private void RenderContentHtml(HtmlTextWriter output)
        {
            SmartGridColumnCollection columns = this.Columns;
            output.Write("<table  cellspacing=\"0\" cellpadding=\"0\" border=\"1\" style=\"BORDER:0px;TABLE-LAYOUT:fixed;\">");
            output.Write("<colgroup>");
            int index = 0;
            foreach (SmartGridColumn col in columns)
            {
                if (IsExport2Excel && !col.Visible)
                { }
                else
                {
                    index++;
                    this.RenderContentColHtml(output, col, index, false);
                }
            }
            output.Write("</colgroup>");
            output.Write("<tbody>");
            // With quick page mode and a default row, a disabled placeholder row marked rowNo=0 is
            // written first. Bound rows, if any, still follow it.
            if (this.EnableQuickPageMode && this.isRenderDefaultRow)
            {
                output.Write("<TR  HEIGHT=\"" + this.RowHeight + "\" class=\"" + this.RowStyleName + "\" rowNo=0>");
                foreach (SmartGridColumn col in columns)
                {
                    if (IsExport2Excel && !col.Visible)
                    { }
                    else
                    {
                        output.Write("<TD" + this.TDVisible(col.Visible, true) + " class=\"" + this.DisabledCellStyleName + "\"><" + TDChildTag + ">&nbsp;</" + 
                            TDChildTag + "></TD>");
                    }
                }
                output.Write("</TR>");
            }
            if (this.DataSource != null && this.pagedDataSource.Count > 0)
            {
                // For an editable grid bound to an IDataReader, the reader's column names are read
                // from its schema table into DataReaderFields, and an empty <data/> document is
                // prepared in DataReaderXml before the rows are bound.
                if (!this.ReadOnly && this.DataSource is IDataReader)
                {
                    DataReaderFields = new ArrayList();
                    IDataReader reader = (IDataReader)dataSource;
                    DataTable schema = reader.GetSchemaTable();
                    foreach (DataRow row in schema.Rows)
                    {
                        DataReaderFields.Add(row["ColumnName"].ToString());
                    }
                    DataReaderXml = new XmlDocument();
                    DataReaderXml.LoadXml("<?xml version='1.0' ?><data/>");
                }
                this.BindData(output, this.RenderContentRowHtml);
            }
            else if (this.isRenderDefaultRow)
            {
                this.RenderContentRowHtml(output, RowXml,this.ReadOnly ? -1 : 0, null, null);
            }
            output.Write("</tbody>");
            output.Write("</table>");
        }
        /// <summary>
        /// 2009-06-24
        /// 扩展分页模式。
        /// </summary>
        private void EnsurePagedDataSource()
        {
            if (this.pagedDataSource == null)
            {
                this.pagedDataSource = this.CreatePagedDataSource();
                IEnumerable dataSource = DataSourceHelper.GetResolvedDataSource(this.DataSource, this.DataMember);
                if (dataSource != null)
                {
                    ICollection c = dataSource as ICollection;
                    if ((c == null) && this.pagedDataSource.IsPagingEnabled && !this.pagedDataSource.IsCustomPagingEnabled)
                    {
                        throw new HttpException(SR.GetString("Missing_VirtualItemCount"));
                    }
                    this.pagedDataSource.DataSource = dataSource;
                    if (this.pagedDataSource.IsPagingEnabled && ((this.pagedDataSource.CurrentPageIndex < 0) || (this.pagedDataSource.CurrentPageIndex >= this.pagedDataSource.PageCount)))
                    {
                        throw new HttpException(SR.GetString("Invalid_CurrentPageIndex"));
                    }
                }
                // Unless AllowLoadOnDemand is set, the page count is kept in ViewState: the real
                // count when paging is on, 1 when it is off, and 0 when there is no data source.
                if (!this.AllowLoadOnDemand)
                {
                    if (dataSource != null)
                    {
                        if (this.pagedDataSource.IsPagingEnabled)
                        {
                            this.ViewState["PageCount"] = this.pagedDataSource.PageCount;
                        }
                        else
                        {
                            this.ViewState["PageCount"] = 1;
                        }
                    }
                    else
                    {
                        this.ViewState["PageCount"] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Calls rDataBinder once per item on the current page, passing the item, its zero-based
        /// index, the split DataKeyField names and the next item, or null for the last one. For
        /// items A, B, C the calls are (A,0,B), (B,1,C), then (C,2,null). It keeps one item of
        /// look-ahead, so each call is made only after the following item is read.
        /// </summary>
        private void BindData(HtmlTextWriter output, DataBindDelegate rDataBinder)
        {
            IEnumerator enumerator = this.pagedDataSource.GetEnumerator();

            string[] dataKeyFields = null;
            // DataKeyField may list several key fields separated by commas; "Id,Code" becomes
            // ["Id","Code"]. When it is blank the array stays null.
            if (this.DataKeyField.Trim().Length != 0)
            {
                dataKeyFields = this.DataKeyField.Trim().Split(new char[] { ',' });
            }
            int counter = -1;	//计数器
            object data = null;	//当前数据
            object lastData = null;	//前一个数据
            while (enumerator.MoveNext())
            {
                data = enumerator.Current;
                if (lastData != null)
                {
                    rDataBinder(output, lastData, counter, dataKeyFields, data);
                }
                lastData = data;
                counter++;
            }
            if (lastData != null)
            {
                rDataBinder(output, lastData, counter, dataKeyFields, null);
            }
        }
		/// <summary>
		/// Reformats a date value only when the column's DataType is "System.DateTime" and the text
		/// parses with the current culture. Without a column Format the result is "yyyy-MM-dd";
		/// otherwise it uses Format. Empty text, a null column or unparseable text comes back
		/// unchanged.
		/// </summary>
		public string GetFormatDatetime(string val,SmartGridColumn col) {
			if (val == string.Empty ) return val;
			if (col == null) return val;
			if (col.DataType == "System.DateTime") {
				
                DateTime tdDateTime = DateTime.MinValue;
				if (DateTime.TryParse(val, out tdDateTime)) {
					if (col.Format == null || col.Format.Trim() == string.Empty) {
						val = tdDateTime.ToString("yyyy-MM-dd");
					} else {
						try {
							val = tdDateTime.ToString(col.Format);
                        }
                        catch (Exception ex )
                        {
                            throw ex;
                        }
                    }
				}
			}
			return val;
		}
		protected bool regex(String str)
        {
            bool bl = true;
            Regex re = new Regex("[\u4e00-\u9fa5]");
            if(re.IsMatch(str))
			{
				bl = false;
            }
            return bl;
        }
		/// <summary>
		/// Applies the column's number or date formatting to a cell's text. For decimal and double
		/// columns, the value is parsed and rounded half away from zero to Scale digits, so with
		/// scale 2, "2.345" becomes 2.35. Text that contains characters from the range regex checks
		/// is left as is.
		/// </summary>
		private string GetFormatCellText(string val,SmartGridColumn col) {
			if (val == string.Empty)  return val;
			if (col.DataType == "System.Decimal" || col.DataType == "System.Double") {
				if(regex(val))
				{
					decimal d = decimal.Parse(val);
					d = decimal.Round(d, (int)col.Scale, MidpointRounding.AwayFromZero);
					// Values are reformatted only for zero or a positive scale; scale 2 turns
					// 3.456 into "3.46", and with scale 0, the scale of a column that was never
					// given one, a nonzero value keeps its text as given.
					if (d == 0 || col.Scale > 0)
					{
						System.Globalization.NumberFormatInfo myNfi = new System.Globalization.NumberFormatInfo();
						myNfi.NumberDecimalDigits = (int)col.Scale;
						val = d.ToString(myNfi);
					}
				}
                else
                {
                    val = val.ToString();
                }
            } else if (col.DataType == "System.DateTime") {
				val = GetFormatDatetime(val, col);
			}
			return val;
		}
        /// <summary>
        /// Reads one field's value from a bound item as text. An XmlElement is read by attribute
        /// name. A DbDataRecord or DataRowView is read by its indexer, and a missing field there is
        /// ignored and yields "". DBNull from a DbDataRecord becomes "". Other objects go through
        /// DataBinder.Eval. Any other failure is rethrown with the field name added, as in
        /// "message:Price".
        /// </summary>
        private string GetRenderCellText(object dataR, string dataField)
        {
            string c = string.Empty;
            try
            {
                if (dataR != null)
                {
                    if (dataR is XmlElement)
                    {
                        XmlElement dataRow = dataR as XmlElement;
                        XmlAttribute attr = dataRow.Attributes[dataField];
                        if (attr != null)
                        {
                            c = attr.Value;
                        }
                    }
                    else if (dataR is System.Data.Common.DbDataRecord)
                    {
                        System.Data.Common.DbDataRecord drd = dataR as System.Data.Common.DbDataRecord;
                        object obj = null;
                        try
                        {
                            obj = drd[dataField];
                        }
                        catch (Exception ex)
                        {

                        }
                        if (obj != null && !(obj is DBNull))
                        {
                            c = obj.ToString();
                        }
                    }
                    else if (dataR is DataRowView)
                    {
                        DataRowView drd = dataR as DataRowView;
                        object obj = null;
                        try
                        {
                            obj = drd[dataField];
                        }
                        catch (Exception ex)
                        {
                        }
                        if (obj != null)
                        {
                            c = obj.ToString();
                        }
                    }
                    else
                    {
                        object obj = DataBinder.Eval(dataR, dataField);
                        if (obj != null)
                        {
                            c = obj.ToString();
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception(ex.Message + ":" + dataField);
            }
            return c;
        }

        /// <summary>
        /// Chooses a cell's display color in order of precedence: a color set for that cell, then
        /// the row's color, then the column's color. It returns null when none is set.
        /// </summary>
        public string GetLastCellColor(int rowIndex, string colName)
        {
            string color = null;
            color = getCellColor(rowIndex, colName);
            if (color != null) return color;
            color = getRowColor(rowIndex);
            if (color != null) return color;
            color = getColumnColor(colName);
            if (color != null) return color;
            else return null;
        }

        /// <summary>
        /// Stores an error text for a cell under the key "&lt;colName&gt;.error" in the row's
        /// table, creating the table if needed. Appending string.Empty turns a null error into "",
        /// so unlike the color setters this always stores an entry.
        /// </summary>
        [
       EditorBrowsable(EditorBrowsableState.Never)]
        public void setCellError(int rowIndex, string colName, string error)
        {
            error = error + string.Empty;
            string name = colName + ".error";
            Hashtable ht = null;
            if (htRows.ContainsKey(rowIndex))
            {
                ht = (Hashtable)htRows[rowIndex];
                ht[name] = error;
            }
            else
            {
                ht = new Hashtable();
                ht[name] = error;
                htRows[rowIndex] = ht;
            }

        }

        /// <summary>
        /// Sets or clears a cell color under "&lt;colName&gt;.color". A null or empty color removes
        /// an existing entry, and does nothing if there is none, so getCellColor never sees an
        /// empty value stored by this method.
        /// </summary>
        [
        EditorBrowsable(EditorBrowsableState.Never)]
        public void setCellColor(int rowIndex, string colName, string color)
        {
            string name = colName + ".color";
            Hashtable ht = null;
            if (htRows.ContainsKey(rowIndex))
            {
                ht = (Hashtable)htRows[rowIndex];
                if (ht.ContainsKey(name))
                {
                    if (string.IsNullOrEmpty(color))
                    {
                        ht.Remove(name);
                    }
                    else
                    {
                        ht[name] = color;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(color)) return;
                    ht.Add(name,color);
                }

            }
            else
            {
                if (string.IsNullOrEmpty(color)) return;
                ht = new Hashtable();
                ht.Add(name, color);
                htRows[rowIndex] = ht;
            }
        }
        /// <summary>
        /// Returns the stored cell color, or null when the row has no table or the key is absent.
        /// </summary>
        public string getCellColor(int rowIndex, string colName)
        {
            string name = colName + ".color";
            if (!htRows.ContainsKey(rowIndex)) return null;
            Hashtable ht = (Hashtable)htRows[rowIndex];
            if (!ht.ContainsKey(name))
            {
                return null;
            }
            return ht[name].ToString();
        }

        [
        EditorBrowsable(EditorBrowsableState.Never)]
		public void setRowColor(int rowIndex, string color)
		{
			this.setRowControlInfo(rowIndex, "RowColor", color);
		}

        [
        EditorBrowsable(EditorBrowsableState.Never)]
		public void setRowEnableSelect(int rowIndex, bool enable)
		{
			this.setRowControlInfo(rowIndex, "RowEnableSelect", enable.ToString());
		}
		/// <summary>
		/// A row with no stored setting counts as selectable.
		/// </summary>
		public bool getRowEnableSelect(int rowIndex)
		{
			object r= getRowControlInfo(rowIndex, "RowEnableSelect");
			if (r == null) return true;
			return bool.Parse(r.ToString());
		}

		/// <summary>
		/// Writes or clears one setting of one row in htRows, which is keyed by row index and holds
		/// a table per row. A null or empty value removes the key; if neither the row nor the key
		/// exists, nothing is created.
		/// </summary>
		private void setRowControlInfo(int rowIndex, object keyName,string value)
		{
			Hashtable ht = null;
			if (htRows.ContainsKey(rowIndex))
			{
				ht = (Hashtable)htRows[rowIndex];
				if (ht.ContainsKey(keyName))
				{
					if (string.IsNullOrEmpty(value))
					{
						ht.Remove(keyName);
					}
					else
					{
						ht[keyName] = value;
					}
				}
				else
				{
					if (string.IsNullOrEmpty(value)) return;
					ht[keyName] = value;
				}

			}
			else
			{
				if (string.IsNullOrEmpty(value)) return;
				ht = new Hashtable();
				ht[keyName] = value;
				htRows[rowIndex] = ht;
			}
		}
        /// <summary>
        /// Returns the row's stored color, or null when none is set.
        /// </summary>
        public string getRowColor(int rowIndex)
        {
            object r = getRowControlInfo(rowIndex, "RowColor");
            if (r == null) return null;
            return r.ToString();
        }
		/// <summary>
		/// Looks up one setting of one row, and returns null when the row or the key is missing.
		/// </summary>
		private object getRowControlInfo(int rowIndex, object keyName)
		{
			if (!htRows.ContainsKey(rowIndex)) return null;
			Hashtable ht = (Hashtable)htRows[rowIndex];
			if (!ht.ContainsKey(keyName))
			{
				return null;
			}
			return ht[keyName];
		}

		/// <summary>
		/// 设置整列的颜色
		/// </summary>
		/// <param name="colName"></param>
		/// <param name="color"></param>

        public void setColumnColor(string colName, string color)
        {
            string name = "ColumnColor";
            Hashtable ht = null;
            if (!htRows.ContainsKey("Col")) htRows.Add("Col", new Hashtable());
            if (((Hashtable)htRows["Col"]).ContainsKey(name))
            {
                ht = (Hashtable)((Hashtable)htRows["Col"])[name];
                if (ht.ContainsKey(colName))
                {
                    if (string.IsNullOrEmpty(color))
                    {
                        ht.Remove(colName);
                    }
                    else
                    {
                        ht[colName] = color;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(color)) return;
                    ht[colName] = color;
                }

            }
            else
            {
                // A null or empty color for a column with no stored colors changes nothing beyond
                // the empty "Col" entry already added.
                if (string.IsNullOrEmpty(color)) return;
                ht = new Hashtable();
                ht[colName] = color;
                ((Hashtable)htRows["Col"])[name] = ht;
            }
        }
    }
}
