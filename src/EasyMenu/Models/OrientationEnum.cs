/*
 * Two-way orientation choice.
 */
namespace Soltetix
{
    public enum OrientationEnum
    {
        /// <summary>
        /// Value 0, so an unset field reads as Horizontal.
        /// </summary>
        Horizontal,
        Vertical
    }
}
