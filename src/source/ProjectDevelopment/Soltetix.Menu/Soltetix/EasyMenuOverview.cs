using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;

/// <summary>
/// An empty type in the global namespace. Its type is handed to ToolboxBitmap below to locate the
/// embedded toolbox bitmap.
/// </summary>
internal class resfinder3
{
	public resfinder3()
	{
	}
}

namespace Soltetix
{
	/// <summary>
	/// Encapsulates the various style settings associated with the <see cref="EasyMenuOverview"/>.
	/// </summary>
	[Serializable()]
    public class EasyMenuOverviewStyle
    {
		/// <summary>
		/// Gets or sets the text for the arrow that is placed before each first level menu.
		/// If you specify a value for this member then ArrowImageUrl will be ignored.
		/// Specifying a value here instructs the control to render the arrow as a span.  If you 
		/// want to control the style of the arrow image apply formatting using the 
		/// <b>ArrowStyle</b> member.
		/// </summary>
		public string ArrowText;

		/// <summary>
		/// If you would like to specify your own image for use when rendering the arrow that
		/// spearates various hierarchy levels then specify its url here.  If not then by default
		/// Page.ClientScript.GetWebResourceUrl will be used for rendering.  If you explicitly
		/// specify ArrowText then this value will be ignored.
		/// </summary>
		public string ArrowImageUrl;

		/// <summary>
		/// Any formatting that you would like to apply to the arrow image should be included here.
		/// For example, <b>color:white; border-bottom:solid 1px #BFBFBF; border-right:solid 1px #BFBFBF</b>.
		/// </summary>
		public string ArrowStyle;

		/// <summary>
		/// Any formatting that you would like to apply to any static menus members (i.e., those containing no hyperlinks)
		/// should be include here.  For example, <b>color:gray;</b>.
		/// </summary>
		public string MenuStaticStyle;

		/// <summary>
		/// Any formatting that you would like to apply to any member menus containing hyperlinks
		/// should be included here.  For example, <b>color:white;</b>.
		/// </summary>
		public string MenuLinkStyle;

		/// <summary>
		/// Any formatting that you would like to apply to any member menus' hyperlinks on mouseover
		/// should be included here.  For example, <b>color:black;</b>.
		/// </summary>
		public string MenuLinkHoverStyle;

		/// <summary>
		/// Any formatting that you would like to apply to the border that is around the entire Overview control
		/// should be included here.  For example, <b>1px solid #BFBFBF</b>.
		/// </summary>
		public string BorderStyle;

		/// <summary>
		/// Any formatting that you would like to apply to the control area defined for each main column
		/// in the Overview control.  For example, <b>padding:5px 5px 15px 5px;</b>.
		/// </summary>
		public string MainColumnStyle;

		/// <summary>
		/// Any formatting that you would like to apply to the header cell of each main column in the
		/// Overview control.  For example, <b>padding:3px; background-color:#7795BD</b>.
		/// </summary>
		public string MainColumnHeaderStyle;

		/// <summary>
		/// Any formatting that you would like to apply to any main column header titles that do not
		/// contain links.  For example, <b>text-transform:uppercase; color:white; font-weight:bold</b>.
		/// </summary>
		public string MainColumnHeaderStaticStyle;

		/// <summary>
		/// Any formatting that you would like to apply to any main column header titles that contain links.
		/// For example, <b>text-transform:uppercase; color:yellow; font-weight:bold</b>.
		/// </summary>
		public string MainColumnHeaderLinkStyle;

		/// <summary>
		/// Any formatting that you would like to apply to any main column header titles when the mouse moves
		/// over them.  For example, <b>color:white</b>.
		/// </summary>
		public string MainColumnHeaderLinkHoverStyle;
    }

