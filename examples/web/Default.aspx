<%@ Page Language="C#" %>
<%@ Register TagPrefix="cc1" Namespace="ObneLin.UI.WebControls" Assembly="ObneLin.UI.WebControls" %>
<%@ Import Namespace="System.Data" %>
<%@ Import Namespace="ObneLin.UI.WebControls" %>
<script runat="server">
    DataTable MakeTable()
    {
        DataTable t = new DataTable("items");
        t.Columns.Add("id", typeof(int));
        t.Columns.Add("name", typeof(string));
        t.Columns.Add("price", typeof(decimal));
        t.Columns.Add("active", typeof(bool));
        for (int i = 1; i <= 12; i++)
            t.Rows.Add(i, "Item " + i, i * 1.25m, i % 2 == 0);
        return t;
    }

    void Bind()
    {
        Grid1.DataSource = MakeTable();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
            Bind();
    }

    void Grid1_PageIndexChanged(object sender, SmartGridPageChangedEventArgs e)
    {
        Msg.Text = "PageIndexChanged: " + e.NewPageIndex;
        Bind();
    }

    void Grid1_ColumnSort(object sender, SmartGridSortEventArgs e)
    {
        Msg.Text = "ColumnSort: " + e.Col.ColumnName;
        Bind();
    }

    void Grid1_Search(object sender, SmartGridSearchEventArgs e)
    {
        Msg.Text = "Search: " + e.Pattern + " in " + e.ColumnName;
        Bind();
    }

    void Save_Click(object sender, EventArgs e)
    {
        string text = "Saved:";
        DataTable t = Grid1.DataSource as DataTable;
        if (t != null)
            foreach (DataRow row in t.Rows)
                text += " " + row.RowState + (row.RowState == DataRowState.Deleted ? string.Empty : "(" + row["name"] + ")");
        text += "; selected:";
        if (Grid1.SelectedRows != null)
            foreach (DataRow row in Grid1.SelectedRows)
                text += " " + row["name"];
        Msg.Text = Server.HtmlEncode(text);
    }

    void Export_Click(object sender, EventArgs e)
    {
        Bind();
        Grid1.Export2Excel("items");
    }
</script>
<html>
<head runat="server"><title>SmartGrid example</title></head>
<body>
<form id="form1" runat="server">
    <cc1:SmartGrid ID="Grid1" runat="server" AllowPaging="true" PageSize="5" AllowSorting="true"
        ReadOnly="false" RowHeaderVisible="true" TotalRowVisible="true" AutoGenerateColumns="false"
        OnPageIndexChanged="Grid1_PageIndexChanged" OnColumnSort="Grid1_ColumnSort" OnSearch="Grid1_Search">
        <Columns>
            <cc1:TextBoxColumn ColumnName="name" HeaderText="Name" Width="120" />
            <cc1:TextBoxColumn ColumnName="price" HeaderText="Price" DataType="System.Decimal" Scale="2" AllowTotal="true" Width="80" />
            <cc1:CheckBoxColumn ColumnName="active" HeaderText="Active" DataType="System.Boolean" Width="60" />
        </Columns>
    </cc1:SmartGrid>
    <asp:Button ID="Save" runat="server" Text="Save" OnClick="Save_Click" />
    <asp:Button ID="Export" runat="server" Text="Export" OnClick="Export_Click" />
    <p><asp:Label ID="Msg" runat="server" /></p>
</form>
</body>
</html>
