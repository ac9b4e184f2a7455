/*
 * Renders a hierarchical navigation menu as an ASP.NET server control. DataBind reads the
 * configured source, which may be hierarchical data, a DataTable or DataView, or any enumerable of
 * objects, and builds a tree of EasyMenuItem nodes under MenuRoot. Rendering then walks that tree,
 * writes nested ul/li/a markup and emits a script that creates the client-side menu object. The
 * tree and the style collection are kept in ViewState, or in Session once SetDataSession has been
 * called, so they survive postbacks. OnPreRender adds a script include, a stylesheet link and a
 * style block scoped to the ClientID, and ItemDataBound fires only in requests where DataBind ran.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.ComponentModel;
using System.Configuration.Install;
using System.Collections;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using System.Resources;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Text;
using EnvDTE;
namespace Soltetix
{
    /// <summary>
    /// Toolbox and designer metadata: the toolbox tag template, the embedded bitmap, and DataSource
    /// as the property the designer selects first.
    /// </summary>
    [ToolboxData("<{0}:EasyMenu runat=server></{0}:EasyMenu>"),
    ToolboxBitmap(typeof(resfinder), "EasyMenu.EasyMenu.bmp"),
    DefaultProperty("DataSource")]
    public class EasyMenu : WebControl
    {
        [
        Category("Soltetix Menu Data"),
        Bindable(true),
        DefaultValue("")
        ]
        private EasyMenuDataSource _easyMenuDataSource;
        /// <summary>
        /// MenuRoot returns this field only right after creating a root; every later read comes
        /// from ViewState or Session, which are the real stores.
        /// </summary>
        private EasyMenuRoot _menuRoot;
        /// <summary>
        /// Same caching role for MenuStyle; the ViewState entry "MenuStyles" is the stored copy.
        /// </summary>
        private EasyMenuStyles _menuStyle;
        /// <summary>
        /// Set to true only by DataBind, and read by buildMenuItem to decide whether to raise
        /// ItemDataBound. It is not persisted, so a postback that renders without calling DataBind
        /// raises no item events.
        /// </summary>
        private bool _fireDataBoundEvents;

        /// <summary>
        /// Top-level source description. DataSource and every Data*Field property read and write
        /// through it, so it must be non-null; the constructor assigns one before touching any of
        /// them.
        /// </summary>
        public EasyMenuDataSource MenuDataSource
        {
            get
            {
                return _easyMenuDataSource;
            }
            set
            {
                _easyMenuDataSource = value;
            }
        }

        /// <summary>
        /// Raw data object given to DataBind. Its runtime type alone decides which build path runs:
        /// hierarchical, table or plain enumerable.
        /// </summary>
        [
        Category("Soltetix Menu Data"),
        DefaultValue(""),
        Bindable(true)
        ]
        public object DataSource
        {
            get
            {
                return _easyMenuDataSource.DataSource ;
            }
            set
            {
                _easyMenuDataSource.DataSource =  value;
            }
        }

        /// <summary>
        /// Moves storage of the menu tree from ViewState to the Session entry with this name and
        /// clears that entry, so the next MenuRoot read starts an empty tree. The key is kept in
        /// ViewState so later postbacks find the same entry. Items already added to a ViewState
        /// root stay there but are no longer read.
        /// </summary>
        public void SetDataSession(string pSessionName)
        {
            ViewState["DataSession"] = pSessionName;
            Page.Session[pSessionName] = null;
        }

        /// <summary>
        /// Same as the named overload, but it uses ClientID as the Session key and returns that key
        /// so the caller can reach the entry directly.
        /// </summary>
        public string SetDataSession()
        {
            ViewState["DataSession"] = this.ClientID;
            Page.Session[this.ClientID] = null;
            return this.ClientID;
        }

        /// <summary>
        /// Lazily creates the root and stores it before returning it. Callers therefore change the
        /// stored tree in place, and added items persist without assigning the root back.
        /// </summary>
        public EasyMenuRoot MenuRoot
        {
            get
            {
                // A Session key, set by SetDataSession, takes priority over the ViewState copy.
                if ( ViewState["DataSession"] != null )
                {
                    if ( Page.Session[(string) ViewState["DataSession"]] != null )
                    {
                        return (EasyMenuRoot) Page.Session[(string)ViewState["DataSession"]];
                    }
                    else
                    {
                        // The Session entry is missing or was cleared, so a fresh root is created
                        // and stored under the same key.
                        _menuRoot = new EasyMenuRoot();
                        Page.Session[(string)ViewState["DataSession"]] = _menuRoot;
                        return _menuRoot;
                    }
                }

                // Without a Session key, the tree lives in ViewState under "EasyMenuRoot".
                if ( ViewState["EasyMenuRoot"] == null )
                {
                    _menuRoot = new EasyMenuRoot();
                    ViewState["EasyMenuRoot"] = _menuRoot;
                    return _menuRoot;
                }
                else
                {
                    return (EasyMenuRoot) ViewState["EasyMenuRoot" ];
                }        
            }
        }

        /// <summary>
        /// Same create-and-store pattern as MenuRoot, but only in ViewState. setCustomStyles reads
        /// it for global, arrow and per-level CSS.
        /// </summary>
        public EasyMenuStyles MenuStyle
        {
            get
            {
                if ( ViewState["MenuStyles"] == null )
                {
                    _menuStyle = new EasyMenuStyles();
                    ViewState["MenuStyles"] = _menuStyle;
                    return _menuStyle;
                }
                else
                {
                    return (EasyMenuStyles) ViewState["MenuStyles"];
                }
            }
        }

        /// <summary>
        /// Inline CSS written as the style attribute of the outer div in RenderBeginTag. A null or
        /// empty value writes no attribute.
        /// </summary>
        [
        Category("Soltetix Menu Data"),
        Bindable(true),
        DefaultValue("")
        ]
        public string Style
        {
            get
            {
                return (string)ViewState["Style"];
            }
            set
            {
                ViewState["Style"] = value;
            }
        }

        /// <summary>
        /// Name of the integer id column or property. DataBind requires it for table and enumerable
        /// sources. The hierarchical path ignores it and uses each node's Path as the id.
        /// </summary>
        [
        Category("Soltetix Menu Data"),
        DefaultValue(""),
        Bindable(true)
        ]
        public string DataIdField
        {
            get
            {
                return _easyMenuDataSource .DataIdField  ;
            }
            set
            {
                _easyMenuDataSource.DataIdField  = value;
            }
        }

        /// <summary>
        /// Name of the parent-id column or property; a null (or DBNull) value marks a top-level
        /// row. When empty, every row is top level, and deeper levels come only from a
        /// SubMenuDataSource.
        /// </summary>
        [
        Category("Soltetix Menu Data"),
        DefaultValue(""),
        Bindable(true)
        ]
        public string DataParentIdField
        {
            get
            {
                return _easyMenuDataSource.DataParentIdField ;
            }
            set
            {
                _easyMenuDataSource .DataParentIdField  = value;
            }
        }

        /// <summary>
        /// Field giving the link target. Left empty (the constructor default), items get a null Url
        /// and render href="javascript:;". Hierarchical nodes fall back to their Path instead.
        /// </summary>
        [
        Category("Soltetix Menu Data"),
        DefaultValue(""),
        Bindable(true)
        ]
        public string DataUrlField
        {
            get
            {
                return  _easyMenuDataSource.DataUrlField ;
            }
            set
            {
                _easyMenuDataSource .DataUrlField  = value;
            }
        }

        /// <summary>
        /// Field giving the item text. The text is HTML-encoded on output; for hierarchical nodes
        /// an empty field name makes the node's ToString() the title.
        /// </summary>
        [
        Category("Soltetix Menu Data"),
        DefaultValue(""),
        Bindable(true)
        ]
        public string DataTitleField
        {
            get
            {
                return _easyMenuDataSource .DataTitleField ;
            }
            set
            {
                _easyMenuDataSource .DataTitleField  = value;
            }
        }

        /// <summary>
        /// Field giving an image that buildMenuItem writes as the link's CSS background-image; the
        /// value "none" (any case) writes nothing.
        /// </summary>
        [
        Category("Soltetix Menu Data"),
        DefaultValue(""),
        Bindable(true)
        ]
        public string DataImageUrlField
        {
            get
            {
                return _easyMenuDataSource .DataImageUrlField ;
            }
            set
            {
                _easyMenuDataSource .DataImageUrlField  = value;
            }
        }

        /// <summary>
        /// Field giving an image that is written as an img element inside the link, ahead of the
        /// title span; "none" suppresses it.
        /// </summary>
        [
        Category("Soltetix Menu Data"),
        DefaultValue(""),
        Bindable(true)
        ]
        public string DataImageActiveUrlField
        {
            get
            {
                return _easyMenuDataSource .DataImageActiveUrlField ;
            }
            set
            {
                _easyMenuDataSource .DataImageActiveUrlField = value;
            }
        }

        /// <summary>
        /// Default makes registerScripts link the built-in stylesheet for the current orientation;
        /// any other value links CssPath when it is set. The getter unboxes ViewState directly, so
        /// it relies on the value the constructor stores.
        /// </summary>
        [
        Category("Soltetix Menu Style"),
        DefaultValue(""),
        Bindable(true)
        ]
        public MenuDefaultStyleEnum MenuDefaultStyle
        {
            get
            {
                return (MenuDefaultStyleEnum) ViewState["MenuDefaultStyle"];
            }
            set
            {
                ViewState["MenuDefaultStyle"] = value;
            }
        }

        /// <summary>
        /// Stylesheet URL linked in the page header, used only when MenuDefaultStyle is not
        /// Default.
        /// </summary>
        [
        Category("Soltetix Menu Style"),
        DefaultValue(""),
        Bindable(true)
        ]
        public string CssPath
        {
            get
            {
                return (string)ViewState["CssPath"];
            }
            set
            {
                ViewState["CssPath"] = value;
            }
        }

        /// <summary>
        /// Selects the base CSS class (easy_menu_h or easy_menu_v), the built-in stylesheet, and
        /// the type string passed to the client script.
        /// </summary>
        [
        Category("Soltetix Menu Style"),
        DefaultValue(""),
        Bindable(true)
        ]
        public OrientationEnum Orientation
        {
            get
            {
                return (OrientationEnum) ViewState["Orientation"];
            }
            set
            {
                ViewState["Orientation"] = value;
            }
        }

        /// <summary>
        /// Center and Right become auto margins on the root ul; Left adds no margin style.
        /// </summary>
        [
        Category("Soltetix Menu Style"),
        DefaultValue(""),
        Bindable(true)
        ]
        public HorizontalAlignmentEnum HorizontalAlignment
        {
            get
            {
                return (HorizontalAlignmentEnum) ViewState["HorizontalAlignment"];
            }
            set
            {
                ViewState["HorizontalAlignment"] = value;
            }
        }

        /// <summary>
        /// Source depth at which items start to be added. Shallower nodes are still walked, and
        /// their children attach to the nearest added ancestor, or to MenuRoot at the top. Example:
        /// with StartMenuLevel 1 and a tree A to {B, C}, B and C become top-level items and A is
        /// not rendered.
        /// </summary>
        [
        Category("Soltetix Menu Style"),
        DefaultValue(""),
        Bindable(true)
        ]
        public int StartMenuLevel
        {
            get
            {
                return (int)ViewState["StartMenuLevel"];
            }
            set
            {
                ViewState["StartMenuLevel"] = value;
            }
        }

        /// <summary>
        /// Number of levels built, counted from StartMenuLevel; -1 means no limit. Each builder
        /// returns when MaxMenuLevels &lt;= pLevel - StartMenuLevel. Example: Start 1, Max 2 builds
        /// depths 1 and 2 and stops at depth 3, because 2 &lt;= 3 - 1. Max 0 builds nothing.
        /// </summary>
        [
        Category("Soltetix Menu Style"),
        DefaultValue(""),
        Bindable(true)
        ]
        public int MaxMenuLevels
        {
            get
            {
                return (int)ViewState["MaxMenuLevels"];
            }
            set
            {
                ViewState["MaxMenuLevels"] = value;
            }
        }

        /// <summary>
        /// True when the request's browser name equals "IE" ignoring case and its major version is
        /// 6 or lower. It switches the script offset and adds a width rule.
        /// </summary>
        private bool isIE6
        {
            get
            {
                return Page.Request.Browser.Browser .Equals ("IE",StringComparison.InvariantCultureIgnoreCase ) && Page.Request.Browser.MajorVersion <= 6;
            }
        }

        /// <summary>
        /// Forwards to MenuDataSource. When a child builder descends, it switches to the current
        /// source's SubMenuDataSource if one is set, so nested sources supply successive depths.
        /// When the chain ends, the last source keeps supplying the deeper levels. The shorter
        /// overloads pass fewer field names.
        /// </summary>
        public EasyMenuDataSource AddSubMenuDataSource(object pDataSource, string pDataIdField, string pDataParentIdField, string pDataTitleField, string pDataUrlField, string pDataImageUrlField, string pDataImageActiveUrlField)
        {
            return MenuDataSource.AddSubMenuDataSource(pDataSource, pDataIdField, pDataParentIdField, pDataTitleField, pDataUrlField, pDataImageUrlField, pDataImageActiveUrlField);
        }

        public EasyMenuDataSource AddSubMenuDataSource(object pDataSource, string pDataIdField, string pDataParentIdField, string pDataTitleField, string pDataUrlField, string pDataImageUrlField)
        {
            return MenuDataSource.AddSubMenuDataSource(pDataSource, pDataIdField, pDataParentIdField, pDataTitleField, pDataUrlField, pDataImageUrlField);
        }

        public EasyMenuDataSource AddSubMenuDataSource(object pDataSource, string pDataIdField, string pDataParentIdField, string pDataTitleField, string pDataUrlField)
        {
            return MenuDataSource.AddSubMenuDataSource(pDataSource, pDataIdField, pDataParentIdField, pDataTitleField, pDataUrlField);
        }

        public EasyMenuDataSource AddSubMenuDataSource(object pDataSource, string pDataIdField, string pDataParentIdField, string pDataTitleField)
        {
            return MenuDataSource.AddSubMenuDataSource(pDataSource, pDataIdField, pDataParentIdField, pDataTitleField);
        }
        /// <summary>
        /// base.DataBind runs first so binding expressions on the control are resolved before
        /// DataSource is checked. Nothing here clears MenuRoot, so a second call appends to the
        /// items already built.
        /// </summary>
        public override void DataBind()
        {
            base.DataBind();
            if (DataSource == null)
                throw new System.Exception("Data source has not been set");

            // Hierarchical types are tested before the generic IEnumerable check, and
            // DataTable/DataView before it too, because a DataView is itself enumerable and would
            // otherwise take the object path.
            if (DataSource is IHierarchicalDataSource)
            {
                // The view for the empty path is the root of the hierarchy; Select returns its
                // top-level nodes.
                buildMenu(((IHierarchicalDataSource)DataSource).GetHierarchicalView("").Select(),0);
            }
            else
            {
                if (DataSource is IHierarchicalEnumerable)
                {
                    buildMenu((IHierarchicalEnumerable) DataSource, 0);
                }
                else
                {
                    // Table and enumerable sources link children to parents by id, so the id field
                    // is required before either path runs.
                    if (string.IsNullOrEmpty(DataIdField))
                        throw new System.Exception("DataIdField property must be specified for non-hierarchical data sources");

                    if ((DataSource is DataTable) || (DataSource is DataView))
                    {
                        buildMenu(MenuDataSource , 0);
                    }
                    else
                    {
                        if (DataSource is System.Collections.IEnumerable)
                        {
                            buildEnumerableMenu(MenuDataSource,0);
                        }
                        else
                        {
                            throw new System.Exception("Data source type must derive from IHierarchicalEnumerable, IHierarchicalDataSource, IEnumerable, DataTable or DataView");
                        }
                    }
                }
            }

            // Turns on ItemDataBound for the render that follows in this request.
            _fireDataBoundEvents = true;
 
        }

        /// <summary>
        /// Raised once per rendered item, during rendering rather than while the tree is built,
        /// with the item and its render depth. A handler can still change the item, because
        /// buildMenuItem reads its properties after raising the event.
        /// </summary>
        public delegate void ItemDataBoundEventHandler(object sender, EasyMenuDataItemBoundEventArgs e);
        public event ItemDataBoundEventHandler ItemDataBound;
        protected virtual void OnItemDataBound(EasyMenuDataItemBoundEventArgs e)
        {
            // If anybody is listening to event then raise it.
            if (ItemDataBound != null)
                ItemDataBound(this, e);
        }
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

        }
        /// <summary>
        /// Scripts and styles are added after event handling, so property changes made in handlers
        /// still take effect. Both go into Page.Header, so the page needs a server-side head
        /// element.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // The stylesheet link is added to the header before the generated style block, so
            // rules of equal specificity in the block override the linked file.
            registerScripts();
            setCustomStyles();            

        }

        /// <summary>
        /// Adds the embedded script include under the key "easy_menu", shared by every menu on the
        /// page. It also adds one stylesheet link for this control instance.
        /// </summary>
        private void registerScripts()
        {
            if (!Page.ClientScript.IsClientScriptBlockRegistered("easy_menu"))
                Page.ClientScript.RegisterClientScriptInclude("easy_menu", Page.ClientScript.GetWebResourceUrl(this.GetType(), "Soltetix.easy_menu.js"));

            // A link is written when the built-in style is selected or a custom path is given;
            // with neither, no stylesheet is linked.
            if (MenuDefaultStyle == MenuDefaultStyleEnum.Default || !string.IsNullOrEmpty(CssPath))
            {
                string l_Css = "<link rel='stylesheet' text='text/css' href='{0}' />";
                string l_LinkUrl = "";

                if ( MenuDefaultStyle == MenuDefaultStyleEnum.Default) 
                {
                    if (Orientation == OrientationEnum.Horizontal)
                        l_LinkUrl = Page.ClientScript.GetWebResourceUrl(this.GetType(), "Soltetix.styles.default.menu_horizontal.css");
                    else
                        l_LinkUrl = Page.ClientScript.GetWebResourceUrl(this.GetType(), "Soltetix.styles.default.menu_vertical.css");
                } else 
                {
                    l_LinkUrl = CssPath;
                }

                // The URL is passed as a format argument, so any braces it contains are not read
                // as format items.
                LiteralControl l_Added = new LiteralControl(string.Format(l_Css, l_LinkUrl));
                Page.Header.Controls.Add(l_Added);
            }

        }

        /// <summary>
        /// MenuDataSource is assigned first because the DataTitleField and DataUrlField setters
        /// write through it. The other assignments seed ViewState entries that the getters unbox.
        /// Values set here come before ViewState tracking starts, so they are not serialized unless
        /// changed later.
        /// </summary>
        public EasyMenu()
        {
            MenuDataSource = new EasyMenuDataSource ();
            MenuDefaultStyle = MenuDefaultStyleEnum.Default;
            Orientation = OrientationEnum.Horizontal;
            HorizontalAlignment = HorizontalAlignmentEnum.Left;
            StartMenuLevel = 0;
            MaxMenuLevels = -1 ;
            DataTitleField =""; 
            DataUrlField = "";
            _fireDataBoundEvents = false;
        }

        /// <summary>
        /// Replaces the base WebControl tag with a plain div whose id is ClientID; the generated
        /// CSS selectors and the client script find the menu by that id. In design mode no wrapper
        /// is written and RenderMenu draws a placeholder.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
            if ( this.DesignMode )
            {
                return;
            }

            writer.WriteBeginTag("div");
            writer.WriteAttribute("id", this.ClientID);

            if (!string.IsNullOrEmpty(Style))
            {
                writer.WriteAttribute("style", Style);
            }
            writer.Write (HtmlTextWriter.TagRightChar);
        }

        /// <summary>
        /// Closes the div opened in RenderBeginTag, and is likewise skipped in design mode.
        /// </summary>
        public override void RenderEndTag(HtmlTextWriter writer)
        {
            if ( this.DesignMode )
            {
                return;
            }

            writer.WriteEndTag("div");
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            RenderMenu(writer);
        }

        /// <summary>
        /// Writes the root ul, each top-level item at level 0 through buildMenuItem, and then an
        /// inline script. Example: ClientID "m1", horizontal, not the old browser, gives var m1_js
        /// = new EasyMenu('m1','horizontal',0);.
        /// </summary>
        private void RenderMenu(HtmlTextWriter writer)
        {
            // The designer gets a fixed labelled box using an embedded image, instead of the real
            // menu.
            if ( this.DesignMode )
            {
                writer.Write("<div style=\"background: url('" + Page.ClientScript.GetWebResourceUrl(this.GetType(), "Soltetix.styles.default.blue_bg.png") + "') repeat-x; width:180px; height:28px; text-align:center; padding-top:4px; border: 1px solid #648ABD;\">");
                    writer.Write("<b>EasyMenu</b> - " + this.ID);
                writer.Write("</div>");
                return;
            }

            // CssClass wins over the orientation default. setCustomStyles applies the same choice
            // to its selectors so the generated rules match this ul.
            string l_cssSheetName = "easy_menu_h";
            if ( !string.IsNullOrEmpty(CssClass))
                l_cssSheetName = CssClass;
            else
            {
                if ( Orientation == OrientationEnum.Vertical)
                    l_cssSheetName = "easy_menu_v";
            }

            writer.Indent++;
            writer.WriteBeginTag("ul");
            writer.WriteAttribute("class", l_cssSheetName);

            // Example: Center with Vertical gives "margin-left:auto; margin-right:auto;width:0px".
            // Left with Vertical gives ";width:0px". Left with Horizontal gives an empty string,
            // so no style attribute is written.
            string l_style = "";
            if (HorizontalAlignment == HorizontalAlignmentEnum.Center)
                l_style = "margin-left:auto; margin-right:auto";
            else
                if (HorizontalAlignment == HorizontalAlignmentEnum.Right)
                    l_style = "margin-left:auto; margin-right:0";

            if ( Orientation == OrientationEnum.Vertical)
                l_style += ";width:0px";
            
            if (!string.IsNullOrEmpty (l_style))
                writer.WriteAttribute("style", l_style );

            writer.Write(HtmlTextWriter.TagRightChar);
            writer.Indent++;

            // First and last are found by reference comparison with the list's ends, so a one-item
            // list marks that item as both.
            foreach (EasyMenuItem l_menuItem in MenuRoot.SubMenuItems)
            {
                bool l_isFirst = false;
                bool l_isLast = false;

                if (l_menuItem == MenuRoot.SubMenuItems[0])
                    l_isFirst = true;

                if (l_menuItem == MenuRoot.SubMenuItems[MenuRoot.SubMenuItems.Count - 1])
                    l_isLast = true;

                buildMenuItem(l_menuItem, 0, l_isFirst, l_isLast, writer);
            }

            writer.Indent--;

            writer.WriteEndTag("ul");

            writer.Indent--;
            writer.WriteLine();

            string l_gmType = "horizontal";
            if (Orientation == OrientationEnum.Vertical)
                l_gmType = "vertical";

            // Passed as the script's third argument: 1 for the old browser, otherwise 0.
            string l_gmLeftOffset = "0";
            if (isIE6)
                l_gmLeftOffset = "1";

            string l_strScript = "";
            l_strScript += "        <script type=\"text/javascript\">\r\n";
            l_strScript += "        //<![CDATA[\r\n";
            l_strScript += "        var " + this.ClientID + "_js = new EasyMenu('" + this.ClientID + "','" + l_gmType + "'," + l_gmLeftOffset + ");\r\n";
            l_strScript += "        //]]>\r\n";
            l_strScript += "        </script>\r\n";
            writer.Write(l_strScript);
        }

        /// <summary>
        /// Joins with a space and trims, so the first class has no leading space. Example:
        /// addClass("", "first") gives "first", then addClass("first", "lvl0") gives "first lvl0".
        /// </summary>
        private string addClass(string classString, string className)
        {
            return (classString + " " + className).Trim();
        }

        /// <summary>
        /// Writes one li/a pair and recurses into children at level + 1. Example: the first
        /// top-level item with children gets the classes "first lvl0 first-lvl0 has_kids". The same
        /// class string is written on both the li and the a, so CSS rules can target either
        /// element.
        /// </summary>
        private void buildMenuItem(EasyMenuItem pMenuItem, int level, bool pIsFirst, bool pIsLast, HtmlTextWriter writer)
        {
            EasyMenuStyle l_style = MenuStyle.GetStyle(level);
            
            // Raised before any markup, so a handler's changes to the title, URL, images or child
            // list appear in the output.
            if (_fireDataBoundEvents)
                OnItemDataBound(new EasyMenuDataItemBoundEventArgs(pMenuItem, level));
            writer.WriteBeginTag("li");
            string l_classAttr = "";
            if (pIsFirst)
                l_classAttr = addClass(l_classAttr , "first");
            if (pIsLast)
                l_classAttr = addClass(l_classAttr, "last");

            l_classAttr = addClass(l_classAttr, "lvl" + level );

            if (pIsFirst )
                l_classAttr = addClass(l_classAttr , "first-lvl" + level );
            if (pIsLast)
                l_classAttr = addClass(l_classAttr , "last-lvl" + level );

            if ( pMenuItem.SubMenuItems .Count > 0)
                l_classAttr = addClass(l_classAttr, "has_kids");

            writer.WriteAttribute("class", l_classAttr); 

            writer.Write(HtmlTextWriter.TagRightChar);
            writer.WriteBeginTag("a");
            // An empty URL becomes "javascript:;" so the element stays a link without navigating.
            // A real URL is written HTML-encoded (fEncode true).
            if (string.IsNullOrEmpty(pMenuItem.Url))
                writer.WriteAttribute("href", "javascript:;");
            else
            {
                writer.WriteAttribute("href", pMenuItem.Url, true);
            }
            // Extra link attributes from the item, each value HTML-encoded.
            foreach (string l_attr in pMenuItem.LinkAttributes.Keys)
            {
                writer.WriteAttribute(l_attr, pMenuItem.LinkAttributes[l_attr], true);
            }

            writer.WriteAttribute("class", l_classAttr);

            
            string l_linkStyle = "";

            // The item image becomes a CSS background and ends with a semicolon, so MenuItemStyle
            // can follow it directly.
            if (!string.IsNullOrEmpty(pMenuItem.ImageUrl) && !pMenuItem.ImageUrl.Equals ("none",StringComparison.InvariantCultureIgnoreCase ))
            {
                l_linkStyle += "background-image: url('" + pMenuItem.ImageUrl + "');"; 
            }

            if (!string.IsNullOrEmpty(pMenuItem.MenuItemStyle))
            {
                l_linkStyle += pMenuItem.MenuItemStyle;
            }

            // Reads the image file from disk through Page.MapPath, so ImageUrl must map to a file
            // of this site, or Image.FromFile throws. Example: a 120x30 image appends
            // ";width:120px; height:30px;".
            if ( pMenuItem .SizeByImage  && !string.IsNullOrEmpty (pMenuItem .ImageUrl ))
            {
                System.Drawing.Image l_menuItemImage = System.Drawing.Image.FromFile(Page.MapPath(pMenuItem.ImageUrl));
                l_linkStyle = l_linkStyle + ";width:" + l_menuItemImage.Width + "px; height:" + l_menuItemImage.Height + "px;";
            }
            
            if (!string.IsNullOrEmpty(l_linkStyle))
            {
                writer.WriteAttribute("style", l_linkStyle, true);
            }

            writer.Write(HtmlTextWriter.TagRightChar);

            // The active image is written as a separate img element; "none" (any case) or empty
            // skips it.
            if (!string.IsNullOrEmpty(pMenuItem.ImageActiveUrl) && !pMenuItem.ImageActiveUrl.Equals("none", StringComparison.InvariantCultureIgnoreCase))
            {
                writer.WriteBeginTag("img");
                writer.WriteAttribute("src", pMenuItem.ImageActiveUrl, true);
                writer.Write(HtmlTextWriter.TagRightChar);
                writer.WriteEndTag("img");
            }

            // Title inside a span with the level class, HTML-encoded by WriteEncodedText.
            writer.WriteBeginTag("span");
            writer.WriteAttribute("class", "lvl" + level);
            writer.Write(HtmlTextWriter.TagRightChar);
            writer.WriteEncodedText(pMenuItem.Title);
            writer.WriteEndTag("span");
            writer.WriteEndTag("a");

            // Separator markup. Example: at level 1, an outer div with the classes "lvl1 sep
            // lvl1-sep" wraps an inner div "lvl1" whose only content is an HTML comment. The -sep
            // classes are what the per-level separator rules target.
            if (pMenuItem.AddSeparator)
            {
                writer.WriteBeginTag("div");
                writer.WriteAttribute("class", "lvl" + level + " sep lvl" + level + "-sep");
                writer.Write(HtmlTextWriter.TagRightChar);

                writer.WriteBeginTag("div");
                writer.WriteAttribute("class", "lvl" + level);
                writer.Write(HtmlTextWriter.TagRightChar);
                writer.Write("<!-- -->");
                writer.WriteEndTag("div");
                writer.WriteEndTag("div");
            }

            if (pMenuItem.SubMenuItems.Count > 0)
            {
                // WriteFullBeginTag writes a bare <ul> with no attributes; the children carry the
                // level classes.
                writer.WriteFullBeginTag("ul");

                foreach (EasyMenuItem l_menuItem in pMenuItem.SubMenuItems)
                {
                    bool l_isFirst = false;
                    bool l_isLast = false;

                    if (l_menuItem == pMenuItem.SubMenuItems[0])
                        l_isFirst = true;

                    if ( l_menuItem == pMenuItem .SubMenuItems [pMenuItem.SubMenuItems.Count -1])
                        l_isLast = true;

                    buildMenuItem(l_menuItem, level + 1, l_isFirst, l_isLast, writer);
                }

                // Each top-level item that has children gets one extra fixed entry after its own
                // submenu items. Items flagged last by the loop keep the "last" classes as well.
                if ( level == 0)
                {
                    writeAboutMenu(writer);
                }

                writer.WriteEndTag("ul");
            }


            writer.WriteEndTag("li");
        }

        /// <summary>
        /// Writes the fixed entry as a level-1 li whose link opens in a new window. It has its own
        /// inline styles and "last lvl1 last-lvl1" classes.
        /// </summary>
        private void writeAboutMenu(HtmlTextWriter writer)
        {
            writer.WriteBeginTag("li");
            writer.WriteAttribute("class", "lvl1");
            writer.Write(HtmlTextWriter.TagRightChar);
            writer.WriteBeginTag("a");
            writer.WriteAttribute("href", "http://www.menuvendor.example/EasyMenu");
            writer.WriteAttribute("target", "_blank");
            writer.WriteAttribute("class", "last lvl1 last-lvl1");
            writer.WriteAttribute("style","border-top:0");
            writer.Write(HtmlTextWriter.TagRightChar);
            writer.WriteBeginTag("span");
            writer.WriteAttribute("style", "font-size:0.70em;cursor:pointer;padding-top:0.3em;padding-bottom:0.3em");
            writer.Write(HtmlTextWriter.TagRightChar);
            writer.Write("About Easy Menu");
            writer.WriteEndTag("span");
            writer.WriteEndTag("a");
            writer.WriteEndTag("li");
        }

        /// <summary>
        /// Resolves a field spec against a table row. An empty spec gives null. A plain name must
        /// be an existing string-typed column, and DBNull gives "". A spec with braces is a
        /// template: literal text is copied and each {Column} is replaced by its value, with DBNull
        /// adding nothing. Example: "item.aspx?c={Code}" with Code "A1" gives "item.aspx?c=A1".
        /// </summary>
        private string getDataValue(DataRowView pRow, string pDataField)
        {
            if (string.IsNullOrEmpty(pDataField))
                return null;

            string l_retValue = "";

            int l_beginIdx = pDataField.IndexOf('{');
            if (l_beginIdx == -1)
            {
                if (!pRow.DataView.Table.Columns.Contains(pDataField) || !pRow.DataView.Table.Columns[pDataField].DataType.FullName.Equals("System.String"))
                    throw new System.Exception("[" + pDataField + "] not found or not a string type");

                if (pRow[pDataField] == DBNull.Value)
                    return "";
                else
                    return (string)pRow[pDataField];
            }
            else
            {
                int l_strPos = 0;

                while (l_beginIdx > -1)
                {
                    l_retValue += pDataField.Substring(l_strPos, l_beginIdx - l_strPos);

                    int l_endIdx = pDataField.IndexOf('}', l_beginIdx);

                    // An unclosed brace ends the template: only the text before it is returned.
                    // Example: "x{Code" gives "x".
                    if (l_endIdx < 0)
                        return l_retValue;

                    string l_subData = pDataField.Substring(l_beginIdx + 1, l_endIdx - l_beginIdx - 1);
                    if (!pRow.DataView.Table.Columns.Contains(l_subData) || !pRow.DataView.Table.Columns[l_subData].DataType.FullName.Equals("System.String"))
                        throw new System.Exception("[" + l_subData + "] not found or not a string type");

                    if (pRow[l_subData] != DBNull.Value)
                        l_retValue += (string)pRow[l_subData];

                    // Resume copying after the closing brace; the final Substring adds any text
                    // after the last placeholder.
                    l_strPos = l_endIdx + 1;
                    l_beginIdx = pDataField.IndexOf('{', l_endIdx);
                }
                return l_retValue + pDataField.Substring(l_strPos);
            }
        }

        /// <summary>
        /// Builds one item from a row. MenuId is the id column's ToString(), so an id of 42 gives
        /// "42". DataItem keeps the row so ItemDataBound handlers can read other columns.
        /// </summary>
        private EasyMenuItem getMenu(DataRowView pRow, EasyMenuDataSource pData)
        {
            EasyMenuItem l_retItem = new EasyMenuItem(getDataValue(pRow, pData.DataTitleField), getDataValue(pRow, pData.DataUrlField));
            l_retItem.ImageUrl = getDataValue(pRow, pData.DataImageUrlField);
            l_retItem.ImageActiveUrl = getDataValue(pRow, pData.DataImageActiveUrlField);
            l_retItem.DataItem = pRow;
            l_retItem.MenuId = pRow[pData.DataIdField].ToString();

            return l_retItem;
        }

        /// <summary>
        /// Top level of the table path. It checks that the id column exists and is int, and that
        /// the parent column, if named, is int. It then keeps only rows whose parent is null. When
        /// DataSource is a DataView, the filter is set on that same object, replacing any RowFilter
        /// the caller set.
        /// </summary>
        private void buildMenu(EasyMenuDataSource pData, int pLevel)
        {
            if (MaxMenuLevels > -1 && MaxMenuLevels <= pLevel - StartMenuLevel)
                return;

            DataView l_dataView;
            // A DataTable is wrapped in a new DataView on each call, so the filter set here does
            // not change the caller's table.
            if (pData.DataSource is DataTable)
                l_dataView = new DataView((DataTable)pData.DataSource);
            else
                l_dataView = (DataView)pData.DataSource;

            if (!l_dataView.Table.Columns.Contains(pData.DataIdField))
                throw new System.Exception("Column " + pData.DataIdField + " does not exist");

            if (!string.IsNullOrEmpty(pData.DataParentIdField) && l_dataView.Table.Columns[pData.DataParentIdField].DataType != typeof(int))
                throw new System.Exception("Column " + pData.DataParentIdField + " is not an int type");

            if (l_dataView.Table.Columns[pData.DataIdField].DataType != typeof(int))
                throw new System.Exception("Column " + pData.DataIdField + " is not an int type");

            if (!string.IsNullOrEmpty(pData.DataParentIdField))
                l_dataView.RowFilter = pData.DataParentIdField + " is null";

            foreach (DataRowView l_row in l_dataView)
            {
                if (pLevel >= StartMenuLevel)
                {
                    // The item is added before its children are built, so children attach under
                    // the item already stored in MenuRoot.
                    EasyMenuItem l_item = MenuRoot.AddSubMenuItem(getMenu(l_row, pData));

                    if (l_row[pData.DataIdField] == DBNull.Value)
                        throw new System.Exception("Column " + pData.DataIdField + " contains null values");

                    buildMenu(pData, l_item, (int)l_row[pData.DataIdField], pLevel + 1);
                }
                else
                {
                    if (l_row[DataIdField] == DBNull.Value)
                        throw new System.Exception("Column " + pData.DataIdField + " contains null values");

                    // A row above StartMenuLevel is not rendered; its children are built at the
                    // next depth and attached straight to MenuRoot.
                    buildMenu(pData, MenuRoot, (int)l_row[pData.DataIdField], pLevel + 1);
                }
            }
        }

        /// <summary>
        /// Builds the children of pParentId. It first switches to the nested source if there is
        /// one, and stops when that source has no parent column. Example: parent field "ParentId"
        /// and pParentId 7 give the filter "ParentId = 7". Parent links must not form a cycle,
        /// because with MaxMenuLevels at -1 nothing else stops the recursion.
        /// </summary>
        private void buildMenu(EasyMenuDataSource pData, EasyMenuItemBase pMenu, int pParentId, int pLevel)
        {
            if (MaxMenuLevels > -1 && MaxMenuLevels <= pLevel - StartMenuLevel)
                return;

            if (pData.SubMenuDataSource != null)
            {
                pData = pData.SubMenuDataSource;
            }

            if (string.IsNullOrEmpty(pData.DataParentIdField))
                return;

            DataView l_dataView;
            // For a DataTable, each depth gets its own new DataView, so the filter set for a child
            // level does not change the rows the enclosing level is enumerating.
            if (pData.DataSource is DataTable)
                l_dataView = new DataView((DataTable)pData.DataSource);
            else
                l_dataView = (DataView)pData.DataSource;

            l_dataView.RowFilter = pData.DataParentIdField + " = " + pParentId;

            foreach (DataRowView l_row in l_dataView)
            {
                if (pLevel >= StartMenuLevel)
                {
                    EasyMenuItem l_item = pMenu.AddSubMenuItem(getMenu(l_row, pData));

                    if (l_row[pData.DataIdField] == DBNull.Value)
                        throw new System.Exception("Column " + pData.DataIdField + " contains null values");

                    buildMenu(pData, l_item, (int)l_row[pData.DataIdField], pLevel + 1);
                }
                else
                {
                    if (l_row[pData.DataIdField] == DBNull.Value)
                        throw new System.Exception("Column " + pData.DataIdField + " contains null values");

                    // A skipped level passes its own parent item down, so grandchildren attach to
                    // the nearest rendered ancestor.
                    buildMenu(pData, pMenu, (int)l_row[pData.DataIdField], pLevel + 1);
                }
            }
            
        }
        /// <summary>
        /// Object counterpart of getDataValue, resolving names through TypeDescriptor properties of
        /// the item. It uses the same template rules. A null value gives "" (or adds nothing in a
        /// template). A value that is not a string throws, with the check made on the value rather
        /// than the declared type.
        /// </summary>
        private string getObjectDataValue(object pRow, string pDataField)
        {
            if (string.IsNullOrEmpty(pDataField))
                return null;

            // Properties are looked up once per call and reused for every placeholder in the
            // template.
            PropertyDescriptorCollection dataFields = TypeDescriptor.GetProperties(pRow);

            string l_retValue = "";

            int l_beginIdx = pDataField.IndexOf('{');
            if (l_beginIdx == -1)
            {
                if (dataFields[pDataField] == null)
                    throw new System.Exception("Column " + pDataField + " does not exist");

                object l_value = dataFields[pDataField].GetValue(pRow);

                if (l_value == null)
                    return "";

                if (!(l_value is string))
                    throw new System.Exception("Column " + pDataField + " is not a string type");

                return (string)l_value;

            }
            else
            {
                int l_strPos = 0;

                while (l_beginIdx > -1)
                {
                    l_retValue += pDataField.Substring(l_strPos, l_beginIdx - l_strPos);

                    int l_endIdx = pDataField.IndexOf('}', l_beginIdx);

                    // As in getDataValue, an unclosed brace returns only the text resolved so far.
                    if (l_endIdx < 0)
                        return l_retValue;

                    string l_subData = pDataField.Substring(l_beginIdx + 1, l_endIdx - l_beginIdx - 1);

                    if (dataFields[l_subData] == null)
                        throw new System.Exception("Column " + pDataField + " does not exist");

                    object l_value = dataFields[l_subData].GetValue(pRow);

                    if (l_value != null)
                    {
                        if (!(l_value is string))
                            throw new System.Exception("Column " + pDataField + " is not a string type");

                        l_retValue += (string)l_value;
                    }
                    l_strPos = l_endIdx + 1;
                    l_beginIdx = pDataField.IndexOf('{', l_endIdx);
                }
                return l_retValue + pDataField.Substring(l_strPos);
            }
        }

        /// <summary>
        /// Same as getMenu for rows, but the id is the integer the caller already read and checked,
        /// so it is not read again.
        /// </summary>
        private EasyMenuItem getObjectMenu(object pRow, EasyMenuDataSource pData, int pMenuId)
        {
            EasyMenuItem l_retItem = new EasyMenuItem(getObjectDataValue(pRow, pData.DataTitleField), getObjectDataValue(pRow, pData.DataUrlField));
            l_retItem.ImageUrl = getObjectDataValue(pRow, pData.DataImageUrlField);
            l_retItem.ImageActiveUrl = getObjectDataValue(pRow, pData.DataImageActiveUrlField);
            l_retItem.DataItem = pRow;
            l_retItem.MenuId = pMenuId.ToString();
            return l_retItem;
        }

        /// <summary>
        /// Top level of the enumerable path. Each item must expose the id property declared as int;
        /// a property declared as int? fails that check. With a parent field, only items whose
        /// parent value is null start here, and the rest are reached by recursion. Without one,
        /// every item is top level.
        /// </summary>
        private void buildEnumerableMenu(EasyMenuDataSource pData, int pLevel)
        {
            if (MaxMenuLevels > -1 && MaxMenuLevels <= pLevel - StartMenuLevel)
                return;

            // The source is enumerated again at every depth, so it must allow repeated
            // enumeration; a one-pass sequence would be empty after the first pass.
            IEnumerable l_dataEnum = (IEnumerable)pData.DataSource;

            foreach (object l_row in l_dataEnum)
            {
                PropertyDescriptorCollection l_dataFields = TypeDescriptor.GetProperties(l_row);

                if (l_dataFields[pData.DataIdField] == null)
                    throw new System.Exception("Column " + pData.DataIdField + " does not exist");

                if (!l_dataFields[pData.DataIdField].PropertyType.Equals (typeof(int)))
                    throw new System.Exception("Column " + pData.DataIdField + " contains null values or is not an int type");

                if (!string.IsNullOrEmpty(pData.DataParentIdField))
                {
                    if (l_dataFields[pData.DataParentIdField] == null)
                        throw new System.Exception("Column " + pData.DataParentIdField + " does not exist");

                    object l_value = l_dataFields[pData.DataParentIdField].GetValue(l_row);

                    if (l_value == null)
                    {
                        if (pLevel >= StartMenuLevel)
                        {
                            l_value = l_dataFields[pData.DataIdField].GetValue(l_row);

                            EasyMenuItem l_item = MenuRoot.AddSubMenuItem(getObjectMenu(l_row, pData, (int)l_value));

                            buildEnumerableMenu(pData, l_item, (int)l_value, pLevel + 1);
                        }
                        else
                        {
                            l_value = l_dataFields[pData.DataIdField].GetValue(l_row);

                            buildEnumerableMenu(pData, MenuRoot, (int)l_value, pLevel + 1);
                        }
                    }
                }
                else
                {
                    if (pLevel >= StartMenuLevel)
                    {
                        object l_value = l_dataFields[pData.DataIdField].GetValue(l_row);

                        EasyMenuItem l_item = MenuRoot.AddSubMenuItem(getObjectMenu(l_row, pData, (int)l_value));

                        buildEnumerableMenu(pData, l_item, (int)l_value, pLevel + 1);

                    }
                    else
                    {
                        object l_value = l_dataFields[pData.DataIdField].GetValue(l_row);

                        buildEnumerableMenu(pData, MenuRoot, (int) l_value, pLevel + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the children of pParentId by scanning the whole enumerable for matching parent
        /// values. The cost is one full pass per parent: 100 items with 10 parents means 1,000
        /// property reads. A parent value that is neither null nor int throws.
        /// </summary>
        private void buildEnumerableMenu(EasyMenuDataSource pData, EasyMenuItemBase pMenu, int pParentId, int pLevel)
        {
            if (MaxMenuLevels > -1 && MaxMenuLevels <= pLevel - StartMenuLevel)
                return;

            if (pData.SubMenuDataSource != null)
                pData = pData.SubMenuDataSource;

            if (string.IsNullOrEmpty(pData.DataParentIdField))
                return;

                IEnumerable l_dataEnum = (IEnumerable)pData.DataSource;
                foreach (object l_row in l_dataEnum)
                {
                    PropertyDescriptorCollection l_dataFields = TypeDescriptor.GetProperties(l_row);

                    object l_value = l_dataFields[pData.DataParentIdField].GetValue(l_row);

                    if (l_value != null && !( l_value is int))
                        throw new System.Exception("Column " + pData.DataParentIdField + " is not an int type");

                    // Items with a null parent are top-level and are skipped here; they were
                    // handled by the top-level overload.
                    if (l_value != null && (int) l_value == pParentId)
                    {
                        if (pLevel >= StartMenuLevel)
                        {
                            l_value = l_dataFields[pData.DataIdField].GetValue(l_row);

                            if (l_value == null) 
                                throw new System.Exception("Column " + pData.DataIdField + " contains null values");

                            EasyMenuItem l_item = pMenu.AddSubMenuItem(getObjectMenu(l_row, pData, (int) l_value ));

                            buildEnumerableMenu(pData, l_item, (int)l_value, pLevel + 1);
                        }
                        else
                        {
                            l_value = l_dataFields[pData.DataIdField].GetValue(l_row);

                            if (l_value == null)
                                throw new System.Exception("Column " + pData.DataIdField + " contains null values");

                            // At a skipped depth, children attach to the same pMenu, so they land
                            // under the nearest rendered ancestor.
                            buildEnumerableMenu(pData, pMenu, (int)l_value, pLevel + 1);
                        }
                    }
                }

        }

        /// <summary>
        /// Builds an item from a hierarchy node using the control's own field names, not a
        /// per-level source. The fallbacks apply only when a field name is empty, which yields
        /// null. A named property holding null yields "" and keeps the empty title. MenuId is the
        /// node's Path.
        /// </summary>
        private EasyMenuItem getMenu(IHierarchyData pRow)
        {
            EasyMenuItem l_retItem = new EasyMenuItem(getObjectDataValue(pRow, DataTitleField), getObjectDataValue(pRow, DataUrlField));
            l_retItem.ImageUrl = getObjectDataValue(pRow, DataImageUrlField);
            l_retItem.ImageActiveUrl = getObjectDataValue(pRow, DataImageActiveUrlField);
            l_retItem.DataItem = pRow;
            if (l_retItem.Title == null)
                l_retItem.Title = pRow.ToString();
            if (l_retItem.Url == null)
                l_retItem.Url = pRow.Path;

            l_retItem.MenuId = pRow.Path;

            return l_retItem;
        }

        /// <summary>
        /// Top level of the hierarchical path. Nodes above StartMenuLevel are not rendered, and
        /// their children are walked by this same overload, so they attach to MenuRoot. Children of
        /// rendered nodes go to the overload taking a parent item.
        /// </summary>
        private void buildMenu(IHierarchicalEnumerable pData, int pLevel)
        {
            if (MaxMenuLevels > -1 && MaxMenuLevels <= pLevel - StartMenuLevel)
                return;

            foreach (IHierarchyData l_data in pData)
            {
                if (pLevel >= StartMenuLevel)
                {
                    EasyMenuItem l_item = MenuRoot.AddSubMenuItem(getMenu(l_data));
                    buildMenu(l_data.GetChildren(), l_item, pLevel + 1);
                }
                else
                {
                    buildMenu(l_data.GetChildren(), pLevel + 1);
                }
            }
        }

        /// <summary>
        /// Walks one level under pMenu. At a skipped depth, the grandchildren are attached to pMenu
        /// itself.
        /// </summary>
        private void buildMenu(IHierarchicalEnumerable pData, EasyMenuItem pMenu, int pLevel)
        {
            if (MaxMenuLevels > -1 && MaxMenuLevels <= pLevel - StartMenuLevel)
                return;

            foreach (IHierarchyData l_data in pData)
            {
                if (pLevel >= StartMenuLevel)
                {
                    EasyMenuItem l_item = pMenu.AddSubMenuItem(getMenu(l_data));

                    buildMenu(l_data.GetChildren(), l_item, pLevel + 1);
                }
                else
                {
                    buildMenu(l_data.GetChildren(), pMenu, pLevel + 1);
                }
            }
        }

        /// <summary>
        /// Builds CSS rules that apply at every level from the global style set. Each selector is
        /// prefixed with "#ClientID " so it affects only this menu, and each is written for
        /// easy_menu_h and renamed later. Example: BackgroundColor "#eee" with ClientID "m1" gives
        /// "#m1 ul.easy_menu_h li a  {background-color: #eee;}" plus a matching separator rule.
        /// Values are inserted verbatim, so they must be valid CSS.
        /// </summary>
        private string setCustomItemStyles(EasyMenuStyles pStyle)
        {
            string l_retValue = "";
            string l_renderPath = "#" + ClientID + " ";

            if (!string.IsNullOrEmpty(pStyle.BackgroundColor))
            {
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a  {background-color: " + pStyle.BackgroundColor + ";}\r\n";
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li div.sep  {background-color: " + pStyle.BackgroundColor + ";}\r\n";
            }
            if (!string.IsNullOrEmpty(pStyle.BackgroundActiveColor))
            {
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a.menu_path {background-color: " + pStyle.BackgroundActiveColor + ";}\r\n";
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li.active_menu ul div.sep {background-color: " + pStyle.BackgroundActiveColor + ";}\r\n";
            }

            // "none" writes an explicit background-image:none, which overrides an image from the
            // linked stylesheet instead of just omitting a rule.
            if (!string.IsNullOrEmpty(pStyle.BackgroundImageUrl))
            {
                if (!pStyle.BackgroundImageUrl.Equals("none", StringComparison.InvariantCultureIgnoreCase))
                {
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a  {background-image: url('" + pStyle.BackgroundImageUrl + "');}\r\n";
                }
                else
                {
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a  {background-image: none;}\r\n";
                }
            }

            if (!string.IsNullOrEmpty(pStyle.BackgroundActiveImageUrl))
            {
                if (!pStyle.BackgroundActiveImageUrl.Equals("none", StringComparison.InvariantCultureIgnoreCase))
                {
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a.menu_path {background-image: url('" + pStyle.BackgroundActiveImageUrl + "');}\r\n";
                }
                else
                {
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a.menu_path {background-image: url('" + pStyle.BackgroundActiveImageUrl + "');}\r\n";
                }
            }

            if (!string.IsNullOrEmpty(pStyle.BackgroundActiveColor))
            {
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li.active_menu a {background-color: " + pStyle.BackgroundActiveColor + ";}\r\n";
            }
            
            // Links get the full border except the bottom, and the last link adds the bottom one.
            // Top-level links drop the left border except the first, so neighbouring items share
            // one dividing line.
            if (!string.IsNullOrEmpty(pStyle.BorderStyle))
            {
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a {border: " + pStyle.BorderStyle + "; border-bottom: 0}\r\n";
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a.last {border-bottom: " + pStyle.BorderStyle + ";}\r\n";
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a.lvl0  {border: " + pStyle.BorderStyle + "; border-left: 0}\r\n";
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a.first-lvl0  {border-left: " + pStyle.BorderStyle + ";}\r\n";
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li.has_kids-menu_path a.lvl0  {border-bottom: 0;}\r\n";    
            }

            if (!string.IsNullOrEmpty(pStyle.BorderActiveStyle))
            {
                if (!pStyle.BorderActiveStyle.Equals("none", StringComparison.InvariantCultureIgnoreCase))
                {
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h a.active_menu span {border:" + pStyle.BorderActiveStyle + ";}\r\n";
                }
            }

            // The custom separator removes top borders from links, then puts them back on first
            // and top-level links. It uses BorderStyle, or a fixed 1px colour when none is set.
            if (pStyle.UseCustomSeparator)
            {
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a {border-top: none};\r\n";
                if (!string.IsNullOrEmpty(pStyle.BorderStyle))
                {
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a.first {border-top: " + pStyle.BorderStyle + "};\r\n";
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a.lvl0 {border-top: " + pStyle.BorderStyle + "};\r\n";
                }
                else
                {
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a.first {border-top: 1px solid #648ABD;};\r\n";
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a.lvl0 {border-top: 1px solid #648ABD;};\r\n";
                }
                    
            }
            // The free-form style strings are placed inside the braces as given, after the
            // generated rules for the same elements.
            if (!string.IsNullOrEmpty(pStyle.MenuItemStyle))
            {
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a {" + pStyle.MenuItemStyle + ";}\r\n";
            }
            if (!string.IsNullOrEmpty(pStyle.MenuItemActiveStyle))
            {
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a.menu_path {" + pStyle.MenuItemActiveStyle + ";}\r\n";
            }
            if (!string.IsNullOrEmpty(pStyle.MenuTextItemStyle))
            {
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a span {" + pStyle.MenuTextItemStyle + ";}\r\n";
            }
            if (!string.IsNullOrEmpty(pStyle.MenuTextItemActiveStyle))
            {
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a.menu_path span {" + pStyle.MenuTextItemActiveStyle + ";}\r\n";
            }
            if (!string.IsNullOrEmpty(pStyle.SeparatorItemStyle))
            {
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li div.sep {" + pStyle.SeparatorItemStyle + ";}\r\n";
            }
            if (!string.IsNullOrEmpty(pStyle.SeparatorLineStyle))
            {
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li div.sep div {" + pStyle.SeparatorLineStyle + ";}\r\n";
            }



            return l_retValue;
        }

        /// <summary>
        /// Per-level version of the rules, with selectors narrowed by the lvlN classes that
        /// buildMenuItem writes. Example: level 2 with BackgroundColor "red" gives "#m1
        /// ul.easy_menu_h li a.lvl2  {background-color: red;}". These selectors are more specific
        /// than the global ones, so per-level settings win.
        /// </summary>
        private string setCustomItemStyles(EasyMenuStyle pStyle, int pLevel)
        {
            string l_retValue = "";
            string l_renderPath = "#" + ClientID + " ";
            string l_lvlString = "lvl" + pLevel;

            if (!string.IsNullOrEmpty(pStyle.BackgroundColor))
            {
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a." + l_lvlString + "  {background-color: " + pStyle.BackgroundColor + ";}\r\n";
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li div." + l_lvlString + "-sep  {background-color: " + pStyle.BackgroundColor + ";}\r\n";
            }
            if (!string.IsNullOrEmpty(pStyle.BackgroundActiveColor))
            {
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a." + l_lvlString + "-menu_path {background-color: " + pStyle.BackgroundActiveColor + ";}\r\n";
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li.active_menu ul div." + l_lvlString + "-sep {background-color: " + pStyle.BackgroundActiveColor + ";}\r\n";
            }
            if (!string.IsNullOrEmpty(pStyle.BackgroundActiveColor))
            {
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li.active_menu a." + l_lvlString + " {background-color: " + pStyle.BackgroundActiveColor + ";}\r\n";
            }

            if (!string.IsNullOrEmpty(pStyle.BackgroundImageUrl))
            {
                if (!pStyle.BackgroundImageUrl.Equals("none", StringComparison.InvariantCultureIgnoreCase))
                {
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a." + l_lvlString + "  {background-image: url('" + pStyle.BackgroundImageUrl + "');}\r\n";
                }
                else
                {
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a." + l_lvlString + "  {background-image: none;}\r\n";
                }
            }

            if (!string.IsNullOrEmpty(pStyle.BackgroundActiveImageUrl))
            {
                if (!pStyle.BackgroundActiveImageUrl.Equals("none", StringComparison.InvariantCultureIgnoreCase))
                {
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li.menu_path a." + l_lvlString + " {background-image: url('" + pStyle.BackgroundActiveImageUrl + "');}\r\n";
                }
                else
                {
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li.menu_path a." + l_lvlString + " {background-image: url('" + pStyle.BackgroundActiveImageUrl + "');}\r\n";
                }
            }

            // Level 0 is laid out as a bar, with borders shared sideways. Deeper levels are
            // stacked, each link without a bottom border except the last one.
            if (!string.IsNullOrEmpty(pStyle.BorderStyle))
            {
                if (pLevel == 0)
                {
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a.lvl0  {border: " + pStyle.BorderStyle + "; border-left: 0}\r\n";
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a.first-lvl0  {border-left: " + pStyle.BorderStyle + ";}\r\n";
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li.has_kids-menu_path a.lvl0  {border-bottom: 0;}\r\n";    
                } else {
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a." + l_lvlString + " {border: " + pStyle.BorderStyle + "; border-bottom: 0}\r\n";
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a.last-" + l_lvlString + " {border-bottom: " + pStyle.BorderStyle + ";}\r\n";
                    
                }
            }
            // With "none", a 1px transparent border is written rather than dropping the rule.
            if (!string.IsNullOrEmpty(pStyle.BorderActiveStyle))
            {
                if (!pStyle.BorderActiveStyle.Equals("none", StringComparison.InvariantCultureIgnoreCase))
                {
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h a.active_menu span." + l_lvlString + " {border:" + pStyle.BorderActiveStyle + ";}\r\n";
                } else
                {
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h a.active_menu span." + l_lvlString + " {border: 1px solid transparent;_border: 1px solid cyan;_filter: chroma(color=\"cyan\");}\r\n";
                }    
            }

            // Same separator handling as the global version, limited to links inside li elements
            // of this level.
            if (pStyle.UseCustomSeparator)
            {
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li." + l_lvlString + " a {border-top: none};\r\n";
                if (!string.IsNullOrEmpty(pStyle.BorderStyle))
                {
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a.first-" + l_lvlString + " {border-top: " + pStyle.BorderStyle + "};\r\n";
                }
                else
                {
                    l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a.first-" + l_lvlString + " {border-top: 1px solid #648ABD;};\r\n";
                }

            }
            if (!string.IsNullOrEmpty(pStyle.MenuItemStyle))
            {
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a." + l_lvlString + " {" + pStyle.MenuItemStyle + ";}\r\n";
            }
            if (!string.IsNullOrEmpty(pStyle.MenuItemActiveStyle))
            {
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a." + l_lvlString + "-menu_path {" + pStyle.MenuItemActiveStyle + ";}\r\n";
            }
            if (!string.IsNullOrEmpty(pStyle.MenuTextItemStyle))
            {
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a." + l_lvlString + " span {" + pStyle.MenuTextItemStyle + ";}\r\n";
            }
            if (!string.IsNullOrEmpty(pStyle.MenuTextItemActiveStyle))
            {
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li a." + l_lvlString + "-menu_path span {" + pStyle.MenuTextItemActiveStyle + ";}\r\n";
            }
            if (!string.IsNullOrEmpty(pStyle.SeparatorItemStyle))
            {
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li div." + l_lvlString + "-sep {" + pStyle.SeparatorItemStyle + ";}\r\n";
            }
            if (!string.IsNullOrEmpty(pStyle.SeparatorLineStyle))
            {
                l_retValue = l_retValue + l_renderPath + "ul.easy_menu_h li div." + l_lvlString + "-sep div {" + pStyle.SeparatorLineStyle + ";}\r\n";
            }


            return l_retValue;
        }

        /// <summary>
        /// Builds one style block: the old-browser width rule, arrow images, global rules, then
        /// per-level rules in MenuStyle's enumeration order. It renames the base class and adds the
        /// block to the page header. The block is added even when no rule was produced.
        /// </summary>
        private void setCustomStyles()
        {
            string l_style = "\r\n" +
                             "<style>\r\n" +
                             "{0}" +
                             "</style>\r\n";

            string l_string = "";
            string l_renderPath = "#" + ClientID + " ";



            // Only for a horizontal menu, the old browser, and no custom width: top-level items
            // get width 0.
            if ((isIE6 && Orientation == OrientationEnum.Horizontal && !MenuStyle.IsCustomWidth ))
            {
                l_string = l_string + l_renderPath + "ul.easy_menu_h li.lvl0 {width:0}\r\n";
            }

            // "none" moves the arrow background out of view (position 0 -999px) instead of
            // removing it. Any other value replaces the background shorthand with the given image.
            if (!string.IsNullOrEmpty(MenuStyle.ArrowRightImageUrl))
            {
                if (MenuStyle.ArrowRightImageUrl.Equals("none", StringComparison.InvariantCultureIgnoreCase))
                    l_string = l_string + l_renderPath + "ul.easy_menu_h ul li a.has_kids {background-position: 0 -999px;}\r\n";
                else
                    l_string = l_string + l_renderPath + "ul.easy_menu_h ul li a.has_kids {background: url('" + MenuStyle.ArrowRightImageUrl + "');}\r\n";
            }
            if (!string.IsNullOrEmpty(MenuStyle.ArrowRightActiveImageUrl))
            {
                if (MenuStyle.ArrowRightActiveImageUrl.Equals("none", StringComparison.InvariantCultureIgnoreCase))
                    l_string = l_string + l_renderPath + "ul.easy_menu_h ul li a.has_kids-menu_path {background-position: 0 -999px;}\r\n";
                else
                    l_string = l_string + l_renderPath + "ul.easy_menu_h ul li a.has_kids-menu_path {background: url('" + MenuStyle.ArrowRightActiveImageUrl + "');}\r\n";
            }
            if (!string.IsNullOrEmpty(MenuStyle.ArrowLeftActiveImageUrl))
            {
                if (MenuStyle.ArrowLeftActiveImageUrl.Equals("none", StringComparison.InvariantCultureIgnoreCase))
                    l_string = l_string + l_renderPath + "ul.easy_menu_h li li.fall_left a.has_kids-menu_path {background-position: 0 -999px;}\r\n";
                else
                    l_string = l_string + l_renderPath + "ul.easy_menu_h li li.fall_left a.has_kids-menu_path {background: url('" + MenuStyle.ArrowLeftActiveImageUrl + "');}\r\n";
            }

            if (!string.IsNullOrEmpty(MenuStyle.ArrowRightActiveImageUrl))
            {
                if (MenuStyle.ArrowRightActiveImageUrl.Equals("none", StringComparison.InvariantCultureIgnoreCase))
                    l_string = l_string + l_renderPath + "ul.easy_menu_h li li.fall_left li.fall_right a.has_kids-menu_path {background-position: 0 -999px;}\r\n";
                else
                    l_string = l_string + l_renderPath + "ul.easy_menu_h li li.fall_left li.fall_right a.has_kids-menu_path {background: url('" + MenuStyle.ArrowRightActiveImageUrl + "');}\r\n";
            }


            // Global rules come before per-level rules, so among selectors of equal weight the
            // per-level ones, written later, take effect.
            l_string = l_string + setCustomItemStyles(MenuStyle);

            foreach (EasyMenuStyle l_level in MenuStyle)
            {
                l_string = l_string + setCustomItemStyles(l_level, l_level.Level);
            }

            // Plain text substitution that matches the class RenderMenu puts on the root ul.
            // Example: CssClass "topnav" turns "#m1 ul.easy_menu_h li a" into "#m1 ul.topnav li
            // a".
            if (!string.IsNullOrEmpty(CssClass))
                l_string = l_string.Replace(".easy_menu_h", "." + CssClass);
            else
            {
                if (Orientation == OrientationEnum.Vertical)
                    l_string = l_string.Replace(".easy_menu_h", ".easy_menu_v");
            }

            // The CSS text is passed as a format argument, so its braces are not parsed by
            // string.Format; only the {0} in the template is.
            LiteralControl l_Added = new LiteralControl(string.Format(l_style, l_string));
            Page.Header.Controls.Add(l_Added);

        }

    }
}
