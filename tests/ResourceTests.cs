/*
 * Checks the client side in two ways. First, the script, stylesheet and arrow image a page points
 * at must be served through WebResource.axd with the right content types. Second, in headless
 * Chromium, pointing at items must open their sub-menus, mark the path with classes and clear
 * those classes when the pointer leaves.
 */
using System.Collections.ObjectModel;
using System.Net;
using System.Text.RegularExpressions;
using OpenQA.Selenium;
using OpenQA.Selenium.Chrome;
using OpenQA.Selenium.Interactions;
using Xunit;

[Collection("site")]
public class ResourceTests
{
    private readonly Site _site;

    public ResourceTests(Site pSite)
    {
        _site = pSite;
    }

    [Theory]
    [InlineData("<script src=\"(/WebResource.axd[^\"]*)\"", "text/javascript", "function EasyMenu(")]
    [InlineData("<link rel='stylesheet' text='text/css' href='(/WebResource.axd[^']*)'", "text/css", "ul.easy_menu_h li {")]
    [InlineData("<img class=\"arrow\" src=\"(/WebResource.axd[^\"]*)\"", "image/gif", "GIF89a")]
    public void WebResourcesOfAPageAreServed(string pPattern, string pContentType, string pStart)
    {
        // The URL is HTML-encoded inside the attribute, so it is decoded before being requested.
        string l_url = Regex.Match(_site.Get("Menu.aspx?n=B"), pPattern).Groups[1].Value;

        Site.Response l_resource = _site.Send(WebUtility.HtmlDecode(l_url));

        Assert.Equal(HttpStatusCode.OK, l_resource.Status);
        Assert.Equal(pContentType, l_resource.ContentType);
        // For the image case, GIF89a is the GIF file signature, so the body must contain it.
        Assert.Contains(pStart, l_resource.Body);
    }

    [Fact]
    public void PointingAtAnItemOpensItsSubMenuInChromium()
    {
        ChromeOptions l_options = new ChromeOptions { BinaryLocation = "/usr/bin/chromium" };
        l_options.AddArguments("--headless", "--no-sandbox", "--disable-gpu", "--window-size=800,600", "--no-first-run",
            "--disable-background-networking", "--disable-component-update", "--disable-sync");
        using (ChromeDriver l_driver = new ChromeDriver(ChromeDriverService.CreateDefaultService("/usr/bin", "chromedriver"), l_options))
        {
            l_driver.Navigate().GoToUrl(_site.Url + "Menu.aspx?right=1");
            ReadOnlyCollection<IWebElement> l_items = l_driver.FindElements(By.CssSelector("#Menu1 li"));
            // "#Menu1 li" lists items in document order, so the second li is B, the first item
            // inside A's sub-menu.
            IWebElement l_a = l_items[0], l_b = l_items[1];
            IWebElement l_aMenu = l_a.FindElement(By.TagName("ul")), l_bMenu = l_b.FindElement(By.TagName("ul"));

            new Actions(l_driver).MoveToElement(l_a.FindElement(By.TagName("a"))).Perform();
            Assert.True(l_aMenu.Displayed);
            Assert.False(l_bMenu.Displayed);
            // Hovering adds menu_path and active_menu, plus a copy of each existing class suffixed
            // with -menu_path.
            Assert.Equal("first lvl0 first-lvl0 has_kids menu_path active_menu first-menu_path lvl0-menu_path first-lvl0-menu_path has_kids-menu_path", l_a.GetDomProperty("className"));
            Assert.Contains("menu_path active_menu", l_a.FindElement(By.TagName("a")).GetDomProperty("className"));

            new Actions(l_driver).MoveToElement(l_b.FindElement(By.TagName("a"))).Perform();
            Assert.True(l_bMenu.Displayed);
            Assert.Equal("first lvl1 first-lvl1 has_kids menu_path first-menu_path lvl1-menu_path first-lvl1-menu_path has_kids-menu_path fall_left", l_b.GetDomProperty("className"));
            // B's sub-menu must end at or left of B's left edge, because with fall_left it opens
            // to the left.
            Assert.True(l_bMenu.Location.X + l_bMenu.Size.Width <= l_b.Location.X);

            // Pointing at the Post button, outside the menu, closes the sub-menus and strips every
            // class the hover added.
            new Actions(l_driver).MoveToElement(l_driver.FindElement(By.Id("Post"))).Perform();
            Assert.False(l_aMenu.Displayed);
            Assert.Equal("first lvl0 first-lvl0 has_kids", l_a.GetDomProperty("className"));
            Assert.Equal("first lvl1 first-lvl1 has_kids", l_b.GetDomProperty("className"));
        }
    }
}
