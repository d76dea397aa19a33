<%@ Page Language="C#" %>
<%@ Register TagPrefix="cc1" Namespace="ObneLin.UI.WebControls" Assembly="ObneLin.UI.WebControls" %>
<%@ Import Namespace="System.Data" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack) return;
        DataTable t = new DataTable();
        t.Columns.Add("code", typeof(string));
        t.Columns.Add("qty", typeof(int));
        t.Rows.Add("A-1", 7);
        t.Rows.Add("B-2", 9);
        Grid1.DataSource = t;
    }
</script>
<html><body><form id="form1" runat="server">
<cc1:SmartGrid ID="Grid1" runat="server" />
</form></body></html>