	/// <summary>
	/// The <see cref="EasyMenuOverview"/> control is a visual representation of a menu's hierarchy.  This control 
	/// renders within a fixed sized control, distributing the main menus over its columns.  Please be aware that the <see cref="EasyMenu"/>
	/// control must be already in existance for this control to recognize its presence.  You may encounter unexpected behavior
	/// if you do not place the <see cref="EasyMenu"/> control above this control in the aspx file.
	/// </summary>
	/// <example>
	/// Design Mode Markup (code within brackets are literals):
	/// 
	/// <p>&lt;cc1:<b>EasyMenuOverview</b> id="EasyMenuOverview1" runat="server" 
	/// <br><p style="margin-left:60px">MenuOverviewStyle-BorderStyle="solid 1px #BFBFBF"
	/// <br>EasyMenuId="EasyMenu1" &lt;/cc1:EasyMenuOverview&gt;
	/// </p>
	/// </p>
	/// </example>
	[ToolboxData("<{0}:EasyMenuOverview runat=server></{0}:EasyMenuOverview>")]
	[ToolboxBitmap(typeof(resfinder3), "EasyMenu.EasyMenuOverview.bmp")]
	public class EasyMenuOverview : System.Web.UI.WebControls.WebControl
    {
		#region Members
		private EasyMenuOverviewStyle _menuOverviewStyle;
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the ID of the <b>EasyMenu</b> control that this control is attached to.
		/// </summary>
		[DefaultValue("")]
		[Bindable(true)]
		[Category("Soltetix Menu Overview")]
		public string EasyMenuId
		{
			// Null until set. EasyMenuControl passes this straight to FindControl.
			get { return (string)ViewState["EasyMenuId"]; }
			set { ViewState["EasyMenuId"] = value; }
		}

		/// <summary>
		/// Gets or sets the number of main columns to display.  The default value is 3.  A number greater
		/// than the number of root menus defined in the <see cref="EasyMenu"/> control is reduced to that number.  
		/// </summary>
		/// <example>
		/// Design Mode Markup (code within brackets are literals):
		/// 
		/// <p>&lt;cc1:<b>EasyMenuOverview</b> id="EasyMenuOverview1" runat="server" 
		/// <br><p style="margin-left:60px">EasyMenuId="InstallMenu" <b>MainColumns</b>="3" &lt;/cc1:EasyMenuOverview&gt;
		/// </p>
		/// </p>
		/// </example>
		[Category("Soltetix Menu Overview")]
		[DefaultValue("")]
		[Bindable(true)]
		public int MainColumns
		{
			// The unboxing cast needs a stored value; the constructor stores 3 so a fresh control
			// never reads null.
			get { return (int)ViewState["MainColumns"]; }
			set { ViewState["MainColumns"] = value; }
		}

		/// <summary>
		/// Gets the <see cref="EasyMenu"/> control with the ID given by <see cref="EasyMenuId"/> from this control's naming container, or else from the page being rendered.
		/// </summary>
		public EasyMenu EasyMenuControl
		{
			get
			{
				// The naming container is searched first, so a menu inside the same user control
				// or template wins over one elsewhere on the page. A found control that is not an
				// EasyMenu makes the cast throw.
				return (EasyMenu)(NamingContainer.FindControl(EasyMenuId) ?? Page.FindControl(EasyMenuId));
			}
		}

		/// <summary>
		/// Gets an <see cref="EasyMenuOverviewStyle"/> object that stores the various style settings for this control.
		/// </summary>
		public EasyMenuOverviewStyle MenuOverviewStyle
		{
			get
			{
				// The style object is stored in ViewState on first read, so its fields round-trip
				// with view state and the type must stay Serializable. Markup such as
				// MenuOverviewStyle-BorderStyle fills this same instance.
				if (ViewState["EasyMenuOverviewStyle"] == null)
				{
					_menuOverviewStyle = new EasyMenuOverviewStyle();
					ViewState["EasyMenuOverviewStyle"] = _menuOverviewStyle;
					return _menuOverviewStyle;
				}
				else
					return (EasyMenuOverviewStyle)ViewState["EasyMenuOverviewStyle"];
			}
		}
		#endregion

		#region Events & State Management
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			// The style block is added in PreRender so it reaches the head before rendering. This
			// relies on Page.Header, so the page needs a server-side head.
			setCustomStyles();
		}
		#endregion

