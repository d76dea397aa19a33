/*
 * Part of the SmartGrid control. It keeps the grid's layout, paging, sorting and data-binding
 * settings in ViewState, and it writes the client-side pieces of the grid. Those pieces are hidden
 * template rows for new records, a span of cell editors, XML data islands, hidden state fields and
 * a pager bar. GetDataXml picks a serializer by the runtime type of dataSource, and each of them
 * tags every row with a zero-based rowNo and a RowState. OrganizeXml also gathers the original
 * values of modified rows into originalRowsXml, which RenderValueHtml later writes into the _m
 * hidden field. The pager links post back "Page:n" arguments to this control.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing.Design;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml;


namespace ObneLin.UI.WebControls
{
	/// <summary >
	/// SmartGrid provides smart grid function like Excel's sheet, 
	/// it can be as an Excel view, and sort or edit in client. It will reduce net load.
	/// SmartGrid inherits from WebControl, so SmartGrid provides all 
	/// the properties, methods, and events that WebControl supports.
	/// SmartGrid also supports cells' autofill, users 
	/// can autofill cells in rectangle with the same value.
	/// </summary>
	/// <example>
	///	<code>
	///	SmartGrid1.DataSource = DataSource;                                                                      
	///	SmartGrid1.PageSize =3 ;                                                                                
	///	SmartGrid1.AllowPaging=true;
	///	SmartGrid1.DataBind();
	///	<html>
	///		<body>
	///		    <CC1:SmartGrid id="SmartGrid1" runat="server">
	///			<Columns>
	///			<CC1:SmartGridColumn ColumnName="ename" HeaderText="Name">
	///			</CC1:SmartGridColumn>
	///			<CC1:SmartGridColumn ColumnName="sal" DisplayIndex="1" HeaderText="Salary">
	///			</CC1:SmartGridColumn>
	///			<CC1:SmartGridColumn ColumnName="hiredate" DisplayIndex="2" HeaderText="Hire Date">
	///			</CC1:SmartGridColumn>
	///			</Columns>
	///       </CC1:SmartGrid>
	///		</body>
	///	</html>
	///	</code>
	/// </example>
	public partial class SmartGrid :WebControl, IPostBackEventHandler, IPostBackDataHandler 
	{
        /// <summary >
        /// Get or set an XmlElement, which used to create a new record
        /// in client.
        /// </summary>
        [
		DefaultValue(true),
        LocalizedDescription("LD_RowXml"),
		Category("Behavior")
		]
        public XmlElement RowXml
        {
            get
            {
                return rowXml;
            }

            set
            {
                rowXml = value;
            }
        }

        /// <summary >
        /// Get or set the height of grid row.
        /// </summary>
        [ Category("Layout"),
        LocalizedDescription("LD_RowHeight"),
        DefaultValue(typeof(Unit), "20")
        ]
        public Unit RowHeight
        {
            get
            {
                // A missing ViewState entry yields the 20-pixel default, which matches the
                // DefaultValue attribute so the designer does not persist it.
                Object o = ViewState["RowHeight"];
                return (o == null)? Unit.Pixel(20) :(Unit)o;
            }
            
            set
            {
                // Only negative values are rejected, so a zero height is accepted; the throw
                // happens before the store, so ViewState keeps the previous value.
                if(value.Value < 0) 
                {
                    throw new System.ArgumentOutOfRangeException("value");
                }
                ViewState["RowHeight"] = value;
            }
        }

        /// <summary >
        /// Get or set the width of row header column.
        /// </summary>
        [ Category("Layout"),
        LocalizedDescription("LD_RowHeaderWidth"),
        DefaultValue(typeof(Unit), "30")
        ]
        public Unit RowHeaderWidth
        {
            get
            {
                object o = ViewState["RowHeaderWidth"];
                return (o == null) ? Unit.Pixel(30) :(Unit)o;
            }

            set
            {
                // Same rule as RowHeight: a negative width throws and leaves the stored value
                // unchanged, zero is allowed, and an unset value reads as 30 pixels.
                if(value.Value < 0) 
                {
                    throw new System.ArgumentOutOfRangeException("value");
                }
                ViewState["RowHeaderWidth"] = value;
            }
        }

        /// <summary >
        /// Get or set the width of select column.
        /// </summary>
        [
        LocalizedDescription("LD_SelectColumnWidth"), 
        Category("Layout"),
        DefaultValue(typeof(Unit), "30")
        ]
        public Unit SelectColumnWidth
        {
            get
            {
                object o = ViewState["SelectColumnWidth"];
                return (o == null)? Unit.Pixel(30) :(Unit)o;
            }
            
            set
            {
                // Negative widths throw before anything is stored; an unset entry reads back as 30
                // pixels.
                if(value.Value < 0) 
                {
                    throw new System.ArgumentOutOfRangeException("value");
                }
                ViewState["SelectColumnWidth"] = value;
            }
        }

        /// <summary >
        /// Get whether or not allowing page.(This property is always
        /// used with AllowCustomPaging, if user write private paging 
        /// logic ,make AllowCustomPaging=true, else make it =false)
        /// </summary>
        [
        DefaultValue(false),
        LocalizedDescription("LD_AllowPaging"), 
        LocalizedCategory("LC_Paging")
        ]
        public virtual bool AllowPaging
        {
            get
            {
                // An unset flag reads as false, so paging is off until a value is stored.
                object o = ViewState["AllowPaging"];
                return (o == null)? false :(bool)o;
            }

            set
            {
                ViewState["AllowPaging"] = value;
            }
        }

        /// <summary>
        /// Get Whether or not allowing user write private paging logic.
        /// </summary>
        [
        DefaultValue(false),
        LocalizedDescription("LD_AllowCustomPaging"), 
        LocalizedCategory("LC_Paging")
        ]
        public virtual bool AllowCustomPaging
        {
            get
            {
                // An unset flag reads as false.
                object o = ViewState["AllowCustomPaging"];
                return (o == null)? false :(bool)o;
            }

            set
            {
                ViewState["AllowCustomPaging"] = value;
            }
        }

        /// <summary >
        /// Get or set the numbers of inscreased records in one page
        /// </summary>
        [
        DefaultValue(10),
        LocalizedDescription("LD_PageSize"), 
        LocalizedCategory("LC_Paging")
        ]
        public int PageSize
        {
            get
            {
                Object o = ViewState["PageSize"];
                // With no stored value each page holds 10 rows.
                return (o == null) ? 10 : (int)o;
            }
            set
            {
                // At least one row per page is enforced here, so values 0 and below throw and the
                // old size stays.
                if(value < 1) 
                {
                    throw new System.ArgumentOutOfRangeException("value");
                }
                ViewState["PageSize"] = value;
            }
        }

        /// <summary >
        /// Get or set current page index 
        /// </summary>
        [
        DefaultValue(0), 
        Browsable(false), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        LocalizedCategory("LC_Paging")
        ]
        public int CurrentPageIndex
        {
            get
            {
                Object o = ViewState["CurrentPageIndex"];
                // Page indexes are zero-based and default to the first page.
                return (o == null) ? 0 : (int)o;
            }
            set
            {
                // Only negative indexes are rejected; nothing here checks the value against
                // PageCount.
                if(value < 0) 
                {
                    throw new System.ArgumentOutOfRangeException("value");
                }
                ViewState["CurrentPageIndex"] = value;
            }
        }

        /// <summary >
        /// Get current Total PageCount
        /// </summary>
        [
        Browsable(false), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        LocalizedCategory("LC_Paging")
        ]
        public int PageCount
        {
            get
            {
                Object o = ViewState["PageCount"];
                // An unset count reads as 1 rather than 0, so a grid that never stored a count
                // behaves as a single page.
                return (o == null) ? 1 : (int)o;
            }
            set
            {
                // Zero is accepted here, unlike PageSize; RenderPagerHtml disables the GO link
                // when the count is 0.
                if(value < 0) 
                {
                    throw new System.ArgumentOutOfRangeException("value");
                }
                ViewState["PageCount"] = value;
            }
        }

        /// <summary >
        /// Get total record counts in one report 
        /// </summary>
        [
        Browsable(false), 
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), 
        LocalizedDescription("LD_VirtualItemCount"),
        LocalizedCategory("LC_Paging")
        ]
        public virtual int VirtualItemCount
        {
            get
            {
                Object o = ViewState["VirtualItemCount"];
                // Unset means zero records.
                return (o == null)? 0 : (int)o;
            }
            set
            {
                if(value < 0) 
                {
                    throw new System.ArgumentOutOfRangeException("value");
                }
                ViewState["VirtualItemCount"] = value;
            }
        }

        /// <summary>
        /// get or set the key field of the data source
        /// </summary>
        [
        DefaultValue(""),
        LocalizedDescription("LD_DataKeyField"), 
        Category("Data")
        ]
        public virtual string DataKeyField
        {
            get
            {
                Object o = ViewState["DataKeyField"];
                // A missing key field comes back as an empty string, never null.
                return (o == null)? String.Empty :(String)o;
            }
            set
            {
                ViewState["DataKeyField"] = value;
            }
        }


        /// <summary>
        /// Get or set db member name
        /// </summary>
        [
        DefaultValue(""),
        LocalizedDescription("LD_DataMember"), 
        Category("Data")
        ]
        public string DataMember
        {
            get
            {
                Object o = ViewState["DataMember"];
                // Like DataKeyField, an unset member reads as an empty string.
                return (o == null)? String.Empty :(string)o;
            }
            set
            {
                ViewState["DataMember"] = value;
            }
        }

        /// <summary>
        /// PageIndexChanged event
        /// </summary>
        public event SmartGridPageChangedEventHandler PageIndexChanged
        {
            add
            {
                // Subscribers are combined into the private pageChangedHandler delegate, which
                // OnPageIndexChanged invokes.
                pageChangedHandler += value;
            }
            remove
            {
                pageChangedHandler -= value;
            }
        }

        /// <summary >
        /// Raises the PageIndexChanged event.
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnPageIndexChanged(SmartGridPageChangedEventArgs e)
        {
            // With no subscribers the delegate is null, so raising the event does nothing.
            if(pageChangedHandler!=null)
            {
                pageChangedHandler(this, e);
            }
        }

        /// <summary >
        /// Define sorting way, Client will sort data in client, 
        /// Server will fetch data from server each time when clicking to sort.
        /// </summary>
        [
        DefaultValue(SortOption.Client),
        LocalizedDescription("LD_SortOption"), 
        Category("Behavior")
        ]
        public SortOption SortOption
        {
            get
            {
                Object o = ViewState["SortOption"];
                // Unset sorting falls back to Client, matching the DefaultValue attribute.
                return (o == null)? SortOption.Client :(SortOption)o;
            }
            set
            {
                ViewState["SortOption"] = value;
            }
        }

        /// <summary>
        /// ColumnSort event
        /// </summary>
        public event SmartGridSortEventHandler ColumnSort
        {
            add
            {
                // Handlers are kept in the sortHandler delegate field.
                sortHandler += value;
            }
            remove
            {
                sortHandler -= value;
            }
        }

        /// <summary>
        /// Raised before the pager is rendered; a handler returning true replaces the default pager links.
        /// </summary>
        public event RenderPagerEventHandler OnRenderingPager
        {
            add
            {
                // The combined handler's bool result is read in RenderPagerHtml; with several
                // subscribers only the last one's return value counts.
                renderPagerHandler += value;
            }
            remove
            {
                renderPagerHandler -= value;
            }
        }

        /// <summary>
        /// Render grid width use row attribute
        /// </summary>
        /// <param name="output"></param>
        private void RenderRowSchemeHtml(HtmlTextWriter output) 
        {
            // Builds a hidden table, ClientID_rowscheme, holding one template row with a cell per
            // column in Columns order. Embedding columns render their control inside the cell, and
            // other cells hold a non-breaking space.
            SmartGridColumnCollection columnCollection = Columns;
            string cellStyle = CellStyleName;
            string amountCellStyle = AmountCellStyleName;
            output.Write("<table id=\"" + base.ClientID + "_rowscheme\" style=\"DISPLAY:none\">");
            output.Write("<tr HEIGHT=\"" + RowHeight + "\" class=\"" + RowStyleName +"\">");
            // The TableBorder attribute is read once; when it is absent the cells get no inline
            // border style.
            string border = Attributes["TableBorder"];
            foreach(SmartGridColumn smartGridColumn in columnCollection) 
            {
                // Embedding is tested before ShowAmountLine, so a column that is both embedding
                // and amount-lined uses CellStyleName and renders its control, not the amount
                // style.
                if (smartGridColumn.EditMode == EditMode.Embedding)
                {
                    output.Write("<td class=\"" + cellStyle + "\"");
                    if (border != null)
                    {
                        // Only the right and bottom borders take the TableBorder value and top and
                        // left are zeroed, so adjacent cells share a single border line.
                        output.Write(" style=\"border-top:0px;border-left:0px;border-right:" + border + ";border-bottom:" + border + "\"");
                    }
                    output.Write("><" + TDChildTag + ">");
                    smartGridColumn.Render(output);
                    output.Write("</" + TDChildTag + "></td>");
                }
                else if(smartGridColumn.ShowAmountLine)
                {
                    output.Write("<td class=\"" + amountCellStyle + "\"");
                    if (border != null)
                    {
                        output.Write(" style=\"border-top:0px;border-left:0px;border-right:" + border + ";border-bottom:" + border + "\"");
                    }
                    output.Write("><"+TDChildTag+">&nbsp;</"+TDChildTag+"></td>");
                }
                else
                {
                    output.Write("<td class=\"" + cellStyle + "\"");
                    if (border != null)
                    {
                        output.Write(" style=\"border-top:0px;border-left:0px;border-right:" + border + ";border-bottom:" + border + "\"");
                    }
                    output.Write("><" + TDChildTag + ">&nbsp;</" + TDChildTag + "></td>");
                }
            }
            output.Write("</tr>");
            output.Write("</table>");
        }

        /// <summary>
        /// Render grid width frozen row attribute.
        /// </summary>
        private void RenderFrozenRowSchemeHtml(HtmlTextWriter output) 
        {
            // Reads the frozenColumns field directly, which may be null; the loop below is guarded
            // for that.
            SmartGridColumnCollection frozenColumnCollection = this.frozenColumns;
            string cellStyle = FrozenCellStyleName;

            output.Write("<table id=\"" + base.ClientID + "_prowscheme\" style=\"DISPLAY:none\">");
            // The frozen template row takes the same height as the scrolling template so the two
            // halves line up.
            output.Write("<TR  class=\"" + frozenRowStyleName + "\" HEIGHT=\"" + RowHeight + "\">");
            string border = Attributes["TableBorder"];
            // Row header and select-column placeholder cells come before the frozen columns, in
            // that order, when they are visible.
            if(RowHeaderVisible) 
            {
                output.Write("<td class=\"" + RowHeaderCellStyleName + "\"");
                if (border != null)
                {
                    output.Write(" style=\"border-top:0px;border-left:0px;border-right:" + border + ";border-bottom:" + border + "\"");
                }
                output.Write("><" + TDChildTag + ">&nbsp;</" + TDChildTag + "></td>");
            }
            if(SelectColumnVisible) 
            {
                // The select-column cell reuses the row header style and gets no TableBorder
                // inline style.
                output.Write("<td class=\"" + RowHeaderCellStyleName + "\"><" + TDChildTag + ">&nbsp;</" + TDChildTag + "></td>");
            }
            if(frozenColumnCollection != null) 
            {
                foreach(SmartGridColumn smartGridColumn in frozenColumnCollection)
                {
                    // A column named MultiSelect is handled first: it always renders its control
                    // on a white background, whatever its EditMode.
                    if(smartGridColumn.ColumnName == "MultiSelect")
                    {
                        output.Write("<td class=\"" + cellStyle + "\" style=\"BACKGROUND-COLOR: white\"><" 
                            + TDChildTag +">");
                        smartGridColumn.Render(output);
                        output.Write("</" + TDChildTag + "></td>");
                        continue ;
                    }
                    if(smartGridColumn.EditMode == EditMode.Embedding)
                    {
                        output.Write("<td class=\"" + cellStyle + "\"><" 
                            + TDChildTag + ">");
                        smartGridColumn.Render(output);
                        output.Write("</" + TDChildTag + "></td>");
                        continue ;
                    }
                    // Any other frozen column gets an empty cell; frozen cells never receive the
                    // TableBorder style.
                    output.Write("<td class=\"" + cellStyle + "\"><" + 
                                 TDChildTag + ">&nbsp;</" + TDChildTag + "></td>");

                }
            }
            output.Write("</tr>");
            output.Write("</table>");
        }


        /// <summary>
        /// Render editing span,include editors of all cells.
        /// </summary>
        private void RenderEditorsHtml(HtmlTextWriter output) {
            // j is incremented before the Embedding check, so it is the one-based position in
            // Columns counting skipped columns. For example, if column 1 is embedding and column 2
            // has an editor, column 2's table is ClientID_col_2.
            int j = 0;
            SmartGridColumnCollection columnCollection = Columns;
                        
            output.Write("<span id=\"" + base.ClientID + "_editors\" class=\"Grid-EditerPart\">");
            foreach(SmartGridColumn smartGridColumn in columnCollection) {
                j++;
                // Embedding columns are skipped here because their controls are already rendered
                // inside the template rows.
                if(smartGridColumn.EditMode == EditMode.Embedding) 
                {
                    continue;
                }
                // An editor table is emitted only when the column has a server control editor or
                // non-empty HTML editor markup; the tables start hidden.
                if(smartGridColumn.ControlEditor != null || smartGridColumn.HtmlEditor.Length > 0)
                {
                    output.Write("<table id=\"" + base.ClientID + "_col_" + j + "\"" + " class=\"e\" style='display:none'><tr><td style=\"vertical-align:middle\">");
                    smartGridColumn.Render(output);
                    output.Write("</td></tr></table>");
                        
                }
            }
            output.Write("</span>");
        }
        /// <summary >
        /// Get data from datasource and convert it into Xml.
        /// </summary>
        /// <returns></returns>
        private string GetDataXml() 
        {
            // Only the not-Visible path prepares pagedDataSource here; the Count check below reads
            // it, so on the Visible path it must already be set.
            if(!Visible)
            {
                EnsurePagedDataSource();
            }
            // A null source or an empty page falls through to the default-row branch at the end.
            if((dataSource != null) && pagedDataSource.Count > 0) {
                if(dataSource is XmlElement) 
                {
                    int i = 0;
                    // Each child node is enumerated as an XmlElement, so the element is expected
                    // to hold only element children. The caller's element is changed in place, and
                    // all of its children are serialized, not just the current page.
                    XmlElement xe = dataSource as XmlElement;
                    XmlNodeList xl = xe.ChildNodes;
                    foreach(XmlElement xr in xl)
                    {
                        // rowNo counts from 0 in document order and every row starts as Unchanged.
                        xr.SetAttribute("rowNo",i.ToString());
                        xr.SetAttribute("RowState","Unchanged");
                        i++;
                    }
                    return xe.OuterXml;
                } 
                else if(dataSource is DataTable || dataSource is DataView || dataSource is DataSet)
                {
                    return GetDataTableXml();
                }
                else if(dataSource is IDataReader) 
                {
                    // An IDataReader can be read only once and forward only. The row XML is
                    // therefore built into DataReaderXml only on the pass where the grid is not Visible.
                    // Later calls return that cached document, so DataReaderXml must already be set by
                    // then.
                    if(!Visible)
                    {
                        // Field names come from the reader's schema table, one per ColumnName row,
                        // and are kept in DataReaderFields.
                        ArrayList drFields = new ArrayList();
                        IDataReader idr = (IDataReader)dataSource;
                        DataTable dt = idr.GetSchemaTable();
                        foreach(DataRow dr in dt.Rows)
                        {
                            drFields.Add(dr["ColumnName"].ToString());
                        }
                        DataReaderFields = drFields;
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml("<?xml version='1.0' ?><data/>");
                        // Rows come from pagedDataSource, so only the current page is serialized,
                        // numbered from 0 within that page.
                        IEnumerator enumer = pagedDataSource.GetEnumerator();
                        int i = 0;
                        while(enumer.MoveNext())
                        {
                            XmlElement xe = doc.CreateElement("row");
                            xe.SetAttribute("rowNo",i.ToString());
                            xe.SetAttribute("RowState","Unchanged");
                            foreach(string rowName in drFields)
                            {
                                // Each value is the rendered cell text, then passed through
                                // GetFormatDatetime with the column of the same name.
                                string value = GetRenderCellText(enumer.Current,rowName);
                                value = GetFormatDatetime(value,Columns.FromColumnName(rowName));
                                xe.SetAttribute(rowName,value);
                            }
                            doc.DocumentElement.AppendChild(xe);
                            i++;
                        }
                        DataReaderXml = doc;
                    }
                    return DataReaderXml.OuterXml;
                }
                else 
                {                 
                    return GetDataCollectionXml();
                }
            } 
            else
            {
                // Empty data still yields a valid document with root element detail. It holds one
                // Added row when isRenderDefaultRow is set and is otherwise just an empty detail
                // element.
                string defaultRow = string.Empty;
                if (isRenderDefaultRow) 
                {
                    if(RowXml!= null) 
                    {
                        // The template is cloned so setting RowState does not alter RowXml itself,
                        // which RenderRowXml writes out separately.
                        XmlElement el = (XmlElement)RowXml.Clone();
                        el.SetAttribute("RowState","Added");
                        defaultRow = el.OuterXml;
                    }
                    else 
                    {
                        defaultRow = "<row RowState='Added'/>";
                    }
                }
                return "<detail>" + defaultRow + "</detail>";
            }
        }

        /// <summary >
        /// Render Xml on page.
        /// </summary>
        private void RenderDataXml(HtmlTextWriter output) 
        {
            // The data island's id is ClientID_data; the document from GetDataXml is written
            // unescaped between the tags.
            output.Write("<XML ID=\"" + base.ClientID + "_data\">");
            output.Write(GetDataXml());
            output.Write("</XML>");
        }

        /// <summary>
        /// Convert DataSource into Xml string,if dataSource is IEnumerable or 
        /// IListSource
        /// </summary>
        /// <returns>Xml string in client</returns>
        private string GetDataCollectionXml() 
        {
            // Field names come from the item properties of dataSource, keeping only bindable
            // types. If no properties are found, the names of Columns and then FrozenColumns are
            // used instead.
            ArrayList drFields = new ArrayList();
            System.ComponentModel.PropertyDescriptorCollection props =
                DataSourceHelper.GetItemProperties(dataSource, new PropertyDescriptor[0]);

            if(props != null && props.Count != 0) 
            {
                foreach (PropertyDescriptor myProperty in props) 
                {
                    Type type = myProperty.PropertyType;
                    // Properties whose type BaseDataList.IsBindableType rejects, such as nested
                    // objects or collections, produce no attribute.
                    if (!BaseDataList.IsBindableType (type)) { // not a simple data type
                        continue;
                    }
                    drFields.Add(myProperty.Name);
                }
            }
            else
            {
                SmartGridColumnCollection columnCollection = Columns;
                if(columnCollection != null)
                {
                    foreach(SmartGridColumn n in columnCollection)
                    {
                        // A name present in both Columns and FrozenColumns is added twice; the
                        // second SetAttribute just overwrites the same attribute with the same
                        // value.
                        drFields.Add(n.ColumnName);
                    }
                }
                columnCollection = FrozenColumns;
                if(columnCollection != null) 
                {
                    foreach(SmartGridColumn n in columnCollection) 
                    {
                        drFields.Add(n.ColumnName);
                    }
                }
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<?xml version='1.0' ?><data/>");
            XmlElement docElement = doc.DocumentElement;
            // Only the current page is enumerated, and rowNo restarts at 0 for each page.
            IEnumerator enumer = pagedDataSource.GetEnumerator();
            int i = 0;
            while(enumer.MoveNext())
            {
                XmlElement xe = doc.CreateElement("row");
                foreach(string rowName in drFields) 
                {
                    // Field values are set before rowNo and RowState, so a source field with
                    // either name is overwritten by them; unlike the other paths, no date
                    // formatting is applied here.
                    xe.SetAttribute(rowName,GetRenderCellText(enumer.Current, rowName));
                    
                }
                xe.SetAttribute("rowNo",i.ToString());
                xe.SetAttribute("RowState","Unchanged");
                i++;
                docElement.AppendChild(xe);
            }
            return doc.OuterXml;
        }

        /// <summary >
        /// Convert DataSource into Xml string, if dataSource is Datatable,Dataview
        /// or DataSet.
        /// </summary>
        /// <returns>Xml string in client</returns>
        private string GetDataTableXml() {
            // Column definitions come from GetTableFromTabularSource. When smartCreated is set,
            // every row of dataSource is serialized, and only if dataSource is itself a DataTable.
            // Otherwise the rows come from the paged view.
            DataTable dt = GetTableFromTabularSource();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<?xml version='1.0' ?><data/>");
            XmlElement ell = doc.DocumentElement;
            DataColumnCollection dcs = dt.Columns;
            int j = 0;
            if(smartCreated) 
            {
                // A DataView or DataSet source gives null here, so in the smartCreated case no
                // rows are appended and the document is an empty data element.
                DataTable tmpDataTable = dataSource as DataTable;
                if(tmpDataTable != null) 
                {
                    foreach(DataRow tmpDataRow in tmpDataTable.Rows) 
                    {
                        OrganizeXml(dcs, tmpDataRow, ell, doc, j);
                        j++;
                    }
                }
            } 
            else
            {
                IEnumerator enumer = pagedDataSource.GetEnumerator();
                while(enumer.MoveNext()) 
                {
                    // The paged items are cast to DataRowView, so the paged source must enumerate
                    // a view of the table.
                    DataRowView drv = (DataRowView)enumer.Current;
                    DataRow r = drv.Row;
                    OrganizeXml(dcs, r, ell, doc, j);
                    j++;     
                }
            } 
            return doc.OuterXml;
        }

        /// <summary>
        /// organize Xml for DataTable,Dataset,and Dataview,as they are so similar 
        /// ,so make a general function.
        /// </summary>
        /// <param name="columns"></param>
        /// <param name="r"></param>
        /// <param name="el"></param>
        /// <param name="doc"></param>
        /// <param name="i"></param>
        private void OrganizeXml(DataColumnCollection columns, DataRow r, XmlElement el, XmlDocument doc, int i) 
        {
            // Builds one row element from a DataRow, appends it to el, and, when editable, records
            // the original values of a Modified row under the same rowNo.
            XmlElement elRecord = doc.CreateElement("row");
            // A Deleted row has no current version, so its values are read from the Original
            // version and no date formatting is applied.
            if(r.RowState == DataRowState.Deleted) 
            {
                 
                foreach(DataColumn column in columns)
                {
                    elRecord.SetAttribute(column.ColumnName,r[column.ColumnName,DataRowVersion.Original].ToString());
                }    
            }
            else
            {
                foreach(DataColumn column in columns)
            	{
                    string columnValue = r[column.ColumnName].ToString();
                    // Each value is formatted by GetFormatDatetime, using the grid column of the
                    // same name.
                    columnValue = GetFormatDatetime(columnValue,Columns.FromColumnName(column.ColumnName));
                    elRecord.SetAttribute(column.ColumnName,columnValue);
                }    
            }
            elRecord.SetAttribute("rowNo", i.ToString());
            // RowState is written by its enum name, e.g. Added, Modified, Deleted or Unchanged,
            // which the client uses to track the state of each row.
            elRecord.SetAttribute("RowState", r.RowState.ToString());
            
            // A fresh document starts with the first row, so the originals of every modified row
            // of the page are kept.
            if(!smartCreated && i == 0) 
            {
                // In the paged case, row 0 begins a new document, so originals gathered on an
                // earlier pass are dropped. With smartCreated set, this reset does not happen.
                originalRowsXml = null;
            }
            // Original values of modified rows are kept in a separate document under originalRowsXml, matched
            // to the displayed row by the same rowNo. It is written to the _m hidden field and is
            // not built when the grid is ReadOnly.
            if(!(ReadOnly)) 
            {
                if(r.RowState == DataRowState.Modified) 
                {
                    // The originals document is created lazily on the first Modified row, so a
                    // page without changes leaves originalRowsXml null.
                    if(originalRowsXml == null) 
                    {
                        XmlDocument docChange = new XmlDocument();
                        docChange.LoadXml("<?xml version='1.0' ?><data/>");
                        originalRowsXml = docChange.DocumentElement;
                    }
                    XmlElement modified = originalRowsXml.OwnerDocument.CreateElement("row");
                    foreach(DataColumn column in columns) 
                    {
                        // Originals are written raw by column name, without date formatting. For
                        // example, a salary changed from 100 to 120 appears as 120 in the data
                        // island and as 100 here.
                        modified.SetAttribute(column.ColumnName,r[column,DataRowVersion.Original].ToString());
                    }
                    modified.SetAttribute("rowNo",i.ToString());
                    originalRowsXml.AppendChild(modified);
                }
            }
            el.AppendChild(elRecord);
        }
        
        /// <summary>
        /// Render Row use Xml.
        /// </summary>
        /// <param name="output">HtmlTextWriter，output html on client</param>
        private void RenderRowXml(HtmlTextWriter output)
        {
            // The new-row template island is ClientID_row; without RowXml it falls back to an
            // empty row element.
            output.Write("<XML id=\"" + base.ClientID + "_row\">");
            if(RowXml != null)
            {
                output.Write(RowXml.OuterXml);
            }
            else
            {
                output.Write("<row/>");
            }
            output.Write("</XML>");
        }

        /// <summary>
        /// Render hidden input on client,used to store grid info, such as 
        /// row's attribute etc.
        /// </summary>
        /// <param name="output">HtmlTextWriter，output html on client</param>
        private void RenderValueHtml(HtmlTextWriter output) 
        {
            // Five hidden fields are posted with the form: the main UniqueID field, _d and _s
            // start empty, _cv carries clientView, and _m carries the original-row document.
            output.Write("<input type=\"hidden\"  name=\"" + UniqueID + "\"" + "   id=\"" + base.ClientID + "\"" + " value=\"\" />");
            output.Write("<input type=\"hidden\"  name=\"" + UniqueID + "_d\"" + "   id=\"" + base.ClientID + "_d\"" + " value=\"\" />");
            output.Write("<input type=\"hidden\"  name=\"" + UniqueID + "_s\"" + "   id=\"" + base.ClientID + "_s\"" + " value=\"\" />");
            output.Write("<input type=\"hidden\"  name=\"" + UniqueID + "_cv\"" + "   id=\"" + base.ClientID + "_cv\" value=\""+ clientView + "\" />");
            // With no modified rows, _m holds an empty data document rather than nothing.
            string dsXml = originalRowsXml == null? "<?xml version='1.0'?><data/>" : originalRowsXml.OwnerDocument.OuterXml;
            // At runtime, when there is no Site, the XML is HTML-encoded so its quotes and angle
            // brackets do not end the value attribute. At design time it is written as is.
            if(Site == null)
            {
                dsXml = Page.Server.HtmlEncode(dsXml);
            }
            output.Write("<input type=\"hidden\"  name=\"" + UniqueID + "_m\"" + "   id=\"" + base.ClientID + "_m\"" + " value=\"" + dsXml + "\" />");
        }

        /// <summary>
        /// Determine whether or not pagebar is at top or bottom, and render.
        /// </summary>
        /// <param name="output">HtmlTextWriter，output html on client</param>
        /// <param name="isTop">bool, true  pagebar is top,  false is bottom</param>
        private void RenderPagerHtml(HtmlTextWriter output, bool isTop) 
        {
            // The pager's rule is drawn on the side facing the grid: the bottom border for a top
            // pager and the top border for a bottom one.
            output.Write("<table border=0  class=\"" + PagerStyleName + "\" style=\"" +
                         ((isTop)?"border-bottom":"border-top") +":1px solid;\" " +
                         " cellspacing=\"0\" cellpadding=\"0\" width=\"100%\" height=\"100%\">");
            output.Write("<tr>");                        
            output.Write("<td id=\"" + base.ClientID + "_PagerC\" align=\"" + PagerHorizontalAlign.ToString().ToLower() + "\" >");
            bool canceled = false;
            // The handler's bool result decides whether the default links are written; the
            // surrounding table and cell are emitted either way.
            if (renderPagerHandler != null) 
            {
                EventArgs e = new System.EventArgs();
                
                canceled = renderPagerHandler(output, this, e);
            }
            if(!canceled) 
            {
                string javaScriptStart = String.Empty;
                // Writes First, Prev, Next and Last as postbacks with Page:0, Page:index-1,
                // Page:index+1 and Page:PageCount-1. First and Prev are disabled at index 0, and
                // Next and Last at index PageCount-1 or above. With index 2 of 5 pages they post
                // Page:0, Page:1, Page:3 and Page:4. GO reads the box after it and posts its value
                // minus one, so typing 4 posts Page:3. The box shows index+1, or the index itself
                // when it equals PageCount. Each onclick returns false if the link or the grid
                // element is disabled.
                output.Write("<a href=\"javascript:" + javaScriptStart + Page.GetPostBackClientEvent(this,"Page:0") +";\"" + 
                ((CurrentPageIndex == 0)?" disabled class=\"" + PagerLinkDisabledStyleName + "\"":String.Empty) +
                " onclick=\"javascript:if(this.disabled||"+ClientID+".disabled) return false;\"  >"+
                                SR.GetString("FirstPage") +"</a>&nbsp;" +
                            "<a href=\"javascript:" + javaScriptStart + Page.GetPostBackClientEvent(this,"Page:" + (CurrentPageIndex -1) + String.Empty) +";\"" +
                (CurrentPageIndex == 0 ? " disabled class=\""+PagerLinkDisabledStyleName +"\"" : String.Empty) +
                "  onclick=\"javascript:if(this.disabled||"+ClientID+".disabled) return false;\"  >" +
                                SR.GetString("PrevPage") +"</a>&nbsp;" +
                            "<a href=\"javascript:" + javaScriptStart + Page.GetPostBackClientEvent(this,"Page:" + (CurrentPageIndex +1) + String.Empty) +";\"" + 
                (CurrentPageIndex >= PageCount - 1 ? " disabled class=\"" + PagerLinkDisabledStyleName + "\"" : String.Empty) +
                "  onclick=\"javascript:if(this.disabled||"+ClientID+".disabled) return false;\"  >"+
                                SR.GetString("NextPage") +"</a>&nbsp;"+
                            "<a href=\"javascript:" + javaScriptStart + Page.GetPostBackClientEvent(this,"Page:" + (PageCount -1)) +";\"" + 
                (CurrentPageIndex >= PageCount - 1 ? " disabled class=\"" + PagerLinkDisabledStyleName + "\"" : String.Empty) +
                "  onclick=\"javascript:if(this.disabled||"+ClientID+".disabled) return false;\"  >" +
                            SR.GetString("LastPage") + "</a>&nbsp;" +
                            "<a href=\"\" " + ((PageCount == 0) ? " disabled " : " ") +
                " onclick=\"javascript:if(this.disabled||"+ClientID+".disabled||this.nextSibling.value=='') return false;" +
                            javaScriptStart + "__doPostBack('" + UniqueID + "','Page:' +" +
                            "(this.nextSibling.value-1));return false;\"  >" + 
                            SR.GetString("LT_GO") + "</a><input type=text name=\"" + UniqueID + "_gov\" id=\"" + base.ClientID + "_gov\" STYLE = \"ime-mode:disabled;width:30px\" " +
                            "value=\"" + ((CurrentPageIndex == PageCount) ? CurrentPageIndex : CurrentPageIndex  + 1 ) +"\"  onpaste=\"javascript:return false;\" onkeydown=\"javascript:event.cancelBubble=true\" onselectstart=\"javascript:event.cancelBubble =true;event.returnValue=true;\"/>" 
                            + SR.GetString("Page") + " &nbsp;&nbsp;" 
                            + SR.GetString("PageIndexCount", CurrentPageIndex + 1, PageCount));
            }
            output.Write("</td>");
            output.Write("</tr>");
            output.Write("</table>");
        }
    }                        
}
