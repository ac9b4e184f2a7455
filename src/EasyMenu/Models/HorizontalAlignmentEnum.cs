/*
 * Lists three horizontal alignment choices as a plain enum.
 */
namespace Soltetix
{
    public enum HorizontalAlignmentEnum
    {
        Left,
        Right,
        /// <summary>
        /// Declared last, so its implicit value is 2.
        /// </summary>
        Center
    }
}
