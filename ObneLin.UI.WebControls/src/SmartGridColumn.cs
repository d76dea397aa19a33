/*
 * Holds one grid column's settings and renders its cell editor. Every setting property reads and
 * writes a StateBag through Get, which returns the property's default when the key is absent, so
 * only settings that were set take up view state; the grid tracks, saves and loads that bag
 * through IStateManager, and Copy clones it. Value, Disabled and ControlEditor are plain fields
 * that the grid sets per cell while rendering; they are neither saved to view state nor copied.
 * Subclasses write their own markup unless HasOwnEditor reports an editor given by the page.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ObneLin.UI.WebControls
{
    /// <summary>
    /// One column of a SmartGrid. Its settings live in its own StateBag, so they survive a postback
    /// through the grid's column view state.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class SmartGridColumn : IStateManager
    {
        private StateBag viewState = new StateBag();
        private bool isTracking = false;
        /// <summary>
        /// Per-cell value set before each Render; CheckBoxColumn compares it with "true" exactly,
        /// so case matters there.
        /// </summary>
        private string value = string.Empty;
        private bool disabled = false;
        private Control controlEditor = null;

        public SmartGridColumn()
        {
        }

        /// <summary>
        /// Both go into the StateBag before it tracks, so they are saved only once SetDirty marks
        /// them.
        /// </summary>
        public SmartGridColumn(string columnName, string headerText)
        {
            ColumnName = columnName;
            HeaderText = headerText;
        }

        /// <summary>
        /// The cast unboxes, so the stored value must have exactly type T: Scale passes (short)0,
        /// making T short to match the short it stores, where a plain 0 would make T int and the
        /// unboxing throw.
        /// </summary>
        private T Get<T>(string key, T defaultValue)
        {
            object o = viewState[key];
            return o == null ? defaultValue : (T)o;
        }

        /// <summary>
        /// Each DefaultValue attribute repeats the default passed to Get, which the designer uses
        /// to tell a changed setting from a default one; change both together.
        /// </summary>
        [DefaultValue("")]
        public string ColumnName { get { return Get("ColumnName", string.Empty); } set { viewState["ColumnName"] = value; } }

        [DefaultValue("")]
        public string HeaderText { get { return Get("HeaderText", string.Empty); } set { viewState["HeaderText"] = value; } }

        [DefaultValue("System.String")]
        public string DataType { get { return Get("DataType", "System.String"); } set { viewState["DataType"] = value; } }

        [DefaultValue("")]
        public string Format { get { return Get("Format", string.Empty); } set { viewState["Format"] = value; } }

        [DefaultValue("")]
        public string FormatFunction { get { return Get("FormatFunction", string.Empty); } set { viewState["FormatFunction"] = value; } }

        [DefaultValue("")]
        public string Expression { get { return Get("Expression", string.Empty); } set { viewState["Expression"] = value; } }

        [DefaultValue("")]
        public string ExtendedProperties { get { return Get("ExtendedProperties", string.Empty); } set { viewState["ExtendedProperties"] = value; } }

        [DefaultValue("")]
        public string HtmlEditor { get { return Get("HtmlEditor", string.Empty); } set { viewState["HtmlEditor"] = value; } }

        [DefaultValue(null)]
        public string NullText { get { return Get<string>("NullText", null); } set { viewState["NullText"] = value; } }

        /// <summary>
        /// The texts shown for true and false, comma separated, for example "Yes,No".
        /// </summary>
        [DefaultValue(null)]
        public string BooleanText { get { return Get<string>("BooleanText", null); } set { viewState["BooleanText"] = value; } }

        [DefaultValue(null)]
        public string OnColumnTotal { get { return Get<string>("OnColumnTotal", null); } set { viewState["OnColumnTotal"] = value; } }

        [DefaultValue(null)]
        public string DelID { get { return Get<string>("DelID", null); } set { viewState["DelID"] = value; } }

        [DefaultValue("")]
        public string ColumnType { get { return Get("ColumnType", string.Empty); } set { viewState["ColumnType"] = value; } }

        [DefaultValue(typeof(Unit), "")]
        public Unit Width { get { return Get("Width", Unit.Empty); } set { viewState["Width"] = value; } }

        [DefaultValue(HorizontalAlign.NotSet)]
        public HorizontalAlign HorizontalAlign { get { return Get("HorizontalAlign", HorizontalAlign.NotSet); } set { viewState["HorizontalAlign"] = value; } }

        [DefaultValue(VerticalAlign.Middle)]
        public VerticalAlign VerticalAlign { get { return Get("VerticalAlign", VerticalAlign.Middle); } set { viewState["VerticalAlign"] = value; } }

        [DefaultValue(EditMode.InPlace)]
        public EditMode EditMode { get { return Get("EditMode", EditMode.InPlace); } set { viewState["EditMode"] = value; } }

        [DefaultValue(SortDirection.None)]
        public SortDirection SortDirection { get { return Get("SortDirection", SortDirection.None); } set { viewState["SortDirection"] = value; } }

        [DefaultValue(typeof(short), "0")]
        public short Scale { get { return Get("Scale", (short)0); } set { viewState["Scale"] = value; } }

        [DefaultValue(typeof(short), "0")]
        public short Precision { get { return Get("Precision", (short)0); } set { viewState["Precision"] = value; } }

        [DefaultValue(-1)]
        public int MaxLength { get { return Get("MaxLength", -1); } set { viewState["MaxLength"] = value; } }

        [DefaultValue(typeof(decimal), "0")]
        public decimal AllTotal { get { return Get("AllTotal", 0m); } set { viewState["AllTotal"] = value; } }

        [DefaultValue(true)]
        public bool Visible { get { return Get("Visible", true); } set { viewState["Visible"] = value; } }

        [DefaultValue(true)]
        public bool Sizeable { get { return Get("Sizeable", true); } set { viewState["Sizeable"] = value; } }

        [DefaultValue(true)]
        public bool AllowSorting { get { return Get("AllowSorting", true); } set { viewState["AllowSorting"] = value; } }

        [DefaultValue(true)]
        public bool AllowNull { get { return Get("AllowNull", true); } set { viewState["AllowNull"] = value; } }

        [DefaultValue(false)]
        public bool ReadOnly { get { return Get("ReadOnly", false); } set { viewState["ReadOnly"] = value; } }

        [DefaultValue(false)]
        public bool AllowTotal { get { return Get("AllowTotal", false); } set { viewState["AllowTotal"] = value; } }

        [DefaultValue(false)]
        public bool ShowAmountLine { get { return Get("ShowAmountLine", false); } set { viewState["ShowAmountLine"] = value; } }

        [DefaultValue(false)]
        public bool MonetaryAmountInWords { get { return Get("MonetaryAmountInWords", false); } set { viewState["MonetaryAmountInWords"] = value; } }

        [DefaultValue(false)]
        public bool IsMergeColumn { get { return Get("IsMergeColumn", false); } set { viewState["IsMergeColumn"] = value; } }

        [DefaultValue(false)]
        public bool IsGroupColumn { get { return Get("IsGroupColumn", false); } set { viewState["IsGroupColumn"] = value; } }

        [DefaultValue(false)]
        public bool AddCopyData { get { return Get("AddCopyData", false); } set { viewState["AddCopyData"] = value; } }

        [DefaultValue(false), Browsable(false)]
        public bool AutoGened { get { return Get("AutoGened", false); } set { viewState["AutoGened"] = value; } }

        /// <summary>
        /// The value of the cell being rendered; set by the grid for each row.
        /// </summary>
        [Browsable(false)]
        public string Value { get { return value; } set { this.value = value; } }

        /// <summary>
        /// Whether the cell being rendered is disabled; set by the grid for each row.
        /// </summary>
        [Browsable(false)]
        public bool Disabled { get { return disabled; } set { disabled = value; } }

        /// <summary>
        /// A control rendered in place of the built-in editor; it is not kept in view state, so it
        /// lasts only for the current request.
        /// </summary>
        [Browsable(false)]
        public Control ControlEditor { get { return controlEditor; } set { controlEditor = value; } }

        /// <summary>
        /// The first text of BooleanText for a true value ("1", "-1", "true"), else the second.
        /// </summary>
        public string GetBooleanText(string value)
        {
            // With "Yes,No": "1", "-1" or "TRUE" give "Yes" and "0" gives "No"; with "Yes" alone a
            // false value gives an empty string.
            string[] texts = BooleanText.Split(',');
            // Only these three spellings count as true, with case ignored for "true" alone;
            // anything else, including empty, is false.
            bool isTrue = value == "1" || value == "-1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
            return isTrue ? texts[0] : (texts.Length > 1 ? texts[1] : string.Empty);
        }

        /// <summary>
        /// Writes the column's editor: its control, else its HtmlEditor markup.
        /// </summary>
        public virtual void Render(HtmlTextWriter writer)
        {
            // The control wins when both are set; HtmlEditor is written as raw markup, without
            // encoding.
            if (ControlEditor != null)
                ControlEditor.RenderControl(writer);
            else
                writer.Write(HtmlEditor);
        }

        /// <summary>
        /// True when the column has an editor of its own set by the page.
        /// </summary>
        protected bool HasOwnEditor
        {
            // Subclasses check this first and fall back to base.Render, so either kind of page
            // editor replaces their built-in markup.
            get { return ControlEditor != null || HtmlEditor.Length > 0; }
        }

        /// <summary>
        /// Marks every setting as changed, so the next SaveViewState saves them all.
        /// </summary>
        internal void SetDirty()
        {
            // StateBag.SaveViewState writes only items changed while tracking; settings assigned
            // before tracking began would otherwise be lost on postback.
            viewState.SetDirty(true);
        }

        /// <summary>
        /// A new column of the same type holding the same settings.
        /// </summary>
        internal SmartGridColumn Copy()
        {
            // Needs a public parameterless constructor on the runtime type, which each column
            // class here has.
            SmartGridColumn copy = (SmartGridColumn)Activator.CreateInstance(GetType());
            // Only the StateBag entries are copied: the copy has no Value, Disabled or
            // ControlEditor and is not tracking.
            foreach (string key in viewState.Keys)
                copy.viewState[key] = viewState[key];
            return copy;
        }

        #region IStateManager
        bool IStateManager.IsTrackingViewState
        {
            get { return isTracking; }
        }

        void IStateManager.LoadViewState(object state)
        {
            // A column with no saved changes receives null, which leaves its settings as they are.
            if (state != null)
                ((IStateManager)viewState).LoadViewState(state);
        }

        object IStateManager.SaveViewState()
        {
            // Null when nothing changed since tracking began, which lets the collection drop its
            // state entirely.
            return ((IStateManager)viewState).SaveViewState();
        }

        void IStateManager.TrackViewState()
        {
            // From now on each assignment marks its item dirty, so SaveViewState includes it.
            isTracking = true;
            ((IStateManager)viewState).TrackViewState();
        }
        #endregion
    }
}
