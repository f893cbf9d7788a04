// Stands in for Syncfusion's XP menus (Syncfusion.Windows.Forms.Tools.XPMenus): bar managers whose bars are shown as a
// MenuStrip (a bar with BarStyle.IsMainMenu) and ToolStrips docked at the top of the manager's form. Drop-downs are
// rebuilt from their Items each time they open, after Popup has been raised.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Syncfusion.Runtime.Serialization;

namespace Syncfusion.Windows.Forms.Tools.XPMenus
{
    /// <summary>Bar style flags. IsMainMenu shows the bar as the form's menu strip; other values only pass through.</summary>
    [Flags]
    public enum BarStyle { IsMainMenu = 0x100 }

    public class ListBarItemClickedEventArgs : EventArgs
    {
        internal ListBarItemClickedEventArgs(int indexClicked) { IndexClicked = indexClicked; }
        public int IndexClicked { get; }
    }

    public class BarItemCollection : CollectionBase
    {
        readonly Action changed;
        internal BarItemCollection(Action changed) { this.changed = changed; }
        public BarItem this[int index] => (BarItem)List[index];
        public int Add(BarItem item) => List.Add(item);
        public void AddRange(BarItem[] items) { foreach (var i in items) List.Add(i); }
        protected override void OnInsertComplete(int index, object value) => changed?.Invoke();
        protected override void OnRemoveComplete(int index, object value) => changed?.Invoke();
        protected override void OnClearComplete() => changed?.Invoke();
    }

    /// <summary>A command shown as a tool button (on a bar) or a menu item (in a drop-down).</summary>
    public class BarItem : Component
    {
        string text, tooltip; ImageList imageList; int imageIndex = -1; bool isChecked, enabled = true; Shortcut shortcut;
        internal readonly List<ToolStripItem> Views = new List<ToolStripItem>();

        public BarItem() { }
        public BarItem(string text, EventHandler clickHandler) { this.text = text; Click += clickHandler; }

        public string Text { get => text; set { if (text != value) { text = value; Sync(); } } }
        public string Tooltip { get => tooltip; set { if (tooltip != value) { tooltip = value; Sync(); } } }
        public ImageList ImageList { get => imageList; set { if (imageList != value) { imageList = value; Sync(); } } }
        public int ImageIndex { get => imageIndex; set { if (imageIndex != value) { imageIndex = value; Sync(); } } }
        public bool Checked { get => isChecked; set { if (isChecked != value) { isChecked = value; Sync(); } } }
        public bool Enabled { get => enabled; set { if (enabled != value) { enabled = value; Sync(); } } }
        public Shortcut Shortcut { get => shortcut; set { if (shortcut != value) { shortcut = value; Sync(); } } }
        public object Tag { get; set; }
        public string ID { get; set; }
        public int CategoryIndex { get; set; } = -1;
        /// <summary>When set, the manager raises UpdateUI on every Application.Idle.</summary>
        public bool UpdateUIOnAppIdle { get; set; }

        public event EventHandler Click;
        public event EventHandler UpdateUI;

        protected virtual void OnClick(EventArgs e) => Click?.Invoke(this, e);
        internal void RaiseUpdateUI() => UpdateUI?.Invoke(this, EventArgs.Empty);

        internal virtual void AddViews(ToolStripItemCollection target, bool inMenu) => target.Add(CreateView(inMenu));

        internal virtual ToolStripItem CreateView(bool inMenu)
        {
            ToolStripItem v = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
            v.Click += (s, e) => OnClick(EventArgs.Empty);
            return Track(v);
        }

        internal ToolStripItem Track(ToolStripItem v)
        {
            Views.Add(v);
            v.Disposed += (s, e) => Views.Remove(v);
            Apply(v);
            return v;
        }

        internal Image Image => imageList != null && imageIndex >= 0 && imageIndex < imageList.Images.Count ? imageList.Images[imageIndex] : null;

        internal virtual void Apply(ToolStripItem v)
        {
            v.Text = text;
            v.ToolTipText = tooltip ?? text;
            v.Enabled = enabled;
            v.Image = Image;
            if (v is ToolStripButton b) { b.Checked = isChecked; b.DisplayStyle = b.Image != null ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.Text; }
            if (v is ToolStripMenuItem m) { m.Checked = isChecked; if (shortcut != Shortcut.None) m.ShortcutKeys = (Keys)shortcut; }
        }

        void Sync() { foreach (var v in Views.ToArray()) Apply(v); }

