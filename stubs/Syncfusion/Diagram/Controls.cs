// Stands in for Syncfusion Essential Diagram's controls (Syncfusion.Windows.Forms.Diagram.Controls): the Diagram
// canvas control, the symbol palette bar/view, the property editor and the overview. Plain WinForms, written from
// the project's call sites.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Tools;

namespace Syncfusion.Windows.Forms.Diagram.Controls
{
	using Rectangle = System.Drawing.Rectangle;

	/// <summary>The diagram canvas: owns a model, a view and a controller made by the virtual Create* factories.</summary>
	public class Diagram : ScrollableControl, ISupportInitialize
	{
		readonly Model model;
		readonly View view;
		readonly DiagramController controller;
		internal bool controlsOn = true;
		Symbol hovered;
		RichTextBox editBox;
		RichTextNode editNode;

		public Diagram()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			model = CreateModel();
			view = CreateView();
			controller = CreateController();
			model.host = this;
			view.host = this;
			view.model = model;
			controller.host = this;
			controller.ToolActivate += OnToolActivate;
			controller.ToolDeactivate += OnToolDeactivate;
			controller.SelectionChanged += (s, e) => { if (SelectionChanged != null) SelectionChanged(this, e); Invalidate(); };
			AutoScroll = true;
			UpdateScroll();
		}

		public virtual Model CreateModel() { return new Model(); }
		public virtual View CreateView() { return new View(); }
		public virtual DiagramController CreateController() { return new DiagramController(); }

		public Model Model { get { return model; } }
		public View View { get { return view; } }
		public DiagramController Controller { get { return controller; } }
		public NodeCollection SelectionList { get { return controller.SelectionList; } }
		public bool CanPaste { get { return controller.CanPaste; } }
		public float NudgeIncrement { get; set; } = 1f;
		public new bool HScroll { get { return base.HScroll; } set { base.HScroll = value; } }
		public new bool VScroll { get { return base.VScroll; } set { base.VScroll = value; } }
		/// <summary>
		/// Only stored: nothing in this stub reads it, so assigning a layout manager arranges no
		/// nodes, unlike in Syncfusion's diagram.
		/// </summary>
		public object LayoutManager { get; set; }
		public bool SmartSizeBox { get; set; }

		public event NodeCollectionEventHandler ChildrenChangeComplete;
		public event NodeCollectionEventHandler SelectionChanged;
		public event ConnectionCollectionEventHandler ConnectionsChanging;
		public event ConnectionCollectionEventHandler ConnectionsChangeComplete;
		public event MoveEventHandler NodeMoved;

		internal void RaiseChildrenChangeComplete(NodeCollectionEventArgs e) { if (ChildrenChangeComplete != null) ChildrenChangeComplete(this, e); }
		internal void RaiseNodeMoved(MoveEventArgs e) { if (NodeMoved != null) NodeMoved(this, e); }
		internal void RaiseConnections(bool changing, ConnectionCollectionEventArgs e)
		{
			ConnectionCollectionEventHandler h = changing ? ConnectionsChanging : ConnectionsChangeComplete;
			if (h != null) h(this, e);
		}

		public void BeginInit() { }
		public void EndInit() { UpdateScroll(); }

		protected virtual void OnToolActivate(object sender, DiagramController.ToolEventArgs evtArgs) { Invalidate(); }
		protected virtual void OnToolDeactivate(object sender, DiagramController.ToolEventArgs evtArgs) { Invalidate(); }

		public bool NudgeUp() { return Nudge(0, -NudgeIncrement); }
		public bool NudgeDown() { return Nudge(0, NudgeIncrement); }
		public bool NudgeLeft() { return Nudge(-NudgeIncrement, 0); }
		public bool NudgeRight() { return Nudge(NudgeIncrement, 0); }
		bool Nudge(float dx, float dy)
		{
			MoveCmd cmd = new MoveCmd(dx, dy);
			foreach (INode n in SelectionList) if (((Node)n).EditStyle.AllowMove) cmd.Nodes.Add(n);
			return cmd.Nodes.Count > 0 && controller.ExecuteCommand(cmd);
		}

