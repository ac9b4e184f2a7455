/*
 * Event data pairing a menu item with an integer level; both fields are public and writable by
 * handlers.
 */
using System;

namespace Soltetix
{
    public class EasyMenuDataItemBoundEventArgs : EventArgs
    {
        public EasyMenuDataItemBoundEventArgs(EasyMenuItem pMenuItem, int pLevel)
        {
            MenuItem = pMenuItem;
            Level = pLevel;
        }

        public EasyMenuItem MenuItem;
        public int Level;
    }
}
