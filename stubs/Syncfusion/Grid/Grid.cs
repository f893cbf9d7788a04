// Stands in for Syncfusion's GridDataBoundGrid (Syncfusion.Windows.Forms.Grid): a DataGridView bound to its DataSource.
// Grid column 0 is the row-header column; data column n is grid column n + 1.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public enum GridResizeToFitOptions { NoShrinkSize }

    public class GridRangeInfo
    {
        /// <summary>
        /// Only a column index is kept, unlike Syncfusion's GridRangeInfo, which can also describe
        /// rows, single cells, cell blocks and the whole table.
        /// </summary>
        GridRangeInfo(int col) { Column = col; }
        internal int Column { get; }
        public static GridRangeInfo Col(int colIndex) => new GridRangeInfo(colIndex);
    }

    public class GridBoolArray
    {
        readonly GridModel model;
        internal readonly HashSet<int> Set = new HashSet<int>();
        internal GridBoolArray(GridModel model) { this.model = model; }
        public void SetRange(int from, int to, bool value)
        {
            for (int i = from; i <= to; i++) { if (value) Set.Add(i); else Set.Remove(i); }
            model.Grid.ApplyHidden();
        }
    }

    public class GridColsInfo
    {
        internal GridColsInfo(GridModel model) { Hidden = new GridBoolArray(model); }
        public GridBoolArray Hidden { get; }
    }

    public class GridColWidths
    {
        readonly GridModel model;
        internal GridColWidths(GridModel model) { this.model = model; }
        /// <summary>Widens the range's column to fit its contents (never narrows it with NoShrinkSize).</summary>
        public void ResizeToFit(GridRangeInfo range, GridResizeToFitOptions options)
        {
            var g = model.Grid;
            if (range.Column == 0)
            {
                if (g.RowHeadersVisible) g.AutoResizeRowHeadersWidth(DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders);
                return;
            }
            int i = range.Column - 1;
            if (i >= g.Columns.Count) return;
            int old = g.Columns[i].Width;
            g.AutoResizeColumn(i, DataGridViewAutoSizeColumnMode.AllCells);
            if (options == GridResizeToFitOptions.NoShrinkSize && g.Columns[i].Width < old) g.Columns[i].Width = old;
        }
    }

    public class GridModel
    {
        internal GridModel(GridDataBoundGrid grid) { Grid = grid; Cols = new GridColsInfo(this); ColWidths = new GridColWidths(this); }
        internal GridDataBoundGrid Grid { get; }
        public GridColsInfo Cols { get; }
        public GridColWidths ColWidths { get; }
    }

    /// <summary>
    /// This grid derives from DataGridView, unlike Syncfusion's GridDataBoundGrid, which derives
    /// from GridControlBase and draws its own cells, so DataGridView members and events are
    /// reachable on it here.
    /// </summary>
    public class GridDataBoundGrid : DataGridView
    {
        public GridDataBoundGrid()
        {
            Model = new GridModel(this);
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            DataBindingComplete += (s, e) => ApplyHidden();
        }

        public GridModel Model { get; }

        internal void ApplyHidden()
        {
            var hidden = Model.Cols.Hidden.Set;
            RowHeadersVisible = !hidden.Contains(0);
            foreach (DataGridViewColumn c in Columns) c.Visible = !hidden.Contains(c.Index + 1);
        }
    }
}
