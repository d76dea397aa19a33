<%@ Page Language="C#" %>
<%@ Register TagPrefix="cc1" Namespace="ObneLin.UI.WebControls" Assembly="ObneLin.UI.WebControls" %>
<%@ Import Namespace="System.Data" %>
<%@ Import Namespace="System.Xml" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="ObneLin.UI.WebControls" %>
<script runat="server">
    // One grid set up as the query's "case" names; Msg reports what its events and postbacks gave.
    public class Item
    {
        public string Name { get; set; }
        public int Qty { get; set; }
    }

    string Case { get { return Request.QueryString["case"]; } }

    DataTable Table()
    {
        DataTable t = new DataTable();
        t.Columns.Add("id", typeof(int));
        t.Columns.Add("name", typeof(string));
        t.Columns.Add("amount", typeof(decimal));
        t.Rows.Add(1, "Ann", 10.5m);
        t.Rows.Add(2, "Bob", -3m);
        t.Rows.Add(3, "Bob", 7.25m);
        return t;
    }

    void Report(string text)
    {
        Msg.Text += Server.HtmlEncode(text) + "|";
    }

    protected override void OnInit(EventArgs e)
    {
        base.OnInit(e);
        Grid1.ColumnSort += delegate(object s, SmartGridSortEventArgs a)
        {
            a.Col.SortDirection = ObneLin.UI.WebControls.SortDirection.Asc;
            foreach (SmartGridColumn c in Grid1.Columns) Report("sort " + c.ColumnName + "=" + c.SortDirection);
        };
        Grid1.ClientDataParsing += delegate(object s, ClientDataParsingEventArgs a) { a.ClientData = a.ClientData.Replace("Robert", "Rob"); };
        Grid1.ColumnsAutoCreated += delegate(object s, EventArgs a)
        {
            if (Case == "sort") Grid1.Columns[0].SortDirection = ObneLin.UI.WebControls.SortDirection.Desc;
            if (Case == "export")
            {
                Grid1.Columns[0].Visible = false;
                Grid1.Columns[2].AllowTotal = true;
            }
            if (Case == "state")
            {
                Grid1.Columns[1].HeaderText = "Who";
                Grid1.Columns[2].Width = new Unit(77);
                Grid1.Columns[0].Visible = false;
                TextBoxColumn code = new TextBoxColumn("id", "Code");
                code.IsMergeColumn = true;
                Grid1.FrozenColumns.Add(code);
            }
        };
        if (Request.QueryString["custom"] != null)
            Grid1.OnRenderingPager += delegate(HtmlTextWriter output, object s, EventArgs a) { output.Write("CUSTOM PAGER"); return true; };
        if (Request.QueryString["pos"] != null)
            Grid1.PagerPosition = (PagerPosition)Enum.Parse(typeof(PagerPosition), Request.QueryString["pos"]);
        if (Case == "nocss") Grid1.UsingDefaultStyleFile = false;
        if (Case == "edit") { Grid1.DataSource = Table(); Grid1.DataKeyField = "id"; Grid1.ReadOnly = false; }
        if (Case == "editrow") { Grid1.DataSource = Table(); Grid1.ReadOnly = false; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack) return;
        switch (Case)
        {
            case "xml":
                XmlDocument doc = new XmlDocument();
                doc.LoadXml("<data><row name=\"Ann\" qty=\"1\"/><row name=\"Bob\" qty=\"2\"/></data>");
                Grid1.DataSource = doc.DocumentElement;
                Grid1.ReadOnly = false;
                break;
            case "reader":
                Grid1.DataSource = Table().CreateDataReader();
                Grid1.ReadOnly = false;
                break;
            case "list":
                Grid1.DataSource = new List<Item> { new Item { Name = "Ann", Qty = 1 }, new Item { Name = "Bob", Qty = 2 } };
                Grid1.ReadOnly = false;
                break;
            case "sort":
                Grid1.DataSource = Table();
                Grid1.AllowSorting = true;
                break;
            case "move":
                Grid1.DataSource = Table();
                Grid1.ColumnMovable = true;
                Grid1.ColumnSizeable = true;
                break;
            case "state":
                Grid1.DataSource = Table();
                break;
            case "hidden":
                DataTable t = Table();
                Grid1.DataSource = t;
                t.Rows[0]["name"] = "Annie";
                t.Rows[1]["name"] = "Bobby";
                Grid1.ReadOnly = false;
                Grid1.Visible = false;
                break;
            case "cells":
                Grid1.DataSource = Table();
                Grid1.ReadOnly = false;
                Grid1.setCellColor(0, "name", "red");
                Grid1.setRowColor(1, "blue");
                Grid1.setColumnColor("amount", "green");
                Grid1.setCellEnable(0, "amount", false);
                Grid1.setCellAllowNull(1, "name", false);
                Grid1.setCellError(0, "name", "bad");
                Grid1.setRowEnableSelect(1, false);
                break;
            case "layout":
                DataTable l = Table();
                l.Columns.Add("level", typeof(int));
                l.Columns.Add("fee", typeof(decimal));
                for (int i = 0; i < 3; i++) { l.Rows[i]["level"] = i + 1; l.Rows[i]["fee"] = 0.25m; }
                Grid1.FrozenColumns.Add(new TextBoxColumn("id", "Id"));
                TextBoxColumn name = new TextBoxColumn("name", "Name");
                name.IsMergeColumn = true;
                Grid1.Columns.Add(name);
                TextBoxColumn amount = new TextBoxColumn("amount", "Amount");
                amount.DataType = "System.Decimal";
                amount.Scale = 2;
                amount.AllowTotal = true;
                Grid1.Columns.Add(amount);
                TextBoxColumn fee = new TextBoxColumn("fee", "Fee");
                fee.DataType = "System.Decimal";
                fee.ShowAmountLine = true;
                fee.Scale = 2;
                Grid1.Columns.Add(fee);
                Grid1.Columns.Add(new TextBoxColumn("level", "Level"));
                Grid1.FrozenMultirowHeaderXml = "<h><row><cell>Key</cell></row></h>";
                Grid1.MultirowHeaderXml = "<h><row><cell colSpan=\"2\">Group</cell><cell colSpan=\"2\">More</cell></row></h>";
                Grid1.IndentedColumn = "name";
                Grid1.IndentedLevelColumn = "level";
                Grid1.NegativeFormatColor = "purple";
                Grid1.EmptyRowCount = 2;
                Grid1.EnableQuickPageMode = Request.QueryString["quick"] != null;
                Grid1.TotalRowVisible = true;
                Grid1.ReadOnly = false;
                Grid1.AllowAdd = true;
                Grid1.AllowDelete = true;
                Grid1.DataSource = l;
                break;
            case "pager":
                Grid1.DataSource = Table();
                Grid1.AllowPaging = true;
                Grid1.PageSize = 2;
                break;
            case "export":
                Grid1.DataSource = Table();
                Grid1.TotalRowVisible = true;
                break;
            case "twice":
                foreach (SmartGrid grid in new SmartGrid[] { Grid1, Grid2 })
                {
                    grid.Visible = true;
                    grid.DataSource = Table();
                    grid.ReadOnly = false;
                    grid.IsRegistClientResScript = true;
                }
                break;
            case "badpage":
                Grid1.DataSource = Table();
                Grid1.AllowPaging = true;
                Grid1.PageSize = 2;
                Grid1.CurrentPageIndex = 5;
                break;
            case "readerpaged":
                Grid1.DataSource = Table().CreateDataReader();
                Grid1.AllowPaging = true;
                break;
        }
    }

    void Export_Click(object sender, EventArgs e)
    {
        Grid1.DataSource = Table();
        Grid1.Export2Excel();
    }

    void Save_Click(object sender, EventArgs e)
    {
        Grid1.Visible = true;
        if (Grid1.DataSource is XmlElement) Report(((XmlElement)Grid1.DataSource).OuterXml);
        DataTable t = Grid1.DataSource as DataTable;
        if (t != null)
            foreach (DataRow row in t.Rows)
                Report(row.RowState + (row.RowState == DataRowState.Deleted ? string.Empty : " " + row["name"]));
        Report("row " + Grid1.CurrentRowIndex + " col " + Grid1.CurrentColumnName);
    }
</script>
<html><body><form id="form1" runat="server">
<cc1:SmartGrid ID="Grid1" runat="server" />
<cc1:SmartGrid ID="Grid2" runat="server" Visible="false" />
<asp:Button ID="Export" runat="server" Text="Export" OnClick="Export_Click" />
<asp:Button ID="Save" runat="server" Text="Save" OnClick="Save_Click" />
<asp:Label ID="Msg" runat="server" />
</form></body></html>