		#region Constructor
		public EasyMenuOverview()
			: base()
		{
			// Default column count; RenderContents may lower it.
			MainColumns = 3;
		}
		#endregion
		#region Rendering Methods

		/// <summary>
		/// The beginning overriding tag is always '&lt;div&gt;'
		/// </summary>
		/// <param name="writer">The HTML writer.</param>
		public override void RenderBeginTag(HtmlTextWriter writer)
		{
			// Design mode writes no wrapper; RenderContents writes its own placeholder instead.
			if (DesignMode)
				return;

			writer.WriteBeginTag("div");
			// Fixed width; columns float left inside it.
			writer.WriteAttribute("style", "width:800px;");
			writer.WriteAttribute("id", this.ClientID);
			writer.Write(HtmlTextWriter.TagRightChar);
		}

		/// <summary>
		/// The ending overriding tag is always '&lt;/div&gt;'
		/// </summary>
		/// <param name="writer">The HTML writer</param>
		public override void RenderEndTag(HtmlTextWriter writer)
		{
			if (DesignMode)
				return;

			writer.WriteEndTag("div");
		}

		/// <summary>
		/// Writes a menu item as a hyperlink or as static text depending on the existence
		/// of a url.  First level items are preceded by an arrow.
		/// </summary>
		/// <param name="pMenu">The menu to render.</param>
		/// <param name="pLevel">The menu level that is being rendered.</param>
		/// <param name="writer">The HTML writer.</param>
		private void writeItem(EasyMenuItem pMenu, int pLevel, HtmlTextWriter writer)
		{
			// Only first-level items get an arrow; deeper levels are plain text or links.
			if (pLevel == 1)
			{
				if (string.IsNullOrEmpty(MenuOverviewStyle.ArrowText))
				{
					writer.WriteBeginTag("img");
					writer.WriteAttribute("class", "arrow");
					if (string.IsNullOrEmpty(MenuOverviewStyle.ArrowImageUrl))
						writer.WriteAttribute("src", Page.ClientScript.GetWebResourceUrl(GetType(), "Soltetix.styles.default.menu_arrow.gif"));
					else
						writer.WriteAttribute("src", MenuOverviewStyle.ArrowImageUrl);
					writer.Write(HtmlTextWriter.TagRightChar);
					writer.WriteEndTag("img");
				}
				else
				{
					writer.WriteBeginTag("span");
					writer.WriteAttribute("class", "arrow");
					writer.Write(HtmlTextWriter.TagRightChar);
					writer.Write(MenuOverviewStyle.ArrowText);
					writer.WriteEndTag("span");
				}
			}

			if (string.IsNullOrEmpty(pMenu.Url))
			{
				writer.WriteBeginTag("span");
				writer.WriteAttribute("class", "menuStatic");
				writer.Write(HtmlTextWriter.TagRightChar);
				writer.Write(pMenu.Title);
				writer.WriteEndTag("span");
			}
			else
			{
				writer.WriteBeginTag("a");
				writer.WriteAttribute("class", "menuLink");
				writer.WriteAttribute("href", pMenu.Url);
				writer.Write(HtmlTextWriter.TagRightChar);
				writer.Write(pMenu.Title);
				writer.WriteEndTag("a");
			}
		}

		/// <summary>
		/// Builds a &lt;ul&gt; menu tag.
		/// </summary>
		/// <param name="pItems">Target parent menu items.</param>
		/// <param name="pLevel">The number of the sub menu level that is being created.</param>
		private void buildContent(List<EasyMenuItem> pItems, int pLevel, HtmlTextWriter writer)
		{
			writer.WriteBeginTag("ul");
			writer.WriteAttribute("class", "lvl" + pLevel);
			writer.Write(HtmlTextWriter.TagRightChar);

			foreach (EasyMenuItem m in pItems)
			{
				writer.WriteBeginTag("li");
				writer.WriteAttribute("class", "lvl" + pLevel);
				writer.Write(HtmlTextWriter.TagRightChar);
				writeItem(m, pLevel, writer);

				// Recursion gives each nested list the next level class, for example lvl2 under
				// lvl1.
				if (m.SubMenuItems.Count > 0)
				{
					buildContent(m.SubMenuItems, pLevel + 1, writer);
				}
				writer.WriteEndTag("li");
			}

			writer.WriteEndTag("ul");
		}

