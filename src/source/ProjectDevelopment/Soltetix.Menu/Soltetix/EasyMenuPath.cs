using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// An empty type in the global namespace. Its type is handed to ToolboxBitmap below to locate the
/// embedded toolbox bitmap.
/// </summary>
internal class resfinder2
{
	public resfinder2()
	{
	}
}

namespace Soltetix
{
	/// <summary>
	/// Encapsulates the various style settings associated with the <see cref="EasyMenuPath"/>.
	/// </summary>
	[Serializable()]
    public class EasyMenuPathStyle
    {
		/// <summary>
		/// Gets or sets the text for the arrow that is placed between each menu hierarchy level.
		/// If you specify a value for this member then ArrowImageUrl will be ignored.
		/// Specifying a value here instructs the control to render the arrow as a div.  If you 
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
		/// Any formatting that you would like to apply to the selected menu
		/// should be included here.  For example, <b>background-color:#DFDFDF; border-bottom:solid 1px #BFBFBF; border-right:solid 1px #BFBFBF; border-left:solid 1px #BFBFBF; padding:0 5px</b>.
		/// </summary>
		public string SelectedMenuStyle;
    }

	/// <summary>
	/// The <see cref="EasyMenuPath"/> control is a visual representation of a particular menu's path from the
	/// root to the menu in question.  If you would like the path to begin with a specific menu you may set the
	/// <see cref="HomeMenuItem"/> and if you have a different current menu that you would like to show then set it
	/// using the <see cref="SelectedMenuId"/> member.
	/// <br><br>
	/// Please be aware that the <see cref="EasyMenu"/> control must be already in existance for this control to recognize its
	/// presence.  You may encounter unexpected behavior if you do not place the <see cref="EasyMenu"/> control above
	/// this control in the aspx file.
	/// </summary>
	/// <example>
	/// Design Mode Markup (code within brackets are literals):
	/// 
	/// <p>&lt;cc1:<b>EasyMenuPath</b> id="EasyMenuPath1" runat="server" 
	/// <p style="margin-left:60px">EasyMenuId="EasyMenu1"
	/// <br>MenuPathStyle-SelectedMenuStyle="background-color:#DFDFDF; border-bottom:solid 1px #BFBFBF; border-right:solid 1px #BFBFBF; border-left:solid 1px #BFBFBF; padding:0 5px"&gt;
	/// <br>&lt;TitleStyle Font-Bold="True" Font-Underline="False" /&gt;
	///	<br>&lt;/cc1:EasyMenuPath&gt;
	/// </p>
	/// </p>
	/// 
	/// <p>
	/// Design Mode Markup (code within brackets are literals):
	/// 
	/// <p>&lt;cc1:<b>EasyMenuPath</b> id="EasyMenuPath1" runat="server" 
	/// <br><p style="margin-left:60px">EasyMenuId="EasyMenu1" SelectedMenuId="loc"
	/// <br>MenuPathStyle-SelectedMenuStyle="background-color:#DFDFDF; border-bottom:solid 1px #BFBFBF; border-right:solid 1px #BFBFBF; border-left:solid 1px #BFBFBF; padding:0 5px"&gt;
	/// <br>MenuPathStyle-ArrowImageUrl="support/images/menu_arrow.gif"
	/// <br>&lt;TitleStyle Font-Bold="True" Font-Underline="False" /&gt;
	///	<br>&lt;/cc1:EasyMenuPath&gt;
	/// </p>
	/// </p>
	/// 
	/// <p>
	/// Across Browser Design Mode Markup (code within brackets are literals)
	/// 
	/// <p>&lt;cc1:<b>EasyMenuPath</b> id="EasyMenuPath1" runat="server" 
	/// <br><p style="margin-left:60px">EasyMenuId="EasyMenu1"
	/// <br>MenuPathStyle-SelectedMenuStyle="background-color:#DFDFDF; border-bottom:solid 1px #BFBFBF; border-right:solid 1px #BFBFBF; border-left:solid 1px #BFBFBF; padding:0 5px"&gt;
	/// <br>MenuPathStyle-MenuStaticStyle="padding:0px 5px 0px 5px; color:White; font-weight:bold; font-size:1.0em;"
	/// <br>MenuPathStyle-ArrowStyle="padding:0px 5px 0px 5px"
	/// <br>MenuPathStyle-MenuLinkStyle="padding:0px 5px 0px 5px; color:White; font-weight:bold; font-size:1.0em; text-decoration:none"
	/// <br>MenuPathStyle-MenuLinkHoverStyle="padding:0px 5px 0px 5px; color:white; font-weight:bold; font-size:1.0em; text-decoration:underline"&gt;
	/// <br>&lt;TitleStyle Font-Bold="True" Font-Underline="False" /&gt;
	///	<br>&lt;/cc1:EasyMenuPath&gt;
	/// </p>
	/// </p>
	/// </example>
	[ToolboxData("<{0}:EasyMenuPath runat=server></{0}:EasyMenuPath>")]
	[ToolboxBitmap(typeof(resfinder2), "EasyMenu.EasyMenuPath.bmp")]
	public class EasyMenuPath : System.Web.UI.WebControls.WebControl
    {
		#region Members
		private EasyMenuPathStyle _menuPathStyle;
		/// <summary>
		/// Stays false until the first item is written, so arrows only ever separate items and
		/// never lead the path.
		/// </summary>
		private bool _writeArrow;
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the ID of the <b>EasyMenu</b> control that this control is attached to.
		/// </summary>
		[DefaultValue("")]
		[Bindable(true)]
		[Category("Soltetix Menu")]
		public string EasyMenuId
		{
			get { return (string)ViewState["EasyMenuId"]; }
			set { ViewState["EasyMenuId"] = value; }
		}

