/*
 * Two-choice style selector.
 */
namespace Soltetix
{
    public enum MenuDefaultStyleEnum
    {
        /// <summary>
        /// Value 0, so an unset field of this type reads as Default.
        /// </summary>
        Default,
        Custom
    }
}