        internal static void Fill(ToolStripItemCollection target, BarItemCollection items, bool inMenu)
        {
            foreach (var old in target.Cast<ToolStripItem>().ToArray()) { target.Remove(old); DisposeView(old); }
            foreach (BarItem item in items) item.AddViews(target, inMenu);
        }

        static void DisposeView(ToolStripItem v)
        {
            if (v is ToolStripDropDownItem d)
                foreach (var c in d.DropDownItems.Cast<ToolStripItem>().ToArray()) DisposeView(c);
            v.Dispose();
        }
    }

    /// <summary>A sub-menu (drop-down) holding Items; Popup is raised just before it opens.</summary>
    public class ParentBarItem : BarItem
    {
        public ParentBarItem() { Items = new BarItemCollection(Refill); }
        public ParentBarItem(string text) : this() { Text = text; }
        public BarItemCollection Items { get; }
        public event EventHandler Popup;

        void Refill() { foreach (var v in Views.OfType<ToolStripDropDownItem>().ToArray()) Fill(v.DropDownItems, Items, true); }

        internal void Open(ToolStripItemCollection target, bool inMenu)
        {
            Popup?.Invoke(this, EventArgs.Empty);
            Fill(target, Items, inMenu);
        }

        internal override ToolStripItem CreateView(bool inMenu)
        {
            ToolStripDropDownItem v = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            Fill(v.DropDownItems, Items, true);
            v.DropDownOpening += (s, e) => Open(v.DropDownItems, true);
            return Track(v);
        }
    }

    /// <summary>A list of captions (e.g. recent files) shown as one menu item each; Click carries ListBarItemClickedEventArgs.</summary>
    public class ListBarItem : BarItem
    {
        public StringCollection ChildCaptions { get; } = new StringCollection();

        internal override void AddViews(ToolStripItemCollection target, bool inMenu)
        {
            if (!inMenu) { base.AddViews(target, inMenu); return; }
            for (int i = 0; i < ChildCaptions.Count; i++)
            {
                int index = i;
                var v = new ToolStripMenuItem("&" + (i + 1) + " " + ChildCaptions[i]) { Enabled = Enabled };
                v.Click += (s, e) => OnClick(new ListBarItemClickedEventArgs(index));
                target.Add(v);
            }
        }

        internal override ToolStripItem CreateView(bool inMenu)
        {
            var v = new ToolStripDropDownButton();
            v.DropDownOpening += (s, e) => { v.DropDownItems.Clear(); AddViews(v.DropDownItems, true); };
            AddViews(v.DropDownItems, true);
            return Track(v);
        }
    }

    /// <summary>A drop-down list on a bar. Its entries come from ListBox (when one is given) or ChoiceList; picking one
    /// selects the same index in ListBox, sets TextBoxValue and raises Click.</summary>
    public class ComboBoxBarItem : BarItem
    {
        string textBoxValue; bool editable = true; int minWidth; ListBox listBox; bool syncing;

        public StringCollection ChoiceList { get; } = new StringCollection();
        public bool Editable { get => editable; set { editable = value; SyncCombos(); } }
        public int MinWidth { get => minWidth; set { minWidth = value; SyncCombos(); } }
        public ListBox ListBox { get => listBox; set { listBox = value; SyncCombos(); } }
        public string TextBoxValue { get => textBoxValue; set { textBoxValue = value; SyncCombos(); } }

        object[] Entries => listBox != null ? listBox.Items.Cast<object>().ToArray() : ChoiceList.Cast<object>().ToArray();

        void SyncCombos() { foreach (var v in Views.ToArray()) Apply(v); }

