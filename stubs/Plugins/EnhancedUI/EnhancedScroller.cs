// Stand-in for the EnhancedScroller plug-in (recycling scroll list): the list, which asks its delegate for a row
// view of each data row and holds them as its children; nothing scrolls or recycles.
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public class EnhancedScroller : MonoBehaviour
    {
        private readonly List<EnhancedScrollerCellView> cellViews = new List<EnhancedScrollerCellView>();

        public IEnhancedScrollerDelegate Delegate { get; set; }

        /// <summary>Drops the rows shown and asks the delegate again for every row.</summary>
        public void ReloadData()
        {
            foreach (EnhancedScrollerCellView cellView in cellViews) Destroy(cellView.gameObject);
            cellViews.Clear();
            int count = Delegate.GetNumberOfCells(this);
            for (int i = 0; i < count; i++)
            {
                EnhancedScrollerCellView cellView = Delegate.GetCellView(this, i, i);
                cellView.transform.SetParent(transform);
                cellView.gameObject.SetActive(true);
                cellViews.Add(cellView);
            }
        }

        /// <summary>A new row view made from the prefab.</summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            return Instantiate(cellPrefab);
        }
    }
}
