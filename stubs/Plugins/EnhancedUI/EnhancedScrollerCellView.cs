// Stand-in for the EnhancedScroller plug-in (recycling scroll list): the base of a row the scroller shows.
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public class EnhancedScrollerCellView : MonoBehaviour
    {
    }
}
