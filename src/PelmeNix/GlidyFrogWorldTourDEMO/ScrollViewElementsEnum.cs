/*
 * Four members naming scroll view parts, valued 0 to 3 in declaration order.
 */
namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    public enum ScrollViewElementsEnum
    {
        scrollrect,
        content,
        horizontalScrollbar,
        verticalScrollbar
    };
}
