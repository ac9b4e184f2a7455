/*
 * Shared child-list logic for menu items and the menu root.
 */
using System;
using System.Collections.Generic;

namespace Soltetix
{
    [Serializable]
    public class EasyMenuItemBase
    {
        public List<EasyMenuItem> SubMenuItems = new List<EasyMenuItem>();

        public EasyMenuItem AddSubMenuItem(EasyMenuItem pItem)
        {
            // Under a root, which is not an EasyMenuItem, the as-cast yields null, so top-level
            // items get a null ParentMenu.
            pItem.ParentMenu = this as EasyMenuItem;
            SubMenuItems.Add(pItem);
            return pItem;
        }
    }
}