		/// <summary>Asks for a picture file and inserts it as a BitmapNode near the visible top-left corner.</summary>
		public void InsertImage()
		{
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Filter = "Images|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.ico|All files|*.*";
				if (dlg.ShowDialog(FindForm()) != DialogResult.OK) return;
				BitmapNode node = new BitmapNode(dlg.FileName);
				InsertNodesCmd cmd = new InsertNodesCmd();
				cmd.Nodes.Add(node);
				PointF w = view.ClientToWorld(new Point(40, 40));
				cmd.Location = new PointF(Math.Max(0, w.X), Math.Max(0, w.Y));
				controller.ExecuteCommand(cmd);
			}
		}

		internal void UpdateScroll()
		{
			float m = view.Magnification.Width / 100f;
			RectangleF page = model.Bounds;
			AutoScrollMinSize = new Size((int)(page.Right * m) + 40, (int)(page.Bottom * m) + 40);
			Invalidate(true);
		}

		internal void ShowControlNode(ControlNode cn)
		{
			if (cn.Control.Parent != this) Controls.Add(cn.Control);
			cn.Control.Bounds = view.WorldToClient(cn.WorldBounds);
			cn.Control.Visible = true;
		}

		void LayoutControlNodes()
		{
			foreach (INode n in model.Nodes)
				foreach (ControlNode cn in Model.ControlNodesOf((Node)n))
					if (cn.IsActive && cn.Control != null)
					{
						Rectangle r = view.WorldToClient(cn.WorldBounds);
						if (cn.Control.Bounds != r) cn.Control.Bounds = r;
					}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (AutoScrollMinSize.Width != (int)(model.Bounds.Right * view.Magnification.Width / 100f) + 40) UpdateScroll();
			view.Paint(e.Graphics, ClientSize, controller);
			LayoutControlNodes();
			base.OnPaint(e);
		}

		protected override void OnScroll(ScrollEventArgs se) { base.OnScroll(se); Invalidate(); }

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			EndEdit();
			controller.OnMouseDown(this, e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			PointF w = view.ClientToWorld(e.Location);
			Symbol over = controller.HitNode(w) as Symbol;
			if (over != hovered)
			{
				if (hovered != null) hovered.OnMouseLeave(new NodeMouseEventArgs(hovered));
				hovered = over;
				if (over != null) over.OnMouseEnter(new NodeMouseEventArgs(over));
			}
			if (controller.activeTool is SelectTool && e.Button == MouseButtons.None)
				Cursor = view.PortAtWorld(w) != null ? Cursors.Cross : Cursors.Default;
			controller.OnMouseMove(this, e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			controller.OnMouseUp(this, e);
			base.OnMouseUp(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			if (hovered != null) { hovered.OnMouseLeave(new NodeMouseEventArgs(hovered)); hovered = null; }
			base.OnMouseLeave(e);
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			controller.OnClick(this, e);
		}

		/// <summary>Double click on a RichTextNode edits its text in place.</summary>
		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			RichTextNode n = controller.NodesHit.First as RichTextNode;
			if (n == null) return;
			EndEdit();
			editNode = n;
			editBox = new RichTextBox();
			try { editBox.Rtf = n.RichText; } catch (Exception) { editBox.Text = n.Text ?? ""; }
			editBox.Bounds = view.WorldToClient(n.WorldBounds);
			editBox.Leave += (s, a) => BeginInvoke((MethodInvoker)EndEdit);
			Controls.Add(editBox);
			editBox.Focus();
		}

		internal RichTextBox EditorFor(RichTextNode n) { return editNode == n ? editBox : null; }

		void EndEdit()
		{
			if (editBox == null) return;
			RichTextBox box = editBox;
			editBox = null;
			editNode.RichText = box.Rtf;
			editNode.Text = box.Text;
			editNode = null;
			Controls.Remove(box);
			box.Dispose();
			model.Modified = true;
			Invalidate();
		}

		protected override void OnDragEnter(DragEventArgs e)
		{
			base.OnDragEnter(e);
			if (e.Data.GetDataPresent(typeof(DragDropData))) e.Effect = DragDropEffects.Copy;
		}

		protected override void OnDragOver(DragEventArgs e)
		{
			base.OnDragOver(e);
			if (e.Data.GetDataPresent(typeof(DragDropData))) e.Effect = DragDropEffects.Copy;
		}

		/// <summary>Inserts the dragged palette symbols at the drop point and selects them.</summary>
		protected override void OnDragDrop(DragEventArgs e)
		{
			base.OnDragDrop(e);
			DragDropData data = e.Data.GetData(typeof(DragDropData)) as DragDropData;
			if (data == null || data.Nodes.Count == 0) return;
			InsertNodesCmd cmd = new InsertNodesCmd();
			cmd.Nodes.Concat(data.Nodes);
			cmd.Location = view.ClientToWorld(PointToClient(new Point(e.X, e.Y)));
			if (controller.ExecuteCommand(cmd))
			{
				SelectionList.Clear();
				foreach (INode n in data.Nodes) if (n.Parent != null) SelectionList.Add(n);
			}
		}
	}

	/// <summary>Lists the symbol models of one SymbolPalette; dragging an item drags a symbol made by CreateSymbol.</summary>
	public class PaletteGroupView : GroupView
	{
		public class GroupViewPaletteItem : GroupViewItem
		{
			internal GroupViewPaletteItem(SymbolModel model) : base(model.Name, -1) { Tag = model; }
		}

		int downItem = -1;
		Point downAt;

		internal PaletteGroupView(SymbolPalette palette)
		{
			Palette = palette;
			palette.Changed2 += (s, e) => Sync();
			Sync();
		}

		public SymbolPalette Palette { get; private set; }

		public int AddLargeIcon(Image image)
		{
			if (LargeImageList == null) LargeImageList = new ImageList { ImageSize = new Size(32, 32), ColorDepth = ColorDepth.Depth32Bit };
			LargeImageList.Images.Add(image);
			Invalidate();
			return LargeImageList.Images.Count - 1;
		}

		void Sync()
		{
			Hashtable items = new Hashtable();
			foreach (GroupViewItem it in GroupViewItems) items[it.Tag] = it;
			GroupViewItems.Clear();
			foreach (INode n in Palette.Nodes)
			{
				SymbolModel sm = n as SymbolModel;
				if (sm != null) GroupViewItems.Add((GroupViewItem)items[sm] ?? new GroupViewPaletteItem(sm));
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			downItem = e.Button == MouseButtons.Left ? ItemAt(e.Location) : -1;
			downAt = e.Location;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (downItem < 0 || e.Button != MouseButtons.Left) return;
			Size d = SystemInformation.DragSize;
			if (Math.Abs(e.X - downAt.X) < d.Width && Math.Abs(e.Y - downAt.Y) < d.Height) return;
			SymbolModel sm = GroupViewItems[downItem].Tag as SymbolModel;
			downItem = -1;
			if (sm == null) return;
			NodeCollection nodes = new NodeCollection();
			nodes.Add(sm.CreateSymbol());
			DoDragDrop(new DataObject(new DragDropData(nodes)), DragDropEffects.Copy);
		}

		protected override void OnMouseUp(MouseEventArgs e) { downItem = -1; base.OnMouseUp(e); }
	}

	/// <summary>A group bar with one PaletteGroupView per symbol palette.</summary>
	public class PaletteGroupBar : GroupBar
	{
		protected ImageList ilNavPaneItems = new ImageList();

		public PaletteGroupBar()
		{
			ilNavPaneItems.Images.Add(new Bitmap(16, 16));
			ilNavPaneItems.Images.Add(new Bitmap(16, 16));
		}

		public void AddPalette(SymbolPalette palette)
		{
			PaletteGroupView view = new PaletteGroupView(palette);
			view.Name = palette.Name;
			GroupBarItems.Add(new GroupBarItem(palette.Name, view));
		}
	}

	/// <summary>A panel holding a property grid.</summary>
	public class PropertyEditor : UserControl
	{
		public PropertyEditor()
		{
			PropertyGrid = new PropertyGrid { Dock = DockStyle.Fill };
			Controls.Add(PropertyGrid);
		}
		public PropertyGrid PropertyGrid { get; private set; }
	}

	/// <summary>A scaled-down picture of a diagram's page; clicking scrolls the diagram to that point.</summary>
	public class OverviewControl : Control
	{
		Diagram diagram;
		public OverviewControl() { SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true); }

		public Diagram Diagram
		{
			get { return diagram; }
			set
			{
				if (diagram != null) diagram.Paint -= DiagramPainted;
				diagram = value;
				if (diagram != null) diagram.Paint += DiagramPainted;
				Invalidate();
			}
		}

		void DiagramPainted(object sender, PaintEventArgs e) { Invalidate(); }

		float Scale(RectangleF page) { return Math.Min((Width - 4) / Math.Max(1f, page.Width), (Height - 4) / Math.Max(1f, page.Height)); }

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(SystemColors.AppWorkspace);
			if (diagram == null) return;
			RectangleF page = diagram.Model.Bounds;
			float k = Scale(page);
			if (k <= 0) return;
			e.Graphics.TranslateTransform(2, 2);
			e.Graphics.ScaleTransform(k, k);
			diagram.View.DrawModel(e.Graphics, false);
			e.Graphics.ResetTransform();
			float m = diagram.View.Magnification.Width / 100f;
			PointF tl = diagram.View.ClientToWorld(Point.Empty), br = diagram.View.ClientToWorld(new Point(diagram.ClientSize));
			e.Graphics.DrawRectangle(Pens.Red, 2 + tl.X * k, 2 + tl.Y * k, (br.X - tl.X) * k, (br.Y - tl.Y) * k);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (diagram == null) return;
			float k = Scale(diagram.Model.Bounds), m = diagram.View.Magnification.Width / 100f;
			if (k <= 0) return;
			diagram.AutoScrollPosition = new Point((int)((e.X - 2) / k * m) - diagram.ClientSize.Width / 2, (int)((e.Y - 2) / k * m) - diagram.ClientSize.Height / 2);
			diagram.Invalidate();
		}
	}
}
