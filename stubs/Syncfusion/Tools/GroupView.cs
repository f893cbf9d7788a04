// Stands in for Syncfusion's GroupView (Syncfusion.Windows.Forms.Tools): a plain WinForms control that lists
// items (icon + text) one under another and tracks the item under the pointer.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class GroupViewItem
    {
        public GroupViewItem(string text, int imageIndex) { Text = text; ImageIndex = imageIndex; }
        internal GroupView Owner;
        string text; int imageIndex = -1;
        public string Text { get => text; set { text = value; Owner?.Invalidate(); } }
        public int ImageIndex { get => imageIndex; set { imageIndex = value; Owner?.Invalidate(); } }
        public object Tag { get; set; }
    }

    public class GroupViewItemCollection : CollectionBase
    {
        readonly GroupView owner;
        internal GroupViewItemCollection(GroupView owner) { this.owner = owner; }
        public GroupViewItem this[int index] => (GroupViewItem)List[index];
        public int Add(GroupViewItem item) => List.Add(item);
        protected override void OnInsertComplete(int index, object value) { ((GroupViewItem)value).Owner = owner; owner.Invalidate(); }
        protected override void OnRemoveComplete(int index, object value) { ((GroupViewItem)value).Owner = null; owner.Invalidate(); }
        protected override void OnClearComplete() => owner.Invalidate();
    }

    /// <summary>A vertical list of icon+text items; HighlightedItem is the index under the pointer or -1.</summary>
    public class GroupView : Control
    {
        ImageList large, small;
        bool smallView;
        public GroupView()
        {
            GroupViewItems = new GroupViewItemCollection(this);
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = SystemColors.Window;
        }
        public GroupViewItemCollection GroupViewItems { get; }
        public int HighlightedItem { get; private set; } = -1;
        public ImageList LargeImageList { get => large; set { large = value; Invalidate(); } }
        public ImageList SmallImageList { get => small; set { small = value; Invalidate(); } }
        public bool SmallImageView { get => smallView; set { smallView = value; Invalidate(); } }

        ImageList Images => smallView ? small : large;
        int ItemHeight => Math.Max(Font.Height, Images != null ? Images.ImageSize.Height : 16) + (smallView ? 6 : Font.Height + 10);

        internal Rectangle ItemBounds(int index) => new Rectangle(0, index * ItemHeight, ClientSize.Width, ItemHeight);

        /// <summary>Index of the item at a client point, or -1.</summary>
        internal int ItemAt(Point p)
        {
            if (p.X < 0 || p.X >= ClientSize.Width || p.Y < 0) return -1;
            int i = p.Y / ItemHeight;
            return i < GroupViewItems.Count ? i : -1;
        }

        /// <summary>
        /// Only the highlight follows the pointer here: a click selects no item and raises no
        /// event, unlike Syncfusion's GroupView, which selects the clicked item and raises
        /// GroupViewItemSelected.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            int i = ItemAt(e.Location);
            if (i != HighlightedItem) { HighlightedItem = i; Invalidate(); }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (HighlightedItem != -1) { HighlightedItem = -1; Invalidate(); }
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            var il = Images;
            for (int i = 0; i < GroupViewItems.Count; i++)
            {
                var it = GroupViewItems[i];
                var r = ItemBounds(i);
                if (i == HighlightedItem) g.FillRectangle(SystemBrushes.ControlLight, r);
                Image img = il != null && it.ImageIndex >= 0 && it.ImageIndex < il.Images.Count ? il.Images[it.ImageIndex] : null;
                if (smallView)
                {
                    if (img != null) g.DrawImage(img, r.X + 3, r.Y + 3, il.ImageSize.Width, il.ImageSize.Height);
                    int tx = r.X + 6 + (il != null ? il.ImageSize.Width : 16);
                    TextRenderer.DrawText(g, it.Text, Font, new Rectangle(tx, r.Y, r.Width - tx, r.Height), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                }
                else
                {
                    int ih = il != null ? il.ImageSize.Height : 16;
                    if (img != null) g.DrawImage(img, r.X + (r.Width - il.ImageSize.Width) / 2, r.Y + 4, il.ImageSize.Width, ih);
                    TextRenderer.DrawText(g, it.Text, Font, new Rectangle(r.X, r.Y + 6 + ih, r.Width, Font.Height + 2), ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
                }
            }
        }
    }
}
