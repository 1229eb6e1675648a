// Stands in for Tacticsoft's TableView for Unity UI: a vertical list that asks its data source for
// the rows, their heights and their cells, puts the cells under its content in row order and keeps
// the cells it no longer shows for reuse. Every row is shown; nothing is drawn. As in the real
// table, a cell keeps the active state that its prefab or its data source gave it.
using System.Collections.Generic;
using UnityEngine;

namespace Tacticsoft
{
    public interface ITableViewDataSource
    {
        int GetNumberOfRowsForTableView(TableView tableView);

        float GetHeightForRowInTableView(TableView tableView, int row);

        TableViewCell GetCellForRowInTableView(TableView tableView, int row);
    }

    public class TableViewCell : MonoBehaviour
    {
        public virtual string reuseIdentifier
        {
            get { return GetType().Name; }
        }
    }

    public class TableView : MonoBehaviour
    {
        private readonly List<TableViewCell> m_shownCells = new List<TableViewCell>();
        private readonly Dictionary<string, Queue<TableViewCell>> m_reusableCells = new Dictionary<string, Queue<TableViewCell>>();
        private readonly List<float> m_rowHeights = new List<float>();
        private Transform m_content;
        private Transform m_reusableCellContainer;
        private float m_scrollY;

        public ITableViewDataSource dataSource { get; set; }

        // How far the rows reach below the table's own height.
        public float scrollableHeight
        {
            get
            {
                RectTransform rectTransform = transform as RectTransform;
                return GetScrollYForRow(m_rowHeights.Count, true) - (rectTransform != null ? rectTransform.rect.height : 0f);
            }
        }

        public float scrollY
        {
            get { return m_scrollY; }
            set { m_scrollY = Mathf.Clamp(value, 0f, Mathf.Max(0f, scrollableHeight)); }
        }

        // A cell with this identifier that is no longer shown, or null.
        public TableViewCell GetReusableCell(string reuseIdentifier)
        {
            Queue<TableViewCell> cells;
            if (!m_reusableCells.TryGetValue(reuseIdentifier, out cells) || cells.Count == 0)
            {
                return null;
            }
            return cells.Dequeue();
        }

        public void ReloadData()
        {
            foreach (TableViewCell cell in m_shownCells)
            {
                StoreCellForReuse(cell);
            }
            m_shownCells.Clear();

            m_rowHeights.Clear();
            int rows = dataSource.GetNumberOfRowsForTableView(this);
            for (int row = 0; row < rows; row++)
            {
                m_rowHeights.Add(dataSource.GetHeightForRowInTableView(this, row));
            }
            for (int row = 0; row < rows; row++)
            {
                TableViewCell cell = dataSource.GetCellForRowInTableView(this, row);
                cell.transform.SetParent(GetContent(), false);
                m_shownCells.Add(cell);
            }
            scrollY = m_scrollY;
        }

        public void NotifyCellDimensionsChanged(int row)
        {
            m_rowHeights[row] = dataSource.GetHeightForRowInTableView(this, row);
        }

        // The top of the row (above) or its bottom, measured from the top of the first row.
        public float GetScrollYForRow(int row, bool above)
        {
            float y = 0f;
            for (int i = 0; i < row && i < m_rowHeights.Count; i++)
            {
                y += m_rowHeights[i];
            }
            if (!above && row < m_rowHeights.Count)
            {
                y += m_rowHeights[row];
            }
            return y;
        }

        // The row that spans this height below the top of the first row; the last row below them.
        public int FindIndexOfRowAtY(float y)
        {
            float bottom = 0f;
            for (int row = 0; row < m_rowHeights.Count; row++)
            {
                bottom += m_rowHeights[row];
                if (bottom >= y)
                {
                    return row;
                }
            }
            return Mathf.Max(0, m_rowHeights.Count - 1);
        }

        private Transform GetContent()
        {
            if (m_content == null)
            {
                m_content = new GameObject("Content", typeof(RectTransform)).transform;
                m_content.SetParent(transform, false);
            }
            return m_content;
        }

        // Cells kept for reuse wait under an inactive child, out of sight.
        private void StoreCellForReuse(TableViewCell cell)
        {
            if (m_reusableCellContainer == null)
            {
                m_reusableCellContainer = new GameObject("ReusableCells", typeof(RectTransform)).transform;
                m_reusableCellContainer.SetParent(transform, false);
                m_reusableCellContainer.gameObject.SetActive(false);
            }
            cell.transform.SetParent(m_reusableCellContainer, false);

            Queue<TableViewCell> cells;
            if (!m_reusableCells.TryGetValue(cell.reuseIdentifier, out cells))
            {
                cells = new Queue<TableViewCell>();
                m_reusableCells.Add(cell.reuseIdentifier, cells);
            }
            cells.Enqueue(cell);
        }
    }
}
