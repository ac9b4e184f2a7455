/*
 * Renders Styles.aspx, which holds several menus, and checks what each one writes. The head must
 * contain stylesheet links and rules scoped by each menu's id. Each menu's ul must carry its class
 * and inline styles. An ItemDataBound handler must change just one item.
 */
using System.Text.RegularExpressions;
using Xunit;

[Collection("site")]
public class StyleTests
{
    private readonly Site _site;

    public StyleTests(Site pSite)
    {
        _site = pSite;
    }

    [Fact]
    public void StylesAreWrittenIntoTheHeadForEachMenu()
    {
        string l_page = _site.Get("Styles.aspx");
        // Singleline lets the match span the head's several lines.
        string l_head = Regex.Match(l_page, "<head>.*</head>", RegexOptions.Singleline).Value;

        // Exactly two of the head's stylesheet links come from WebResource.axd, next to the page's
        // own my.css link.
        Assert.Equal(2, Regex.Matches(l_head, "<link rel='stylesheet' text='text/css' href='/WebResource.axd\\?").Count);
        Assert.Contains("<link rel='stylesheet' text='text/css' href='my.css' />", l_head);
        Assert.Contains("#Styled ul.easy_menu_h li a  {background-color: #111111;}", l_head);
        Assert.Contains("#Styled ul.easy_menu_h li a.lvl1  {background-color: #222222;}", l_head);
        // No background rule is written for level 0, only for the levels given one.
        Assert.DoesNotContain("a.lvl0  {background-color", l_head);
        Assert.Contains("#Styled ul.easy_menu_h ul li a.has_kids {background-position: 0 -999px;}", l_head);
        Assert.Contains("#Vertical ul.easy_menu_v li a {border: 1px solid red; border-bottom: 0}", l_head);
        Assert.Contains("#Custom ul.my_menu li a {color:blue;}", l_head);

        Assert.Contains("<div id=\"Styled\" style=\"margin:1px\"><ul class=\"easy_menu_h\" style=\"margin-left:auto; margin-right:auto\">", l_page);
        Assert.Contains("<div id=\"Vertical\"><ul class=\"easy_menu_v\" style=\";width:0px\">", l_page);
        Assert.Contains("new EasyMenu('Vertical','vertical',0);", l_page);
        Assert.Contains("<div id=\"Custom\"><ul class=\"my_menu\">", l_page);
    }

    [Fact]
    public void ItemDataBoundChangesOnlyTheItemItIsGiven()
    {
        string l_page = _site.Get("Styles.aspx");

        Assert.Contains("<a href=\"Menu.aspx?n=B\" target=\"_blank\" class=\"first lvl1 first-lvl1 has_kids\" style=\"color:red\"><span class=\"lvl1\">B</span></a>"
            + "<div class=\"lvl1 sep lvl1-sep\"><div class=\"lvl1\"><!-- --></div></div>", l_page);
        // The separator, target and color changes each appear once in the whole page, which shows
        // the handler changed only B.
        Assert.Single(Regex.Matches(l_page, "sep lvl\\d-sep"));
        Assert.Single(Regex.Matches(l_page, "href=\"Menu[^\"]*\" target="));
        Assert.Single(Regex.Matches(l_page, "color:red"));
    }
}
