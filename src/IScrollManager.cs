/*
 * Declares scrolling control for a view. It covers reading and setting the offset, animated moves
 * to an offset, and scrolling to an item by object or index with optional alignment and animation.
 * It also checks item visibility and whether the view is at its start or end.
 */
using System;

namespace SolmeTix
{
    public enum ScrollPosition
    {
        None,
        Top,
        Middle,
        Bottom
    }

    public interface IScrollManager
    {
        float ScrollOffset { get; set; }
        float MaxScrollOffset { get; }

        void ScrollToOffsetAnimated(int offset, float duration);
        void ScrollToItem(object item, ScrollPosition position = ScrollPosition.None, bool animated = true);
        void ScrollToItem(int index, ScrollPosition position = ScrollPosition.None, bool animated = true);

        bool IsItemVisible(object item);
        bool IsScrolledToEnd();
        bool IsScrolledToStart();

        Object[] GetVisibleItems();
    }
}
