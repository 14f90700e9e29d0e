/*
 * Lists three thumbnail sizing modes: fixed height and width, width-based, or height-based.
 */
namespace BRATALOR.Utility
{
    public enum ThumbnailMode
    {
        FixedHeightWidth,
        WidthBased,
        HeightBased
    }
}
