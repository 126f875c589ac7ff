// Stand-in for the EnhancedScroller plug-in (recycling scroll list). Nothing is drawn or scrolled, so ReloadData
// asks the delegate for every row at once (no recycling): each cell view it returns is kept as a child of the
// scroller until the next reload.
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public class EnhancedScroller : MonoBehaviour
    {
        private readonly List<EnhancedScrollerCellView> activeCellViews = new List<EnhancedScrollerCellView>();

        public IEnhancedScrollerDelegate Delegate { get; set; }

        public int NumberOfCells
        {
            get { return Delegate != null ? Delegate.GetNumberOfCells(this) : 0; }
        }

        public void ReloadData(float scrollPositionFactor = 0)
        {
            foreach (EnhancedScrollerCellView cellView in activeCellViews)
            {
                if (cellView != null)
                {
                    Destroy(cellView.gameObject);
                }
            }
            activeCellViews.Clear();
            int count = NumberOfCells;
            for (int dataIndex = 0; dataIndex < count; dataIndex++)
            {
                EnhancedScrollerCellView cellView = Delegate.GetCellView(this, dataIndex, dataIndex);
                cellView.cellIndex = dataIndex;
                cellView.dataIndex = dataIndex;
                cellView.active = true;
                activeCellViews.Add(cellView);
            }
        }

        /// <summary>A new copy of the prefab, made a child of the scroller.</summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            EnhancedScrollerCellView cellView = Instantiate(cellPrefab);
            cellView.transform.SetParent(transform, false);
            cellView.gameObject.SetActive(true);
            return cellView;
        }

        public void RefreshActiveCellViews()
        {
            foreach (EnhancedScrollerCellView cellView in activeCellViews)
            {
                cellView.RefreshCellView();
            }
        }
    }
}
