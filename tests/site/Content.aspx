<%@ Page Language="C#" MasterPageFile="Site.master" %>
<script runat="server">
    // The table menu, its path and its overview inside a master page's content.
    protected void Page_Load(object sender, EventArgs e)
    {
        Menu1.DataSource = TestData.Table();
        Menu1.DataBind();
    }
</script>
<asp:Content ContentPlaceHolderID="Main" runat="server">
    <em:EasyMenu ID="Menu1" runat="server" DataIdField="Id" DataParentIdField="ParentId" DataTitleField="Title" DataUrlField="Url" />
    <em:EasyMenuPath ID="Path1" runat="server" EasyMenuId="Menu1" SelectedMenuId="3" />
    <em:EasyMenuOverview ID="Over1" runat="server" EasyMenuId="Menu1" />
</asp:Content>
