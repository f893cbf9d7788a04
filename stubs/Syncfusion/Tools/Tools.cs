// Stands in for Syncfusion's Tools (Syncfusion.Windows.Forms.Tools): TabbedMDIManager (MDI children stay plain MDI
// windows; Ctrl+Tab cycles them; the Close context menu sits on the MDI client area), DockingManager (docked controls
// are panels with a caption at a side of the host form), IntegerTextBox (a TextBox holding a long).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools.XPMenus;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TabbedMDIManager : Component, IMessageFilter
    {
        Form container;
        const int WM_KEYDOWN = 0x100, WM_SYSKEYDOWN = 0x104;

        public TabbedMDIManager()
        {
            ContextMenuItem = new ParentBarItem();
            ContextMenuItem.Items.Add(new BarItem("&Close", ContextMenu_Close));
        }

        /// <summary>The context menu of the document area.</summary>
        public ParentBarItem ContextMenuItem { get; }

        public void AttachToMdiContainer(Form form)
        {
            container = form;
            form.IsMdiContainer = true;
            var client = form.Controls.OfType<MdiClient>().FirstOrDefault();
            if (client != null)
            {
                var menu = new ContextMenuStrip();
                menu.Opening += (s, e) => { ContextMenuItem.Open(menu.Items, true); e.Cancel = menu.Items.Count == 0 || container.ActiveMdiChild == null; };
                client.ContextMenuStrip = menu;
            }
            Application.AddMessageFilter(this);
            form.Disposed += (s, e) => Application.RemoveMessageFilter(this);
        }

        /// <summary>Closes the active document.</summary>
        protected void ContextMenu_Close(object sender, EventArgs e) => container?.ActiveMdiChild?.Close();

        /// <summary>Ctrl+Tab / Ctrl+Shift+Tab activate the next / previous document. Returns true when the key was used.</summary>
        public virtual bool ProcessCmdKey(Keys keyData, bool isSysKeyDown)
        {
            if ((keyData & Keys.KeyCode) != Keys.Tab || (keyData & Keys.Control) == 0 || container == null) return false;
            var kids = container.MdiChildren;
            if (kids.Length < 2) return false;
            int i = Array.IndexOf(kids, container.ActiveMdiChild);
            int next = (i + ((keyData & Keys.Shift) != 0 ? -1 : 1) + kids.Length) % kids.Length;
            kids[next].Activate();
            return true;
        }

        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            if ((m.Msg != WM_KEYDOWN && m.Msg != WM_SYSKEYDOWN) || container == null || Form.ActiveForm != container) return false;
            var keyData = (Keys)(m.WParam.ToInt64() & 0xFFFF) | Control.ModifierKeys;
            return ProcessCmdKey(keyData, m.Msg == WM_SYSKEYDOWN);
        }
    }

    public enum DockingStyle { Left, Right, Bottom }

    /// <summary>Docks controls at a side of the host form, each in a captioned pane that can be shown and hidden.</summary>
    public class DockingManager : Component
    {
        class Side { public Panel Host; public Splitter Splitter; public List<Control> Panes = new List<Control>(); }
        readonly Dictionary<DockingStyle, Side> sides = new Dictionary<DockingStyle, Side>();
        readonly Dictionary<Control, Panel> panes = new Dictionary<Control, Panel>();
        readonly Dictionary<Control, DockingStyle> sideOf = new Dictionary<Control, DockingStyle>();
        readonly HashSet<Control> hidden = new HashSet<Control>();

        public DockingManager(IContainer container) { container?.Add(this); }

        /// <summary>The form whose sides the panes dock to.</summary>
        public Control HostControl { get; set; }

        /// <summary>Docks ctrl at the given side of the host (or of owner's form), size pixels wide/high. When owner is
        /// itself a docked control, ctrl shares owner's side.</summary>
        public void DockControl(Control ctrl, Control owner, DockingStyle style, int size)
        {
            if (owner != null && sideOf.TryGetValue(owner, out var ownerSide)) style = ownerSide;
            var host = HostControl ?? (owner as Form) ?? owner?.FindForm() ?? owner;
            if (HostControl == null) HostControl = host;
            if (!sides.TryGetValue(style, out var side))
            {
                var dock = style == DockingStyle.Left ? DockStyle.Left : style == DockingStyle.Right ? DockStyle.Right : DockStyle.Bottom;
                side = new Side { Host = new Panel { Dock = dock }, Splitter = new Splitter { Dock = dock } };
                if (dock == DockStyle.Left || dock == DockStyle.Right) side.Host.Width = size; else side.Host.Height = size;
                var s = style;
                side.Host.Layout += (o, e) => LayoutSide(s);
                sides[style] = side;
                host.Controls.Add(side.Splitter);
                host.Controls.Add(side.Host);
                XPMenus.BarManager.ArrangeStrips(host);
            }
            var pane = new Panel();
            var caption = new Panel { Dock = DockStyle.Top, Height = SystemFonts.DefaultFont.Height + 6, BackColor = SystemColors.ActiveCaption };
            var title = new System.Windows.Forms.Label { Dock = DockStyle.Fill, Text = ctrl.Text, ForeColor = SystemColors.ActiveCaptionText, TextAlign = ContentAlignment.MiddleLeft };
            var close = new System.Windows.Forms.Label { Dock = DockStyle.Right, Width = caption.Height, Text = "x", ForeColor = SystemColors.ActiveCaptionText, TextAlign = ContentAlignment.MiddleCenter, Cursor = Cursors.Hand };
            close.Click += (o, e) => SetDockVisibility(ctrl, false);
            caption.Controls.Add(title);
            caption.Controls.Add(close);
            ctrl.Dock = DockStyle.Fill;
            pane.Controls.Add(ctrl);
            pane.Controls.Add(caption);
            side.Host.Controls.Add(pane);
            side.Panes.Add(ctrl);
            panes[ctrl] = pane;
            sideOf[ctrl] = style;
            UpdateSide(style);
        }

        public void SetDockLabel(Control ctrl, string label)
        {
            if (panes.TryGetValue(ctrl, out var pane)) pane.Controls[1].Controls[0].Text = label;
        }

        /// <summary>Shows or hides a docked control's pane (a control that is not docked is shown or hidden itself).</summary>
        public void SetDockVisibility(Control ctrl, bool visible)
        {
            if (visible) hidden.Remove(ctrl); else hidden.Add(ctrl);
            if (!sideOf.TryGetValue(ctrl, out var style)) { ctrl.Visible = visible; return; }
            UpdateSide(style);
        }

        /// <summary>Shows a docked control's pane and gives the control the focus.</summary>
        public void ActivateControl(Control ctrl)
        {
            if (hidden.Contains(ctrl)) SetDockVisibility(ctrl, true);
            ctrl.Focus();
        }

        void UpdateSide(DockingStyle style)
        {
            var side = sides[style];
            foreach (var c in side.Panes) panes[c].Visible = !hidden.Contains(c);
            bool any = side.Panes.Any(c => !hidden.Contains(c));
            side.Host.Visible = any;
            side.Splitter.Visible = any;
            LayoutSide(style);
        }

        void LayoutSide(DockingStyle style)
        {
            var side = sides[style];
            var shown = side.Panes.Where(c => !hidden.Contains(c)).Select(c => panes[c]).ToList();
            if (shown.Count == 0) return;
            var r = side.Host.ClientRectangle;
            bool vertical = style == DockingStyle.Left || style == DockingStyle.Right;
            for (int i = 0; i < shown.Count; i++)
                shown[i].Bounds = vertical
                    ? new Rectangle(0, r.Height * i / shown.Count, r.Width, r.Height * (i + 1) / shown.Count - r.Height * i / shown.Count)
                    : new Rectangle(r.Width * i / shown.Count, 0, r.Width * (i + 1) / shown.Count - r.Width * i / shown.Count, r.Height);
        }
    }

    /// <summary>A TextBox holding a whole number: IntegerValue follows the text (and the text follows IntegerValue);
    /// IntegerValueChanged is raised when the value changes. Values below MinValue are raised to it on leaving.</summary>
    public class IntegerTextBox : TextBox, ISupportInitialize
    {
        long value;

        public long IntegerValue { get => value; set => Text = value.ToString(CultureInfo.CurrentCulture); }
        public long MinValue { get; set; } = long.MinValue;
        public bool NegativeInputPendingOnSelectAll { get; set; }
        public string NullString { get; set; } = "";
        public string NumberGroupSeparator { get; set; } = "";
        public event EventHandler IntegerValueChanged;

        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            string t = string.IsNullOrEmpty(NumberGroupSeparator) ? Text : Text.Replace(NumberGroupSeparator, "");
            long v;
            if (t == NullString || t.Length == 0) v = 0;
            else if (!long.TryParse(t, NumberStyles.AllowLeadingSign, CultureInfo.CurrentCulture, out v)) return;
            if (v == value) return;
            value = v;
            IntegerValueChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar) && !(e.KeyChar == '-' && MinValue < 0)) e.Handled = true;
            base.OnKeyPress(e);
        }

        protected override void OnLeave(EventArgs e)
        {
            if (value < MinValue) IntegerValue = MinValue;
            base.OnLeave(e);
        }
    }
}