		private void buildMainSection(int pIndex, HtmlTextWriter writer)
		{
			// Column pIndex takes every MainColumns-th root item. With 7 roots and 3 columns,
			// column 0 gets 0, 3, 6; column 1 gets 1, 4; column 2 gets 2, 5.
			for (int index = pIndex; index < EasyMenuControl.MenuRoot.SubMenuItems.Count; index += MainColumns)
			{
				writer.WriteBeginTag("div");
				writer.WriteAttribute("class", "lvl0-header");
				writer.Write(HtmlTextWriter.TagRightChar);

				if (!string.IsNullOrEmpty(EasyMenuControl.MenuRoot.SubMenuItems[index].Url))
				{
					writer.WriteBeginTag("a");
					writer.WriteAttribute("class", "lvl0-header");
					writer.WriteAttribute("href",EasyMenuControl.MenuRoot.SubMenuItems[index].Url);
					writer.Write(HtmlTextWriter.TagRightChar);
					writer.Write(EasyMenuControl.MenuRoot.SubMenuItems[index].Title);
					writer.WriteEndTag("a");
				}
				else
				{
					writer.WriteBeginTag("span");
					writer.WriteAttribute("class", "lvl0-header");
					writer.Write(HtmlTextWriter.TagRightChar);
					writer.Write(EasyMenuControl.MenuRoot.SubMenuItems[index].Title);
					writer.WriteEndTag("span");
				}
				writer.WriteEndTag("div");

				writer.WriteBeginTag("div");
				writer.WriteAttribute("class", "lvl0-content");
				writer.Write(HtmlTextWriter.TagRightChar);
				// Content starts at level 1 so its top items get the arrow and the lvl1 rules.
				buildContent(EasyMenuControl.MenuRoot.SubMenuItems[index].SubMenuItems, 1, writer);
				writer.WriteEndTag("div");
			}
		}

		/// <summary>
		/// Renders the main body of this control.  The output from this method never includes beginning
		/// or ending tags.
		/// </summary>
		/// <param name="writer">The HtmlTextWriter to write the HTML to.</param>
		protected override void RenderContents(HtmlTextWriter writer)
		{
			int index;
			if (DesignMode)
			{
				writer.Write("<div>");
				writer.Write("<b>EasyMenuOverview</b> - " + ID);
				writer.Write("</div>");
				return;
			}

			// The clamp is written back to ViewState, so the stored value itself changes. With no
			// root items it becomes 0 and no columns are rendered.
			if (MainColumns > EasyMenuControl.MenuRoot.SubMenuItems.Count)
				MainColumns = EasyMenuControl.MenuRoot.SubMenuItems.Count;

			for (index = 0; index < MainColumns; index++)
			{
				writer.WriteBeginTag("div");
				// Every column carries mainColumn, and only the first one matches the mainColumn0
				// rule that adds the left border.
				writer.WriteAttribute("class", "mainColumn mainColumn" + index);
				writer.Write(HtmlTextWriter.TagRightChar);

				buildMainSection(index, writer);

				writer.WriteEndTag("div");
			}
		}
		#endregion