		/// <summary>
		/// Gets the <see cref="EasyMenu"/> control with the ID given by <see cref="EasyMenuId"/> from this control's naming container, or else from the page being rendered.
		/// </summary>
		public EasyMenu EasyMenuControl
		{
			get
			{
				return (EasyMenu)(NamingContainer.FindControl(EasyMenuId) ?? Page.FindControl(EasyMenuId));
			}
		}

		/// <summary>
		/// Gets an <see cref="EasyMenuPathStyle"/> object that stores the various style settings for this control.
		/// </summary>
		public EasyMenuPathStyle MenuPathStyle
		{
			get
			{
				if (ViewState["MenuPathStyle"] == null)
				{
					_menuPathStyle = new EasyMenuPathStyle();
					ViewState["MenuPathStyle"] = _menuPathStyle;
					return _menuPathStyle;
				}
				else
					return (EasyMenuPathStyle)ViewState["MenuPathStyle"];
			}
		}

		/// <summary>
		/// Gets or sets the menu ID representing the menu that you would like to render as the selected menu.
		/// The setting of this property is optional because by default the control will take the menu ID from the
		/// query string or the menu whose url matches the currently viewed page.  However, if you would like another
		/// currently 'selected' menu then you would specify it here.
		/// </summary>
		/// <example>
		/// Design Mode Markup (code within brackets are literals):
		/// 
		/// <p>&lt;cc1:<b>EasyMenuPath</b> id="EasyMenuPath1" runat="server" 
		/// <p style="margin-left:60px">EasyMenuId="EasyMenu1" <b>SelectedMenuId</b>="loc"
		///
		/// </p>
		/// </p>
		///</example>
		[Bindable(true)]
		[Category("Soltetix Menu")]
		[DefaultValue("")]
		public string SelectedMenuId
		{
			// Falls back to the emsi query value and caches it in ViewState on first read. Later
			// reads and postbacks keep that value even if the query string changes. Returns null
			// when neither is present.
			get
			{
				if (ViewState["SelectedMenuId"] == null)
				{
					if (Page.Request.QueryString["emsi"] == null)
						return null;
					else
					{
						ViewState["SelectedMenuId"] = Page.Request.QueryString["emsi"];
						return Page.Request.QueryString["emsi"];
					}
				}
				else
					return (string)ViewState["SelectedMenuId"];
			}
			set { ViewState["SelectedMenuId"] = value; }
		}

		/// <summary>
		/// Gets or sets the menu item element that represents the first menu of your path.  This does not neccessarily have to be
		/// the root node of the menu.  Specifying this member as well as <see cref="SelectedMenuId"/> allows the control to render
		/// an entire menu path.
		/// </summary>
		[Bindable(true)]
		[Category("Soltetix Menu")]
		[DefaultValue("")]
		public EasyMenuItem HomeMenuItem
		{
			get
			{
				// A value set here goes into ViewState, so the item must be serializable for view
				// state.
				if (ViewState["HomeMenuItem"] != null)
					return (EasyMenuItem)ViewState["HomeMenuItem"];
				else
					return null;
			}
			set { ViewState["HomeMenuItem"] = value; }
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
			setCustomStyles();
		}
		#endregion