        internal override ToolStripItem CreateView(bool inMenu)
        {
            var c = new ToolStripComboBox();
            c.DropDown += (s, e) => { if (c.Items.Count != Entries.Length) Apply(c); };
            c.SelectedIndexChanged += (s, e) => { if (!syncing && c.SelectedIndex >= 0) Picked(c.SelectedIndex); };
            c.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter && editable) { textBoxValue = c.Text; OnClick(EventArgs.Empty); } };
            return Track(c);
        }

        void Picked(int index)
        {
            var entries = Entries;
            if (index >= entries.Length) return;
            textBoxValue = Convert.ToString(entries[index]);
            if (listBox != null) listBox.SelectedIndex = index;
            SyncCombos();
            OnClick(EventArgs.Empty);
        }

        internal override void Apply(ToolStripItem v)
        {
            if (!(v is ToolStripComboBox c)) { base.Apply(v); return; }
            syncing = true;
            try
            {
                c.ToolTipText = Tooltip ?? Text;
                c.Enabled = Enabled;
                c.DropDownStyle = editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
                c.Width = Math.Max(minWidth, 60);
                var entries = Entries;
                if (c.Items.Count != entries.Length || !entries.Select(Convert.ToString).SequenceEqual(c.Items.Cast<object>().Select(Convert.ToString)))
                {
                    c.Items.Clear();
                    c.Items.AddRange(entries.Select(Convert.ToString).ToArray());
                }
                int i = textBoxValue == null ? -1 : c.Items.IndexOf(textBoxValue);
                if (c.SelectedIndex != i) c.SelectedIndex = i;
                if (editable && c.Text != (textBoxValue ?? "")) c.Text = textBoxValue ?? "";
            }
            finally { syncing = false; }
        }
    }

    internal class BarCollection : CollectionBase
    {
        readonly BarManager owner;
        internal BarCollection(BarManager owner) { this.owner = owner; }
        /// <summary>Adds the bar once; a bar already held is not added again.</summary>
        public int Add(Bar bar) => List.Contains(bar) ? List.IndexOf(bar) : List.Add(bar);
        public void Remove(Bar bar) => List.Remove(bar);
        protected override void OnInsertComplete(int index, object value) { var b = (Bar)value; b.Manager = owner; owner.Attach(b); }
        protected override void OnRemoveComplete(int index, object value) { var b = (Bar)value; b.Detach(); if (b.Manager == owner) b.Manager = null; }
    }

    /// <summary>A tool bar (or, with BarStyle.IsMainMenu, the menu bar) of a manager's form.</summary>
    public class Bar
    {
        BarManager manager; BarStyle style;
        internal ToolStrip Strip;
        internal bool Shown = true;
        internal readonly int Sequence = ++count;
        static int count;

        public Bar(BarManager manager, string barName)
        {
            BarName = Caption = barName;
            Items = new BarItemCollection(() => this.manager?.Attach(this));
            Manager = manager;
        }

        public string BarName { get; set; }
        public string Caption { get; set; }
        public BarItemCollection Items { get; }
        public BarStyle BarStyle { get => style; set { style = value; manager?.Attach(this); } }

        /// <summary>Setting the manager adds the bar to its Bars.</summary>
        public BarManager Manager
        {
            get => manager;
            set
            {
                if (manager == value) return;
                var old = manager; manager = value;
                old?.Bars.Remove(this);
                value?.Bars.Add(this);
            }
        }

        internal void Detach() { Strip?.Parent?.Controls.Remove(Strip); Strip?.Dispose(); Strip = null; }
    }

    /// <summary>Common part of the bar managers: the items, categories and bars of one form.</summary>
    public abstract class BarManager : Component, ISupportInitialize
    {
        Form form; bool initializing;

        protected BarManager(Form form)
        {
            Items = new BarItemCollection(null);
            Bars = new BarCollection(this);
            Form = form;
            Application.Idle += OnIdle;
        }

        public Form Form
        {
            get => form;
            set
            {
                if (form == value) return;
                form = value;
                if (form != null) form.Disposed += (s, e) => Application.Idle -= OnIdle;
                foreach (Bar b in Bars) { b.Detach(); Attach(b); }
            }
        }
        public BarItemCollection Items { get; }
        public StringCollection Categories { get; } = new StringCollection();
        internal BarCollection Bars { get; }
        public MemoryStream BarPositionInfo { get; set; }
        public string CurrentBaseFormType { get; set; }
        /// <summary>
        /// EnableCustomizing, Style, ImageList and LargeImageList are only stored in this stub: bar
        /// items take their images from their own ImageList, and nothing here reads these values.
        /// In Syncfusion, Style changes how the bars are drawn and EnableCustomizing lets users
        /// customize the bars.
        /// </summary>
        public bool EnableCustomizing { get; set; }
        public ImageList ImageList { get; set; }
        public ImageList LargeImageList { get; set; }
        public VisualStyle Style { get; set; }

        public void BeginInit() => initializing = true;
        public void EndInit() { initializing = false; foreach (Bar b in Bars) Attach(b); }

        internal void Attach(Bar bar)
        {
            if (initializing || form == null || form.IsDisposed || bar.Manager != this) return;
            bool menu = (bar.BarStyle & BarStyle.IsMainMenu) != 0;
            if (bar.Strip == null || (bar.Strip is MenuStrip) != menu)
            {
                bar.Detach();
                bar.Strip = menu ? new MenuStrip() : new ToolStrip();
                bar.Strip.Tag = bar;
                bar.Strip.Text = bar.Caption;
                bar.Strip.Visible = bar.Shown;
                form.Controls.Add(bar.Strip);
                if (menu) form.MainMenuStrip = (MenuStrip)bar.Strip;
            }
            bar.Strip.SuspendLayout();
            BarItem.Fill(bar.Strip.Items, bar.Items, menu);
            bar.Strip.ResumeLayout(true);
            ArrangeStrips(form);
        }

        /// <summary>Puts the form's strips outermost in docking order: menu on top, then the bars in creation order,
        /// status strips at the bottom; docked panels and the client area come inside them.</summary>
        internal static void ArrangeStrips(Control form)
        {
            var strips = form.Controls.OfType<ToolStrip>().ToList();
            foreach (var s in strips.OfType<StatusStrip>()) form.Controls.SetChildIndex(s, form.Controls.Count - 1);
            foreach (var s in strips.Where(s => !(s is StatusStrip) && !(s is MenuStrip)).OrderByDescending(s => (s.Tag as Bar)?.Sequence ?? 0))
                form.Controls.SetChildIndex(s, form.Controls.Count - 1);
            foreach (var s in strips.OfType<MenuStrip>()) form.Controls.SetChildIndex(s, form.Controls.Count - 1);
        }

        IEnumerable<BarItem> AllItems()
        {
            var seen = new HashSet<BarItem>();
            var stack = new Stack<BarItem>(Items.Cast<BarItem>().Concat(Bars.Cast<Bar>().SelectMany(b => b.Items.Cast<BarItem>())));
            while (stack.Count > 0)
            {
                var i = stack.Pop();
                if (!seen.Add(i)) continue;
                yield return i;
                if (i is ParentBarItem p) foreach (BarItem c in p.Items) stack.Push(c);
            }
        }

        void OnIdle(object sender, EventArgs e)
        {
            if (form == null || form.IsDisposed) return;
            foreach (var i in AllItems().Where(i => i.UpdateUIOnAppIdle).ToList()) i.RaiseUpdateUI();
        }

        protected override void Dispose(bool disposing)
        {
            Application.Idle -= OnIdle;
            base.Dispose(disposing);
        }
    }

    /// <summary>The bar manager of the main (MDI parent) form; its bar state can be saved to and loaded from an AppStateSerializer.</summary>
    public class MainFrameBarManager : BarManager
    {
        static readonly Dictionary<Form, MainFrameBarManager> byForm = new Dictionary<Form, MainFrameBarManager>();

        public MainFrameBarManager(Form form) : base(form) { if (form != null) byForm[form] = this; }
        public MainFrameBarManager(IContainer container, Form form) : this(form) { container?.Add(this); }

        internal static MainFrameBarManager For(Form form) => form != null && byForm.TryGetValue(form, out var m) ? m : null;

        /// <summary>
        /// Only each bar's visibility is saved here, under "Bar.&lt;BarName&gt;.Visible". When the
        /// form is not yet visible, the remembered Shown flag is used. Syncfusion's own
        /// SaveBarState also keeps where the bars are docked, which this stub cannot, since its
        /// bars are always docked at the top.
        /// </summary>
        public void SaveBarState(AppStateSerializer serializer)
        {
            foreach (Bar b in Bars)
                serializer.SerializeObject("Bar." + b.BarName + ".Visible", b.Strip != null && Form != null && Form.Visible ? b.Strip.Visible : b.Shown);
        }

        public void LoadBarState(AppStateSerializer serializer)
        {
            foreach (Bar b in Bars)
                if (serializer.DeserializeObject("Bar." + b.BarName + ".Visible") is bool shown)
                {
                    b.Shown = shown;
                    if (b.Strip != null) b.Strip.Visible = shown;
                }
        }
    }

    /// <summary>The bar manager of an MDI child form; MainFrameBarManager is the manager of its MDI parent.</summary>
    public class ChildFrameBarManager : BarManager
    {
        static MainFrameBarManager detached;
        public ChildFrameBarManager(Form form) : base(form) { }
        public MainFrameBarManager MainFrameBarManager => MainFrameBarManager.For(Form?.MdiParent) ?? (detached ?? (detached = new MainFrameBarManager((Form)null)));
    }
}
