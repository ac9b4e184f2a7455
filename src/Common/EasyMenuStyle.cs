/*
 * Holds the style settings for one menu level as public string fields and a separator flag, with
 * the level fixed when the object is built; [Serializable] lets instances go through .NET
 * serialization.
 */
using System;
using System.Web.UI;

namespace Soltetix
{
    [Serializable]
    public class EasyMenuStyle
    {
        public EasyMenuStyle(int pLevel)
        {
            // Level has no setter, so the level can only be set here; the string fields are left
            // null.
            _level = pLevel;
            UseCustomSeparator = false;
        }

        private int _level;
        public int Level
        {
            get
            {
                return _level;
            }
        }

        public string BackgroundColor;
        public string BackgroundActiveColor;
        public string BackgroundImageUrl;
        public string BackgroundActiveImageUrl;
        public string BorderStyle;
        public string BorderActiveStyle;
        public string MenuItemStyle;
        public string MenuItemActiveStyle;
        public string MenuTextItemStyle;
        public string MenuTextItemActiveStyle;
        public string SeparatorItemStyle;
        public string SeparatorLineStyle;
        public bool UseCustomSeparator;
    }
}
