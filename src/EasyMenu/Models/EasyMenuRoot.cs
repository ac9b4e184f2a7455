/*
 * Top of a menu tree, adding nothing to the inherited child list.
 */
using System;

namespace Soltetix
{
    [Serializable]
    public class EasyMenuRoot : EasyMenuItemBase
    {
    }
}
