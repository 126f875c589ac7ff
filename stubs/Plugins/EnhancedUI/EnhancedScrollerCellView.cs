// Stand-in for the EnhancedScroller plug-in (recycling scroll list): the base of a row the scroller shows.
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public class EnhancedScrollerCellView : MonoBehaviour
    {
        public string cellIdentifier;

        [System.NonSerialized]
        public int cellIndex;

        [System.NonSerialized]
        public int dataIndex;

        [System.NonSerialized]
        public bool active;

        public virtual void RefreshCellView()
        {
        }
    }
}
