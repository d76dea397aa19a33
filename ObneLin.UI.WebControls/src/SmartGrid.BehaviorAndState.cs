/*
 * Declares part of the SmartGrid control: view-state-backed layout, behaviour and client-event
 * properties, built-in default CSS strings, and the ordinary and frozen column collections.
 * Multirow header XML is kept as a string in ViewState, with a parsed root element cached in a
 * field. OnPreRender registers a stylesheet link, a submit check and script blocks of localized
 * strings, each once per page. SaveViewState and LoadViewState share a fixed seven-slot array:
 * column keys rebuild column instances before their state is applied, and a hidden grid also
 * carries its data XML through view state. AddAttributesToRender makes the outer div relatively
 * positioned unless a position style is already set.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO; 
using System.Collections;
using System.Text;
using System.Xml;
using System.Web.SessionState;
namespace ObneLin.UI.WebControls
{
    public partial class SmartGrid : WebControl, IPostBackEventHandler, IPostBackDataHandler
	{  
        #region 布局部分

        /// <summary>
        /// An unset height reads as 24 pixels. The setter rejects a negative value before anything
        /// is stored, so ViewState never holds one.
        /// </summary>
        [DefaultValue(typeof(Unit), "24")]
        [LocalizedCategory("LC_Paging"), LocalizedDescription("LD_PagerHeight")]
        public Unit PagerHeight
        {
            get
            {
                object o = ViewState["PagerHeight"];
                if (o == null)
                    return new Unit(24);
                return (Unit)o;
            }
            set
            {
                if (value.Value<0)
                    throw new ArgumentOutOfRangeException("value");
                ViewState["PagerHeight"] = value;
            }
        }

        #endregion

        #region 样式部分
        /// <summary>
        /// Each default style helper returns fixed declaration text in 'name: value; ' form with no
        /// trailing semicolon, and an empty string means no default.
        /// </summary>
        private string DefaultGridCss()
        {
            return "BORDER-RIGHT: #aca899 1px solid; " +
                "BORDER-TOP: #aca899 1px solid; " +
                "BORDER-LEFT: #aca899 1px solid; " +
                "BORDER-BOTTOM: #aca899 1px solid; " +
                "scrollBarBannerColor: #ECE9D8";
        }
        private string DefaultCellCss()
        {
            return "BORDER-RIGHT: #ece9d8 1px solid; " +
                "BORDER-TOP: #ece9d8 0px solid; " +
                "FONT-SIZE: 9pt; " +
                "BORDER-LEFT: #ece9d8 0px solid; " +
                "BORDER-BOTTOM: #ece9d8 1px solid; " +
                "HEIGHT: 24px; " +
                "BACKGROUND-COLOR: white";
        }
        private string DefaultRowCss()
        {
            return "";
        }
        private string DefaultHeadRowCss()
        {
            return "";
        }
        private string DefaultHeadCellCss()
        {
            return "BORDER-RIGHT: #aca899 1px solid; " +
                "BORDER-TOP: white 1px solid; " +
                "FONT-WEIGHT: normal; " +
                "FONT-SIZE: 9pt; " +
                "BACKGROUND: #ece9d8; " +
                "BORDER-LEFT: white 1px solid; " +
                "COLOR: #000000; " +
                "BORDER-BOTTOM: #aca899 1px solid; " +
                "FONT-FAMILY: Verdana; " +
                "TEXT-ALIGN: center";
        }
        /// <summary>
        /// The row header cells reuse the head cell defaults, so any change to DefaultHeadCellCss
        /// changes both.
        /// </summary>
        private string DefaultRowHeaderCellCss()
        {
            return DefaultHeadCellCss();
        }

        /// <summary>
        /// Besides colours and font size, this string packs image paths and button colour entries
        /// into the same 'name: value' list.
        /// </summary>
        private string DefaultStatusCss()
        {
            return "FONT-SIZE: 9pt; " +
                "BORDER-LEFT-COLOR: #aca899; " +
                "BORDER-BOTTOM-COLOR: #aca899; " +
                "BORDER-TOP-COLOR: #aca899; " +
                "BACKGROUND-COLOR: #ece9d8; " +
                "BORDER-RIGHT-COLOR: #aca899; " +
                "addEnableImg: img/Add.gif; " +
                "addDisabledImg: img/add-d.gif; " +
                "deleteEnableImg: img/Delete.gif; " +
                "deleteDisabledImg: img/Delete_d.gif; " +
                "cancelEnableImg: img/Cancel.gif; " +
                "cancelDisabledImg: img/Cancel_d.gif; " +
                "buttonshadow: #aca899; " +
                "buttonhighlight: white";
        }
        #endregion

        #region 远程数据部分

        /// <summary>
        /// Reads false until set to true. OnPreRender also uses it to register the message script
        /// block even when the grid is ReadOnly.
        /// </summary>
        [DefaultValue(false), LocalizedDescription("LD_AllowLoadOnDemand")]
        [Category("Behavior")]
		public bool AllowLoadOnDemand
		{
			get
			{
				object o=this.ViewState["AllowLoadOnDemand"];
				return  o!=null && (bool)o;		 
			}
			set
			{				
				this.ViewState["AllowLoadOnDemand"]=value;
			}

		}
        /// <summary>
        /// Has no DefaultValue attribute. OnPreRender writes it unquoted as the argument of
        /// prepareData in the submit statement, so it must be a valid script expression or empty.
        /// For example, 'form1' gives prepareData(form1) and an empty value gives prepareData().
        /// </summary>
        public string ContainerID
        {
            get
            {
                object o = this.ViewState["ContainerID"];
                return o == null ? string.Empty : o.ToString();
            }
            set
            {
                this.ViewState["ContainerID"] = value;
            }
        }

        /// <summary>
        /// Like the other On* string properties below, this holds client-side text in ViewState and
        /// reads as an empty string while unset.
        /// </summary>
        [LocalizedCategory("LC_ClientEvents"), LocalizedDescription("LD_OnLoadOnDemand"), DefaultValue("")]
		public string OnLoadOnDemand
		{
			get
			{
				object o=this.ViewState["OnLoadOnDemand"];
				return o==null ? string.Empty : (string)o;		 
			}
			set
			{				
				this.ViewState["OnLoadOnDemand"]=value;
			}
		}

		#endregion
		#region 操作部分
		
        /// <summary>
        /// Each flag in this region reads false when ViewState has no entry for it, so only an
        /// explicit true enables the behaviour.
        /// </summary>
        [DefaultValue(false), LocalizedDescription("LD_GridSizeable")]
        [Category("Behavior")]
		public bool GridSizeable
		{
			get
			{
				object o=this.ViewState["GridSizeable"];
				return  o!=null && (bool)o;		 
			}
			set
			{				
				this.ViewState["GridSizeable"]=value;
			}
		}

        [DefaultValue(false), LocalizedDescription("LD_AllowSorting")]
        [Category("Behavior")]
		public bool AllowSorting
		{
			get
			{
				object o=this.ViewState["AllowSorting"];
				return  o!=null && (bool)o;		 
			}
			set
			{				
				this.ViewState["AllowSorting"]=value;
			}
		}

        [DefaultValue(false), LocalizedDescription("LD_ColumnMovable")]
        [Category("Behavior")]
		public bool ColumnMovable
		{
			get
			{
				object o=this.ViewState["ColumnMovable"];
				return  o!=null && (bool)o;		 
			}
			set
			{				
				this.ViewState["ColumnMovable"]=value;
			}
		}

        [DefaultValue(false), LocalizedDescription("LD_ColumnSizeable")]
        [Category("Behavior")]
		public bool ColumnSizeable
		{
			get
			{
				object o=this.ViewState["ColumnSizeable"];
				return  o!=null && (bool)o;		 
			}
			set
			{				
				this.ViewState["ColumnSizeable"]=value;
			}
        }

        [DefaultValue(false), LocalizedDescription("LD_AddCopyData")]
        [Category("Behavior")]
        public bool AddCopyData
        {
            get
            {
                object o = this.ViewState["AddCopyData"];
                return o != null && (bool)o;
            }
            set
            {
                this.ViewState["AddCopyData"] = value;
            }

        }

        [LocalizedCategory("LC_ClientEvents"), LocalizedDescription("LD_OnRowAdding"), DefaultValue("")]
		public string OnRowAdding
		{
			get
			{
				object o=this.ViewState["OnRowAdding"];
				return o==null ? string.Empty : (string)o;		 
			}
			set
			{				
				this.ViewState["OnRowAdding"]=value;
			}
		}

        public string ClientRuntimePath
        {
            get
            {
                object o = this.ViewState["ClientRuntimePath"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                this.ViewState["ClientRuntimePath"] = value;
            }
        }

        [LocalizedCategory("LC_ClientEvents"), LocalizedDescription("LD_OnCheckNullRow"), DefaultValue("")]
		public string OnCheckNullRow
		{
			get
			{
				object o=this.ViewState["OnCheckNullRow"];
				return o==null ? string.Empty : (string)o;		 
			}
			set
			{				
				this.ViewState["OnCheckNullRow"]=value;
			}
		}

        /// <summary>
        /// When unset, this reads as ActiveMode.Edit, which matches the DefaultValue attribute, so
        /// a designer does not persist the default.
        /// </summary>
        [DefaultValue(ActiveMode.Edit), LocalizedDescription("LD_ActiveMode")]
        [Category("Behavior")]
        public ActiveMode ActiveMode
        {
            get
            {
                object o = this.ViewState["ActiveMode"];
                return o == null ? ActiveMode.Edit : (ActiveMode)o;
            }
            set
            {
                this.ViewState["ActiveMode"] = value;
            }
        }

        [LocalizedCategory("LC_ClientEvents"), LocalizedDescription("LD_OnRowAdded"), DefaultValue("")]
		public string OnRowAdded
		{
			get
			{
				object o=this.ViewState["OnRowAdded"];
				return o==null ? string.Empty : (string)o;		 
			}
			set
			{				
				this.ViewState["OnRowAdded"]=value;
			}
		}

        [LocalizedCategory("LC_ClientEvents"), LocalizedDescription("LD_OnRowDeleting"), DefaultValue("")]
		public string OnRowDeleting
		{
			get
			{
				object o=this.ViewState["OnRowDeleting"];
				return o==null ? string.Empty : (string)o;		 
			}
			set
			{				
				this.ViewState["OnRowDeleting"]=value;
			}
        }

        [LocalizedCategory("LC_ClientEvents"), LocalizedDescription("LD_OnEnterRow"), DefaultValue("")]
        public string OnEnterRow
        {
            get
            {
                object o = this.ViewState["OnEnterRow"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                this.ViewState["OnEnterRow"] = value;
            }
        }

        [LocalizedCategory("LC_ClientEvents"), LocalizedDescription("LD_OnRowDataCheck"), DefaultValue("")]
		public string OnRowDataCheck
		{
			get
			{
				object o=this.ViewState["OnRowDataCheck"];
				return o==null ? string.Empty : (string)o;		 
			}
			set
			{				
				this.ViewState["OnRowDataCheck"]=value;
			}
        }

        [LocalizedCategory("LC_ClientEvents"), LocalizedDescription("LD_OnRowDeleted"), DefaultValue("")]
		public string OnRowDeleted
		{
			get
			{
				object o=this.ViewState["OnRowDeleted"];
				return o==null ? string.Empty : (string)o;		 
			}
			set
			{				
				this.ViewState["OnRowDeleted"]=value;
			}
        }

        [LocalizedCategory("LC_ClientEvents"), LocalizedDescription("LD_OnColTotal"), DefaultValue("")]
		public string OnColTotal
		{
			get
			{
				object o=this.ViewState["OnColTotal"];
				return o==null ? string.Empty : (string)o;		 
			}
			set
			{				
				this.ViewState["OnColTotal"]=value;
			}
		}

        [LocalizedCategory("LC_ClientEvents"), LocalizedDescription("LD_OnRowDblClicked"), DefaultValue("")]
		public string OnRowDblClicked
		{
			get
			{
				object o=this.ViewState["OnRowDblClicked"];
				return o==null ? string.Empty : (string)o;		 
			}
			set
			{				
				this.ViewState["OnRowDblClicked"]=value;
			}
		}

		[LocalizedCategory("LC_ClientEvents"), LocalizedDescription("LD_OnRowClicked"), DefaultValue("")]
		public string OnRowClicked
		{
			get
			{
				object o=this.ViewState["OnRowClicked"];
				return o==null ? string.Empty : (string)o;		 
			}
			set
			{				
				this.ViewState["OnRowClicked"]=value;
			}
		}

        
        [LocalizedCategory("LC_ClientEvents"), LocalizedDescription("LD_OnRowReturnKeyStroked"), DefaultValue("")]
        public string OnRowReturnKeyStroked
        {
            get
            {
                object o = this.ViewState["OnRowReturnKeyStroked"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                this.ViewState["OnRowReturnKeyStroked"] = value;
            }
        }

        [LocalizedCategory("LC_ClientEvents"), LocalizedDescription("LD_OnRowRightButtonUp"),DefaultValue("")]
        public string OnRowRightButtonUp
        {
            get
            {
                object o = this.ViewState["OnRowRightButtonUp"];
                return o == null ? string.Empty : (string)o;
            }
            set
            {
                this.ViewState["OnRowRightButtonUp"] = value;
            }
        }   
        
        [LocalizedCategory("LC_ClientEvents"), LocalizedDescription("LD_OnCustomSearch"), DefaultValue("")]
		public string OnCustomSearch
		{
			get
			{
				object o=this.ViewState["OnCustomSearch"];
				return o==null ? string.Empty : (string)o;		 
			}
			set
			{				
				this.ViewState["OnCustomSearch"]=value;
			}
		}
        /// <summary>
        /// When unset, this reads as SearchOption.Client.
        /// </summary>
        [DefaultValue(SearchOption.Client), LocalizedDescription("LD_SearchOption")]
        [Category("Behavior")]
		public SearchOption SearchOption
		{
			get
			{
                object o = this.ViewState["SearchOption"];
                return o == null ? SearchOption.Client : (SearchOption)o;		 
			}
			set
			{				
				this.ViewState["SearchOption"]=value;
			}
		}
		#endregion

		#region 子列部分
        [LocalizedDescription("LD_Columns"),
        PersistenceMode(PersistenceMode.InnerProperty),
        Editor(typeof(SmartGridColumnCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public SmartGridColumnCollection Columns
        {
            get
            {
                // The collection is created on first access, so callers never see null.
                if (columns == null)
                {
                    columns = new SmartGridColumnCollection(this, new ArrayList());
                    // A collection created after tracking has begun must start tracking itself.
                    // Otherwise changes made from here on would not be marked dirty and would be
                    // left out of SaveViewState.
                    if (IsTrackingViewState)
                    {
                        ((IStateManager)columns).TrackViewState();
                    }
                }
                return columns;
            }
        }

        [LocalizedDescription("LD_FrozenColumns"),
        PersistenceMode(PersistenceMode.InnerProperty),
        Editor(typeof(SmartGridFrozenColumnCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public SmartGridColumnCollection FrozenColumns
        {
            get
            {
                // Created lazily like Columns. CalcFrozenWidth adds the widths of its visible
                // members.
                if (frozenColumns == null)
                {
                    frozenColumns = new SmartGridColumnCollection(this, new ArrayList());
                    if (IsTrackingViewState)
                    {
                        ((IStateManager)frozenColumns).TrackViewState();
                    }
                }
                return frozenColumns;
            }
        }

        #region 多行表头
        private XmlElement SmartFrozenMultirowHeaderXml
        {
            get
            {
                // The cache is filled from the stored string only when it is null. After a
                // postback the field starts null while ViewState still holds the string, so the
                // first read parses it again. An unset or empty string leaves the result null, and
                // callers test for null.
                if (frozenMultirowHeaderXml == null)
                {
                    string xml = FrozenMultirowHeaderXml;
                    if (xml != null && xml.Length > 0)
                    {
                        XmlDocument xmldoc = new XmlDocument();
                        xmldoc.LoadXml(xml);
                        frozenMultirowHeaderXml = xmldoc.DocumentElement;
                    }
                }

                return frozenMultirowHeaderXml;
            }
        }

        [Category("Behavior"), DefaultValue(""), LocalizedDescription("LD_FrozenMultirowHeaderXml")]
        public string FrozenMultirowHeaderXml
        {
            get
            {
                object o = ViewState["FrozenMultirowHeaderXml"];
                return o == null ? null : (string)o;

            }
            set
            {
                // Parsing comes before the ViewState write, so malformed XML throws an
                // XmlException and leaves both the cache and the stored string unchanged. An empty
                // string clears the cache.
                if (value.Length > 0)
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.LoadXml(value);
                    frozenMultirowHeaderXml = xmldoc.DocumentElement;
                }
                else
                    frozenMultirowHeaderXml = null;

                ViewState["FrozenMultirowHeaderXml"] = value;
            }
        }

        /// <summary>
        /// Same lazy parse and cache as SmartFrozenMultirowHeaderXml, for the non-frozen header.
        /// </summary>
        private XmlElement SmartMultirowHeaderXml
        {
            get
            {
                if (multirowHeaderXml == null)
                {
                    string xml = MultirowHeaderXml;
                    if (xml != null && xml.Length > 0)
                    {
                        XmlDocument xmldoc = new XmlDocument();
                        xmldoc.LoadXml(xml);
                        multirowHeaderXml = xmldoc.DocumentElement;
                    }
                }

                return multirowHeaderXml;
            }
        }
        [Category("Behavior"), DefaultValue(""), LocalizedDescription("LD_MultirowHeaderXml")]
        public string MultirowHeaderXml
        {
            get
            {
                object o = ViewState["MultirowHeaderXml"];
                return o == null ? string.Empty : (string)o;

            }
            set
            {
                // Same parse-first order as the frozen header setter, so the cache and ViewState
                // change together or not at all.
                if (value.Length > 0)
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.LoadXml(value);
                    multirowHeaderXml = xmldoc.DocumentElement;
                }
                else
                    multirowHeaderXml = null;

                ViewState["MultirowHeaderXml"] = value;

            }
        }
        #endregion
		#endregion

        #region 输入输出
        /// <summary>
        /// Every use of ClientID carries the suffix, including the id WebControl renders on the
        /// outer div and the script object name used in OnPreRender. For example, a base ClientID
        /// of 'grid1' becomes 'grid1_div'.
        /// </summary>
        public override string ClientID
        {
            get { return base.ClientID + "_div"; }
        }

        /// <summary>
        /// Adds the row header width, the select column width and each visible frozen column width
        /// as plain numbers, and takes the unit type from the last part added. For example, a 30px
        /// row header, a 20px select column, an 80px visible frozen column and a 50px hidden one
        /// give 130px. With nothing visible the result is 0 pixels.
        /// </summary>
        private Unit CalcFrozenWidth()
        {
            double width = 0;
            UnitType type = UnitType.Pixel;

            if (this.RowHeaderVisible)
            {
                width = width + this.RowHeaderWidth.Value;
                type = this.RowHeaderWidth.Type;
            }

            if (this.SelectColumnVisible)
            {
                width = width + this.SelectColumnWidth.Value;
                type = this.SelectColumnWidth.Type;
            }
           
            foreach (SmartGridColumn col in this.FrozenColumns)
            {
                if (col.Visible)
                {
                    width = width + col.Width.Value;
                    type = col.Width.Type;
                }
            }

            return new Unit(width, type);
        }
        private int CalcExtraRowCount()
        {
            int result = 0;
            // The child node count of each header root is taken as its row count, and the larger
            // of the two wins. For example, 2 frozen and 3 ordinary rows give 3; with neither
            // header set the result is 0.
            if (SmartFrozenMultirowHeaderXml != null)
                result = SmartFrozenMultirowHeaderXml.ChildNodes.Count;
            if (SmartMultirowHeaderXml != null)
            {
                if (SmartMultirowHeaderXml.ChildNodes.Count > result)
                    result = SmartMultirowHeaderXml.ChildNodes.Count;
            }
            return result;
        }

        [Category("Layout"), DefaultValue(typeof(Unit), "24"), LocalizedDescription("LD_StatusBarHeight")]
        public Unit StatusBarHeight
        {
            get
            {
                object o = ViewState["StatusBarHeight"];
                if (o == null)
                    return new Unit(24);
                return (Unit)o;
            }
            set
            {
                // Same rule as PagerHeight: a negative height throws before ViewState is touched.
                if (value.Value < 0)
                    throw new ArgumentOutOfRangeException("value");
                ViewState["StatusBarHeight"] = value;
            }
        }  

        [Category("Display"), DefaultValue(false), LocalizedDescription("LD_TotalRowVisible")]
        public bool TotalRowVisible
        {
            get
            {
                object o = ViewState["TotalRowVisible"];
                return o == null ? false : (bool)o;
            }
            set
            {
                ViewState["TotalRowVisible"] = value;
            }
        }

        //返回设计器Style所能设置的部分
        private string BuildDesignStyle()
        {
            // Joins every Style entry as 'key:value;' in the order Style.Keys yields them. For
            // example, width 100px and height 50px give 'width:100px;height:50px;', and an empty
            // Style gives an empty string.
            StringBuilder outs = new StringBuilder();
            IEnumerator iter = Style.Keys.GetEnumerator();
            while (iter.MoveNext())
            {
                outs.Append(iter.Current.ToString() + ":" + Style[iter.Current.ToString()] + ";");
            }
            return outs.ToString();
        }
        #endregion

		#region 解析部分
		protected override HtmlTextWriterTag TagKey
		{
			get 
			{
				// The grid's outer element is a div, which is the element that receives the '_div'
				// ClientID and the position style.
				return HtmlTextWriterTag.Div;
			}
        }
        protected override void CreateChildControls()
        {
            base.CreateChildControls();
            if(columns==null || columns.Count==0)
                CreateAutoGeneratedColumns();
        }

        /// <summary>
        /// This flag and IsRegistSubmitStatement are plain fields, not ViewState entries, so a
        /// value set on one request does not carry over to the next postback.
        /// </summary>
        public bool IsRegistClientResScript
        {
            get
            {
                return isRegistClientResScript;
            }
            set
            {
                isRegistClientResScript = value;
            }
        }

        public bool IsRegistSubmitStatement
        {
            get
            {
                return isRegistSubmitStatement;
            }
            set
            {
                isRegistSubmitStatement = value;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // The default style sheet is linked once per page; CssPath, when set, names its folder.
            if (this.Page != null && UsingDefaultStyleFile && !Page.IsClientScriptBlockRegistered("SmartGridCss"))
            {
                // The fixed key makes several grids on one page share a single link element.
                Page.RegisterClientScriptBlock("SmartGridCss", "<link rel=\"stylesheet\" type=\"text/css\" href=\"" + WebResHelper.GetUrl(this, "SmartGrid.css", ResType.Css) + "\" />");
            }

            if (this.Page != null && this.Enabled && IsRegistSubmitStatement)
            {
                // Requesting a postback reference makes the page emit its postback script even if
                // nothing else asks for it.
                this.Page.GetPostBackEventReference(this);

                // The statement is keyed by UniqueID, so there is one per grid. With ClientID
                // 'grid1_div' and ContainerID 'form1', the form submit is cancelled only when
                // grid1_div exists, has a prepareData function, and prepareData(form1) returns a
                // falsy value. In that case window.SubmitStatement is set to false first.
                this.Page.RegisterOnSubmitStatement(this.UniqueID,
                                                        ";if(" + this.ClientID + "&&typeof(" + this.ClientID + ".prepareData)!='undefined'&&!" + this.ClientID + ".prepareData(" + this.ContainerID + ")){window.SubmitStatement = false;return false;};");
            }

            //正常 远程脚本 需 进行判断是否需要将此块注册进去
            //目前ReadOnly为false是，那么会议要以js的方式通知文本框内容更改，所以要回传需要ReadOnly为false是注册一下，加载脚本（而不直接在客户端打好）
            if (!ReadOnly || AllowLoadOnDemand)
            {
                // Registered once per page under 'SmartGridJSP'. The four resource strings are
                // placed between double quotes exactly as SR returns them.
                if (IsRegistClientResScript && !Page.IsClientScriptBlockRegistered("SmartGridJSP"))
                {
                    StringBuilder buffer = new StringBuilder();
                    buffer.Append("<script language=\"javascript\">\r\n");
                    buffer.Append("var SG_ConfirmDelete = \"" + SR.GetString("LP_ConfirmDelete") + "\";\r\n");
                    buffer.Append("var SG_NotNull =\"" + SR.GetString("LP_NotNull") + "\";\r\n");
                    buffer.Append("var SG_NotExist =\"" + SR.GetString("LP_NotExist") + "\";\r\n");
                    buffer.Append("var SG_LoadOnDemand=\"" + SR.GetString("LP_LoadOnDemand") + "\";\r\n");
                    buffer.Append("</script>");
                    Page.RegisterClientScriptBlock("SmartGridJSP", buffer.ToString());
                }
            }

            // Unlike the block above, this one does not depend on ReadOnly or AllowLoadOnDemand,
            // only on IsRegistClientResScript and the once-per-page key.
            if (IsRegistClientResScript && !this.Page.IsClientScriptBlockRegistered("SmartGridFormat"))
            {
                StringBuilder buffer = new StringBuilder();
                buffer.Append("<script language=\"javascript\">\r\n");
                buffer.Append("var SG_NUMLIST=\"" + SR.GetString("SG_NumList") + "\";\r\n");
                buffer.Append("var SG_RMBLIST=\"" + SR.GetString("SG_RMBList") + "\";\r\n");
                buffer.Append("var SG_RMB=\"" + SR.GetString("SG_RMB") + "\";\r\n");
                buffer.Append("var SG_LING=\"" + SR.GetString("SG_Ling") + "\";\r\n");
                buffer.Append("var SG_YI=\"" + SR.GetString("SG_Yi") + "\";\r\n");
                buffer.Append("var SG_WAN=\"" + SR.GetString("SG_Wan") + "\";\r\n");
                buffer.Append("var SG_YUAN=\"" + SR.GetString("SG_Yuan") + "\";\r\n");
                buffer.Append("var SG_ZHENG=\"" + SR.GetString("SG_Zheng") + "\";\r\n");
                buffer.Append("</script>\r\n");
                this.Page.RegisterClientScriptBlock("SmartGridFormat", buffer.ToString());
            }
        }

        /// <summary>
        /// The array layout is baseState, column keys, frozen column keys, column state, frozen
        /// column state, original rows XML, client data XML. LoadViewState reads it by these fixed
        /// indexes, so both methods must change together.
        /// </summary>
        protected override object SaveViewState()
        {
            // Base state takes slot 0, so base.LoadViewState runs before any column is rebuilt on
            // the next request.
            object baseState = base.SaveViewState();

            if (!Visible)
            {
                if (columns == null || columns.Count == 0)
                    CreateAutoGeneratedColumns();
            }

            // The column keys are saved separately from the column state because LoadViewState
            // needs them to recreate column instances before the collection state is applied by
            // position.
            object columnState = SaveColumns(this.Columns);
            object frozenColumnState = SaveColumns(this.FrozenColumns);

            object statesState = (Columns != null ? ((IStateManager)Columns).SaveViewState() : null);
            object frozenStatesState = (FrozenColumns != null ? ((IStateManager)FrozenColumns).SaveViewState() : null);

            object stateOriginalRows = null;
            object stateclientData = null;
            // For a hidden grid, the data XML is kept in view state. LoadViewState later hands it
            // to ParseDataFromClient, the same way as data from the client. A visible grid leaves
            // slots 5 and 6 null.
            if (!this.Visible)
            {
                //配合 当不可见时，但Grid需要生成客户端脚本时
                stateclientData = GetDataXml();
                // GetDataXml builds originalRowsXml, the originals of the modified rows, so it is read after.
                if (originalRowsXml != null)
                    stateOriginalRows = originalRowsXml.OuterXml;
            }

            return new object[] {
                                  baseState,
                                  columnState,frozenColumnState,
                                  statesState,frozenStatesState,
                                  stateOriginalRows,stateclientData
                              };
        }
        /// <summary>
        /// Builds one key per column, 'index:type full name:ColumnName:assembly full name', with
        /// keys joined by '$'. For example, two columns of one type named A and B give
        /// '0:T:A:Asm$1:T:B:Asm'. Column names must not contain ':' or '$', since RestoreColumns
        /// splits on them.
        /// </summary>
        private object SaveColumns(SmartGridColumnCollection columns)
        {
            StringBuilder tmp = new StringBuilder();
            for (int i = 0, count = columns.Count; i < count; ++i)
            {
                SmartGridColumn column = columns[i];
                Type type = column.GetType();
                //key
                tmp.Append(i.ToString() + ":" + type.ToString() + ":" + column.ColumnName + ":" + type.Assembly.FullName + "$");
            }

            if (tmp.Length > 0)
            {
                // Drops the '$' after the last key. An empty collection returns null, which
                // LoadViewState skips.
                tmp.Remove(tmp.Length - 1, 1);
                return tmp.ToString();
            }
            else
                return null;
        }

        private void RestoreColumns(object savedState, SmartGridColumnCollection columns)
        {
            if (savedState != null)
            {
                string[] cols = ((string)savedState).Split('$');
                
                int count = cols.Length;
                for (int i = 0; i < count; ++i)
                {
                    //key
                    string[] key = cols[i].Split(':');
                    // A column already declared in markup is matched by name, so it keeps its
                    // instance instead of being recreated.
                    SmartGridColumn column = columns.FromColumnName(key[2]);
                    if (column == null)
                    {
                        // The saved position is used as the insertion index for a recreated
                        // column, so keys are processed in saved order to keep the indexes valid.
                        int index = int.Parse(key[0].ToString());
                        // Type.GetType with a name that is not assembly-qualified finds only types
                        // in the calling assembly or mscorlib. For other types, the saved assembly
                        // full name is used to create the instance through an ObjectHandle.
                        System.Type tp = System.Type.GetType(key[1]);
                        if (tp != null)
                            column = (SmartGridColumn)Activator.CreateInstance(tp);
                        else
                        {
                            System.Runtime.Remoting.ObjectHandle oh = Activator.CreateInstance(key[3], key[1]);
                            column = (SmartGridColumn)oh.Unwrap();
                        }
                        column.ColumnName = key[2];
                        ((IStateManager)column).TrackViewState();
                        columns.AddAt(index, column);
                    }
                    else
                    {
                        // An existing column found at a position other than its saved one is
                        // placed at index i through AddAt, so the collection order matches the
                        // saved key order.
                        if (columns.IndexOf(column) != i)
                        {
                            columns.AddAt(i, column);
                        }
                    }
                }
            }
        }

        protected override void LoadViewState(object savedState)
        {
            if (savedState != null)
            {
                object[] states = (object[])savedState;
                if (states[0] != null)
                {
                    // Visible is restored here, which is why the test below sees the posted value
                    // and not the markup default.
                    base.LoadViewState(states[0]);
                }
                // Column instances are rebuilt before slots 3 and 4 are loaded, because collection
                // state is applied to columns by their position.
                if (states[1] != null)
                    RestoreColumns(states[1], this.Columns);
                if (states[2] != null)
                    RestoreColumns(states[2], this.FrozenColumns);
              
                if (states[3] != null)
                    ((IStateManager)Columns).LoadViewState(states[3]);

                if (states[4] != null)
                    ((IStateManager)FrozenColumns).LoadViewState(states[4]);

                // Slots 5 and 6 are filled only when the grid was hidden at save time, and they
                // are read back under the same condition.
                if (!this.Visible)
                {
                    XmlDocument xmldoc = new XmlDocument();
                    if (states[5] != null)
                    {
                        xmldoc.LoadXml(states[5].ToString());
                        // Restores the originals of modified rows that SaveViewState took from
                        // originalRowsXml after GetDataXml built it.
                        originalRowsXml = xmldoc.DocumentElement;
                    }

                    if (states[6] != null)
                    {
                        // A document of its own, so originalRowsXml keeps the originals loaded above.
                        xmldoc = new XmlDocument();
                        xmldoc.LoadXml(states[6].ToString());
                        ParseDataFromClient(xmldoc);
                    }

                }
            }
        }
        private bool HasPositionStyle()
        {
            // Key matching ignores case, so 'Position' or 'POSITION' counts as an author-set
            // position.
            CssStyleCollection styleCollection = Attributes.CssStyle;
            foreach (string key in styleCollection.Keys)
            {
                string tmp = key.ToLower();
                if (tmp == "position")
                    return true;
            }
            return false;
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            if (!HasPositionStyle())
            {
                // Written before base.AddAttributesToRender, so the default position is added only
                // when the author gave none, and never twice.
                writer.AddStyleAttribute(HtmlTextWriterStyle.Position, "relative");
            }
            base.AddAttributesToRender(writer);
            //子元素属性
            RenderAttributes(writer);
            //存储原始属性
            RawAttributesToMiddle();
            //将子元素属性合并到原元素中
            ConcatMiddleToRawAttributes(writer);
        }
        #endregion

    }
}
