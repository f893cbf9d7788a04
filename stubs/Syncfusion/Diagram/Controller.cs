// Stands in for Syncfusion Essential Diagram (Syncfusion.Windows.Forms.Diagram): commands with undo/redo,
// the controller (selection, hit-testing, tools, clipboard, text formatting) and the view (painting, grid,
// rulers, magnification, page settings). Written from the project's call sites.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Diagram
{
	public interface ICommand
	{
		bool Do(object cmdTarget);
		bool Undo();
	}

	/// <summary>Base of the node commands; cmdTarget is the controller (or the model).</summary>
	public abstract class Command : ICommand
	{
		public NodeCollection Nodes { get; } = new NodeCollection();
		internal Model model;
		public abstract bool Do(object cmdTarget);
		public abstract bool Undo();

		internal static Model ModelOf(object target)
		{
			DiagramController c = target as DiagramController;
			return c != null ? c.Model : target as Model;
		}

		/// <summary>Raises ConnectionsChanging, joins the connections, inserts the nodes (when reversed, one at a
		/// time, last first, keeping their names), raises ConnectionsChangeComplete.</summary>
		internal static bool Connect(Model m, NodeCollection insert, ConnectionCollection conns, bool reversed = false)
		{
			if (conns.Count > 0) m.RaiseConnections(true, new ConnectionCollectionEventArgs(CollectionExChangeType.ItemInserted, conns));
			foreach (Connection c in conns) c.Attach();
			if (insert.Count > 0 && !(reversed ? InsertReversed(m, insert) : m.InsertNodes(insert)))
			{
				foreach (Connection c in conns) c.Detach();
				return false;
			}
			if (conns.Count > 0) m.RaiseConnections(false, new ConnectionCollectionEventArgs(CollectionExChangeType.ItemInserted, conns));
			return true;
		}

		/// <summary>Raises ConnectionsChanging, removes the nodes while their connections still exist, then parts the connections.</summary>
		internal static bool Disconnect(Model m, NodeCollection remove, ConnectionCollection conns)
		{
			if (m != null && conns.Count > 0) m.RaiseConnections(true, new ConnectionCollectionEventArgs(CollectionExChangeType.ItemRemoved, conns));
			if (m != null && remove.Count > 0 && !m.RemoveNodes(remove)) return false;
			foreach (Connection c in conns) c.Detach();
			if (m != null && conns.Count > 0) m.RaiseConnections(false, new ConnectionCollectionEventArgs(CollectionExChangeType.ItemRemoved, conns));
			return true;
		}

		static bool InsertReversed(Model m, NodeCollection nodes)
		{
			for (int i = nodes.Count - 1; i >= 0; i--)
			{
				NodeCollection one = new NodeCollection();
				one.Add(nodes[i]);
				if (!m.InsertNodes(one, true)) return false;
			}
			return true;
		}

		internal static ConnectionCollection ConnectionsOf(NodeCollection nodes)
		{
			ConnectionCollection cc = new ConnectionCollection();
			foreach (INode n in nodes)
			{
				ConnectionCollection own = n is Link ? ((Link)n).Connections : n is Symbol ? ((Symbol)n).Connections : null;
				if (own != null) foreach (Connection c in own) if (!cc.Contains(c)) cc.Add(c);
			}
			return cc;
		}

		/// <summary>Keeps the connections whose link and symbol are both in the model or in the nodes.</summary>
		internal static ConnectionCollection Restorable(Model m, NodeCollection nodes, ConnectionCollection conns)
		{
			ConnectionCollection cc = new ConnectionCollection();
			foreach (Connection c in conns)
			{
				INode l = c.LinkEnd.Container, s = c.NodeEnd.Container;
				if ((nodes.Contains(l) || m.Nodes.Contains(l)) && (nodes.Contains(s) || m.Nodes.Contains(s))) cc.Add(c);
			}
			return cc;
		}
	}

	/// <summary>Inserts Nodes, first placing their common top-left corner at Location.</summary>
	public class InsertNodesCmd : Command
	{
		PointF location; bool place;
		ConnectionCollection saved;
		public PointF Location { get { return location; } set { location = value; place = true; } }

		public override bool Do(object cmdTarget)
		{
			model = ModelOf(cmdTarget) ?? model;
			if (place)
			{
				RectangleF u = RectangleF.Empty; bool any = false;
				foreach (Node n in Nodes) { RectangleF b = n.WorldBounds; u = any ? RectangleF.Union(u, b) : b; any = true; }
				foreach (Node n in Nodes) if (!(n is Link)) n.Offset(location.X - u.X, location.Y - u.Y);
				foreach (Node n in Nodes) { Link l = n as Link; if (l != null) { l.Offset(location.X - u.X, location.Y - u.Y); foreach (Connection c in l.Connections) c.Attach(); } }
				place = false;
			}
			ConnectionCollection conns = saved != null ? Restorable(model, Nodes, saved) : ConnectionsOf(Nodes);
			return Connect(model, Nodes, conns);
		}

		public override bool Undo()
		{
			saved = ConnectionsOf(Nodes);
			return Disconnect(model, Nodes, saved);
		}
	}

	/// <summary>Removes Nodes; links to removed symbols stay, parted from them. Undo puts the nodes back
	/// in the reverse order of their removal, so a node the model wants first (removed last) goes in first.</summary>
	public class RemoveNodesCmd : Command
	{
		ConnectionCollection saved;
		public override bool Do(object cmdTarget)
		{
			model = ModelOf(cmdTarget) ?? model;
			saved = ConnectionsOf(Nodes);
			return Disconnect(model, Nodes, saved);
		}
		public override bool Undo()
		{
			return Connect(model, Nodes, Restorable(model, Nodes, saved), true);
		}
	}

	/// <summary>Joins Link's tail to SourcePort and its head to TargetPort and puts the link into the model.</summary>
	public class LinkCmd : Command
	{
		public Link Link { get; set; }
		public Port SourcePort { get; set; }
		public Port TargetPort { get; set; }

		public override bool Do(object cmdTarget)
		{
			model = ModelOf(cmdTarget) ?? model;
			ConnectionCollection conns = new ConnectionCollection();
			if (SourcePort != null) conns.Add(new Connection(SourcePort, Link.TailPort));
			if (TargetPort != null) conns.Add(new Connection(Link.HeadPort, TargetPort));
			NodeCollection insert = new NodeCollection();
			if (Link.parent != model) insert.Add(Link);
			if (!Connect(model, insert, conns)) return false;
			return Link.parent == model;
		}

		/// <summary>Takes the link out of its model and parts its connections; works on a command that holds only Link.</summary>
		public override bool Undo()
		{
			Model m = Link.RootModel ?? model;
			NodeCollection remove = new NodeCollection();
			if (Link.parent != null && m != null) remove.Add(Link);
			return Disconnect(m, remove, (ConnectionCollection)Link.Connections.Clone());
		}
	}

	/// <summary>Moves Nodes by (X, Y) and raises NodeMoved.</summary>
	public class MoveCmd : Command
	{
		public MoveCmd(float dx, float dy) { X = dx; Y = dy; }
		public float X { get; set; }
		public float Y { get; set; }
		public override bool Do(object cmdTarget) { model = ModelOf(cmdTarget) ?? model; Move(X, Y); return true; }
		public override bool Undo() { Move(-X, -Y); return true; }
		void Move(float dx, float dy)
		{
			foreach (Node n in Nodes) if (!(n is Link)) n.Offset(dx, dy);
			foreach (Node n in Nodes)
			{
				Link l = n as Link;
				if (l == null) continue;
				l.Offset(dx, dy);
				foreach (Connection c in l.Connections) c.SymbolMoved(c.NodeEnd.Container as Symbol);
			}
			if (model == null) return;
			model.Modified = true;
			if (model.host != null) model.host.RaiseNodeMoved(new MoveEventArgs(Nodes));
			model.UpdateViews();
		}
	}

	/// <summary>Grows Nodes by (dw, dh) keeping the given corner in place.</summary>
	public class ResizeCmd : Command
	{
		readonly float dw, dh; readonly BoxPosition anchor;
		public ResizeCmd(float dw, float dh, BoxPosition anchor) { this.dw = dw; this.dh = dh; this.anchor = anchor; }
		public override bool Do(object cmdTarget) { model = ModelOf(cmdTarget) ?? model; Resize(dw, dh); return true; }
		public override bool Undo() { Resize(-dw, -dh); return true; }
		void Resize(float w, float h)
		{
			foreach (INode n in Nodes)
			{
				Shape s = n as Shape;
				if (s == null) continue;
				RectangleF b = s.Bounds;
				if (anchor != BoxPosition.TopLeft) b.Y -= h;
				b.Width += w; b.Height += h;
				s.Bounds = b;
			}
			if (model != null) { model.Modified = true; model.UpdateViews(); }
		}
	}

	/// <summary>Base controller: the selection and its change event.</summary>
	public class Controller
	{
		public event NodeCollectionEventHandler SelectionChanged;
		internal void RaiseSelectionChanged(NodeCollectionEventArgs e) { if (SelectionChanged != null) SelectionChanged(this, e); }
	}

	/// <summary>Selection list that reports every change to its controller.</summary>
	class SelectionCollection : NodeCollection
	{
		readonly Controller owner;
		NodeCollection cleared;
		internal SelectionCollection(Controller owner) { this.owner = owner; }
		NodeCollection One(object n) { NodeCollection nc = new NodeCollection(); nc.Add((INode)n); return nc; }
		protected override void OnInsertComplete(int index, object value) { owner.RaiseSelectionChanged(new NodeCollectionEventArgs(CollectionExChangeType.Insert, One(value))); }
		protected override void OnRemoveComplete(int index, object value) { owner.RaiseSelectionChanged(new NodeCollectionEventArgs(CollectionExChangeType.Remove, One(value))); }
		protected override void OnClear() { cleared = new NodeCollection(); cleared.Concat(this); }
		protected override void OnClearComplete() { if (cleared.Count > 0) owner.RaiseSelectionChanged(new NodeCollectionEventArgs(CollectionExChangeType.Remove, cleared)); }
	}

	/// <summary>Mouse/keyboard controller of a Diagram: selection, hit list, tools, commands with undo/redo stacks, clipboard.</summary>
	public class DiagramController : Controller
	{
		public class ToolEventArgs : EventArgs
		{
			internal ToolEventArgs(Tool tool) { Tool = tool; }
			public Tool Tool { get; private set; }
		}
		public delegate void ToolEventHandler(object sender, ToolEventArgs evtArgs);

		protected Stack undoStack = new Stack();
		protected Stack redoStack = new Stack();
		internal Controls.Diagram host;
		readonly Hashtable tools = new Hashtable();
		internal Tool activeTool;
		static ClipboardNodeCollection lastCopied;

		public DiagramController()
		{
			SelectionList = new SelectionCollection(this);
			NodesHit = new NodeCollection();
			TextFormatter = new TextFormatter(this);
			foreach (Tool t in new Tool[] { new SelectTool(), new PanTool(), new ZoomTool(), new RichTextTool(), new LinkTool() })
			{
				t.controller = this;
				tools[t.Name] = t;
			}
			activeTool = (Tool)tools["SelectTool"];
			activeTool.Active = true;
		}

		public event ToolEventHandler ToolActivate;
		public event ToolEventHandler ToolDeactivate;

		public Model Model { get { return host != null ? host.Model : null; } }
		public View View { get { return host != null ? host.View : null; } }
		public NodeCollection SelectionList { get; private set; }
		/// <summary>The top-level node under the last mouse position (First), or empty.</summary>
		public NodeCollection NodesHit { get; private set; }
		public TextFormatter TextFormatter { get; private set; }
		public int MaxHistory { get; set; } = 256;

		public bool ExecuteCommand(ICommand cmd)
		{
			redoStack.Clear();
			bool ok = cmd.Do(this);
			if (ok)
			{
				undoStack.Push(cmd);
				if (undoStack.Count > MaxHistory)
				{
					object[] keep = undoStack.ToArray();
					undoStack.Clear();
					for (int i = MaxHistory - 1; i >= 0; i--) undoStack.Push(keep[i]);
				}
			}
			Invalidate();
			return ok;
		}

		public virtual bool UndoCommand()
		{
			if (undoStack.Count == 0) return false;
			ICommand cmd = (ICommand)undoStack.Pop();
			bool ok = cmd.Undo();
			redoStack.Push(cmd);
			SelectionList.Clear();
			Invalidate();
			return ok;
		}

		public virtual bool RedoCommand()
		{
			if (redoStack.Count == 0) return false;
			ICommand cmd = (ICommand)redoStack.Pop();
			bool ok = cmd.Do(this);
			if (ok) undoStack.Push(cmd);
			Invalidate();
			return ok;
		}

		internal void Invalidate() { if (host != null) host.Invalidate(); }

		public Tool GetTool(string toolName) { return (Tool)tools[toolName]; }

		public void ActivateTool(string toolName) { Tool t = GetTool(toolName); if (t != null) ActivateTool(t); }

		public void ActivateTool(Tool tool)
		{
			if (tool.Active) return;
			Tool old = activeTool;
			if (old != null && old.Active)
			{
				old.Active = false;
				if (ToolDeactivate != null) ToolDeactivate(this, new ToolEventArgs(old));
			}
			activeTool = tool;
			tool.Active = true;
			if (host != null) host.Cursor = tool.Cursor;
			if (ToolActivate != null) ToolActivate(this, new ToolEventArgs(tool));
		}

		/// <summary>Switches the tool off; the select tool takes over.</summary>
		public void DeactivateTool(Tool tool)
		{
			if (!tool.Active) return;
			tool.Active = false;
			tool.Reset();
			if (ToolDeactivate != null) ToolDeactivate(this, new ToolEventArgs(tool));
			Tool select = GetTool("SelectTool");
			if (tool != select) ActivateTool(select);
			Invalidate();
		}

		internal void UpdateHit(PointF world)
		{
			NodesHit.Clear();
			INode n = HitNode(world);
			if (n != null) NodesHit.Add(n);
		}

		/// <summary>Topmost top-level node at a world point; links are hit only where no other node is.</summary>
		internal Node HitNode(PointF w)
		{
			Model m = Model;
			if (m == null) return null;
			for (int i = m.Nodes.Count - 1; i >= 0; i--)
			{
				Node n = (Node)m.Nodes[i];
				if (!(n is Link) && n.Visible && n.HitTest(w)) return n;
			}
			for (int i = m.Nodes.Count - 1; i >= 0; i--)
			{
				Node n = (Node)m.Nodes[i];
				if (n is Link && n.Visible && n.HitTest(w)) return n;
			}
			return null;
		}

		protected internal virtual void OnMouseDown(object sender, MouseEventArgs evtArgs)
		{
			if (host == null) return;
			PointF w = View.ClientToWorld(evtArgs.Location);
			UpdateHit(w);
			activeTool.MouseDown(evtArgs, w);
		}
		protected internal virtual void OnMouseMove(object sender, MouseEventArgs evtArgs) { if (host != null) activeTool.MouseMove(evtArgs, View.ClientToWorld(evtArgs.Location)); }
		protected internal virtual void OnMouseUp(object sender, MouseEventArgs evtArgs) { if (host != null) activeTool.MouseUp(evtArgs, View.ClientToWorld(evtArgs.Location)); }
		protected internal virtual void OnClick(object sender, EventArgs evtArgs) { }

		public void SelectAll()
		{
			SelectionList.Clear();
			if (Model != null) foreach (INode n in Model.Nodes) SelectionList.Add(n);
		}

		/// <summary>Removes the selected nodes through a RemoveNodesCmd.</summary>
		public void Delete()
		{
			if (SelectionList.Count == 0) return;
			RemoveNodesCmd cmd = new RemoveNodesCmd();
			cmd.Nodes.Concat(SelectionList);
			SelectionList.Clear();
			ExecuteCommand(cmd);
		}

		public virtual bool CanCopy { get { return SelectionList.Count > 0; } }
		public virtual bool CanCut { get { return SelectionList.Count > 0; } }
		public virtual bool CanPaste { get { bool system; return ClipboardNodes(out system) != null; } }

		public virtual void Copy() { CopySelection(); }

		public virtual void Cut()
		{
			CopySelection();
			Delete();
		}

		/// <summary>Inserts a fresh copy of the clipboard nodes 12 units down and right, and selects it.</summary>
		public virtual void Paste()
		{
			bool system;
			ClipboardNodeCollection clip = ClipboardNodes(out system);
			if (clip == null || clip.Count == 0) return;
			NodeCollection copies = CopyGraph(clip);
			if (!system)
			{
				// Mono's clipboard keeps text formats only, so the project never saw (and cleaned) this
				// in-process copy: links whose two ends were not both copied are left out, as its Paste does.
				NodeCollection kept = new NodeCollection();
				foreach (INode n in copies) if (!(n is Link) || ((Link)n).Connections.Count == 2) kept.Add(n);
				copies = kept;
			}
			InsertNodesCmd cmd = new InsertNodesCmd();
			cmd.Nodes.Concat(copies);
			RectangleF u = RectangleF.Empty; bool any = false;
			foreach (Node n in copies) { RectangleF b = n.WorldBounds; u = any ? RectangleF.Union(u, b) : b; any = true; }
			cmd.Location = new PointF(u.X + 12, u.Y + 12);
			if (ExecuteCommand(cmd))
			{
				SelectionList.Clear();
				foreach (INode n in copies) if (((Node)n).parent != null) SelectionList.Add(n);
			}
		}

		void CopySelection()
		{
			ClipboardNodeCollection clip = new ClipboardNodeCollection();
			clip.Concat(CopyGraph(SelectionList));
			lastCopied = clip;
			try { Clipboard.SetDataObject(clip, false); } catch (Exception) { }
		}

		static ClipboardNodeCollection ClipboardNodes(out bool system)
		{
			system = true;
			try
			{
				IDataObject d = Clipboard.GetDataObject();
				if (d != null && d.GetDataPresent(typeof(ClipboardNodeCollection)))
					return d.GetData(typeof(ClipboardNodeCollection)) as ClipboardNodeCollection;
			}
			catch (Exception) { }
			system = false;
			return lastCopied;
		}

		/// <summary>Clones the nodes; a link is joined to the copies of its end symbols when these are copied too.</summary>
		internal static NodeCollection CopyGraph(NodeCollection src)
		{
			Hashtable map = new Hashtable();
			NodeCollection result = new NodeCollection();
			foreach (INode n in src) if (!(n is Link)) map[n] = ((Node)n).Clone();
			foreach (INode n in src)
			{
				Link l = n as Link;
				if (l == null) { result.Add((INode)map[n]); continue; }
				Link copy = (Link)l.Clone();
				foreach (Connection c in l.Connections)
				{
					Symbol s = map[c.NodeEnd.Container] as Symbol;
					if (s == null) continue;
					Port p = null;
					foreach (Port q in s.Ports) if (q.Name == c.NodeEnd.Name) { p = q; break; }
					if (p == null) continue;
					Connection nc = c.LinkEnd == l.TailPort ? new Connection(p, copy.TailPort) : new Connection(copy.HeadPort, p);
					nc.Attach();
				}
				result.Add(copy);
			}
			return result;
		}
	}

	/// <summary>Formatting of the single selected RichTextNode (or of the text being edited in it).</summary>
	public class TextFormatter
	{
		readonly DiagramController owner;
		internal TextFormatter(DiagramController owner) { this.owner = owner; }

		RichTextNode Target { get { return owner.SelectionList.Count == 1 ? owner.SelectionList[0] as RichTextNode : null; } }

		T Read<T>(Func<RichTextBox, T> get, T none)
		{
			RichTextNode n = Target;
			if (n == null) return none;
			RichTextBox edit = owner.host != null ? owner.host.EditorFor(n) : null;
			if (edit != null) return get(edit);
			using (RichTextBox box = Load(n)) return get(box);
		}

		void Write(Action<RichTextBox> set)
		{
			RichTextNode n = Target;
			if (n == null) return;
			RichTextBox edit = owner.host != null ? owner.host.EditorFor(n) : null;
			if (edit != null) { set(edit); return; }
			using (RichTextBox box = Load(n))
			{
				set(box);
				n.RichText = box.Rtf;
				n.Text = box.Text;
			}
			if (owner.Model != null) owner.Model.Modified = true;
			owner.Invalidate();
		}

		static RichTextBox Load(RichTextNode n)
		{
			RichTextBox box = new RichTextBox();
			IntPtr handle = box.Handle;	// the selection only spans the text once the box has a handle
			try { box.Rtf = n.RichText; } catch (Exception) { box.Text = n.Text ?? ""; }
			box.Select(0, box.TextLength);
			return box;
		}

		static Font FontOf(RichTextBox b) { return b.SelectionFont ?? b.Font; }
		static void Style(RichTextBox b, FontStyle s, bool on)
		{
			Font f = FontOf(b);
			b.SelectionFont = new Font(f, on ? f.Style | s : f.Style & ~s);
		}

		public bool Bold { get { return Read(b => FontOf(b).Bold, false); } set { Write(b => Style(b, FontStyle.Bold, value)); } }
		public bool Italic { get { return Read(b => FontOf(b).Italic, false); } set { Write(b => Style(b, FontStyle.Italic, value)); } }
		public bool Underline { get { return Read(b => FontOf(b).Underline, false); } set { Write(b => Style(b, FontStyle.Underline, value)); } }
		public string FontFamily
		{
			get { return Read(b => FontOf(b).FontFamily.Name, null); }
			set { Write(b => { Font f = FontOf(b); b.SelectionFont = new Font(value, f.SizeInPoints, f.Style); }); }
		}
		public float PointSize
		{
			get { return Read(b => FontOf(b).SizeInPoints, 0f); }
			set { Write(b => { Font f = FontOf(b); b.SelectionFont = new Font(f.FontFamily, value, f.Style); }); }
		}
		public StringAlignment HorizontalAlignment
		{
			get { return Read(b => b.SelectionAlignment == System.Windows.Forms.HorizontalAlignment.Center ? StringAlignment.Center : b.SelectionAlignment == System.Windows.Forms.HorizontalAlignment.Right ? StringAlignment.Far : StringAlignment.Near, StringAlignment.Near); }
			set { Write(b => b.SelectionAlignment = value == StringAlignment.Center ? System.Windows.Forms.HorizontalAlignment.Center : value == StringAlignment.Far ? System.Windows.Forms.HorizontalAlignment.Right : System.Windows.Forms.HorizontalAlignment.Left); }
		}
		public bool Subscript { get { return Read(b => b.SelectionCharOffset < 0, false); } set { Write(b => b.SelectionCharOffset = value ? -4 : 0); } }
		public bool Superscript { get { return Read(b => b.SelectionCharOffset > 0, false); } set { Write(b => b.SelectionCharOffset = value ? 4 : 0); } }
		public Color TextColor { get { return Read(b => b.SelectionColor, Color.Black); } set { Write(b => b.SelectionColor = value); } }
	}

	/// <summary>A mouse tool; ToString gives the full class name, whose last part is the tool's name.</summary>
	public class Tool
	{
		internal DiagramController controller;
		public string Name { get { return GetType().Name; } }
		public bool Active { get; internal set; }
		internal virtual Cursor Cursor { get { return Cursors.Default; } }
		internal virtual void MouseDown(MouseEventArgs e, PointF w) { }
		internal virtual void MouseMove(MouseEventArgs e, PointF w) { }
		internal virtual void MouseUp(MouseEventArgs e, PointF w) { }
		internal virtual void Paint(Graphics g) { }
		internal virtual void Reset() { }
	}

	/// <summary>Click to select (Ctrl/Shift add), drag to move the selection, drag on empty canvas to select by rectangle.</summary>
	public class SelectTool : Tool
	{
		PointF start, cur; bool dragging, banding;
		readonly NodeCollection moving = new NodeCollection();

		internal override void MouseDown(MouseEventArgs e, PointF w)
		{
			if (e.Button != MouseButtons.Left) return;
			NodeCollection sel = controller.SelectionList;
			Node hit = controller.HitNode(w);
			bool add = (Control.ModifierKeys & (Keys.Control | Keys.Shift)) != 0;
			start = cur = w;
			if (hit != null && hit.EditStyle.AllowSelect)
			{
				if (add) { if (sel.Contains(hit)) sel.Remove(hit); else sel.Add(hit); }
				else if (!sel.Contains(hit)) { sel.Clear(); sel.Add(hit); }
				moving.Clear();
				foreach (INode n in sel) if (((Node)n).EditStyle.AllowMove) moving.Add(n);
				dragging = sel.Contains(hit) && moving.Count > 0;
			}
			else
			{
				if (!add) sel.Clear();
				banding = true;
			}
			controller.Invalidate();
		}

		internal override void MouseMove(MouseEventArgs e, PointF w)
		{
			if (!dragging && !banding) return;
			cur = w;
			controller.Invalidate();
		}

		internal override void MouseUp(MouseEventArgs e, PointF w)
		{
			cur = w;
			if (dragging && (Math.Abs(cur.X - start.X) + Math.Abs(cur.Y - start.Y)) > 1f)
			{
				MoveCmd cmd = new MoveCmd(cur.X - start.X, cur.Y - start.Y);
				cmd.Nodes.Concat(moving);
				controller.ExecuteCommand(cmd);
			}
			else if (banding)
			{
				RectangleF r = RectangleF.FromLTRB(Math.Min(start.X, cur.X), Math.Min(start.Y, cur.Y), Math.Max(start.X, cur.X), Math.Max(start.Y, cur.Y));
				if (r.Width > 1 || r.Height > 1)
					foreach (INode n in controller.Model.Nodes)
						if (r.Contains(((Node)n).WorldBounds) && !controller.SelectionList.Contains(n)) controller.SelectionList.Add(n);
			}
			Reset();
			controller.Invalidate();
		}

		internal override void Reset() { dragging = banding = false; moving.Clear(); }

		internal override void Paint(Graphics g)
		{
			using (Pen p = new Pen(Color.Black, 0f) { DashStyle = DashStyle.Dash })
			{
				if (dragging)
					foreach (INode n in moving)
					{
						RectangleF b = ((Node)n).WorldBounds;
						g.DrawRectangle(p, b.X + cur.X - start.X, b.Y + cur.Y - start.Y, b.Width, b.Height);
					}
				if (banding)
					g.DrawRectangle(p, Math.Min(start.X, cur.X), Math.Min(start.Y, cur.Y), Math.Abs(cur.X - start.X), Math.Abs(cur.Y - start.Y));
			}
		}
	}

	/// <summary>Drag from one port to another to link them through a LinkCmd; the tool then hands back to the select tool.</summary>
	public class LinkTool : Tool
	{
		Port from; PointF cur;
		public LinkFactory LinkFactory { get; set; }
		internal override Cursor Cursor { get { return Cursors.Cross; } }

		internal override void MouseDown(MouseEventArgs e, PointF w)
		{
			if (e.Button != MouseButtons.Left) return;
			from = controller.View.PortAtWorld(w);
			cur = w;
		}
		internal override void MouseMove(MouseEventArgs e, PointF w) { if (from != null) { cur = w; controller.Invalidate(); } }
		internal override void MouseUp(MouseEventArgs e, PointF w)
		{
			Port start = from;
			from = null;
			if (start == null) return;
			Port to = controller.View.PortAtWorld(w);
			if (to != null && to != start)
			{
				PointF[] pts = new PointF[] { start.WorldLocation, to.WorldLocation };
				Link link = LinkFactory != null ? LinkFactory(pts) : new Link(pts);
				LinkCmd cmd = new LinkCmd();
				cmd.Link = link;
				cmd.SourcePort = start;
				cmd.TargetPort = to;
				controller.ExecuteCommand(cmd);
			}
			controller.DeactivateTool(this);
		}
		internal override void Reset() { from = null; }
		internal override void Paint(Graphics g)
		{
			if (from == null) return;
			using (Pen p = new Pen(Color.Black, 0f) { DashStyle = DashStyle.Dash }) g.DrawLine(p, from.WorldLocation, cur);
		}
	}

	/// <summary>Drag to scroll the canvas.</summary>
	public class PanTool : Tool
	{
		System.Drawing.Point down, scroll; bool panning;
		internal override Cursor Cursor { get { return Cursors.Hand; } }
		internal override void MouseDown(MouseEventArgs e, PointF w)
		{
			panning = e.Button == MouseButtons.Left;
			down = Control.MousePosition;
			scroll = controller.host.AutoScrollPosition;
		}
		internal override void MouseMove(MouseEventArgs e, PointF w)
		{
			if (!panning) return;
			System.Drawing.Point p = Control.MousePosition;
			controller.host.AutoScrollPosition = new System.Drawing.Point(-scroll.X - (p.X - down.X), -scroll.Y - (p.Y - down.Y));
			controller.Invalidate();
		}
		internal override void MouseUp(MouseEventArgs e, PointF w) { panning = false; }
		internal override void Reset() { panning = false; }
	}

	/// <summary>Left click zooms in by a quarter, right click zooms out.</summary>
	public class ZoomTool : Tool
	{
		internal override Cursor Cursor { get { return Cursors.SizeAll; } }
		internal override void MouseUp(MouseEventArgs e, PointF w)
		{
			View v = controller.View;
			int m = v.Magnification.Width;
			if (e.Button == MouseButtons.Left) m = Math.Min(800, m * 5 / 4);
			else if (e.Button == MouseButtons.Right) m = Math.Max(10, m * 4 / 5);
			else return;
			v.Magnification = new Size(m, m);
		}
	}

	/// <summary>Click to place a RichTextNode holding DefaultText.</summary>
	public class RichTextTool : Tool
	{
		public string DefaultText { get; set; }
		internal override Cursor Cursor { get { return Cursors.IBeam; } }
		internal override void MouseUp(MouseEventArgs e, PointF w)
		{
			if (e.Button != MouseButtons.Left) return;
			RichTextNode n = new RichTextNode(DefaultText ?? "{\\rtf1 }");
			InsertNodesCmd cmd = new InsertNodesCmd();
			cmd.Nodes.Add(n);
			cmd.Location = w;
			if (controller.ExecuteCommand(cmd)) { controller.SelectionList.Clear(); controller.SelectionList.Add(n); }
			controller.DeactivateTool(this);
		}
	}

	public enum GridStyle { Line }
	public enum MeasurementsUnit { Inch }

	public class ViewGrid
	{
		internal View view;
		bool visible = true;
		public bool Visible { get { return visible; } set { visible = value; if (view != null) view.Refresh(); } }
		public Color Color { get; set; } = Color.LightGray;
		public DashStyle DashStyle { get; set; } = DashStyle.Dot;
		public GridStyle GridStyle { get; set; }
		public float HorizontalSpacing { get; set; } = 12f;
		public float VerticalSpacing { get; set; } = 12f;
	}

	public class ViewRuler
	{
		public bool Visible { get; set; }
	}

	public class PrintZoomInfo
	{
		public int SheetsAcross { get; set; } = 1;
		public int SheetsDown { get; set; } = 1;
		public bool UsePrintingZoom { get; set; }
	}

	public class ViewMagnificationEventArgs : EventArgs { }
	public delegate void ViewMagnificationEventHandler(object sender, ViewMagnificationEventArgs evtArgs);

	/// <summary>
	/// Paints a model on its Diagram. World units are drawn at Magnification percent; view units are device
	/// pixels, placed below/right of the rulers and shifted by the scroll position.
	/// </summary>
	public class View
	{
		internal Controls.Diagram host;
		internal Model model;
		Size magnification = new Size(100, 100);
		PageSettings pageSettings;
		const int RulerSize = 20;

		public View()
		{
			Grid = new ViewGrid();
			Grid.view = this;
		}

		public ViewGrid Grid { get; private set; }
		public ViewRuler HorizontalRuler { get; } = new ViewRuler();
		public ViewRuler VerticalRuler { get; } = new ViewRuler();
		public Color BackgroundColor { get; set; } = SystemColors.AppWorkspace;
		public Model Model { get { return model; } }
		public PrintZoomInfo PrintZoom { get; } = new PrintZoomInfo();
		public MeasurementsUnit RulerUnits { get; set; }
		public event ViewMagnificationEventHandler MagnificationChanged;

		public PageSettings PageSettings { get { return pageSettings ?? (pageSettings = new PageSettings()); } }

		/// <summary>Zoom in percent (width and height).</summary>
		public Size Magnification
		{
			get { return magnification; }
			set
			{
				if (value.Width <= 0 || value == magnification) return;
				magnification = value;
				if (host != null) host.UpdateScroll();
				Refresh();
				if (MagnificationChanged != null) MagnificationChanged(this, new ViewMagnificationEventArgs());
			}
		}

		float Mag { get { return magnification.Width / 100f; } }
		internal PointF Origin
		{
			get
			{
				System.Drawing.Point s = host != null ? host.AutoScrollPosition : System.Drawing.Point.Empty;
				return new PointF((VerticalRuler.Visible ? RulerSize : 0) + s.X, (HorizontalRuler.Visible ? RulerSize : 0) + s.Y);
			}
		}

		public System.Drawing.Point ViewToDevice(PointF pt) { return System.Drawing.Point.Round(pt); }
		public System.Drawing.Rectangle ViewToDevice(RectangleF rect) { return System.Drawing.Rectangle.Round(rect); }
		public RectangleF WorldToView(RectangleF rect) { float m = Mag; return new RectangleF(rect.X * m, rect.Y * m, rect.Width * m, rect.Height * m); }

		internal PointF ClientToWorld(System.Drawing.Point p) { PointF o = Origin; return new PointF((p.X - o.X) / Mag, (p.Y - o.Y) / Mag); }
		internal System.Drawing.Rectangle WorldToClient(RectangleF r)
		{
			System.Drawing.Rectangle d = ViewToDevice(WorldToView(r));
			PointF o = Origin;
			d.Offset((int)o.X, (int)o.Y);
			return d;
		}

		/// <summary>The enabled, visible port at a client point.</summary>
		public Port GetPortAt(System.Drawing.Point pt, PortTypeFlag flags) { return PortAtWorld(ClientToWorld(pt)); }

		internal Port PortAtWorld(PointF w)
		{
			if (model == null) return null;
			float r = 5f / Mag;
			for (int i = model.Nodes.Count - 1; i >= 0; i--)
			{
				Symbol s = model.Nodes[i] as Symbol;
				if (s == null) continue;
				foreach (Port p in s.Ports)
				{
					if (!p.Visible || !p.Enabled) continue;
					PointF q = p.WorldLocation;
					if (Math.Abs(q.X - w.X) <= r && Math.Abs(q.Y - w.Y) <= r) return p;
				}
			}
			return null;
		}

		public void Refresh() { if (host != null) host.Invalidate(true); }
		public void Update(bool now) { if (host != null) { host.Invalidate(true); if (now) host.Update(); } }

		/// <summary>Outlines a selected node; returns whether it drew.</summary>
		protected virtual bool DrawSelectOutline(Graphics grfx, INode node, bool isAnchor)
		{
			Node n = node as Node;
			if (n == null) return false;
			using (Pen p = new Pen(isAnchor ? Color.Blue : Color.DarkBlue, 1f) { DashStyle = DashStyle.Dash })
				grfx.DrawRectangle(p, ViewToDevice(WorldToView(n.WorldBounds)));
			return true;
		}

		/// <summary>Page, grid and nodes in world units on a graphics already scaled to the world.</summary>
		internal void DrawModel(Graphics g, bool grid)
		{
			RectangleF page = model.Bounds;
			using (Brush b = new SolidBrush(model.BackgroundStyle.Color)) g.FillRectangle(b, page);
			if (Grid.Visible && grid && Grid.HorizontalSpacing > 1 && Grid.VerticalSpacing > 1)
				using (Pen p = new Pen(Grid.Color, 0f) { DashStyle = Grid.DashStyle })
				{
					for (float x = page.X; x <= page.Right; x += Grid.HorizontalSpacing) g.DrawLine(p, x, page.Y, x, page.Bottom);
					for (float y = page.Y; y <= page.Bottom; y += Grid.VerticalSpacing) g.DrawLine(p, page.X, y, page.Right, y);
				}
			foreach (Node n in model.Nodes) if (n is Link) n.Draw(g);
			foreach (Node n in model.Nodes) if (!(n is Link)) n.Draw(g);
		}

		internal void Paint(Graphics g, System.Drawing.Size client, DiagramController controller)
		{
			g.Clear(BackgroundColor);
			if (model == null) return;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			PointF o = Origin;
			GraphicsState st = g.Save();
			g.TranslateTransform(o.X, o.Y);
			g.ScaleTransform(Mag, Mag);
			DrawModel(g, true);
			controller.activeTool.Paint(g);
			g.Restore(st);
			st = g.Save();
			g.TranslateTransform(o.X, o.Y);
			for (int i = 0; i < controller.SelectionList.Count; i++) DrawSelectOutline(g, controller.SelectionList[i], i == 0);
			g.Restore(st);
			DrawRulers(g, client, o);
		}

		void DrawRulers(Graphics g, System.Drawing.Size client, PointF o)
		{
			float step = 100f * Mag;
			using (Font f = new Font(FontFamily.GenericSansSerif, 7f))
			{
				if (HorizontalRuler.Visible)
				{
					g.FillRectangle(SystemBrushes.Control, 0, 0, client.Width, RulerSize);
					for (int i = 0; o.X + i * step < client.Width; i++)
					{
						float x = o.X + i * step;
						g.DrawLine(SystemPens.ControlDarkDark, x, RulerSize / 2, x, RulerSize);
						g.DrawString((i * 100).ToString(), f, SystemBrushes.ControlText, x + 2, 0);
					}
				}
				if (VerticalRuler.Visible)
				{
					g.FillRectangle(SystemBrushes.Control, 0, 0, RulerSize, client.Height);
					for (int i = 0; o.Y + i * step < client.Height; i++)
					{
						float y = o.Y + i * step;
						g.DrawLine(SystemPens.ControlDarkDark, RulerSize / 2, y, RulerSize, y);
						g.DrawString((i * 100).ToString(), f, SystemBrushes.ControlText, 0, y + 2);
					}
				}
			}
		}
	}
}