		#region Private Methods
		private void setCustomStyles()
		{
			string strFormat = @"
<style>
{0}</style>
";
			string strStyles = "";
			// Every rule is prefixed with this control's client ID, so several overviews on one
			// page keep separate styles.
			string strParent = "#" + ClientID + " ";

			//these members are needed by the control to function correctly.
			//do not allow styles to override it.
			strStyles += strParent + "div.mainColumn {float:left;border:1px solid #648ABD; border-left:none}\r\n";
			strStyles += strParent + "div.mainColumn0 {border-left:1px solid #648ABD}\r\n";
			strStyles += strParent + "img {float:left}\r\n";
			strStyles += strParent + "ul {list-style-type:none}\r\n";
			strStyles += strParent + "ul.lvl1 {margin-left:0; margin-top:15px; margin-right:10px}\r\n";
			strStyles += strParent + "li {margin-top:5px}\r\n";
			strStyles += strParent + "li.lvl1 {margin-top:0}\r\n";
			strStyles += strParent + "li.lvl1 {margin-bottom:10px}\r\n";
			strStyles += strParent + "div.lvl0-header {background-color:#7795BD;text-align:center; padding:3px}\r\n";
			strStyles += strParent + "a.lvl0-header,span.lvl0-header {font-weight:bold;font-size:0.9em; text-decoration:none; color:white; text-transform:uppercase}\r\n";

			if (!string.IsNullOrEmpty(MenuOverviewStyle.ArrowText))
			{
				strStyles += strParent + "span.arrow {padding-left:5px;padding-right:5px}\r\n";
			}
			else
			{
				strStyles += strParent + "img.arrow {padding-top:3px;padding-left:3px;padding-right:3px}\r\n";
			}

			if (!string.IsNullOrEmpty(MenuOverviewStyle.ArrowStyle))
			{
				if (!string.IsNullOrEmpty(MenuOverviewStyle.ArrowText))
					strStyles += strParent + "span.arrow {" + MenuOverviewStyle.ArrowStyle + "}\r\n";
				else
					strStyles += strParent + "img.arrow {" + MenuOverviewStyle.ArrowStyle + "}\r\n";
			}

			if (!string.IsNullOrEmpty(MenuOverviewStyle.MenuStaticStyle))
				strStyles += strParent + "span.menuStatic {" +
					MenuOverviewStyle.MenuStaticStyle + "}\r\n";

			if (!string.IsNullOrEmpty(MenuOverviewStyle.MenuLinkStyle))
				strStyles += strParent + "a.menuLink {" +
					MenuOverviewStyle.MenuLinkStyle + "}\r\n";

			if (!string.IsNullOrEmpty(MenuOverviewStyle.MenuLinkHoverStyle))
				strStyles += strParent + "a.menuLink:hover {" +
					MenuOverviewStyle.MenuLinkHoverStyle + "}\r\n";

			if (!string.IsNullOrEmpty(MenuOverviewStyle.MainColumnHeaderStaticStyle))
				strStyles += strParent + "span.lvl0-header {" +
					MenuOverviewStyle.MainColumnHeaderStaticStyle + "}\r\n";

			if (!string.IsNullOrEmpty(MenuOverviewStyle.MainColumnHeaderLinkStyle))
				strStyles += strParent + "a.lvl0-header {" +
					MenuOverviewStyle.MainColumnHeaderLinkStyle + "}\r\n";

			if (!string.IsNullOrEmpty(MenuOverviewStyle.MainColumnHeaderLinkHoverStyle))
				strStyles += strParent + "a.lvl0-header:hover {" +
					MenuOverviewStyle.MainColumnHeaderLinkHoverStyle + "}\r\n";

			if (!string.IsNullOrEmpty(MenuOverviewStyle.BorderStyle))
			{
				// BorderStyle replaces the default border. Border-left is cleared again so
				// adjacent columns don't double it, and mainColumn0 restores it on the first
				// column.
				strStyles += strParent + "div.mainColumn {border:" + MenuOverviewStyle.BorderStyle + 
					"; border-left:none}\r\n";
				strStyles += strParent + "div.mainColumn0 {border-left:" +
					MenuOverviewStyle.BorderStyle + "}\r\n";
			}

			if (!string.IsNullOrEmpty(MenuOverviewStyle.MainColumnStyle))
				strStyles += strParent + "div.mainColumn {" +
					MenuOverviewStyle.MainColumnStyle + "}\r\n";

			if (!string.IsNullOrEmpty(MenuOverviewStyle.MainColumnHeaderStyle))
				strStyles += strParent + "div.lvl0-header {" +
					MenuOverviewStyle.MainColumnHeaderStyle + "}\r\n";

			LiteralControl csLiteral = new LiteralControl(string.Format(strFormat, strStyles));
			// Each PreRender adds one more style element to the head.
			Page.Header.Controls.Add(csLiteral);
		}
		#endregion
	}

}
