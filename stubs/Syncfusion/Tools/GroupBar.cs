// Stands in for Syncfusion's GroupBar (Syncfusion.Windows.Forms.Tools): stacked group headers painted by the bar,
// with the selected group's client control filling the space between them. Only the clients are child controls.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class GroupBarItem
    {
        public GroupBarItem(string text, Control client) { Text = text; Client = client; }
        public string Text { get; set; }
        public Control Client { get; set; }
    }

    public class GroupBarItemCollection : CollectionBase
    {
        readonly GroupBar owner;
        internal GroupBarItemCollection(GroupBar owner) { this.owner = owner; }
        public GroupBarItem this[int index] => (GroupBarItem)List[index];
        public int Add(GroupBarItem item) => List.Add(item);
        protected override void OnInsertComplete(int index, object value) => owner.ItemsChanged((GroupBarItem)value, true);
        protected override void OnRemoveComplete(int index, object value) => owner.ItemsChanged((GroupBarItem)value, false);
        protected override void OnClearComplete() { owner.Controls.Clear(); owner.ItemsChanged(null, false); }
    }

    public class GroupBar : Control, ISupportInitialize
    {
        int selected;
        public GroupBar()
        {
            GroupBarItems = new GroupBarItemCollection(this);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }
        public GroupBarItemCollection GroupBarItems { get; }
        public event EventHandler GroupBarItemSelected;

        /// <summary>Index of the open group; setting it shows that group's client and raises GroupBarItemSelected.</summary>
        public int SelectedItem
        {
            get => selected;
            set
            {
                if (value < 0 || value >= GroupBarItems.Count || value == selected) return;
                selected = value;
                PerformLayout(); Invalidate();
                GroupBarItemSelected?.Invoke(this, EventArgs.Empty);
            }
        }

        public void BeginInit() => SuspendLayout();
        public void EndInit() => ResumeLayout(true);

        int HeaderHeight => Font.Height + 8;

        internal void ItemsChanged(GroupBarItem item, bool added)
        {
            if (item?.Client != null)
            {
                if (added) Controls.Add(item.Client); else Controls.Remove(item.Client);
            }
            if (selected >= GroupBarItems.Count) selected = Math.Max(0, GroupBarItems.Count - 1);
            PerformLayout(); Invalidate();
        }

        Rectangle HeaderBounds(int i)
        {
            int h = HeaderHeight, n = GroupBarItems.Count;
            int y = i <= selected ? i * h : ClientSize.Height - (n - i) * h;
            return new Rectangle(0, y, ClientSize.Width, h);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int n = GroupBarItems.Count, h = HeaderHeight;
            for (int i = 0; i < n; i++)
            {
                var c = GroupBarItems[i].Client;
                if (c == null) continue;
                c.Visible = i == selected;
                if (i == selected)
                    c.Bounds = new Rectangle(0, (i + 1) * h, ClientSize.Width, Math.Max(0, ClientSize.Height - n * h));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int i = 0; i < GroupBarItems.Count; i++)
            {
                var r = HeaderBounds(i);
                e.Graphics.FillRectangle(i == selected ? SystemBrushes.ControlDark : SystemBrushes.Control, r);
                e.Graphics.DrawRectangle(SystemPens.ControlDarkDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                TextRenderer.DrawText(e.Graphics, GroupBarItems[i].Text, Font, r, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            for (int i = 0; i < GroupBarItems.Count; i++)
                if (HeaderBounds(i).Contains(e.Location)) { SelectedItem = i; break; }
        }
    }
}