		#region Constructor
		public EasyMenuPath()
			: base()
		{
			_writeArrow = false;
		}
		#endregion

		#region Rendering Methods

		/// <summary>
		/// The beginning overriding tag is always '&lt;div&gt;'
		/// </summary>
		/// <param name="writer">The HTML writer.</param>
		public override void RenderBeginTag(HtmlTextWriter writer)
		{
			if (DesignMode)
				return;

			writer.WriteBeginTag("div");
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
		/// Determines which menu should be rendered as selected.  There are three levels of determination.
		/// <list type="number">
		/// <item>First, it checks to see if there is a specified menu and uses that one if there is. This comes from the <see cref="SelectedMenuId"/>.</item>
		/// <item>Second, if there is no value stored above, the query string (usually automatically generated from an <see cref="EasyMenu"/> is checked for a menu ID.  If there is 
		/// one, then this is used.</item>
		/// <item>Last, if there is still no result then the url of the menus are checked against the currently displayed URL to determine if that menu should be used.</item>
		/// </list>
		/// </summary>
		/// <param name="pItems">The array of menu sub menu items to test.</param>
		/// <returns>null or the selected menu item</returns>
		private EasyMenuItem findSelectedMenu(List<EasyMenuItem> pItems)
		{
			foreach (EasyMenuItem m in pItems)
			{
				// An explicit ID match ignores case and takes priority. URL matching is off
				// whenever an ID is present.
				if (!string.IsNullOrEmpty(SelectedMenuId) && m.MenuId.Equals(SelectedMenuId,StringComparison.InvariantCultureIgnoreCase))
					return m;

				if (string.IsNullOrEmpty(SelectedMenuId) && !string.IsNullOrEmpty(m.Url) && Page.Request.Url.AbsoluteUri.ToLower().Contains(m.Url.ToLower()))
					return m;

				EasyMenuItem csItem = findSelectedMenu(m.SubMenuItems);
				if (csItem != null)
					return csItem;
			}

			return null;
		}

		/// <summary>
		/// Writes a menu item as the selected menu, a hyperlink or static text, preceded by an
		/// arrow when an item has already been written.
		/// </summary>
		/// <param name="pMenu">The menu to render.</param>
		/// <param name="pIsSelected">Determines if we are writing the currently visited menu.</param>
		private void writeItem(EasyMenuItem pMenu, bool pIsSelected, HtmlTextWriter writer)
		{
			if (_writeArrow)
			{
				if(string.IsNullOrEmpty(MenuPathStyle.ArrowText))
				{
					writer.WriteBeginTag("img");
					writer.WriteAttribute("class","arrow");
					if (string.IsNullOrEmpty(MenuPathStyle.ArrowImageUrl))
						writer.WriteAttribute("src", Page.ClientScript.GetWebResourceUrl(GetType(), "Soltetix.styles.default.menu_arrow.gif"));
					else
						writer.WriteAttribute("src", MenuPathStyle.ArrowImageUrl);
					writer.Write(HtmlTextWriter.TagRightChar);
					writer.WriteEndTag("img");
				}
				else
				{
					writer.WriteBeginTag("div");
					writer.WriteAttribute("class","arrow");
					writer.Write(HtmlTextWriter.TagRightChar);
					writer.Write(MenuPathStyle.ArrowText);
					writer.WriteEndTag("div");
				}
			}

			if (pIsSelected)
			{
				// The selected item is always plain text, even when it has a URL.
				writer.WriteBeginTag("div");
				writer.WriteAttribute("class", "menuSelected");
				writer.Write(HtmlTextWriter.TagRightChar);
				writer.Write(pMenu.Title);
				writer.WriteEndTag("div");
			}
			else
			{
				if (string.IsNullOrEmpty(pMenu.Url))
				{
					writer.WriteBeginTag("div");
					writer.WriteAttribute("class", "menuStatic");
					writer.Write(HtmlTextWriter.TagRightChar);
					writer.Write(pMenu.Title);
					writer.WriteEndTag("div");
				}
				else
				{
					writer.WriteBeginTag("a");
					writer.WriteAttribute("class", "menuLink");
					writer.WriteAttribute("href",pMenu.Url);
					writer.Write(HtmlTextWriter.TagRightChar);
					writer.Write(pMenu.Title);
					writer.WriteEndTag("a");
				}
			}

			// Set after the first item of a render, so every later item is preceded by an arrow.
			_writeArrow = true;
		}

		/// <summary>
		/// Writes all upper level sub menu's to the rendering until they are all written.
		/// </summary>
		/// <param name="pItem">The intended selected menu.</param>
		/// <param name="pIsSelected">Indicates we are now writing the actual selected menu and should be highlighted.</param>
		private void writeMenus(EasyMenuItem pItem, bool pIsSelected, HtmlTextWriter writer)
		{
			// Recurses to the top ancestor first so the output reads from the root down. Only the
			// outermost call passes true, so only the target is marked selected.
			if (pItem.ParentMenu != null)
				writeMenus(pItem.ParentMenu, false, writer);

			writeItem(pItem, pIsSelected, writer);
		}

		/// <summary>
		/// Renders the main body of this control.  The output from this method never includes beginning
		/// or ending tags.
		/// </summary>
		/// <param name="writer">The HtmlTextWriter to write the HTML to.</param>
		protected override void RenderContents(HtmlTextWriter writer)
		{
			if (DesignMode)
			{
				writer.Write("<div>");
				writer.Write("<b>EasyMenuPath</b> - " + ID);
				writer.Write("</div>");
				return;
			}

			// The search starts at the root's children, so the root itself is never matched.
			EasyMenuItem csItem = findSelectedMenu(EasyMenuControl.MenuRoot.SubMenuItems);
			// With no match nothing is rendered, not even the home item.
			if (csItem == null)
				return;

			if (HomeMenuItem != null)
			{
				// The home item counts as selected only when no menu ID is given. It is written
				// first and turns on the arrow for the path after it.
				writeItem(HomeMenuItem, string.IsNullOrEmpty(SelectedMenuId) , writer);
			}

			writeMenus(csItem, true, writer);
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
			string strParent = "#" + ClientID + " ";

			//these members are needed by the control to function correctly.
			//do not allow styles to override it.
			strStyles += strParent + "div {float:left}\r\n";
			strStyles += strParent + "img {float:left}\r\n";
			strStyles += strParent + "a {float:left}\r\n";


			if (!string.IsNullOrEmpty(MenuPathStyle.ArrowText))
			{
				// Default padding. An ArrowStyle rule appended later with the same selector
				// overrides it.
				strStyles += strParent + "div.arrow {padding-left:5px;padding-right:5px}\r\n";
			}
			else
			{
				strStyles += strParent + "img.arrow {padding-top:3px;padding-left:3px;padding-right:3px}\r\n";
			}

			if (!string.IsNullOrEmpty(MenuPathStyle.ArrowStyle))
			{
				if (!string.IsNullOrEmpty(MenuPathStyle.ArrowText))
					strStyles += strParent + "div.arrow {" + MenuPathStyle.ArrowStyle + "}\r\n";
				else
					strStyles += strParent + "img.arrow {" + MenuPathStyle.ArrowStyle + "}\r\n";
			}

			if (!string.IsNullOrEmpty(MenuPathStyle.MenuStaticStyle))
				strStyles += strParent + "div.menuStatic {" +
					MenuPathStyle.MenuStaticStyle + "}\r\n";

			if (!string.IsNullOrEmpty(MenuPathStyle.MenuLinkStyle))
				strStyles += strParent + "a.menuLink {" +
					MenuPathStyle.MenuLinkStyle + "}\r\n";

			if (!string.IsNullOrEmpty(MenuPathStyle.MenuLinkHoverStyle))
				strStyles += strParent + "a.menuLink:hover {" +
					MenuPathStyle.MenuLinkHoverStyle + "}\r\n";

			if (!string.IsNullOrEmpty(MenuPathStyle.SelectedMenuStyle))
				strStyles += strParent + "div.menuSelected {" +
					MenuPathStyle.SelectedMenuStyle + "}\r\n";

			LiteralControl csLiteral = new LiteralControl(string.Format(strFormat, strStyles));
			Page.Header.Controls.Add(csLiteral);
		}
		#endregion
	}
}
