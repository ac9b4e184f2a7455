<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        Styled.Style = "margin:1px";
        Styled.MenuStyle.BackgroundColor = "#111111";
        Styled.MenuStyle.GetStyle(1).BackgroundColor = "#222222";
        Styled.MenuStyle.ArrowRightImageUrl = "none";
        Vertical.MenuStyle.BorderStyle = "1px solid red";
        Custom.MenuStyle.MenuItemStyle = "color:blue";
        foreach (EasyMenu l_menu in new EasyMenu[] { Styled, Vertical, Custom })
        {
            l_menu.DataSource = TestData.Table();
            l_menu.DataIdField = "Id";
            l_menu.DataParentIdField = "ParentId";
            l_menu.DataTitleField = "Title";
            l_menu.DataUrlField = "Url";
            l_menu.DataBind();
        }
    }

    protected void Styled_ItemDataBound(object sender, EasyMenuDataItemBoundEventArgs e)
    {
        if (e.MenuItem.Title != "B" || e.Level != 1)
            return;
        e.MenuItem.AddSeparator = true;
        e.MenuItem.LinkAttributes["target"] = "_blank";
        e.MenuItem.MenuItemStyle = "color:red";
    }
</script>
<html>
<head runat="server"><title>Styles</title></head>
<body>
    <form id="form1" runat="server">
        <em:EasyMenu ID="Styled" runat="server" HorizontalAlignment="Center" OnItemDataBound="Styled_ItemDataBound" />
        <em:EasyMenu ID="Vertical" runat="server" Orientation="Vertical" />
        <em:EasyMenu ID="Custom" runat="server" CssClass="my_menu" MenuDefaultStyle="Custom" CssPath="my.css" />
    </form>
</body>
</html>
