/*
 * Runs the test site that every test class in the "site" collection shares, and gives those
 * classes HTTP helpers. The constructor builds the site in a temp folder, starts both servers and
 * waits until Menu.aspx answers 200. Send and Get make the requests, and the static helpers cut
 * out the parts of page text that tests compare. Dispose stops the servers and removes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

// Serves a copy of tests/site, with EasyMenu.dll in its bin, the way the README serves the example:
// fastcgi-mono-server4 behind nginx (the example's nginx.conf), both on free loopback ports.
public class Site : IDisposable
{
    /// <summary>
    /// Holds the parts of a reply the tests look at. When no reply arrives, every field keeps its
    /// default, so Status is 0.
    /// </summary>
    public class Response
    {
        public HttpStatusCode Status;
        public string ContentType;
        public string Cookie;
        public string Body;
    }

    public readonly string Url;
    private readonly string _root;
    private readonly Process _fastCgi;
    private readonly Process _nginx;

    public Site()
    {
        string l_out = AppDomain.CurrentDomain.BaseDirectory;
        string l_site = Path.Combine(l_out, "site");
        _root = Path.Combine(Path.GetTempPath(), "easymenu-site-" + Guid.NewGuid().ToString("N"));
        foreach (string l_file in Directory.GetFiles(l_site, "*", SearchOption.AllDirectories))
        {
            // Strips the source root prefix so each file keeps its relative path under _root.
            string l_target = _root + l_file.Substring(l_site.Length);
            Directory.CreateDirectory(Path.GetDirectoryName(l_target));
            File.Copy(l_file, l_target);
        }
        Directory.CreateDirectory(Path.Combine(_root, "bin"));
        Directory.CreateDirectory(Path.Combine(_root, "tmp"));
        File.Copy(Path.Combine(l_out, "EasyMenu.dll"), Path.Combine(_root, "bin", "EasyMenu.dll"));

        int l_port = FreePort();
        int l_fastCgiPort = FreePort();
        string l_conf = Path.Combine(_root, "nginx.conf");
        // The copied nginx.conf listens and forwards on fixed addresses, and both are rewritten to
        // the free ports just chosen.
        File.WriteAllText(l_conf, File.ReadAllText(l_conf).Replace("127.0.0.1:8080", "127.0.0.1:" + l_port).Replace("127.0.0.1:9000", "127.0.0.1:" + l_fastCgiPort));
        Url = "http://127.0.0.1:" + l_port + "/";

        _fastCgi = Process.Start(new ProcessStartInfo("fastcgi-mono-server4", "/applications=/:" + _root + " /socket=tcp:127.0.0.1:" + l_fastCgiPort) { UseShellExecute = false });
        _nginx = Process.Start(new ProcessStartInfo("nginx", "-p " + _root + "/ -c nginx.conf -g \"daemon off; master_process off;\"") { UseShellExecute = false });

        Stopwatch l_watch = Stopwatch.StartNew();
        // Send turns a failed connection into Status 0, so this loop keeps polling every half
        // second while the servers start. It gives up with an exception after two minutes.
        while (Send("Menu.aspx").Status != HttpStatusCode.OK)
        {
            if (l_watch.Elapsed > TimeSpan.FromMinutes(2))
                throw new Exception("The site did not start at " + Url);
            System.Threading.Thread.Sleep(500);
        }
    }

    private static int FreePort()
    {
        // Port 0 makes the OS assign a free port. The listener is stopped at once so a server can
        // bind that port.
        TcpListener l_listener = new TcpListener(IPAddress.Loopback, 0);
        l_listener.Start();
        int l_port = ((IPEndPoint)l_listener.LocalEndpoint).Port;
        l_listener.Stop();
        return l_port;
    }

    public Response Send(string pPath, string pForm = null, string pCookie = null)
    {
        HttpWebRequest l_request = (HttpWebRequest)WebRequest.Create(Url + pPath.TrimStart('/'));
        if (pCookie != null)
            l_request.Headers[HttpRequestHeader.Cookie] = pCookie;
        // A form turns the request into a url-encoded POST. pForm must already be encoded, as
        // PostBackForm builds it.
        if (pForm != null)
        {
            byte[] l_body = Encoding.ASCII.GetBytes(pForm);
            l_request.Method = "POST";
            l_request.ContentType = "application/x-www-form-urlencoded";
            using (Stream l_stream = l_request.GetRequestStream())
                l_stream.Write(l_body, 0, l_body.Length);
        }

        HttpWebResponse l_response;
        try
        {
            l_response = (HttpWebResponse)l_request.GetResponse();
        }
        catch (WebException e)
        {
            // An error status still comes with a response, which is read like a success so tests
            // can inspect 500 pages. Only when there is no response at all is an empty Response
            // returned.
            if (e.Response == null)
                return new Response();
            l_response = (HttpWebResponse)e.Response;
        }
        using (l_response)
        using (StreamReader l_reader = new StreamReader(l_response.GetResponseStream()))
        {
            // Only the first name=value pair is kept, without attributes such as path, so it can
            // be sent back as a Cookie header.
            string l_cookie = l_response.Headers[HttpResponseHeader.SetCookie];
            return new Response
            {
                Status = l_response.StatusCode,
                ContentType = l_response.ContentType,
                Cookie = l_cookie == null ? null : l_cookie.Split(';')[0],
                Body = l_reader.ReadToEnd()
            };
        }
    }

    public string Get(string pPath)
    {
        Response l_response = Send(pPath);
        // Get is for pages that must succeed, and it fails the test on any other status.
        Assert.Equal(HttpStatusCode.OK, l_response.Status);
        return l_response.Body;
    }

    // The form that the page's Post button sends back: its hidden fields and the button.
    public static string PostBackForm(string pPage)
    {
        StringBuilder l_form = new StringBuilder("Post=Post");
        // The pattern needs the attributes in type, name, id, value order. Each value is
        // HTML-decoded from the attribute, then URL-escaped for the form body.
        foreach (Match l_field in Regex.Matches(pPage, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
            l_form.Append("&" + l_field.Groups[1].Value + "=" + Uri.EscapeDataString(WebUtility.HtmlDecode(l_field.Groups[2].Value)));
        return l_form.ToString();
    }

    // The items of the menu with that id as "[title=href ...]", a sub-menu in brackets after its item.
    public static string Outline(string pPage, string pId)
    {
        // The match is greedy and has no Singleline, so it runs from the first ul after the div to
        // the last </ul> on that line. The menu must therefore be written on one line.
        string l_menu = Regex.Match(pPage, "<div id=\"" + pId + "\">(<ul.*</ul>)").Groups[1].Value;
        // Drops any level-one item whose link points at the fixed external address in the pattern,
        // so only bound items remain.
        l_menu = Regex.Replace(l_menu, "<li class=\"lvl1\"><a href=\"http://www.menuvendor.example/EasyMenu\".*?</li>", "");
        // Each link becomes "title=href ". For example, <ul><li><a
        // href="x"><span>T</span></a></li></ul> ends as "[T=x ]" once the li and ul tags are
        // rewritten on the next line.
        l_menu = Regex.Replace(l_menu, "<a href=\"([^\"]*)\"[^>]*><span[^>]*>([^<]*)</span></a>", "$2=$1 ");
        return Regex.Replace(Regex.Replace(l_menu, "<li[^>]*>|</li>", ""), "<ul[^>]*>", "[").Replace("</ul>", "]");
    }

    // The markup inside the control's <div> written on one line, as EasyMenuPath writes it.
    public static string Contents(string pPage, string pId)
    {
        // The match is greedy, so it runs to the last </div> on the same line.
        return Regex.Match(pPage, "<div id=\"" + pId + "\">(.*)</div>").Groups[1].Value;
    }

    public void Dispose()
    {
        _nginx.Kill();
        _fastCgi.Kill();
        Directory.Delete(_root, true);
    }
}

/// <summary>
/// xUnit creates one Site for all classes marked with this collection and disposes it after the
/// last of them. Classes in one collection run one after another.
/// </summary>
[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<Site>
{
}
