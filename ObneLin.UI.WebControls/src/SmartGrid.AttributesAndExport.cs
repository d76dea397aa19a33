/*
 * Builds the HTML attributes that configure the grid on the client, and exports the grid as an
 * Excel download. Three builders read the same grid properties. RenderAttributes writes them
 * straight to the HtmlTextWriter under readable names. RenderAttributesSecret writes most of them
 * under short names and attaches a different behavior file. RawAttributesToMiddle copies the
 * control's own Attributes into the shared extendAttributes dictionary and then passes the grid
 * settings to a TempWriter built over that dictionary, which ConcatMiddleToRawAttributes later
 * serializes into a single __ExtAtt attribute. Export2Excel sets the response headers, renders the
 * grid into a string through Render2Excel and ends the response, while Render gives an unsized
 * grid a 100% width before the base WebControl rendering.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Drawing;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Design;
using System.Text;
using System.IO;

namespace ObneLin.UI.WebControls
{
    public partial class SmartGrid : WebControl, IPostBackEventHandler, IPostBackDataHandler
    {

        #region Properties

        /// <summary>
        /// Raw Attributes to ExtendAttributes
        /// </summary>
        private void RawAttributesToMiddle()
        {
            // Copies the control's declared attributes into extendAttributes, skipping style and
            // value in any letter case. Null values are skipped. A key already in the dictionary
            // keeps its earlier value, so calling this again adds only keys that are new.
            foreach (var item in Attributes.Keys)
            {
                if (!item.ToString().Equals("style", StringComparison.CurrentCultureIgnoreCase)
                    && !item.ToString().Equals("value", StringComparison.CurrentCultureIgnoreCase))
                {
                    if (Attributes[item.ToString()] != null)
                    {
                        if (!extendAttributes.ContainsKey(item.ToString()))
                        {
                            // The value is stored as its ToString text, so whatever was in
                            // Attributes reaches the dictionary as a string.
                            extendAttributes.Add(item.ToString(), Attributes[item.ToString()].ToString());
                        }
                    }
                }
            }
            // The writer is built over the dictionary just filled, and it gets the same attribute
            // names and values that RenderAttributes writes to the page. The TableBorder step
            // below appears only in this method.
            TempWriter writer = new TempWriter(extendAttributes);
            writer.AddAttribute("class", this.GridStyleName);
            writer.AddAttribute("onselectstart", "javascript:return false;");
            writer.AddAttribute("oncontextmenu", "javascript:return false;");
            writer.AddAttribute("swID", this.ClientID);
            // Here the Name key is passed as the text of the enum member's name, while
            // RenderAttributes passes the enum value itself.
            writer.AddAttribute(HtmlTextWriterAttribute.Name.ToString(), this.UniqueID);
            writer.AddAttribute("imgAsc", this.ImgAsc);
            writer.AddAttribute("imgDesc", this.ImgDesc);
            // Appending string.Empty turns a missing TableBorder into an empty string, so the
            // border style is added only when one is set. A TableBorder of 1px solid gives style
            // border:1px solid.
            if (Attributes["TableBorder"] + string.Empty != string.Empty)
            {
                writer.AddAttribute("style", "border:" + Attributes["TableBorder"]);
            }
            // Flag attributes in this method are added only when their property is true; when it
            // is false the attribute is left out rather than set to false.
            if (this.FillMargins)
            {
                writer.AddAttribute("fillMargins", "true");
            }
            if (this.HasFrozenCols())
            {
                writer.AddAttribute("hasPin ", "true");
            }
            if (this.StatusBarVisible)
            {
                writer.AddAttribute("hasStatus ", "true");
            }
            if (this.RowHeaderVisible)
            {
                writer.AddAttribute("hasSerial", "true");
            }
            if (this.SelectColumnVisible)
            {
                writer.AddAttribute("hasSelectColumn", "true");
            }
            // ReadOnly true gives editOption 1 and false gives 0. Unlike the flags, this value is
            // written on every call.
            writer.AddAttribute("editOption", this.ReadOnly ? "1" : "0");
            // The selection mode is sent as the enum's integer value, not as its name.
            writer.AddAttribute("selectOption", ((int)this.SelectionMode).ToString());
            if (this.AllowAdd)
            {
                writer.AddAttribute("AllowAdd", "true");
            }
            if (this.AllowDelete)
            {
                writer.AddAttribute("AllowDelete", "true");
            }
            if (this.SelectMouseOverPaintFrozenRows)
            {
                writer.AddAttribute("paintFrozenRows", "true");
            }
            // The style class names from here down are added on every call, whether or not a name
            // is empty.
            writer.AddAttribute("headerRowStyle", this.HeaderRowStyleName);
            writer.AddAttribute("headerCellStyle", this.HeaderCellStyleName);
            writer.AddAttribute("rowHeaderCellStyle", this.RowHeaderCellStyleName);
            writer.AddAttribute("pRowStyle", this.FrozenRowStyleName);
            writer.AddAttribute("pCellStyle", this.FrozenCellStyleName);
            writer.AddAttribute("pAltRowStyle", this.FrozenAlternatingRowStyleName);
            writer.AddAttribute("pAltCellStyle", this.FrozenAlternatingCellStyleName);
            writer.AddAttribute("rowStyle", this.RowStyleName);
            writer.AddAttribute("cellStyle", this.CellStyleName);
            writer.AddAttribute("activeCellStyle", this.ActiveCellStyleName);
            writer.AddAttribute("altRowStyle", this.AlternatingRowStyleName);
            writer.AddAttribute("altCellStyle", this.AlternatingCellStyleName);
            writer.AddAttribute("pSumRowStyle", this.FrozenTotalRowStyleName);
            writer.AddAttribute("pSumCellStyle", this.FrozenTotalCellStyleName);
            writer.AddAttribute("sumRowStyle", this.TotalRowStyleName);
            writer.AddAttribute("sumCellStyle", this.TotalCellStyleName);
            writer.AddAttribute("selectedRowStyle", this.SelectedRowStyleName);
            writer.AddAttribute("selectedCellStyle", this.SelectedCellStyleName);
            writer.AddAttribute("disabledCellStyle", this.DisabledCellStyleName);
            writer.AddAttribute("mouseOverRowStyle", this.MouseOverRowStyleName);
            writer.AddAttribute("mouseOverCellStyle", this.MouseOverCellStyleName);
            writer.AddAttribute("dragOverCellStyle", this.DragOverCellStyleName);
            writer.AddAttribute("statusBarStyle", this.StatusBarStyleName);
            // loadOnDemand only switches the mode on. The handler script below and the paging
            // numbers further down are separate attributes with their own conditions.
            if (this.AllowLoadOnDemand)
            {
                writer.AddAttribute("loadOnDemand", "true");
            }
            // Each client handler from here on is added only when its script text has at least one
            // character. An empty string means no handler attribute, and a null property would
            // throw on Length.
            if (this.OnLoadOnDemand.Length != 0)
            {
                writer.AddAttribute("onLoadOnDemand", this.OnLoadOnDemand);
            }
            if (this.AddCopyData)
            {
                writer.AddAttribute("addCopyData", "true");
            }
            // anchorOption is sent only for a mode other than Active, and as its integer value.
            if (this.ActiveMode != ActiveMode.Active)
            {
                writer.AddAttribute("anchorOption", ((int)this.ActiveMode).ToString());
            }
            if (this.OnRowAdding.Length != 0)
            {
                writer.AddAttribute("onRowAdding", this.OnRowAdding);
            }
            if (this.OnRowAdded.Length != 0)
            {
                writer.AddAttribute("onRowAdded", this.OnRowAdded);
            }
            if (this.OnRowDeleting.Length != 0)
            {
                writer.AddAttribute("onRowDeleting", this.OnRowDeleting);
            }
            if (this.OnRowDeleted.Length != 0)
            {
                writer.AddAttribute("onRowDeleted", this.OnRowDeleted);
            }
            if (this.OnEnterRow.Length != 0)
            {
                writer.AddAttribute("onEnterRow", this.OnEnterRow);
            }
            if (this.OnRowDataCheck.Length != 0)
            {
                writer.AddAttribute("onRowDataCheck", this.OnRowDataCheck);
            }
            if (this.OnRowClicked.Length != 0)
            {
                writer.AddAttribute("onRowClicked", this.OnRowClicked);
            }
            if (this.OnColTotal.Length != 0)
            {
                // This handler keeps the property's own spelling, OnColTotal, as its attribute
                // name, and it is the same in all three builders.
                writer.AddAttribute("OnColTotal", this.OnColTotal);
            }
            if (this.OnRowDblClicked.Length != 0)
            {
                writer.AddAttribute("onRowDblClicked", this.OnRowDblClicked);
            }
            if (this.OnRowReturnKeyStroked.Length != 0)
            {
                writer.AddAttribute("onRowReturnKeyStroked", this.OnRowReturnKeyStroked);
            }
            if (this.OnRowRightButtonUp.Length != 0)
            {
                writer.AddAttribute("onRowRightButtonUp", this.OnRowRightButtonUp);
            }
            // The null-row check handler travels under the shorter name checkNullRow.
            if (this.OnCheckNullRow.Length != 0)
            {
                writer.AddAttribute("checkNullRow", this.OnCheckNullRow);
            }
            // Page count, index and size are sent when either load-on-demand or paging is on. With
            // both off, none of the three is written.
            if (this.AllowLoadOnDemand || AllowPaging)
            {
                writer.AddAttribute("pageCount", this.PageCount.ToString());
                writer.AddAttribute("pageIndex", this.CurrentPageIndex.ToString());
                writer.AddAttribute("pageSize", this.PageSize.ToString());
            }
            if (this.AllowSorting)
            {
                writer.AddAttribute("allowSorting", "true");
                // The sort option is sent as its enum name in lower case, and only together with
                // allowSorting.
                writer.AddAttribute("sortOption", this.SortOption.ToString().ToLower());
            }
            if (this.GridSizeable)
            {
                writer.AddAttribute("allowGridSize", "true");
            }
            if (this.ColumnMovable)
            {
                writer.AddAttribute("allowColDrag", "true");
            }
            if (this.ColumnSizeable)
            {
                writer.AddAttribute("allowColSize", "true");
            }
            if (this.OnCustomSearch.Length != 0)
            {
                // The custom search handler travels under the attribute name onLocation.
                writer.AddAttribute("onLocation", this.OnCustomSearch);
            }
            // SearchOption is written on every call, lower-cased, whether or not a custom search
            // handler exists.
            writer.AddAttribute("SearchOption", this.SearchOption.ToString().ToLower());
            // A key field made only of spaces counts as empty, but a field that is not blank is
            // written untrimmed.
            if (this.DataKeyField.Trim().Length != 0)
            {
                writer.AddAttribute("dataKeyField", this.DataKeyField);
            }
            if (this.SelectedMouseOverUsingStyle)
            {
                writer.AddAttribute("useStyle", "true");
            }
            // A color is sent only when it is set. ColorTranslator.ToHtml gives a hex string, such
            // as #FF0000 for Color.FromArgb(255, 0, 0), and gives a name for a known color such as
            // Red.
            if (this.SelectedCellColor != Color.Empty)
            {
                writer.AddAttribute("selectedCellColor", System.Drawing.ColorTranslator.ToHtml(SelectedCellColor));
            }
            if (this.MouseOverCellColor != Color.Empty)
            {
                writer.AddAttribute("mouseOverCellColor", System.Drawing.ColorTranslator.ToHtml(MouseOverCellColor));
            }
            if (this.ActiveCellColor != Color.Empty)
            {
                writer.AddAttribute("activeCellColor", System.Drawing.ColorTranslator.ToHtml(ActiveCellColor));
            }
            if (this.AllowSorting)
            {
                // The sort column is named only when sorting is on and a column is chosen. A null
                // SortColumn writes no sortcol attribute.
                SmartGridColumn col = this.SortColumn;
                if (col != null)
                {
                    writer.AddAttribute("sortcol", col.ColumnName);
                }
            }
            // autoSelect is written only to turn it off.
            if (!this.AutoSelect)
            {
                writer.AddAttribute("autoSelect", "false");
            }
            // Any index below zero is sent as -1, so -5 goes out as -1 and 3 goes out as 3.
            writer.AddAttribute("currentRowIndex", this.CurrentRowIndex > -1 ? this.CurrentRowIndex.ToString() : "-1");
            writer.AddAttribute("currentColumnName", this.CurrentColumnName);
            writer.AddAttribute("selection", this.selection);
        }

        /// <summary>
        /// Serializes extendAttributes into one JavaScript-style object literal and adds it to the
        /// writer as the __ExtAtt attribute. With an empty dictionary no attribute is added. The
        /// dictionary has to be filled first, for example by RawAttributesToMiddle, and like any
        /// AddAttribute call this one applies to the next tag the writer begins.
        /// </summary>
        protected void ConcatMiddleToRawAttributes(HtmlTextWriter writer)
        {
            if (extendAttributes.Keys.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("{");
                // first says whether a comma is needed, so the entries come out separated, with no
                // comma before the first one and none after the last.
                bool first = true;
                foreach (string item in extendAttributes.Keys)
                {
                    object v = extendAttributes[item];
                    // Strings and enums become single-quoted literals with backslashes and inner
                    // quotes escaped, booleans become lower-case true or false, and other values
                    // such as numbers go in through ToString. For example, keys a="x'y" and
                    // b=true give {'a':'x\'y','b':true}.
                    if (v != null && (v is string || v is Enum)) v = "'" + v.ToString().Replace("\\", "\\\\").Replace("'", "\\'") + "'";
                    else if (v is bool) v = v.ToString().ToLower();
                    else if (v == null) continue;
                    // Null values reach this line only after being skipped by continue, so they
                    // never leave a stray comma.
                    if (!first) sb.Append(",");
                    first = false;
                    // Each entry is a quoted key, a colon and the converted value. For example, a
                    // key of cols holding the string 3 becomes 'cols':'3'.
                    sb.Append("'").Append(item).Append("':").Append(v);
                }
                sb.Append("}");
                writer.AddAttribute("__ExtAtt", sb.ToString());
            }
        }

        /// <summary>
        /// Writes the grid settings straight onto the HtmlTextWriter as attributes and styles for
        /// the next tag it begins. The names and conditions match RawAttributesToMiddle, except
        /// that this method also sets the behavior and overflow styles and has no TableBorder step.
        /// </summary>
        private void RenderAttributes(HtmlTextWriter writer)
        {
            // A behavior already set in the control's Style takes precedence. The grid attaches
            // smartgrid-source.htc through WebResHelper only when no behavior is set or it is
            // empty.
            if (Style["behavior"] + string.Empty == string.Empty) writer.AddStyleAttribute("behavior", "url(" + WebResHelper.GetUrl(this, "smartgrid-source.htc", ResType.Htc) + ")");
            // overflow hidden is applied on every call, whatever the page set.
            writer.AddStyleAttribute("overflow", "hidden");
            writer.AddAttribute("class", this.GridStyleName);
            writer.AddAttribute("onselectstart", "javascript:return false;");
            writer.AddAttribute("oncontextmenu", "javascript:return false;");
            writer.AddAttribute("swID", this.ClientID);
            writer.AddAttribute(HtmlTextWriterAttribute.Name, this.UniqueID);
            writer.AddAttribute("imgAsc", this.ImgAsc);
            writer.AddAttribute("imgDesc", this.ImgDesc);
            if (this.FillMargins)
            {
                writer.AddAttribute("fillMargins", "true");
            }
            if (this.HasFrozenCols())
            {
                writer.AddAttribute("hasPin ", "true");
            }
            if (this.StatusBarVisible)
            {
                writer.AddAttribute("hasStatus ", "true");
            }
            if (this.RowHeaderVisible)
            {
                writer.AddAttribute("hasSerial", "true");
            }
            if (this.SelectColumnVisible)
            {
                writer.AddAttribute("hasSelectColumn", "true");
            }
            // As in RawAttributesToMiddle, editOption is always written, as 1 when read-only and 0
            // otherwise.
            writer.AddAttribute("editOption", this.ReadOnly ? "1" : "0");
            writer.AddAttribute("selectOption", ((int)this.SelectionMode).ToString());
            if (this.AllowAdd)
            {
                writer.AddAttribute("AllowAdd", "true");
            }
            if (this.AllowDelete)
            {
                writer.AddAttribute("AllowDelete", "true");
            }
            if (this.SelectMouseOverPaintFrozenRows)
            {
                writer.AddAttribute("paintFrozenRows", "true");
            }
            writer.AddAttribute("headerRowStyle", this.HeaderRowStyleName);
            writer.AddAttribute("headerCellStyle", this.HeaderCellStyleName);
            writer.AddAttribute("rowHeaderCellStyle", this.RowHeaderCellStyleName);
            writer.AddAttribute("pRowStyle", this.FrozenRowStyleName);
            writer.AddAttribute("pCellStyle", this.FrozenCellStyleName);
            writer.AddAttribute("pAltRowStyle", this.FrozenAlternatingRowStyleName);
            writer.AddAttribute("pAltCellStyle", this.FrozenAlternatingCellStyleName);
            writer.AddAttribute("rowStyle", this.RowStyleName);
            writer.AddAttribute("cellStyle", this.CellStyleName);
            writer.AddAttribute("activeCellStyle", this.ActiveCellStyleName);
            writer.AddAttribute("altRowStyle", this.AlternatingRowStyleName);
            writer.AddAttribute("altCellStyle", this.AlternatingCellStyleName);
            writer.AddAttribute("pSumRowStyle", this.FrozenTotalRowStyleName);
            writer.AddAttribute("pSumCellStyle", this.FrozenTotalCellStyleName);
            writer.AddAttribute("sumRowStyle", this.TotalRowStyleName);
            writer.AddAttribute("sumCellStyle", this.TotalCellStyleName);
            writer.AddAttribute("selectedRowStyle", this.SelectedRowStyleName);
            writer.AddAttribute("selectedCellStyle", this.SelectedCellStyleName);
            writer.AddAttribute("disabledCellStyle", this.DisabledCellStyleName);
            writer.AddAttribute("mouseOverRowStyle", this.MouseOverRowStyleName);
            writer.AddAttribute("mouseOverCellStyle", this.MouseOverCellStyleName);
            writer.AddAttribute("dragOverCellStyle", this.DragOverCellStyleName);
            writer.AddAttribute("statusBarStyle", this.StatusBarStyleName);
            if (this.AllowLoadOnDemand)
            {
                writer.AddAttribute("loadOnDemand", "true");
            }
            if (this.OnLoadOnDemand.Length != 0)
            {
                writer.AddAttribute("onLoadOnDemand", this.OnLoadOnDemand);
            }
            if (this.AddCopyData)
            {
                writer.AddAttribute("addCopyData", "true");
            }
            // anchorOption appears only for a mode other than Active, as an integer.
            if (this.ActiveMode != ActiveMode.Active)
            {
                writer.AddAttribute("anchorOption", ((int)this.ActiveMode).ToString());
            }
            if (this.OnRowAdding.Length != 0)
            {
                writer.AddAttribute("onRowAdding", this.OnRowAdding);
            }
            if (this.OnRowAdded.Length != 0)
            {
                writer.AddAttribute("onRowAdded", this.OnRowAdded);
            }
            if (this.OnRowDeleting.Length != 0)
            {
                writer.AddAttribute("onRowDeleting", this.OnRowDeleting);
            }
            if (this.OnRowDeleted.Length != 0)
            {
                writer.AddAttribute("onRowDeleted", this.OnRowDeleted);
            }
            if (this.OnEnterRow.Length != 0)
            {
                writer.AddAttribute("onEnterRow", this.OnEnterRow);
            }
            if (this.OnRowDataCheck.Length != 0)
            {
                writer.AddAttribute("onRowDataCheck", this.OnRowDataCheck);
            }
            if (this.OnRowClicked.Length != 0)
            {
                writer.AddAttribute("onRowClicked", this.OnRowClicked);
            }
            if (this.OnColTotal.Length != 0)
            {
                writer.AddAttribute("OnColTotal", this.OnColTotal);
            }
            if (this.OnRowDblClicked.Length != 0)
            {
                writer.AddAttribute("onRowDblClicked", this.OnRowDblClicked);
            }
            if (this.OnRowReturnKeyStroked.Length != 0)
            {
                writer.AddAttribute("onRowReturnKeyStroked", this.OnRowReturnKeyStroked);
            }
            if (this.OnRowRightButtonUp.Length != 0)
            {
                writer.AddAttribute("onRowRightButtonUp", this.OnRowRightButtonUp);
            }
            if (this.OnCheckNullRow.Length != 0)
            {
                writer.AddAttribute("checkNullRow", this.OnCheckNullRow);
            }
            // The three paging numbers go out together under the same either-or condition as
            // before.
            if (this.AllowLoadOnDemand || AllowPaging)
            {
                writer.AddAttribute("pageCount", this.PageCount.ToString());
                writer.AddAttribute("pageIndex", this.CurrentPageIndex.ToString());
                writer.AddAttribute("pageSize", this.PageSize.ToString());
            }
            if (this.AllowSorting)
            {
                writer.AddAttribute("allowSorting", "true");
                writer.AddAttribute("sortOption", this.SortOption.ToString().ToLower());
            }
            if (this.GridSizeable)
            {
                writer.AddAttribute("allowGridSize", "true");
            }
            if (this.ColumnMovable)
            {
                writer.AddAttribute("allowColDrag", "true");
            }
            if (this.ColumnSizeable)
            {
                writer.AddAttribute("allowColSize", "true");
            }
            if (this.OnCustomSearch.Length != 0)
            {
                writer.AddAttribute("onLocation", this.OnCustomSearch);
            }
            writer.AddAttribute("SearchOption", this.SearchOption.ToString().ToLower());
            // Whitespace-only key fields are left out here as well, and any other value is written
            // as stored.
            if (this.DataKeyField.Trim().Length != 0)
            {
                writer.AddAttribute("dataKeyField", this.DataKeyField);
            }
            if (this.SelectedMouseOverUsingStyle)
            {
                writer.AddAttribute("useStyle", "true");
            }
            if (this.SelectedCellColor != Color.Empty)
            {
                writer.AddAttribute("selectedCellColor", System.Drawing.ColorTranslator.ToHtml(SelectedCellColor));
            }
            if (this.MouseOverCellColor != Color.Empty)
            {
                writer.AddAttribute("mouseOverCellColor", System.Drawing.ColorTranslator.ToHtml(MouseOverCellColor));
            }
            if (this.ActiveCellColor != Color.Empty)
            {
                writer.AddAttribute("activeCellColor", System.Drawing.ColorTranslator.ToHtml(ActiveCellColor));
            }
            if (this.AllowSorting)
            {
                SmartGridColumn col = this.SortColumn;
                if (col != null)
                {
                    writer.AddAttribute("sortcol", col.ColumnName);
                }
            }
            if (!this.AutoSelect)
            {
                writer.AddAttribute("autoSelect", "false");
            }
            // Negative indexes are all written as -1.
            writer.AddAttribute("currentRowIndex", this.CurrentRowIndex > -1 ? this.CurrentRowIndex.ToString() : "-1");
            writer.AddAttribute("currentColumnName", this.CurrentColumnName);
            writer.AddAttribute("selection", this.selection);
        }

        /// <summary>
        /// Only an exact empty string falls back to the desc.gif URL built by WebResHelper. Any
        /// other stored value, including null, is returned unchanged.
        /// </summary>
        public string ImgDesc { get { if (imgDesc == String.Empty) return WebResHelper.GetUrl(this, "desc.gif", ResType.Img); else return imgDesc; } set { imgDesc = value; } }

        /// <summary>
        /// Works like ImgDesc: an exact empty string gives the asc.gif URL from WebResHelper, and
        /// anything else is returned as stored.
        /// </summary>
        public string ImgAsc { get { if (imgAsc == String.Empty) return WebResHelper.GetUrl(this, "asc.gif", ResType.Img); else return imgAsc; } set { imgAsc = value; } }

        /// <summary>
        /// Writes the same grid settings as RenderAttributes, but most of them go under short
        /// attribute names, the behavior style names smartgrid.htc together with the userData
        /// behavior, and two extra values come first. A few names stay readable: the control Name,
        /// fillMargins, OnColTotal, pageCount, pageSize and dataKeyField.
        /// </summary>
        private void RenderAttributesSecret(HtmlTextWriter writer)
        {
            // NegativeFormatColor is sent only when it is not an exact empty string.
            // RowHeaderStartIndex is sent only when it is above 1, so a value of 1 or less adds
            // nothing.
            if (NegativeFormatColor != string.Empty) writer.AddAttribute("NegativeFormatColor", NegativeFormatColor);
            if (RowHeaderStartIndex > 1) writer.AddAttribute("RowHeaderStartIndex", RowHeaderStartIndex.ToString());
            // A behavior already present in Style is left alone. Otherwise the style lists two
            // behaviors, the embedded smartgrid.htc followed by the built-in userData behavior.
            if (Style["behavior"] + string.Empty == string.Empty) writer.AddStyleAttribute("behavior", "url(" + WebResHelper.GetUrl(this, "smartgrid.htc", ResType.Htc) + ") url('#default#userData')");
            writer.AddStyleAttribute("overflow", "hidden");
            writer.AddAttribute("class", this.GridStyleName);
            writer.AddAttribute("onselectstart", "javascript:return false;");
            writer.AddAttribute("oncontextmenu", "javascript:return false;");
            // The client ID, the sort images and the flags below carry the same values as in
            // RenderAttributes, under the short names shown.
            writer.AddAttribute("G1", this.ClientID);
            writer.AddAttribute(HtmlTextWriterAttribute.Name, this.UniqueID);
            writer.AddAttribute("A1", this.ImgAsc);
            writer.AddAttribute("A2", this.ImgDesc);
            if (this.FillMargins)
            {
                writer.AddAttribute("fillMargins", "true");
            }
            if (this.HasFrozenCols())
            {
                writer.AddAttribute("A3 ", "true");
            }
            if (this.StatusBarVisible)
            {
                writer.AddAttribute("A4 ", "true");
            }
            if (this.RowHeaderVisible)
            {
                writer.AddAttribute("A5", "true");
            }
            if (this.SelectColumnVisible)
            {
                writer.AddAttribute("G3", "true");
            }
            // The read-only flag still goes out on every call, as 1 or 0.
            writer.AddAttribute("A6", this.ReadOnly ? "1" : "0");
            writer.AddAttribute("A7", ((int)this.SelectionMode).ToString());
            if (this.AllowAdd)
            {
                writer.AddAttribute("A8", "true");
            }
            if (this.AllowDelete)
            {
                writer.AddAttribute("A9", "true");
            }
            if (this.SelectMouseOverPaintFrozenRows)
            {
                writer.AddAttribute("G2", "true");
            }
            writer.AddAttribute("B1", this.HeaderRowStyleName);
            writer.AddAttribute("B2", this.HeaderCellStyleName);
            writer.AddAttribute("B3", this.RowHeaderCellStyleName);
            writer.AddAttribute("B4", this.FrozenRowStyleName);
            writer.AddAttribute("B5", this.FrozenCellStyleName);
            writer.AddAttribute("B6", this.FrozenAlternatingRowStyleName);
            writer.AddAttribute("B7", this.FrozenAlternatingCellStyleName);
            writer.AddAttribute("B8", this.RowStyleName);
            writer.AddAttribute("B9", this.CellStyleName);
            writer.AddAttribute("B10", this.AlternatingRowStyleName);
            writer.AddAttribute("C1", this.AlternatingCellStyleName);
            writer.AddAttribute("C2", this.FrozenTotalRowStyleName);
            writer.AddAttribute("C3", this.FrozenTotalCellStyleName);
            writer.AddAttribute("C4", this.TotalRowStyleName);
            writer.AddAttribute("C5", this.TotalCellStyleName);
            writer.AddAttribute("C6", this.SelectedRowStyleName);
            writer.AddAttribute("C7", this.SelectedCellStyleName);
            // The order of the style names differs from RenderAttributes: the active cell style
            // comes after the selected styles here.
            writer.AddAttribute("C8", this.ActiveCellStyleName);
            writer.AddAttribute("C9", this.DisabledCellStyleName);
            writer.AddAttribute("C10", this.MouseOverRowStyleName);
            writer.AddAttribute("D1", this.MouseOverCellStyleName);
            writer.AddAttribute("D2", this.DragOverCellStyleName);
            writer.AddAttribute("D3", this.StatusBarStyleName);
            if (this.AllowLoadOnDemand)
            {
                writer.AddAttribute("D4", "true");
            }
            if (this.OnLoadOnDemand.Length != 0)
            {
                writer.AddAttribute("D5", this.OnLoadOnDemand);
            }
            if (this.AddCopyData)
            {
                writer.AddAttribute("D6", "true");
            }
            if (this.ActiveMode != ActiveMode.Active)
            {
                writer.AddAttribute("D7", ((int)this.ActiveMode).ToString());
            }
            if (this.OnRowAdding.Length != 0)
            {
                writer.AddAttribute("D8", this.OnRowAdding);
            }
            if (this.OnRowAdded.Length != 0)
            {
                writer.AddAttribute("D9", this.OnRowAdded);
            }
            if (this.OnRowDeleting.Length != 0)
            {
                writer.AddAttribute("D10", this.OnRowDeleting);
            }
            if (this.OnRowDeleted.Length != 0)
            {
                writer.AddAttribute("E", this.OnRowDeleted);
            }
            if (this.OnEnterRow.Length != 0)
            {
                writer.AddAttribute("E1", this.OnEnterRow);
            }
            if (this.OnRowDataCheck.Length != 0)
            {
                writer.AddAttribute("E2", this.OnRowDataCheck);
            }
            if (this.OnRowClicked.Length != 0)
            {
                writer.AddAttribute("E3", this.OnRowClicked);
            }
            if (this.OnColTotal.Length != 0)
            {
                writer.AddAttribute("OnColTotal", this.OnColTotal);
            }
            if (this.OnRowDblClicked.Length != 0)
            {
                writer.AddAttribute("E4", this.OnRowDblClicked);
            }
            if (this.OnRowReturnKeyStroked.Length != 0)
            {
                writer.AddAttribute("E5", this.OnRowReturnKeyStroked);
            }
            if (this.OnRowRightButtonUp.Length != 0)
            {
                writer.AddAttribute("E6", this.OnRowRightButtonUp);
            }
            if (this.OnCheckNullRow.Length != 0)
            {
                writer.AddAttribute("E61", this.OnCheckNullRow);
            }
            // The page index goes out as currentPageIndex here, while RenderAttributes calls it
            // pageIndex.
            if (this.AllowLoadOnDemand || AllowPaging)
            {
                writer.AddAttribute("pageCount", this.PageCount.ToString());
                writer.AddAttribute("currentPageIndex", this.CurrentPageIndex.ToString());
                writer.AddAttribute("pageSize", this.PageSize.ToString());
            }
            if (this.AllowSorting)
            {
                writer.AddAttribute("E10", "true");
                writer.AddAttribute("E11", this.SortOption.ToString().ToLower());
            }
            // Grid sizing is the reverse of the other two builders. Nothing is written when sizing
            // is allowed, and F1 is written as false only when it is not.
            if (!this.GridSizeable)
            {
                writer.AddAttribute("F1", "false");
            }
            if (this.ColumnMovable)
            {
                writer.AddAttribute("F2", "true");
            }
            if (this.ColumnSizeable)
            {
                writer.AddAttribute("F3", "true");
            }
            if (this.OnCustomSearch.Length != 0)
            {
                writer.AddAttribute("F4", this.OnCustomSearch);
            }
            // The search option is always written, lower-cased, as in the other builders.
            writer.AddAttribute("F5", this.SearchOption.ToString().ToLower());
            if (this.DataKeyField.Trim().Length != 0)
            {
                writer.AddAttribute("dataKeyField", this.DataKeyField);
            }
            if (this.SelectedMouseOverUsingStyle)
            {
                writer.AddAttribute("F6", "true");
            }
            if (this.SelectedCellColor != Color.Empty)
            {
                writer.AddAttribute("F7", System.Drawing.ColorTranslator.ToHtml(SelectedCellColor));
            }
            if (this.MouseOverCellColor != Color.Empty)
            {
                writer.AddAttribute("F8", System.Drawing.ColorTranslator.ToHtml(MouseOverCellColor));
            }
            if (this.ActiveCellColor != Color.Empty)
            {
                writer.AddAttribute("F9", System.Drawing.ColorTranslator.ToHtml(ActiveCellColor));
            }
            // As before, a column name is added only when sorting is on and a sort column exists.
            if (this.AllowSorting)
            {
                SmartGridColumn col = this.SortColumn;
                if (col != null)
                {
                    writer.AddAttribute("F10", col.ColumnName);
                }
            }
            if (!this.AutoSelect)
            {
                writer.AddAttribute("F11", "false");
            }
            // Indexes below zero go out as -1 here too.
            writer.AddAttribute("F12", this.CurrentRowIndex > -1 ? this.CurrentRowIndex.ToString() : "-1");
            writer.AddAttribute("F13", this.CurrentColumnName);
            writer.AddAttribute("F14", this.selection);
        }
        #endregion

        #region Export2Excel
        /// <summary>
        /// 导出为Excel
        /// </summary>
        public void Export2Excel()
        {
            // Passes no name, so the overload below generates a GUID as the file name.
            Export2Excel(null);
        }

        /// <summary>
        /// 导出为指定文件名的Excel
        /// </summary>
        /// <param name="file">文件名</param>
        public void Export2Excel(string file)
        {
            // A null, empty or whitespace-only name is replaced by a new GUID, so the download
            // always has a name. A name of report becomes report.xls.
            if (file == null || file.Trim().Length == 0)
            {
                file = Guid.NewGuid().ToString();
            }
            // The charset header and the body's encoding on the next lines both name GB2312; a
            // change to either one changes what the spreadsheet program sees, so they are set
            // together.
            this.Page.Response.Charset = "GB2312";
            // The name goes into the header as given, with .xls appended. The attachment
            // disposition asks the browser to save the response instead of showing it.
            this.Page.Response.AppendHeader("Content-Disposition", "attachment;filename=" + file + ".xls");
            // The body is written through this encoding, the charset named above.
            this.Page.Response.ContentEncoding = System.Text.Encoding.GetEncoding("GB2312");
            // This content type, together with the .xls name, marks the HTML table written below
            // as an Excel file.
            this.Page.Response.ContentType = "application/ms-excel";
            // The grid is rendered into a StringWriter first and then written to the response in
            // one piece.
            StringWriter sw = new StringWriter();
            HtmlTextWriter hw = new HtmlTextWriter(sw);
            Render2Excel(hw);
            this.Page.Response.Write(sw.ToString());
            // Response.End stops the request once the table has been sent, so no page markup
            // follows it. In ASP.NET it does this by throwing ThreadAbortException, so code after
            // the call in the caller does not run.
            this.Page.Response.End();
        }

        /// <summary>
        /// Builds an HTML table with up to two columns: the frozen columns, when there are any, in
        /// the left cell and the rest in the right. Headers go in the first row and data in the
        /// second.
        /// </summary>
        private void Render2Excel(HtmlTextWriter writer)
        {

            // The flag is set before the data source is built, so EnsurePagedDataSource and the
            // render helpers can tell this pass is an export. It is never reset here, so any
            // rendering later in the same request still sees it as true.
            IsExport2Excel = true;
            // The data source has to be ready before any header or row is rendered, because every
            // render call below reads from it.
            EnsurePagedDataSource();
            writer.Write("<table cellspacing=\"0\" cellpadding=\"0\">");
            writer.Write("<colgroup>");
            if (HasFrozenCols())
            {
                // When there are frozen columns, the left column gets a fixed width from
                // CalcFrozenWidth, and the right column is left unsized.
                writer.Write("<col width=\"" + CalcFrozenWidth().ToString() + "\"/>");
            }
            writer.Write("<col />");
            writer.Write("</colgroup>");
            writer.Write("<tr>");
            // The frozen header cell is added only when frozen columns exist. Without them the
            // table has a single column.
            if (HasFrozenCols())
            {
                writer.Write("<td nowrap valign=\"top\">");
                RenderFrozenHeadHtml(writer, true);
                writer.Write("</td>");
            }

            // The unfrozen headers share the first row with the frozen headers, so the two parts
            // sit side by side.
            writer.Write("<td nowrap valign=\"top\">");
            this.RenderHeadHtml(writer, true);
            writer.Write("</td>");
            writer.Write("</tr>");
            writer.Write("<tr>");
            // The frozen rows take the left cell of the second row, below the frozen header.
            if (HasFrozenCols())
            {
                writer.Write("<td nowrap valign=\"top\">");
                this.RenderFrozenContentHtml(writer, true);
                writer.Write("</td>");
            }
            writer.Write("<td nowrap valign=\"top\">");
            this.RenderContentHtml(writer);
            // The total row is appended below the data only when TotalRowVisible is set.
            if (this.TotalRowVisible)
                this.RenderContentSumHtml2Excel(writer);
            // The column control output is written into the same cell, after the data and any
            // total row.
            RenderColumnControlXML(writer);
            writer.Write("</td>");
            writer.Write("</tr>");
            writer.Write("</table>");
        }
        #endregion

        /// <summary>
        /// Queries WMI for IP-enabled network adapters and returns the MAC address of the first one
        /// the query yields, with its colons removed. With no such adapter it returns null, and any
        /// exception during the query or the read gives an empty string.
        /// </summary>
        private string GetMacAddress()
        {
            try
            {
                System.Management.ManagementObjectSearcher query = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled=TRUE");
                string MacAddress = null;
                foreach (System.Management.ManagementObject mo in query.Get())
                {
                    MacAddress = mo["MacAddress"].ToString().Trim();
                    MacAddress = MacAddress.Replace(":", "");
                    // The break stops after the first adapter, so any further adapters are never
                    // read.
                    break;
                }
                return MacAddress;
            }
            catch
            {
                // Every failure is swallowed here, so callers get an empty string instead of an
                // exception.
                return string.Empty;
            }
        }

        #region Render
        /// <summary>
        /// An empty Width is set to 100% before rendering, so an unsized grid fills its container.
        /// The assignment changes the control's own Width, so it stays at 100% for the rest of the
        /// request. base.Render then writes the begin tag, the contents and the end tag.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (this.Width.IsEmpty) this.Width = new System.Web.UI.WebControls.Unit("100%");
            base.Render(writer);
        }
        #endregion
    }
}
