<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<%@ Import Namespace="System.Collections.Generic" %>
<script runat="server">
    // Query: src = table, objects, xml, subtable, subobjects or noid; start, max, session, right;
    // tpl for two-column templates (table, objects); flat binds table or objects without DataParentIdField;
    // sel, home, arrow for the path; ovs for the overview.
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.QueryString["sel"] != null)
            Path1.SelectedMenuId = Request.QueryString["sel"];
        if (Request.QueryString["home"] != null)
            Path1.HomeMenuItem = new EasyMenuItem("Home", "Menu.aspx");
        Path1.MenuPathStyle.ArrowText = Request.QueryString["arrow"];
        if (Request.QueryString["ovs"] != null)
        {
            Over1.MenuOverviewStyle.ArrowText = ">";
            Over1.MenuOverviewStyle.ArrowStyle = "color:red";
            Over1.MenuOverviewStyle.MenuStaticStyle = "color:gray";
        }
        if (IsPostBack)
            return;

        if (Request.QueryString["right"] != null)
            Menu1.HorizontalAlignment = HorizontalAlignmentEnum.Right;
        if (Request.QueryString["start"] != null)
            Menu1.StartMenuLevel = int.Parse(Request.QueryString["start"]);
        if (Request.QueryString["max"] != null)
            Menu1.MaxMenuLevels = int.Parse(Request.QueryString["max"]);
        if (Request.QueryString["session"] != null)
            Menu1.SetDataSession();

        string l_src = Request.QueryString["src"] ?? "table";
        Menu1.DataIdField = "Id";
        Menu1.DataParentIdField = "ParentId";
        Menu1.DataTitleField = "Title";
        Menu1.DataUrlField = "Url";
        if (l_src == "table")
        {
            Menu1.DataSource = TestData.Table();
            Menu1.DataTitleField = "Item {Title}";
        }
        else if (l_src == "objects")
            Menu1.DataSource = TestData.Nodes();
        else if (l_src == "xml")
        {
            Menu1.DataSource = Xml1;
            Menu1.DataTitleField = "title";
            Menu1.DataUrlField = "url";
        }
        else if (l_src == "noid")
        {
            Menu1.DataSource = TestData.Table();
            Menu1.DataIdField = "";
        }
        else
        {
            // Four top items without parents; the deeper levels come from a second source with other names.
            DataTable l_top = new DataTable();
            l_top.Columns.Add("No", typeof(int));
            l_top.Columns.Add("Name", typeof(string));
            DataTable l_sub = new DataTable();
            l_sub.Columns.Add("Key", typeof(int));
            l_sub.Columns.Add("Owner", typeof(int));
            l_sub.Columns.Add("Caption", typeof(string));
            l_sub.Columns.Add("Href", typeof(string));
            List<object> l_topObjects = new List<object>();
            List<object> l_subObjects = new List<object>();
            for (int i = 1; i <= 4; i++)
            {
                l_top.Rows.Add(i, "Top" + i);
                l_topObjects.Add(new { No = i, Name = "Top" + i });
                foreach (int l_key in new int[] { 10 * i, 100 * i })
                {
                    int l_owner = l_key == 10 * i ? i : 10 * i;
                    l_sub.Rows.Add(l_key, l_owner, "Sub" + l_key, "Menu.aspx?n=" + l_key);
                    l_subObjects.Add(new { Key = l_key, Owner = l_owner, Caption = "Sub" + l_key, Href = "Menu.aspx?n=" + l_key });
                }
            }
            bool l_isTable = l_src == "subtable";
            Menu1.DataSource = l_isTable ? (object)l_top : l_topObjects;
            Menu1.DataIdField = "No";
            Menu1.DataParentIdField = "";
            Menu1.DataTitleField = "Name";
            Menu1.DataUrlField = "";
            Menu1.AddSubMenuDataSource(l_isTable ? (object)l_sub : l_subObjects, "Key", "Owner", "Caption", "Href");
        }
        if (Request.QueryString["tpl"] != null)
            Menu1.DataTitleField = "Item {Title} (at {Url})";
        if (Request.QueryString["flat"] != null)
            Menu1.DataParentIdField = "";
        Menu1.DataBind();
    }
</script>
<html>
<head runat="server"><title>Menu</title></head>
<body>
    <form id="form1" runat="server">
        <asp:XmlDataSource ID="Xml1" runat="server" XPath="m/i">
            <Data><m><i title="A" url="Menu.aspx?n=A"><i title="B" url="Menu.aspx?n=B"><i title="C" url="" /></i><i title="D" url="Menu.aspx?n=D" /></i><i title="E" url="Menu.aspx?n=E" /></m></Data>
        </asp:XmlDataSource>
        <em:EasyMenu ID="Menu1" runat="server" />
        <em:EasyMenuPath ID="Path1" runat="server" EasyMenuId="Menu1" />
        <em:EasyMenuOverview ID="Over1" runat="server" EasyMenuId="Menu1" />
        <asp:Button ID="Post" runat="server" Text="Post" />
    </form>
</body>
</html>
