/*
 * Turns the XML rows posted back by a SmartGrid into a DataTable whose row states (Added,
 * Modified, Deleted, Unchanged) match what the client reported, and collects the rows the client
 * marked as selected. Values for attributes that match no grid column are kept in each row's
 * HideValues XML, so they can still fill those columns. The file also holds the event arguments
 * and the raise methods for the client data parsing and column auto-creation events, the lookup of
 * the active sort column, and the data source type kept in ViewState.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Permissions;
using System.Resources;

namespace ObneLin.UI.WebControls
{
    #region SmartGrid 客户端数据分析事件类
    /// <summary>
    /// 对客户端服务器的列表数据进行解析前事件的类。
    /// </summary>
    public class ClientDataParsingEventArgs
    {
        /// <summary>
        /// 客户端数据
        /// </summary>
        /// <value>客户端数据</value>
        public string ClientData
        {
            get
            {
                return clientData;
            }
            set
            {
                clientData = value;
            }
        }

        /// <summary>
        /// Starts empty, but the constructor always overwrites it with the passed data, which may
        /// be null. Handlers can replace it through the setter.
        /// </summary>
        private string clientData = string.Empty;

        /// <summary>
        /// 创建一个初始化的 SmartGrid 客户端数据分析事件对象
        /// </summary>
        public ClientDataParsingEventArgs(string data)
        {
            clientData = data;
        }
    }
    #endregion


    public partial class SmartGrid : System.Web.UI.WebControls.WebControl, IPostBackEventHandler, IPostBackDataHandler
    {
        /// <summary>
        /// Works in two passes around AcceptChanges. The first pass builds every non-Added row from
        /// its original values and adds it to the table. AcceptChanges then marks those rows
        /// Unchanged. After that, posted values are applied to Modified rows, Added rows are
        /// inserted and Deleted rows are deleted, so each row's DataRowState is produced by the
        /// DataTable itself.
        /// </summary>
        DataTable ParseTableFromClient(XmlElement el)
        {
            DataTable dt = SchemeTableFromGridCol();
            DataColumnCollection cols = dt.Columns;
            // Selected rows, Added rows keyed by their position, rows to delete, and Modified rows
            // mapped to their posted element are collected here and applied only after
            // AcceptChanges.
            ArrayList arySels = new ArrayList();
            SortedList sortedlistAdd = new SortedList();
            ArrayList aryDel = new ArrayList();
            Hashtable hashUpdate = new Hashtable();
            // Counts every child element whatever its state, so it is the row's zero-based
            // position in the posted order.
            int i = 0;
            foreach (XmlElement xel in el.ChildNodes)
            {
                DataRow dr = dt.NewRow();
                XmlAttribute xaRowState = xel.Attributes["RowState"];
                // A missing RowState, or any value other than Added, Deleted or Modified, falls
                // through to the final else branch and is treated as an unchanged row.
                string rowState = "Unchanged";
                if (xaRowState != null)
                {
                    //行状态
                    rowState = xaRowState.Value;
                }
                XmlElement serverRowEl = xel;
                // For a Modified row, the first pass reads the server's copy with the same rowNo
                // from originalRowsXml. Those server values become the row's original version, and the posted
                // values are applied after AcceptChanges. Without originalRowsXml, or without that rowNo in it,
                // the posted element serves as both versions, so no change is recorded.
                if (rowState == "Modified" && originalRowsXml != null)
                {
                    //得到未修改前的元素，用于恢复那些界面上没有作任何更改但从服务器传过来已修改的字段
                    string rowNo = xel.GetAttribute("rowNo");
                    foreach (XmlNode node in originalRowsXml.ChildNodes)
                    {
                        XmlElement candidate = node as XmlElement;
                        // Matches by exact string equality on rowNo, and the first matching server
                        // element wins.
                        if (candidate != null && candidate.HasAttribute("rowNo") && candidate.GetAttribute("rowNo") == rowNo)
                        {
                            serverRowEl = candidate;
                            break;
                        }
                    }
                }
                //获取客户端传过来的 HideValues 内容，以恢复没用的列
                XmlDocument docHideValues = null;
                // For a matched Modified row this reads the server copy's HideValues, not the
                // posted one.
                XmlAttribute xaHideValues = serverRowEl.Attributes["HideValues"];
                if (xaHideValues != null)
                {
                    try
                    {
                        docHideValues = new XmlDocument();
                        // With no resolver, loading the attribute fetches no external resources.
                        // Content that fails to parse is dropped, and the row starts a fresh
                        // hidden-values document instead.
                        docHideValues.XmlResolver = null;
                        docHideValues.LoadXml(xaHideValues.Value);
                    }
                    catch (Exception ex)
                    {
                        docHideValues = null;
                    }
                }
                //将客户端不存在的字段，放到 HideValues 中暂存
                foreach (XmlAttribute att in serverRowEl.Attributes)
                {
                    bool hasColumn = false;
                    foreach (DataColumn dc in cols)
                    {
                        // The comparison ignores case, so an attribute named "name" counts as
                        // belonging to a column named "Name" and is not moved into HideValues.
                        if (String.Compare(dc.ColumnName, att.Name, true) == 0)
                        {
                            hasColumn = true;
                            break;
                        }
                    }
                    if (!hasColumn)
                    {
                        //移动到 HideValues 中
                        if (docHideValues == null)
                        {
                            docHideValues = new XmlDocument();
                            docHideValues.LoadXml("<row />");
                        }
                        XmlAttribute attHideCol = docHideValues.FirstChild.Attributes[att.Name];
                        // Existing hidden values are overwritten with the posted value. New
                        // entries are never created for rowNo, RowState, HideValues itself or
                        // the selection marker.
                        if (attHideCol == null && att.Name != "rowNo" && att.Name != "RowState" && att.Name != "HideValues" && att.Name != "smartgrid_sel")
                        {
                            attHideCol = docHideValues.CreateAttribute(att.Name);
                            docHideValues.FirstChild.Attributes.Append(attHideCol);
                        }
                        if (attHideCol != null) attHideCol.Value = att.Value;
                    }
                }
                if (xaHideValues != null)
                {
                    // The merged XML is written back only when the element already carried a
                    // HideValues attribute, and it is written onto that element, which may belong
                    // to originalRowsXml. Without that attribute, the document built above serves
                    // only this row's column lookup.
                    if (docHideValues != null) xaHideValues.Value = docHideValues.OuterXml;
                }
                foreach (DataColumn dc in cols)
                {
                    XmlAttribute xa = serverRowEl.Attributes[dc.ColumnName];
                    // A column with no attribute of its own takes its value from the hidden
                    // values, if present.
                    if (xa == null && docHideValues != null) xa = docHideValues.FirstChild.Attributes[dc.ColumnName];
                    if (xa != null)
                    {
                        //从 el 客户端格式化数据中，
                        //如果未找到该行数据，则从 originalRowsXml 服务器的格式化数据中查找，
                        //将该行数据赋给本行 Col 数据。
                        //
                        //获取 el 客户端格式化数据，格式如下：
                        //<rows><row rowNo="1" Name="口2">..</row>...</rows>
                        string colValue = xa.Value.Trim();
                        if (dc.DataType == typeof(bool))
                        {
                            // For a bool column, "1", "-1" and "True" become "true". Anything
                            // else, including "yes" or an empty string, becomes "false", so bool
                            // columns are always assigned when an attribute exists.
                            if (colValue == "1" || colValue == "-1" || colValue == "True" || colValue == "true" || colValue == "TRUE") colValue = "true";
                            else colValue = "false";
                        }
                        // An empty non-bool value is skipped here, so the column keeps the default
                        // that NewRow gave it.
                        if (colValue.Length > 0)
                        {
                            dr[dc] = colValue;
                        }
                    }
                }

                // Added rows are kept out of the table until after AcceptChanges, so they remain
                // in the Added state.
                if (rowState == "Added")
                {
                    //获取客户端选择行
                    XmlAttribute xa = xel.Attributes["smartgrid_sel"];
                    if (xa != null)
                    {
                        arySels.Add(dr);
                    }
                    // Keyed by position, so the SortedList yields Added rows in ascending posted
                    // order for the later InsertAt calls.
                    sortedlistAdd.Add(i, dr);
                }
                else if (rowState == "Deleted")
                {
                    // Added now so that AcceptChanges records these values as original. The later
                    // Delete then marks the row Deleted while keeping those values.
                    dt.Rows.Add(dr);
                    aryDel.Add(dr);
                }
                else if (rowState == "Modified")
                {
                    //获取客户端选择行
                    XmlAttribute xa = xel.Attributes["smartgrid_sel"];
                    if (xa != null)
                    {
                        arySels.Add(dr);
                    }
                    dt.Rows.Add(dr);
                    // The posted element is kept so the second pass can apply the client's values
                    // over the server values accepted below.
                    hashUpdate.Add(dr, xel);
                }
                else
                {
                    //获取客户端选择行
                    XmlAttribute xa = xel.Attributes["smartgrid_sel"];
                    if (xa != null)
                    {
                        arySels.Add(dr);
                    }
                    // Unchanged rows are added with the posted values and stay Unchanged once
                    // AcceptChanges runs.
                    dt.Rows.Add(dr);
                }
                i++;
            }
            // This must run before the second pass and before the inserts and deletes. Otherwise
            // Modified rows would show as Added, and Deleted rows would be removed outright
            // instead of being marked.
            dt.AcceptChanges();
            //处理更改
            foreach (DictionaryEntry de in hashUpdate)
            {
                DataRow dr = (DataRow)de.Key;
                XmlElement xel = (XmlElement)de.Value;
                //获取客户端传过来的 HideValues 内容，以恢复没用的列
                XmlDocument docHideValues = null;
                // Unlike the first pass, this reads HideValues from the posted element, not the
                // server copy.
                XmlAttribute xaHideValues = xel.Attributes["HideValues"];
                if (xaHideValues != null)
                {
                    try
                    {
                        docHideValues = new XmlDocument();
                        docHideValues.XmlResolver = null;
                        docHideValues.LoadXml(xaHideValues.Value);
                    }
                    catch (Exception ex)
                    {
                        docHideValues = null;
                    }
                }
                //将客户端不存在的字段，放到 HideValues 中暂存
                foreach (XmlAttribute att in xel.Attributes)
                {
                    bool hasColumn = false;
                    foreach (DataColumn dc in cols)
                    {
                        if (String.Compare(dc.ColumnName, att.Name, true) == 0)
                        {
                            hasColumn = true;
                            break;
                        }
                    }
                    if (!hasColumn)
                    {
                        //移动到 HideValues 中
                        if (docHideValues == null)
                        {
                            docHideValues = new XmlDocument();
                            docHideValues.LoadXml("<row />");
                        }
                        XmlAttribute attHideCol = docHideValues.FirstChild.Attributes[att.Name];
                        if (attHideCol == null && att.Name != "rowNo" && att.Name != "RowState" && att.Name != "HideValues" && att.Name != "smartgrid_sel")
                        {
                            attHideCol = docHideValues.CreateAttribute(att.Name);
                            docHideValues.FirstChild.Attributes.Append(attHideCol);
                        }
                        if (attHideCol != null) attHideCol.Value = att.Value;
                    }
                }
                if (xaHideValues != null)
                {
                    if (docHideValues != null) xaHideValues.Value = docHideValues.OuterXml;
                }
                foreach (DataColumn dc in cols)
                {
                    // Setting a read-only column on a row already in a table throws
                    // ReadOnlyException, so such columns keep their original values.
                    if (dc.ReadOnly)
                        continue;
                    XmlAttribute xa = xel.Attributes[dc.ColumnName];
                    if (xa == null && docHideValues != null) xa = docHideValues.FirstChild.Attributes[dc.ColumnName];
                    if (xa != null)
                    {
                        string colValue = xa.Value.Trim();
                        if (dc.DataType == typeof(bool))
                        {
                            if (colValue == "1" || colValue == "-1" || colValue == "True" || colValue == "true" || colValue == "TRUE") colValue = "true";
                            else colValue = "false";
                        }
                        if (colValue.Length > 0)
                        {
                            dr[dc] = colValue;
                        }
                        else if (dr[dc] != null)
                        {
                            // Unlike the first pass, an empty posted value here clears the column
                            // to DBNull, so a value removed on the client shows as a change.
                            dr[dc] = System.DBNull.Value;
                        }
                    }
                }
            }
            //增加
            foreach (DictionaryEntry de in sortedlistAdd)
            {
                // Example: posted rows 0 Unchanged, 1 Added, 2 Unchanged leave the table as [r0,
                // r2]. InsertAt(r1, 1) then gives [r0, r1, r2]. Inserting in ascending order keeps
                // each earlier position valid.
                dt.Rows.InsertAt((DataRow)de.Value, (int)de.Key);
            }
            //删除
            foreach (DataRow dr in aryDel)
            {
                // Each of these rows is Unchanged after AcceptChanges, so Delete marks it Deleted
                // rather than removing it from the table.
                dr.Delete();
            }
            //选择
            selectedRows = (DataRow[])arySels.ToArray(typeof(DataRow));
            return dt;
        }

        /// <summary>
        /// Returns the first column, in collection order, that allows sorting and has a direction
        /// other than None, or null when there is none.
        /// </summary>
        private SmartGridColumn SortColumn
        {
            get
            {
                foreach (SmartGridColumn col in columns)
                {
                    if (col.AllowSorting && col.SortDirection != SortDirection.None)
                    {
                        return col;
                    }
                }
                return null;
            }
        }

        private int DataSourceType
        {
            get
            {
                // Returns 1 until a value has been stored in ViewState.
                object obj = this.ViewState["DataSourceType"];
                if (obj == null)
                    return 1;
                else
                    return (int)obj;
            }
            set
            {
                this.ViewState["DataSourceType"] = value;
            }
        }

        /// <summary>
        /// 获取在客户端回发的 SmartGrid 的数据信息
        /// </summary>
        /// <value></value>
        [Browsable(true)]
        public XmlElement ClientData
        {
            get { return clientData; }
        }

        /// <summary>
        /// 获取在客户端回发的 SmartGrid 的选择行信息
        /// </summary>
        /// <value></value>
        [Browsable(true)]
        public XmlNodeList ClientSelected
        {
            get { return clientSelected; }
        }

        /// <summary>
        /// SmartGrid 客户端数据分析事件。
        /// </summary>
        public event ClientDataParsingEventHandler ClientDataParsing;

        /// <summary>
        /// 引发 SmartGrid 客户端数据分析事件(OnClientDataParsing) 并提供该事件的任何事件处理程序的委托方法。
        /// </summary>
        public virtual void OnClientDataParsing(ClientDataParsingEventArgs e)
        {
            // The check skips raising the event when no handler is attached. Handlers receive the
            // arguments object and may replace its ClientData.
            if (ClientDataParsing != null)
            {
                ClientDataParsing(this, e);
            }
        }

        /// <summary>
        /// SmartGrid 列自动创建事件。
        /// </summary>
        public event ColumnsAutoCreatedEventHandler ColumnsAutoCreated;

        /// <summary>
        /// 引发 SmartGrid 列自动创建事件(OnColumnsAutoCreated) 并提供该事件的任何事件处理程序的委托方法。
        /// </summary>
        public virtual void OnColumnsAutoCreated(EventArgs e)
        {
            // Raises the event only when at least one handler is attached.
            if (ColumnsAutoCreated != null)
            {
                ColumnsAutoCreated(this, e);
            }
        }

        /// <summary>
        /// The field is static, so every SmartGrid instance shares this one value, and changing it
        /// affects all grids in the application domain.
        /// </summary>
        static string TDChildTag = "NOBR";

    }
}
