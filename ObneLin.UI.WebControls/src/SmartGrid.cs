/*
 * Holds the configuration of an ASP.NET grid web control, most of it kept in ViewState so that it
 * survives postbacks, while the plain fields hold state that lasts only for one request. Each
 * ViewState-backed property reads its key, returns a fixed default when the key is absent, and
 * writes the value back under the same key. Style names use two layers: a private property stores
 * the raw name, and a public property returns that name when it is non-empty, or else a default
 * class name, a related style's name, or empty text when UsingDefaultStyleName is false. A few
 * settings depend on one another: setting ReadOnly to true clears AllowAdd and AllowDelete, and
 * StatusBarVisible is computed from ReadOnly, AllowAdd, AllowDelete and AllowLoadOnDemand unless
 * it was set explicitly.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.OleDb;
using System.Xml;
using System.Resources;
using System.Security.Permissions;

namespace ObneLin.UI.WebControls
{
    /// <summary>
    /// SmartGrid 控件
    /// </summary>
    [Designer(typeof(ObneLin.UI.WebControls.SmartGridDesigner))]
    [ToolboxData("<{0}:SmartGrid runat=server></{0}:SmartGrid>")]
    public partial class SmartGrid : WebControl, IPostBackEventHandler, IPostBackDataHandler
    {
        /// <summary>
        /// Kept in a plain field, not in ViewState, so it goes back to false on every request and
        /// must be set again before each use.
        /// </summary>
        private bool enableQuickPageMode;
        /// <summary>
        /// Held only for the current request; the document is not written to ViewState and is null
        /// after a postback until it is assigned again.
        /// </summary>
        private XmlDocument controlInfoXML;
        /// <summary>
        /// Delegate fields for the grid's events. They live on the instance and not in ViewState,
        /// so subscribers have to be attached again on every request.
        /// </summary>
        private SmartGridPageChangedEventHandler pageChangedHandler;
        private SmartGridSortEventHandler sortHandler;
        private RenderPagerEventHandler renderPagerHandler;
        private SmartGridSearchEventHandler searchHandler;
        private ClientDataParsingEventHandler clientDataParsingHandler;
        private ColumnsAutoCreatedEventHandler columnsAutoCreatedHandler;

        public bool EnableQuickPageMode
        {
            get { return enableQuickPageMode; }
            set { enableQuickPageMode = value; }
        }

        /// <summary>
        /// Uses -1 as a "not set" marker. Unset, it returns RowCount; after it is set to 10, it
        /// returns 10; setting it back to -1 restores the fallback to RowCount. The value is not in
        /// ViewState, so it resets on each request.
        /// </summary>
        public int ScrollBarRowCount
        {
            get { if (scrollBarRowCount == -1) return RowCount; else return scrollBarRowCount; }
            set { scrollBarRowCount = value; }
        }
        /// <summary>
        /// -1 means "follow RowCount"; any other value, 0 included, is returned as it is.
        /// </summary>
        private int scrollBarRowCount = -1;

        private string selection = string.Empty;
        
        /// <summary>
        /// Null until a column collection is assigned; any code that reads these two fields must
        /// allow for null.
        /// </summary>
        private SmartGridColumnCollection columns = null;
        private SmartGridColumnCollection frozenColumns = null;
        private XmlElement frozenMultirowHeaderXml = null;
        private XmlElement multirowHeaderXml = null;
        private bool isRegistClientResScript = false;
        private bool isRegistSubmitStatement = true;        
        /// <summary>
        /// Created per instance, so extra attributes collected in one request do not carry over to
        /// the next.
        /// </summary>
        private Dictionary<string, object> extendAttributes = new Dictionary<string, object>();
        private string imgDesc = string.Empty;
        private string imgAsc = string.Empty;
        private bool IsExport2Excel = false;
        private int emptyRowCount = 0;
        private bool isRenderDefaultRow = true;
        private string indentedColumn = string.Empty;
        /// <summary>
        /// Default indent step used with the indented column settings below; it is held in a field
        /// and resets on each request.
        /// </summary>
        private int indentedLength = 15;
        private string indentedLevelColumn = string.Empty;
        private int indentedStartIndex = 0;
        /// <summary>
        /// Colour name used for negative values; it is a field and not in ViewState, so a changed
        /// value lasts only for the current request.
        /// </summary>
        private string negativeFormatColor = "red";
        /// <summary>
        /// Three states: null means not yet worked out, and true or false records the answer once
        /// it is known.
        /// </summary>
        private bool? isHTML401 = null;
        private Hashtable htRows = new Hashtable();
        /// <summary>
        /// Fixed at 100 flags, so any index used to read or write it must lie in the range 0 to 99.
        /// </summary>
        private bool[] lastRowCellMerged = new bool[100];
        private XmlElement originalRowsXml = null;
        private XmlElement rowXml = null;
        private PagedDataSource pagedDataSource = null;
        /// <summary>
        /// Starts at 1, not 0.
        /// </summary>
        private int rowHeaderStartIndex = 1;
        private bool smartCreated = false;
        private object dataSource = null;

        /// <summary>
        /// Internal rather than private, so other types in the same assembly can read and write
        /// these fields directly.
        /// </summary>
        internal ArrayList DataReaderFields = null;
        internal XmlDocument DataReaderXml = null;
        internal string CreatedColType = string.Empty;
        private string clientView = string.Empty;
        private DataRow[] selectedRows = null;
        private XmlElement clientData = null;
        private XmlNodeList clientSelected = null;        

        /// <summary>
        /// SmartGrid 构造函数
        /// </summary>
        public SmartGrid()
        {
            // Sets the same false value that the field already has, so a new grid starts with
            // quick paging off.
            EnableQuickPageMode = false;
        }

        /// <summary>
        /// 客户端是否存在固定的行或列
        /// </summary>
        /// <returns></returns>
        private bool HasFrozenCols()
        {
            // Row headers and the select column are counted together with real frozen columns. For
            // example, with RowHeaderVisible false, SelectColumnVisible false and
            // FrozenColumns.Count 0 the result is false; turning on any one of the three makes it
            // true.
            if (RowHeaderVisible || SelectColumnVisible || FrozenColumns.Count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }               

        /// <summary>
        /// 是否立即处理表格当前所在行发生的事件（如排序、翻页...），还是等待表格所在页面进行 post back 后统一处理
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        [LocalizedDescription("LD_AutoSelect")]
        public bool AutoSelect
        {
            get
            {
                // Defaults to true. A missing key or a stored true both give true, so only an
                // explicit false turns it off.
                object o = ViewState["AutoSelect"];
                return o == null || (bool)o;
            }
            set
            {
                ViewState["AutoSelect"] = value;
            }
        }

        /// <summary>
        /// 当前行索引值
        /// </summary>
        public int CurrentRowIndex
        {
            get
            {
                // -1 means no current row; it is also returned when the key has never been set.
                object o = ViewState["CurrentRowIndex"];
                return o == null ? -1 : (int)o;
            }
            set
            {
                ViewState["CurrentRowIndex"] = value;
            }
        }

        /// <summary>
        /// 当前单元格名称
        /// </summary>
        public string CurrentColumnName
        {
            get
            {
                // Empty text means no current column; it is also returned when the key has never
                // been set.
                object o = ViewState["CurrentColumnName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["CurrentColumnName"] = value;
            }
        }

        /// <summary>
        /// 是否自动生成表格列
        /// </summary>
        [LocalizedDescription("LD_AutoGenerateColumns")]
        [Category("Behavior")]
        [DefaultValue(true)]
        public virtual bool AutoGenerateColumns
        {
            get
            {
                // Defaults to true. Only an explicit false stops columns from being generated
                // automatically.
                object o = ViewState["AutoGenerateColumns"];
                return o == null || (bool)o;
            }
            set
            {
                ViewState["AutoGenerateColumns"] = value;
            }
        }

        /// <summary>
        /// 是否显示行头(行首序列号)
        /// </summary>
        [Category("Display"), DefaultValue(false)]
        [LocalizedDescription("LD_RowHeaderVisible")]
        public bool RowHeaderVisible
        {
            get
            {
                // Defaults to false. Only an explicit true turns the row header on, and turning it
                // on also makes HasFrozenCols return true.
                object o = ViewState["RowHeaderVisible"];
                return o != null && (bool)o;
            }
            set
            {
                ViewState["RowHeaderVisible"] = value;
            }
        }


        /// <summary>
        /// 是否显示选择列
        /// </summary>
        [Category("Display"), DefaultValue(false)]
        [LocalizedDescription("LD_SelectColumnVisible")]
        public bool SelectColumnVisible
        {
            get
            {
                // Defaults to false. Only an explicit true turns the select column on, and turning
                // it on also makes HasFrozenCols return true.
                object o = ViewState["SelectColumnVisible"];
                return o != null && (bool)o;
            }
            set
            {
                ViewState["SelectColumnVisible"] = value;
            }
        }

        /// <summary>
        /// 是否显示状态栏
        /// </summary>
        [Category("Display"), DefaultValue(true)]
        [LocalizedDescription("LD_StatusBarVisible")]
        public bool StatusBarVisible
        {
            get
            {
                object o = ViewState["StatusBarVisible"];
                // An explicit value always wins. Without one, the result is worked out on every
                // read: with ReadOnly false and AllowAdd true it is true; with ReadOnly left at
                // its default of true and AllowLoadOnDemand false it is false, even if AllowAdd
                // was stored as true.
                return o != null ? (bool)o : ((!this.ReadOnly && (this.AllowAdd || this.AllowDelete)) || this.AllowLoadOnDemand);
            }
            set
            {
                ViewState["StatusBarVisible"] = value;
            }
        }

        /// <summary>
        /// 设置表控件为只读属性
        /// </summary>
        [Category("Behavior"), DefaultValue(true), LocalizedDescription("LD_ReadOnly")]
        public bool ReadOnly
        {
            get
            {
                object o = ViewState["ReadOnly"];
                // Defaults to true, so a new grid is read-only until ReadOnly is explicitly set to
                // false.
                return o == null || (bool)o;
            }
            set
            {
                ViewState["ReadOnly"] = value;
                // Setting ReadOnly to true clears both permissions, and setting it to false does
                // not restore them. Set ReadOnly to false before setting AllowAdd or AllowDelete,
                // or those values are lost. The AllowAdd and AllowDelete setters do not check
                // ReadOnly.
                if (value)
                {
                    this.AllowAdd = false;
                    this.AllowDelete = false;
                }
            }
        }

        /// <summary>
        /// 是否允许添加记录
        /// </summary>
        [Category("Behavior"), DefaultValue(false)]
        [LocalizedDescription("LD_AllowAdd")]
        public bool AllowAdd
        {
            get
            {
                object o = ViewState["AllowAdd"];
                // Defaults to false. The stored value is kept as it is, but it shows the status
                // bar by default only while ReadOnly is false.
                return o != null && (bool)o;
            }
            set
            {
                ViewState["AllowAdd"] = value;
            }
        }

        /// <summary>
        /// 是否允许删除记录
        /// </summary>
        [Category("Behavior"), DefaultValue(false)]
        [LocalizedDescription("LD_AllowDelete")]
        public bool AllowDelete
        {
            get
            {
                object o = ViewState["AllowDelete"];
                // Defaults to false. ReadOnly set to true overwrites it with false.
                return o != null && (bool)o;
            }
            set
            {
                ViewState["AllowDelete"] = value;
            }
        }

        /// <summary>
        /// 表格控件的行的可选择模式
        /// </summary>
        [Category("Behavior"), DefaultValue(SelectionMode.Single), LocalizedDescription("LD_SelectionMode")]
        public SelectionMode SelectionMode
        {
            get
            {
                object o = ViewState["SelectionMode"];
                // The enum is stored boxed in ViewState and defaults to Single when the key is
                // absent.
                return o == null ? SelectionMode.Single : (SelectionMode)o;
            }
            set
            {
                ViewState["SelectionMode"] = value;
            }
        }
        
        /// <summary>
        /// 是否使用控件的默认样式设置（除了设置了样式名称的标签）
        /// </summary>
        [Category("Behavior"), DefaultValue(true), LocalizedDescription("LD_UsingDefaultStyleName")]
        public bool UsingDefaultStyleName
        {
            get
            {
                object o = ViewState["UsingDefaultStyleName"];
                // Defaults to true. When it is false, most style name getters below return empty
                // text instead of their built-in class names, unless a name was set explicitly.
                return o == null || (bool)o;
            }
            set
            {
                ViewState["UsingDefaultStyleName"] = value;
            }
        }

        /// <summary>
        /// 是否使用默认的样式文件
        /// </summary>
        [Category("Behavior"), DefaultValue(true), LocalizedDescription("LD_UsingDefaultStyleFile")]
        public bool UsingDefaultStyleFile
        {
            get
            {
                object o = ViewState["UsingDefaultStyleFile"];
                // Defaults to true; only an explicit false turns it off.
                return o == null || (bool)o;
            }
            set
            {
                ViewState["UsingDefaultStyleFile"] = value;
            }
        }

        /// <summary>
        /// 是否使用样式显示鼠标下的选择行背景
        /// </summary>
        [Category("Behavior"), DefaultValue(false), LocalizedDescription("LD_SelectMouseOverUsingStyle")]
        public bool SelectedMouseOverUsingStyle
        {
            get
            {
                // The ViewState key is "SelectMouseOverUsingStyle", not the property's own name;
                // any other code that reads this setting must use the same key.
                object o = ViewState["SelectMouseOverUsingStyle"];
                return o != null && (bool)o;
            }
            set
            {
                ViewState["SelectMouseOverUsingStyle"] = value;
            }
        }

        /// <summary>
        /// 选择行后被选行的某个单元格呈现的背景颜色
        /// </summary>
        [Category("Appearance"), DefaultValue(""), LocalizedDescription("LD_SelectedCellColor")]
        public Color SelectedCellColor
        {
            get
            {
                object o = ViewState["SelectedCellColor"];
                // Color.Empty means no colour was chosen.
                return o == null ? Color.Empty : (Color)o;
            }
            set
            {
                ViewState["SelectedCellColor"] = value;
            }
        }

        /// <summary>
        /// 当鼠标在表格行上移动时，鼠标下面的单元格的背景颜色 
        /// </summary>
        [Category("Appearance"), DefaultValue(""), LocalizedDescription("LD_MouseOverCellColor")]
        public Color MouseOverCellColor
        {
            get
            {
                object o = ViewState["MouseOverCellColor"];
                return o == null ? Color.Empty : (Color)o;
            }
            set
            {
                ViewState["MouseOverCellColor"] = value;
            }
        }

        /// <summary>
        /// 鼠标点击激活后单元格呈现的背景色
        /// </summary>
        [Category("Appearance"), DefaultValue(""), LocalizedDescription("LD_ActiveCellColor")]
        public Color ActiveCellColor
        {
            get
            {
                object o = ViewState["ActiveCellColor"];
                // Unlike the two colours above, an unset value gives LightSteelBlue, not
                // Color.Empty, so active cells are coloured by default.
                return o == null ? Color.LightSteelBlue : (Color)o;
            }
            set
            {
                ViewState["ActiveCellColor"] = value;
            }
        }
        /// <summary>
        /// 列头栏呈现样式
        /// </summary>
        private string headerRowStyleName
        {
            get
            {
                // Raw stored name; empty text means unset. The public property below applies the
                // default.
                object o = ViewState["headerRowStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["headerRowStyleName"] = value;
            }
        }
        /// <summary>
        /// 列头栏呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("headerRowStyle"), LocalizedDescription("LD_HeaderRowStyleName")]
        public string HeaderRowStyleName
        {
            get
            {
                // Example: with nothing stored and UsingDefaultStyleName true, the result is
                // "headerRowStyle"; with it false, the result is empty. Storing empty text works
                // the same as clearing the name.
                if (headerRowStyleName.Length != 0) return headerRowStyleName;
                return UsingDefaultStyleName ? "headerRowStyle" : string.Empty;
            }
            set
            {
                headerRowStyleName = value;
            }
        }

        private string headerCellStyleName
        {
            get
            {
                object o = ViewState["headerCellStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["headerCellStyleName"] = value;
            }
        }
        /// <summary>
        /// 列头单元格呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("headerCellStyle"), LocalizedDescription("LD_HeaderCellStyleName")]
        public string HeaderCellStyleName
        {
            get
            {
                // Same rule as the header row: a stored name wins, otherwise "headerCellStyle" or
                // empty, depending on UsingDefaultStyleName.
                if (headerCellStyleName.Length != 0) return headerCellStyleName;
                return UsingDefaultStyleName ? "headerCellStyle" : string.Empty;
            }
            set
            {
                headerCellStyleName = value;
            }
        }

        private string rowHeaderCellStyleName
        {
            get
            {
                object o = ViewState["rowHeaderCellStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["rowHeaderCellStyleName"] = value;
            }
        }
        /// <summary>
        /// 行头单元格呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("headerCellStyle"), LocalizedDescription("LD_RowHeaderCellStyleName")]
        public string RowHeaderCellStyleName
        {
            get
            {
                // Falls back to HeaderCellStyleName, so with nothing set at either level row
                // headers get "headerCellStyle", or a custom header cell name when one has been
                // set.
                if (rowHeaderCellStyleName.Length != 0) return rowHeaderCellStyleName;
                return HeaderCellStyleName;
            }
            set
            {
                rowHeaderCellStyleName = value;
            }
        }

        private string frozenRowStyleName
        {
            get
            {
                object o = ViewState["frozenRowStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["frozenRowStyleName"] = value;
            }
        }

        /// <summary>
        /// Plain field-backed property; the value is not kept across postbacks.
        /// </summary>
        public XmlDocument ControlInfoXML
        {
            get
            {
                return controlInfoXML;
            }
            set
            {
                controlInfoXML = value;
            }
        }

        /// <summary>
        /// 固定的奇数行呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("rowStyle"), LocalizedDescription("LD_FrozenRowStyleName")]
        public string FrozenRowStyleName
        {
            get
            {
                // The default here does not depend on UsingDefaultStyleName: with nothing stored,
                // the result is always "frozenRowStyle".
                if (frozenRowStyleName.Length != 0) return frozenRowStyleName;
                return "frozenRowStyle";
            }
            set
            {
                frozenRowStyleName = value;
            }
        }

        private string frozenCellStyleName
        {
            get
            {
                object o = ViewState["frozenCellStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["frozenCellStyleName"] = value;
            }
        }
        /// <summary>
        /// 固定奇数行单元格呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("cellStyle"), LocalizedDescription("LD_FrozenCellStyleName")]
        public string FrozenCellStyleName
        {
            get
            {
                // As with the frozen row, an unset value always gives "frozenCellStyle", whatever
                // UsingDefaultStyleName is.
                if (frozenCellStyleName.Length != 0) return frozenCellStyleName;
                return "frozenCellStyle";
            }
            set
            {
                frozenCellStyleName = value;
            }
        }

        private string frozenAlternatingRowStyleName
        {
            get
            {
                object o = ViewState["frozenAlternatingRowStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["frozenAlternatingRowStyleName"] = value;
            }
        }
        /// <summary>
        /// 固定的偶数行呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("rowStyle"), LocalizedDescription("LD_FrozenAlternatingRowStyleName")]
        public string FrozenAlternatingRowStyleName
        {
            get
            {
                // Two-step fallback: a stored alternating name, then FrozenRowStyleName, then
                // "frozenRowStyle". Odd and even frozen rows look the same unless this is set.
                if (frozenAlternatingRowStyleName.Length != 0) return frozenAlternatingRowStyleName;
                return FrozenRowStyleName;
            }
            set
            {
                frozenAlternatingRowStyleName = value;
            }
        }

        private string frozenAlternatingCellStyleName
        {
            get
            {
                object o = ViewState["frozenAlternatingCellStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["frozenAlternatingCellStyleName"] = value;
            }
        }

        /// <summary>
        /// 固定偶数行单元格呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("cellStyle"), LocalizedDescription("LD_FrozenAlternatingCellStyleName")]
        public string FrozenAlternatingCellStyleName
        {
            get
            {
                // Falls back to FrozenCellStyleName, and from there to "frozenCellStyle".
                if (frozenAlternatingCellStyleName.Length != 0) return frozenAlternatingCellStyleName;
                return FrozenCellStyleName;
            }
            set
            {
                frozenAlternatingCellStyleName = value;
            }
        }

        /// <summary>
        /// 鼠标下选择行标记背景
        /// </summary>
        [Category("Appearance"), DefaultValue(false), LocalizedDescription("LD_SelectMouseOverPaintFrozenRows")]
        public bool SelectMouseOverPaintFrozenRows
        {
            get
            {
                object o = ViewState["SelectMouseOverPaintFrozenRows"];
                // Defaults to false; only an explicit true turns it on.
                return o != null && (bool)o;
            }
            set
            {
                ViewState["SelectMouseOverPaintFrozenRows"] = value;
            }
        }

        
        private string rowStyleName
        {
            get
            {
                object o = ViewState["rowStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["rowStyleName"] = value;
            }
        }
        
        /// <summary>
        /// 奇数行呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("rowStyle"), LocalizedDescription("LD_RowStyleName")]
        public string RowStyleName
        {
            get
            {
                if (rowStyleName.Length != 0) return rowStyleName;
                // With nothing stored, the result is "rowStyle" when default styles are in use and
                // empty otherwise; AlternatingRowStyleName and TotalRowStyleName both fall back to
                // this value.
                return UsingDefaultStyleName ? "rowStyle" : string.Empty;
            }
            set
            {
                rowStyleName = value;
            }
        }

        private string amountCellStyleName
        {
            get
            {
                object o = ViewState["amountCellStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["amountCellStyleName"] = value;
            }
        }
        private string cellStyleName
        {
            get
            {
                object o = ViewState["cellStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["cellStyleName"] = value;
            }
        }

        /// <summary>
        /// 填充表格外围部分
        /// </summary>
        public bool FillMargins
        {
            get
            {
                // Defaults to false; only an explicit true turns it on.
                object o = ViewState["FillMargins"];
                return o != null && (bool)o;
            }
            set
            {
                ViewState["FillMargins"] = value;
            }
        }

        /// <summary>
        /// 金额单元格呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("AmountCellStyle")]
        public string AmountCellStyleName
        {
            get
            {
                if (amountCellStyleName.Length != 0) return amountCellStyleName;
                // With nothing stored, the result is "AmountCellStyle" when default styles are in
                // use and empty otherwise.
                return UsingDefaultStyleName ? "AmountCellStyle" : string.Empty;
            }
            set
            {
                amountCellStyleName = value;
            }
        }
        /// <summary>
        /// 奇数行单元格呈现样式
        /// </summary>
        [LocalizedDescription("LD_CellStyleName")]
        [Category("Appearance"), DefaultValue("cellStyle")]
        public string CellStyleName
        {
            get
            {
                if (cellStyleName.Length != 0) return cellStyleName;
                // With nothing stored, the result is "cellStyle" when default styles are in use
                // and empty otherwise; AlternatingCellStyleName falls back to this value.
                return UsingDefaultStyleName ? "cellStyle" : string.Empty;
            }
            set
            {
                cellStyleName = value;
            }
        }

        private string alternatingRowStyleName
        {
            get
            {
                object o = ViewState["alternatingRowStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["alternatingRowStyleName"] = value;
            }
        }
        /// <summary>
        /// 偶数行呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("rowStyle"), LocalizedDescription("LD_AlternatingRowStyleName")]
        public string AlternatingRowStyleName
        {
            get
            {
                // Falls back to RowStyleName, so even rows use the odd-row style until this is
                // set. Example: nothing stored at either level, with default styles on, gives
                // "rowStyle".
                if (alternatingRowStyleName.Length != 0) return alternatingRowStyleName;
                return RowStyleName;
            }
            set
            {
                alternatingRowStyleName = value;
            }
        }

        private string alternatingCellStyleName
        {
            get
            {
                object o = ViewState["alternatingCellStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["alternatingCellStyleName"] = value;
            }
        }
        /// <summary>
        /// 偶数行单元格呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("cellStyle"), LocalizedDescription("LD_AlternatingCellStyleName")]
        public string AlternatingCellStyleName
        {
            get
            {
                if (alternatingCellStyleName.Length != 0) return alternatingCellStyleName;
                // Falls back to CellStyleName, and from there to "cellStyle" or empty.
                return CellStyleName;
            }
            set
            {
                alternatingCellStyleName = value;
            }
        }

        
        private string frozenTotalRowStyleName
        {
            get
            {
                object o = ViewState["frozenTotalRowStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["frozenTotalRowStyleName"] = value;
            }
        }

        /// <summary>
        /// 固定的合计栏行呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("rowStyle"), LocalizedDescription("LD_FrozenTotalRowStyleName")]
        public string FrozenTotalRowStyleName
        {
            get
            {
                // Frozen total rows inherit the frozen row style, not TotalRowStyleName.
                if (frozenTotalRowStyleName.Length != 0) return frozenTotalRowStyleName;
                return FrozenRowStyleName;
            }
            set
            {
                frozenTotalRowStyleName = value;
            }
        }

        private string frozenTotalCellStyleName
        {
            get
            {
                object o = ViewState["frozenTotalCellStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["frozenTotalCellStyleName"] = value;
            }
        }
        /// <summary>
        /// 固定合计栏单元格呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("cellStyle"), LocalizedDescription("LD_FrozenTotalCellStyleName")]
        public string FrozenTotalCellStyleName
        {
            get
            {
                if (frozenTotalCellStyleName.Length != 0) return frozenTotalCellStyleName;
                // Falls back to FrozenCellStyleName, and from there to "frozenCellStyle".
                return FrozenCellStyleName;
            }
            set
            {
                frozenTotalCellStyleName = value;
            }
        }

        private string totalRowStyleName
        {
            get
            {
                object o = ViewState["totalRowStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["totalRowStyleName"] = value;
            }
        }
        /// <summary>
        /// 合计栏行呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("rowStyle"), LocalizedDescription("LD_TotalRowStyleName")]
        public string TotalRowStyleName
        {
            get
            {
                if (totalRowStyleName.Length != 0) return totalRowStyleName;
                // Total rows inherit the ordinary row style when no total row style is stored.
                return RowStyleName;
            }
            set
            {
                totalRowStyleName = value;
            }
        }

        private string totalCellStyleName
        {
            get
            {
                object o = ViewState["totalCellStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["totalCellStyleName"] = value;
            }
        }
        /// <summary>
        /// 合计栏单呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("totalCellStyle"), LocalizedDescription("LD_TotalCellStyleName")]
        public string TotalCellStyleName
        {
            // Unlike the row style above, this does not fall back to CellStyleName. It falls back
            // to "totalCellStyle" when default styles are in use, and otherwise to empty.
            get { return totalCellStyleName.Length != 0 ? totalCellStyleName : (UsingDefaultStyleName ? "totalCellStyle" : string.Empty); }
            set { totalCellStyleName = value; }
        }


        private string statusBarStyleName
        {
            get
            {
                object o = ViewState["statusBarStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["statusBarStyleName"] = value;
            }
        }
        /// <summary>
        /// 状态单元格呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("statusBarStyle"), LocalizedDescription("LD_StatusBarStyleName")]
        public string StatusBarStyleName
        {
            get
            {
                // With nothing stored, the result is "statusBarStyle" when default styles are in
                // use and empty otherwise.
                if (statusBarStyleName.Length != 0) return statusBarStyleName;
                return UsingDefaultStyleName ? "statusBarStyle" : string.Empty;
            }
            set
            {
                statusBarStyleName = value;
            }
        }

        private string selectedRowStyleName
        {
            get
            {
                object o = ViewState["selectedRowStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["selectedRowStyleName"] = value;
            }
        }
        /// <summary>
        /// 当前行呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("rowStyle"), LocalizedDescription("LD_SelectedRowStyleName")]
        public string SelectedRowStyleName
        {
            get
            {
                // Has no default: it returns exactly what is stored, so it is empty until it is
                // set, whatever UsingDefaultStyleName is.
                return selectedRowStyleName;
            }
            set
            {
                selectedRowStyleName = value;
            }
        }

        private string selectedCellStyleName
        {
            get
            {
                object o = ViewState["selectedCellStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["selectedCellStyleName"] = value;
            }
        }
        /// <summary>
        /// 选择状态时未被激活单元格呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("selectedCellStyle"), LocalizedDescription("LD_SelectedCellStyleName")]
        public string SelectedCellStyleName
        {
            get
            {
                // With nothing stored, the result is "selectedCellStyle" when default styles are
                // in use and empty otherwise.
                if (selectedCellStyleName.Length != 0) return selectedCellStyleName;
                return UsingDefaultStyleName ? "selectedCellStyle" : string.Empty;
            }
            set
            {
                selectedCellStyleName = value;
            }
        }

        private string activeCellStyleName
        {
            get
            {
                object o = ViewState["activeCellStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["activeCellStyleName"] = value;
            }
        }        
        /// <summary>
        /// 激活状态单元格呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("activeCellStyle"), LocalizedDescription("LD_ActiveCellStyleName")]
        public string ActiveCellStyleName
        {
            get
            {
                // With nothing stored, the result is "activeCellStyle" when default styles are in
                // use and empty otherwise.
                if (activeCellStyleName.Length != 0) return activeCellStyleName;
                return UsingDefaultStyleName ? "activeCellStyle" : string.Empty;
            }
            set
            {
                activeCellStyleName = value;
            }
        }

        private string disabledCellStyleName
        {
            get
            {
                object o = ViewState["disabledCellStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["disabledCellStyleName"] = value;
            }
        }

        public string ImgPath
        {
            get
            {
                // Empty text when the key is unset; no default path is applied here.
                object o = ViewState["ImgPath"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["ImgPath"] = value;
            }
        }

        public string CssPath
        {
            get
            {
                // Empty text when the key is unset; no default path is applied here.
                object o = ViewState["CssPath"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["CssPath"] = value;
            }
        }

        /// <summary>
        /// 不可编辑单元格呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("disabledCellStyle"), LocalizedDescription("LD_DisabledCellStyleName")]
        public string DisabledCellStyleName
        {
            get
            {
                // With nothing stored, the result is "disabledCellStyle" when default styles are
                // in use and empty otherwise.
                if (disabledCellStyleName.Length != 0) return disabledCellStyleName;
                return UsingDefaultStyleName ? "disabledCellStyle" : string.Empty;
            }
            set
            {
                disabledCellStyleName = value;
            }
        }

        private string mouseOverRowStyleName
        {
            get
            {
                object o = ViewState["mouseOverRowStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["mouseOverRowStyleName"] = value;
            }
        }
        /// <summary>
        /// 鼠标经过行呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("rowStyle"), LocalizedDescription("LD_MouseOverRowStyleName")]
        public string MouseOverRowStyleName
        {
            get
            {
                // Like SelectedRowStyleName, this has no fallback and is empty until it is set.
                return mouseOverRowStyleName;
            }
            set
            {
                mouseOverRowStyleName = value;
            }
        }

        private string mouseOverCellStyleName
        {
            get
            {
                object o = ViewState["mouseOverCellStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["mouseOverCellStyleName"] = value;
            }
        }
        /// <summary>
        /// 鼠标经过单元格呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("mouseOverCellStyle"), LocalizedDescription("LD_MouseOverCellStyleName")]
        public string MouseOverCellStyleName
        {
            get
            {
                // With nothing stored, the result is "mouseOverCellStyle" when default styles are
                // in use and empty otherwise.
                if (mouseOverCellStyleName.Length != 0) return mouseOverCellStyleName;
                return UsingDefaultStyleName ? "mouseOverCellStyle" : string.Empty;
            }
            set
            {
                mouseOverCellStyleName = value;
            }
        }

        private string dragOverCellStyleName
        {
            get
            {
                object o = ViewState["dragOverCellStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["dragOverCellStyleName"] = value;
            }
        }
        /// <summary>
        /// 拖动经过单元格呈现样式
        /// </summary>
        [Category("Appearance"), DefaultValue("dragOverCellStyle"), LocalizedDescription("LD_DragOverCellStyleName")]
        public string DragOverCellStyleName
        {
            get
            {
                // With nothing stored, the result is "dragOverCellStyle" when default styles are
                // in use and empty otherwise.
                if (dragOverCellStyleName.Length != 0) return dragOverCellStyleName;
                return UsingDefaultStyleName ? "dragOverCellStyle" : string.Empty;
            }
            set
            {
                dragOverCellStyleName = value;
            }
        }

        private string gridStyleName
        {
            get
            {
                object o = ViewState["gridStyleName"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                ViewState["gridStyleName"] = value;
            }
        }
        /// <summary>
        /// 表格控件的样式
        /// </summary>
        [Category("Appearance"), DefaultValue("smartGrid"), LocalizedDescription("LD_GridStyleName")]
        public string GridStyleName
        {
            get
            {
                // With nothing stored, the result is "smartGrid" when default styles are in use
                // and empty otherwise.
                if (gridStyleName.Length != 0) return gridStyleName;
                return UsingDefaultStyleName ? "smartGrid" : string.Empty;
            }
            set
            {
                gridStyleName = value;
            }
        }

        private string pagerStyleName
        {
            get
            {
                object o = ViewState["pagerStyleName"];
                // Unlike the other raw style properties, this one returns "pagerStyle" itself when
                // the key is absent, not empty text.
                return o == null ? "pagerStyle" : (string)o;
            }
            set
            {
                ViewState["pagerStyleName"] = value;
            }
        }
        /// <summary>
        /// 翻页器的样式
        /// </summary>
        [LocalizedCategory("LC_Paging"), DefaultValue("pagerStyle"), LocalizedDescription("LD_PagerStyleName")]
        public string PagerStyleName
        {
            get
            {
                // Because the raw value is already "pagerStyle" when nothing is stored, this
                // returns "pagerStyle" even with UsingDefaultStyleName false. The
                // UsingDefaultStyleName branch is reached only after an empty string has been
                // stored explicitly.
                if (pagerStyleName.Length != 0) return pagerStyleName;
                return UsingDefaultStyleName ? "pagerStyle" : string.Empty;
            }
            set
            {
                pagerStyleName = value;
            }
        }

        /// <summary>
        /// 翻页器的对齐方式
        /// </summary>
        [LocalizedCategory("LC_Paging"), DefaultValue(HorizontalAlign.Right), LocalizedDescription("LD_PagerHorizontalAlign")]
        public HorizontalAlign PagerHorizontalAlign
        {
            get
            {
                object o = ViewState["PagerHorizontalAlign"];
                // Defaults to Right when the key is absent.
                return o == null ? HorizontalAlign.Right : (HorizontalAlign)o;
            }
            set
            {
                ViewState["PagerHorizontalAlign"] = value;
            }
        }

        /// <summary>
        /// 翻页器的对位置
        /// </summary>
        [LocalizedCategory("LC_Paging"), DefaultValue(PagerPosition.Bottom), LocalizedDescription("LD_PagerPosition")]
        public PagerPosition PagerPosition
        {
            get
            {
                object o = ViewState["PagerPosition"];
                // Defaults to Bottom when the key is absent.
                return o == null ? PagerPosition.Bottom : (PagerPosition)o;
            }
            set
            {
                ViewState["PagerPosition"] = value;
            }
        }

        private string pagerLinkDisabledStyleName
        {
            get
            {
                object o = ViewState["PagerLinkDisabledStyleName"];
                // Follows the pager style pattern: an absent key already yields
                // "pagerLinkDisabledStyle". The key starts with a capital letter, unlike the other
                // raw style keys.
                return o == null ? "pagerLinkDisabledStyle" : (string)o;
            }
            set
            {
                ViewState["PagerLinkDisabledStyleName"] = value;
            }
        }
        /// <summary>
        /// 分页控件链接的同级不可点击文本的样式
        /// </summary>
        [LocalizedCategory("LC_Paging"), DefaultValue("pagerLinkDisabledStyle"), LocalizedDescription("LD_PagerLinkDisabledStyleName")]
        public string PagerLinkDisabledStyleName
        {
            get
            {
                // Reaches the UsingDefaultStyleName check only when empty text was stored
                // explicitly; otherwise it returns the raw value, which includes the built-in
                // default.
                if (pagerLinkDisabledStyleName.Length != 0) return pagerLinkDisabledStyleName;
                return UsingDefaultStyleName ? "pagerLinkDisabledStyle" : string.Empty;
            }
            set
            {
                pagerLinkDisabledStyleName = value;
            }
        }
    }
}
