/*
 * A menu entry with title, URL, images, display flags and link attributes, linked upward to its
 * parent and down to its children through the inherited list.
 */
using System;
using System.Collections.Generic;

namespace Soltetix
{
    [Serializable]
    public class EasyMenuItem : EasyMenuItemBase
    {
        public EasyMenuItem(string pTitle, string pUrl)
        {
            Title = pTitle;
            Url = pUrl;
        }

        public string Title;
        public string Url;
        public string ImageUrl;
        public string ImageActiveUrl;
        public string MenuId;
        public string MenuItemStyle;
        public bool SizeByImage;
        public bool AddSeparator;
        public EasyMenuItem ParentMenu;
        public Dictionary<string, string> LinkAttributes = new Dictionary<string, string>();

        /// <summary>
        /// Excluded from serialization, so it is null after deserializing, while the rest of the
        /// item, including ParentMenu and children, is kept.
        /// </summary>
        [NonSerialized]
        public object DataItem;
    }
}
