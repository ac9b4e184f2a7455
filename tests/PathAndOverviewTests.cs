/*
 * Checks the two controls that read a menu: the path written into Path1 and the overview written
 * into Over1. The path runs link by link from the top item to the selected one, which is written
 * as a div. The overview spreads the top items and their sub-items over numbered columns, and both
 * controls must also find a menu placed inside a master page.
 */
using System.Text.RegularExpressions;
using Xunit;

[Collection("site")]
public class PathAndOverviewTests
{
    private readonly Site _site;

    public PathAndOverviewTests(Site pSite)
    {
        _site = pSite;
    }

    [Theory]
    [InlineData("sel=3", "<a class=\"menuLink\" href=\"Menu.aspx?n=A\">Item A</a>(img)<a class=\"menuLink\" href=\"Menu.aspx?n=B\">Item B</a>(img)<div class=\"menuSelected\">Item C</div>")]
    [InlineData("emsi=2&home=1", "<a class=\"menuLink\" href=\"Menu.aspx\">Home</a>(img)<a class=\"menuLink\" href=\"Menu.aspx?n=A\">Item A</a>(img)<div class=\"menuSelected\">Item B</div>")]
    [InlineData("n=B&arrow=%3E", "<a class=\"menuLink\" href=\"Menu.aspx?n=A\">Item A</a><div class=\"arrow\">></div><div class=\"menuSelected\">Item B</div>")]
    [InlineData("n=X", "")]
    public void PathRunsFromTheTopItemToTheSelectedOne(string pQuery, string pPath)
    {
        // An address that matches no item, as in n=X, yields an empty path.
        string l_path = Site.Contents(_site.Get("Menu.aspx?" + pQuery), "Path1");

        // The arrow image URL carries a generated WebResource query, so each image is replaced by
        // "(img)" before the comparison.
        Assert.Equal(pPath, Regex.Replace(l_path, "<img class=\"arrow\" src=\"/WebResource.axd\\?[^\"]*\"></img>", "(img)"));
    }

    [Theory]
    [InlineData("src=table", "mainColumn0 Item A Item B Item C Item D mainColumn1 Item E")]
    [InlineData("src=subtable", "mainColumn0 Top1 Sub10 Sub100 Top4 Sub40 Sub400 mainColumn1 Top2 Sub20 Sub200 mainColumn2 Top3 Sub30 Sub300")]
    public void OverviewSpreadsTheTopItemsAcrossItsColumns(string pQuery, string pColumns)
    {
        // Without Singleline the pattern stops at the line end, so it takes the overview's one
        // line from its opening div onward.
        string l_overview = Regex.Match(_site.Get("Menu.aspx?" + pQuery), "<div style=\"width:800px;\" id=\"Over1\">.*").Value;
        string l_columns = "";
        // Each match yields either a column class or the text of a header, link or static entry.
        // The joined string therefore lists each column marker followed by that column's items in
        // page order.
        foreach (Match l_match in Regex.Matches(l_overview, "(mainColumn\\d)\"|(?:lvl0-header|menuLink|menuStatic)\"(?: href=\"[^\"]*\")?>([^<]+)<"))
            l_columns += " " + l_match.Groups[1].Value + l_match.Groups[2].Value;

        Assert.Equal(pColumns, l_columns.Trim());
    }

    [Fact]
    public void OverviewStylesSelectTheSpansItWrites()
    {
        string l_page = _site.Get("Menu.aspx?ovs=1");

        Assert.Contains("<span class=\"arrow\">></span>", l_page);
        Assert.Contains("<span class=\"menuStatic\">Item C</span>", l_page);
        Assert.Contains("#Over1 span.arrow {color:red}", l_page);
        Assert.Contains("#Over1 span.menuStatic {color:gray}", l_page);
    }

    [Fact]
    public void PathAndOverviewFindTheirMenuInsideAMasterPage()
    {
        string l_page = _site.Get("Content.aspx");

        Assert.Contains("<div class=\"menuSelected\">C</div>", l_page);
        Assert.Contains("<a class=\"lvl0-header\" href=\"Menu.aspx?n=A\">A</a>", l_page);
    }
}
