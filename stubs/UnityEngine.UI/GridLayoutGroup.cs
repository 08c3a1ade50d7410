// Stand-in for UnityEngine.UI.GridLayoutGroup: cells of cellSize with spacing between them. Its
// object's size follows its active children, as a ContentSizeFitter (preferred size) over the grid
// does, each frame and whenever a ScrollRect reads its content's size:
//   FixedRowCount n: n rows, columns enough for the children (width and height set);
//   Flexible: as many columns as fit in the current width, rows enough (height set).
// A size is count * cell + (count - 1) * spacing. There is no padding; children are not moved.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        public enum Constraint { Flexible = 0, FixedRowCount = 2 }

        public Vector2 cellSize { get; set; } = new Vector2(100, 100);

        public Vector2 spacing { get; set; } = Vector2.zero;

        public Constraint constraint { get; set; } = Constraint.Flexible;

        public int constraintCount { get; set; } = 2;

        void Update() { Fit(); }

        internal void Fit()
        {
            int count = 0;
            foreach (Transform child in transform)
                if (child.gameObject.activeSelf) count++;
            var rect = (RectTransform)transform;
            var size = rect.sizeDelta;
            int columns, rows;
            switch (constraint)
            {
                case Constraint.FixedRowCount:
                    rows = constraintCount;
                    columns = (count + rows - 1) / rows;
                    size.x = Extent(columns, cellSize.x, spacing.x);
                    break;
                default:
                    columns = System.Math.Max(1, Mathf.FloorToInt((size.x + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
                    rows = (count + columns - 1) / columns;
                    break;
            }
            size.y = Extent(rows, cellSize.y, spacing.y);
            rect.sizeDelta = size;
        }

        static float Extent(int count, float cell, float space) { return count > 0 ? count * cell + (count - 1) * space : 0; }
    }
}
