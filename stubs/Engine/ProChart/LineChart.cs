// Stands in for CP.ProChart, a chart drawing plug-in: LineChart keeps the values and colours it is
// given in a ChartData2D store; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace CP.ProChart
{
    public class ChartData2D
    {
        private readonly List<List<float>> m_rows = new List<List<float>>();

        // Setting a cell beyond the current size grows the table; unset cells read 0.
        public float this[int row, int column]
        {
            get
            {
                if (row >= m_rows.Count || column >= m_rows[row].Count)
                {
                    return 0f;
                }
                return m_rows[row][column];
            }
            set
            {
                while (m_rows.Count <= row)
                {
                    m_rows.Add(new List<float>());
                }
                while (m_rows[row].Count <= column)
                {
                    m_rows[row].Add(0f);
                }
                m_rows[row][column] = value;
            }
        }
    }

    public class LineChart : MonoBehaviour
    {
        private ChartData2D m_values;
        private readonly Dictionary<int, Color32[]> m_colors = new Dictionary<int, Color32[]>();
        private readonly Dictionary<int, Color32[]> m_selectedColors = new Dictionary<int, Color32[]>();

        public void SetValues(ref ChartData2D values)
        {
            m_values = values;
        }

        public void SetColor(int index, Color32 color, Color32 color2)
        {
            m_colors[index] = new Color32[] { color, color2 };
        }

        public void SetSelectedColor(int index, Color32 color, Color32 color2)
        {
            m_selectedColors[index] = new Color32[] { color, color2 };
        }
    }
}
