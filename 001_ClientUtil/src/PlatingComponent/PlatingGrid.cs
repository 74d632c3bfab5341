using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PlatingComponent
{
    /// <summary>
    /// 电镀表格：支持多层表头（ColumnTreeView）与纵向合并相同内容的单元格（MergeColumnNames）。
    /// 表头树的叶子节点按深度优先顺序依次对应表格的第 0、1、2… 列，节点 Text 即表头文字；
    /// 父节点的文字跨其全部叶子列显示。没有对应叶子的列按普通表头绘制。
    /// </summary>
    public class PlatingGrid : DataGridView
    {
        private TreeView[] _ColumnTreeView;
        private int _ColumnDeep = 1;

        public PlatingGrid()
        {
        }

        /// <summary>
        /// 设计器使用的构造函数，把自己加入容器
        /// </summary>
        public PlatingGrid(IContainer container) : this()
        {
            if (container != null) container.Add(this);
        }

        /// <summary>
        /// 多层表头定义，只使用第一个 TreeView。设置后表头高度不再自动调整，由 ColumnHeadersHeight 决定
        /// </summary>
        public TreeView[] ColumnTreeView
        {
            get { return _ColumnTreeView; }
            set
            {
                _ColumnTreeView = value;
                if (Tree != null && ColumnHeadersHeightSizeMode == DataGridViewColumnHeadersHeightSizeMode.AutoSize)
                    ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
                Invalidate();
            }
        }

        /// <summary>
        /// 表头层数，每层高度 = ColumnHeadersHeight / ColumnDeep
        /// </summary>
        public int ColumnDeep
        {
            get { return _ColumnDeep; }
            set { _ColumnDeep = Math.Max(1, value); Invalidate(); }
        }

        /// <summary>
        /// 单元格(行)高度
        /// </summary>
        public int CellHeight { get; set; } = 25;

        /// <summary>
        /// 相邻行内容相同时纵向合并显示的列名
        /// </summary>
        public List<string> MergeColumnNames { get; set; } = new List<string>();

        /// <summary>
        /// 水平滚动时重绘，使跨列表头文字保持在可见部分居中
        /// </summary>
        public bool RefreshAtHscroll { get; set; }

        private TreeView Tree { get { return _ColumnTreeView != null && _ColumnTreeView.Length > 0 ? _ColumnTreeView[0] : null; } }

        /// <summary>
        /// 添加一个文本列（不可排序），返回该列。表头树节点由调用者自己添加
        /// </summary>
        public DataGridViewColumn AddColumn(string headerText, string name, bool readOnly, int width)
        {
            var col = new DataGridViewTextBoxColumn();
            col.HeaderText = headerText;
            col.Name = name;
            col.ReadOnly = readOnly;
            col.Width = width;
            col.SortMode = DataGridViewColumnSortMode.NotSortable;
            Columns.Add(col);
            return col;
        }

        /// <summary>
        /// 设置表格默认属性：行高、不允许用户增删行、调整行高和拖动列顺序（列顺序须与表头树一致）
        /// </summary>
        public void SetDefalutProperty(int rowHeight)
        {
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            AllowUserToOrderColumns = false;
            if (rowHeight > 0)
            {
                RowTemplate.Height = rowHeight;
                CellHeight = rowHeight;
            }
        }

        /// <summary>
        /// 表头树的叶子节点（深度优先，即列顺序）
        /// </summary>
        private static void CollectLeaves(TreeNodeCollection nodes, List<TreeNode> leaves)
        {
            foreach (TreeNode n in nodes)
            {
                if (n.Nodes.Count == 0) leaves.Add(n);
                else CollectLeaves(n.Nodes, leaves);
            }
        }

        private static TreeNode EdgeLeaf(TreeNode n, bool last)
        {
            while (n.Nodes.Count > 0) n = last ? n.LastNode : n.FirstNode;
            return n;
        }

        /// <summary>
        /// 列 from..to（含）中可见列的宽度和
        /// </summary>
        private int WidthOf(int from, int to)
        {
            int w = 0;
            for (int i = Math.Max(0, from); i <= to && i < Columns.Count; i++)
                if (Columns[i].Visible) w += Columns[i].Width;
            return w;
        }

        private static TextFormatFlags AlignFlags(DataGridViewContentAlignment align)
        {
            string a = align.ToString();
            var f = TextFormatFlags.VerticalCenter | TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix;
            if (a.EndsWith("Center")) f |= TextFormatFlags.HorizontalCenter;
            else if (a.EndsWith("Right")) f |= TextFormatFlags.Right;
            return f;
        }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);
            if (e.Handled || e.ColumnIndex < 0) return;
            if (e.RowIndex == -1) PaintTreeHeader(e);
            else if (e.RowIndex >= 0) PaintMergedCell(e);
        }

        /// <summary>
        /// 按表头树绘制列头：祖先节点各占一层并跨其叶子列，叶子占剩余高度
        /// </summary>
        private void PaintTreeHeader(DataGridViewCellPaintingEventArgs e)
        {
            if (Tree == null) return;
            var leaves = new List<TreeNode>();
            CollectLeaves(Tree.Nodes, leaves);
            if (e.ColumnIndex >= leaves.Count) return;

            var path = new List<TreeNode>();
            for (TreeNode n = leaves[e.ColumnIndex]; n != null; n = n.Parent) path.Insert(0, n);

            Rectangle cb = e.CellBounds;
            Graphics g = e.Graphics;
            int levelH = cb.Height / ColumnDeep;
            int left = RowHeadersVisible ? RowHeadersWidth : 0;
            Rectangle visible = new Rectangle(left, cb.Y, Math.Max(0, ClientSize.Width - left), cb.Height);
            Font font = e.CellStyle.Font ?? Font;
            Color back = e.CellStyle.BackColor.IsEmpty ? SystemColors.Control : e.CellStyle.BackColor;
            Color fore = e.CellStyle.ForeColor.IsEmpty ? SystemColors.ControlText : e.CellStyle.ForeColor;

            var state = g.Save();
            g.SetClip(cb);
            using (var brush = new SolidBrush(back))
            using (var pen = new Pen(GridColor))
            {
                g.FillRectangle(brush, cb);
                for (int i = 0; i < path.Count; i++)
                {
                    TreeNode n = path[i];
                    bool isLeaf = i == path.Count - 1;
                    int top = cb.Y + Math.Min(i, ColumnDeep - 1) * levelH;
                    int bottom = isLeaf ? cb.Bottom : top + levelH;
                    int first = leaves.IndexOf(EdgeLeaf(n, false)), last = leaves.IndexOf(EdgeLeaf(n, true));
                    int x0 = cb.X - WidthOf(first, e.ColumnIndex - 1);
                    int x1 = cb.Right + WidthOf(e.ColumnIndex + 1, last);
                    var r = new Rectangle(x0, top, x1 - x0, bottom - top);
                    var textRect = Rectangle.Intersect(r, visible);
                    TextRenderer.DrawText(g, n.Text, font, textRect, fore, AlignFlags(DataGridViewContentAlignment.MiddleCenter));
                    g.DrawLine(pen, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
                    g.DrawLine(pen, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
                }
            }
            g.Restore(state);
            e.Handled = true;
        }

        private string CellText(int row, int col)
        {
            return Convert.ToString(Rows[row].Cells[col].FormattedValue);
        }

        /// <summary>
        /// MergeColumnNames 中的列：与上下相邻行内容相同（非空）的单元格合并为一格，文字在合并区域中显示一次
        /// </summary>
        private void PaintMergedCell(DataGridViewCellPaintingEventArgs e)
        {
            if (MergeColumnNames == null || !MergeColumnNames.Contains(Columns[e.ColumnIndex].Name)) return;
            int r = e.RowIndex, c = e.ColumnIndex;
            string text = CellText(r, c);
            if (string.IsNullOrEmpty(text)) return;
            int top = r, bottom = r, above = 0, below = 0;
            while (top > 0 && CellText(top - 1, c) == text) { top--; if (Rows[top].Visible) above += Rows[top].Height; }
            while (bottom < Rows.Count - 1 && CellText(bottom + 1, c) == text) { bottom++; if (Rows[bottom].Visible) below += Rows[bottom].Height; }
            if (top == bottom) return;

            Rectangle cb = e.CellBounds;
            Graphics g = e.Graphics;
            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            var state = g.Save();
            g.SetClip(cb);
            using (var brush = new SolidBrush(selected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor))
            using (var pen = new Pen(GridColor))
            {
                g.FillRectangle(brush, cb);
                g.DrawLine(pen, cb.Right - 1, cb.Top, cb.Right - 1, cb.Bottom - 1);
                if (r == bottom) g.DrawLine(pen, cb.Left, cb.Bottom - 1, cb.Right - 1, cb.Bottom - 1);
                var span = new Rectangle(cb.X, cb.Y - above, cb.Width, cb.Height + above + below);
                TextRenderer.DrawText(g, text, e.CellStyle.Font ?? Font, span,
                    selected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor, AlignFlags(e.CellStyle.Alignment));
            }
            g.Restore(state);
            e.Handled = true;
        }

        /// <summary>
        /// 合并单元格的值改变后，重绘该列使合并区域更新
        /// </summary>
        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            base.OnCellValueChanged(e);
            if (e.ColumnIndex >= 0 && MergeColumnNames != null && MergeColumnNames.Contains(Columns[e.ColumnIndex].Name))
                InvalidateColumn(e.ColumnIndex);
        }

        protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs e)
        {
            base.OnColumnWidthChanged(e);
            if (Tree != null) Invalidate(new Rectangle(0, 0, ClientSize.Width, ColumnHeadersHeight));
        }

        protected override void OnScroll(ScrollEventArgs e)
        {
            base.OnScroll(e);
            if (RefreshAtHscroll && e.ScrollOrientation == ScrollOrientation.HorizontalScroll) Invalidate();
        }
    }
}
