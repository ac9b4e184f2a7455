<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<%@ Register Assembly="EasyMenu" Namespace="Soltetix" TagPrefix="em" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack)
            return;

        DataTable l_table = new DataTable();
        l_table.Columns.Add("Id", typeof(int));
        l_table.Columns.Add("ParentId", typeof(int));
        l_table.Columns.Add("Title", typeof(string));
        l_table.Columns.Add("Url", typeof(string));
        l_table.Rows.Add(1, DBNull.Value, "Products", "Default.aspx?p=products");
        l_table.Rows.Add(2, 1, "Menus", "Default.aspx?p=menus");
        l_table.Rows.Add(3, 2, "Drop-down", "Default.aspx?p=dropdown");
        l_table.Rows.Add(4, 2, "Breadcrumb", "Default.aspx?p=breadcrumb");
        l_table.Rows.Add(5, 1, "Installer", "Default.aspx?p=installer");
        l_table.Rows.Add(6, DBNull.Value, "Support", "");
        l_table.Rows.Add(7, 6, "Contact", "Default.aspx?p=contact");

        EasyMenu1.DataSource = l_table;
        EasyMenu1.DataIdField = "Id";
        EasyMenu1.DataParentIdField = "ParentId";
        EasyMenu1.DataTitleField = "Title";
        EasyMenu1.DataUrlField = "Url";
        EasyMenu1.DataBind();
    }
</script>
<html>
<head runat="server">
    <title>EasyMenu example</title>
</head>
<body>
    <form id="form1" runat="server">
        <em:EasyMenu ID="EasyMenu1" runat="server" />
        <br style="clear:both" />
        <em:EasyMenuPath ID="EasyMenuPath1" runat="server" EasyMenuId="EasyMenu1" />
        <br style="clear:both" />
        <em:EasyMenuOverview ID="EasyMenuOverview1" runat="server" EasyMenuId="EasyMenu1" />
    </form>
</body>
</html>
