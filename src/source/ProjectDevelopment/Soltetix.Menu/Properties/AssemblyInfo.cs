using System.Web.UI;

[assembly: WebResource("Soltetix.easy_menu.js", "text/javascript")]
[assembly: WebResource("Soltetix.styles.default.menu_horizontal.css", "text/css")]
[assembly: WebResource("Soltetix.styles.default.menu_vertical.css", "text/css")]
[assembly: WebResource("Soltetix.styles.default.menu_arrow.gif", "image/gif")]
[assembly: WebResource("Soltetix.styles.default.blue_bg.png", "image/png")]
