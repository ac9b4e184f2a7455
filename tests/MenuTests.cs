/*
 * Renders Menu.aspx from the shared site with different query strings and compares the menu with
 * id Menu1 against expected nestings of the test data A (B (C), D) and E. Site.Outline flattens
 * the menu before the comparison. The query picks the data source (table, objects, xml or the
 * sub-menu sources), templates, level cuts, and view state or session storage. Some checks match
 * raw markup for item classes, the startup script and an error page.
 */
using System.Net;
using Xunit;

[Collection("site")]
public class MenuTests
{
    /// <summary>
    /// Outline of the table source: each item appears as "title=href " with its sub-menu in
    /// brackets after it. C, whose Url is empty, shows javascript:; and every title carries the
    /// "Item " prefix.
    /// </summary>
    private const string TableMenu = "[Item A=Menu.aspx?n=A [Item B=Menu.aspx?n=B [Item C=javascript:; ]Item D=Menu.aspx?n=D ]Item E=Menu.aspx?n=E ]";
    private readonly Site _site;

    public MenuTests(Site pSite)
    {
        _site = pSite;
    }

    [Fact]
    public void DataTableMenuNestsItemsWithTheirClassesAndTemplatedTitles()
    {
        string l_page = _site.Get("Menu.aspx?src=table");

        Assert.Equal(TableMenu, Site.Outline(l_page, "Menu1"));
        // The first item at a level gets first and first-lvlN, and the last gets last and
        // last-lvlN. A single child such as C gets both. has_kids marks items that have a
        // sub-menu, and the same classes go on the li and on its a.
        Assert.Contains("<li class=\"first lvl0 first-lvl0 has_kids\"><a href=\"Menu.aspx?n=A\" class=\"first lvl0 first-lvl0 has_kids\"><span class=\"lvl0\">Item A</span></a><ul><li class=\"first lvl1 first-lvl1 has_kids\">", l_page);
        Assert.Contains("<li class=\"first last lvl2 first-lvl2 last-lvl2\"><a href=\"javascript:;\"", l_page);
        Assert.Contains("<li class=\"last lvl1 last-lvl1\"><a href=\"Menu.aspx?n=D\"", l_page);
        Assert.Contains("<li class=\"last lvl0 last-lvl0\"><a href=\"Menu.aspx?n=E\"", l_page);
        Assert.Contains("new EasyMenu('Menu1','horizontal',0);", l_page);
    }

    [Theory]
    [InlineData("table")]
    [InlineData("objects")]
    public void TemplatesKeepTheTextBeforeBetweenAndAfterTheirColumns(string pSource)
    {
        string l_page = _site.Get("Menu.aspx?tpl=1&src=" + pSource);

        Assert.Contains(">Item A (at Menu.aspx?n=A)</span>", l_page);
        // C's empty Url leaves nothing between "(at " and ")", yet the text around the column is
        // kept.
        Assert.Contains(">Item C (at )</span>", l_page);
    }

    [Theory]
    [InlineData("table", "Item ")]
    [InlineData("objects", "")]
    public void SourcesWithoutDataParentIdFieldBuildOneLevel(string pSource, string pPrefix)
    {
        string l_menu = Site.Outline(_site.Get("Menu.aspx?flat=1&src=" + pSource), "Menu1");

        // The table source keeps its "Item " prefix and the objects source has none, so the
        // expected list is rewritten for each case.
        Assert.Equal("[Item A=Menu.aspx?n=A Item B=Menu.aspx?n=B Item C=javascript:; Item D=Menu.aspx?n=D Item E=Menu.aspx?n=E ]".Replace("Item ", pPrefix), l_menu);
    }

    [Theory]
    [InlineData("objects")]
    [InlineData("xml")]
    public void ObjectsAndHierarchicalSourcesBuildTheSameMenu(string pSource)
    {
        Assert.Equal(TableMenu.Replace("Item ", ""), Site.Outline(_site.Get("Menu.aspx?src=" + pSource), "Menu1"));
    }

    [Theory]
    [InlineData("start=1", "[Item B=Menu.aspx?n=B [Item C=javascript:; ]Item D=Menu.aspx?n=D ]")]
    [InlineData("max=1", "[Item A=Menu.aspx?n=A Item E=Menu.aspx?n=E ]")]
    [InlineData("start=1&max=1", "[Item B=Menu.aspx?n=B Item D=Menu.aspx?n=D ]")]
    public void StartMenuLevelAndMaxMenuLevelsCutLevels(string pQuery, string pMenu)
    {
        // Starting at level 1 drops A and E and lifts A's children to the top. A maximum of one
        // level keeps only the top items. Both together keep only B and D.
        Assert.Equal(pMenu, Site.Outline(_site.Get("Menu.aspx?" + pQuery), "Menu1"));
    }

    [Fact]
    public void PostBackKeepsTheMenuInViewState()
    {
        string l_page = _site.Get("Menu.aspx");

        Site.Response l_postBack = _site.Send("Menu.aspx", Site.PostBackForm(l_page));

        Assert.Equal(TableMenu, Site.Outline(l_postBack.Body, "Menu1"));
    }

    [Fact]
    public void SetDataSessionKeepsTheMenuInTheSession()
    {
        Site.Response l_first = _site.Send("Menu.aspx?session=1");

        Site.Response l_sameSession = _site.Send("Menu.aspx?session=1", Site.PostBackForm(l_first.Body), l_first.Cookie);
        // Without the first response's cookie, the post back runs in a new session that holds no
        // menu, so its outline is an empty "[]".
        Site.Response l_newSession = _site.Send("Menu.aspx?session=1", Site.PostBackForm(l_first.Body));

        Assert.Equal(TableMenu, Site.Outline(l_sameSession.Body, "Menu1"));
        Assert.Equal("[]", Site.Outline(l_newSession.Body, "Menu1"));
    }

    [Fact]
    public void DataTableWithoutDataIdFieldIsAnError()
    {
        // Send is used here instead of Get, because Get would fail the test on the 500 status
        // before the message could be checked.
        Site.Response l_response = _site.Send("Menu.aspx?src=noid");

        Assert.Equal(HttpStatusCode.InternalServerError, l_response.Status);
        Assert.Contains("DataIdField property must be specified for non-hierarchical data sources", l_response.Body);
    }

    [Theory]
    [InlineData("subtable")]
    [InlineData("subobjects")]
    public void SubMenuDataSourceBuildsTheDeeperLevels(string pSource)
    {
        string l_menu = Site.Outline(_site.Get("Menu.aspx?src=" + pSource), "Menu1");

        // Each of the four top items has a level-one and a level-two item, and only the sub-items
        // carry page links.
        Assert.Equal("[Top1=javascript:; [Sub10=Menu.aspx?n=10 [Sub100=Menu.aspx?n=100 ]]Top2=javascript:; [Sub20=Menu.aspx?n=20 [Sub200=Menu.aspx?n=200 ]]"
            + "Top3=javascript:; [Sub30=Menu.aspx?n=30 [Sub300=Menu.aspx?n=300 ]]Top4=javascript:; [Sub40=Menu.aspx?n=40 [Sub400=Menu.aspx?n=400 ]]]", l_menu);
    }
}
