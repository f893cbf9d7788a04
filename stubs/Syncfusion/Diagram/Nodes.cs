// Stands in for Syncfusion Essential Diagram (Syncfusion.Windows.Forms.Diagram): the node model.
// Nodes, shapes, groups and symbols, ports, labels, links with their connections, and the model that
// names its nodes and raises the insert/remove events the project handles. Written from the project's
// call sites, plain GDI+ drawing.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Diagram
{
	public enum CollectionExChangeType { Insert, Remove, ItemInserted, ItemRemoved, Clear, Add, Modify }
	public enum BoxPosition { TopLeft, BottomLeft, Bottom, BottomCenter }
	public enum ControlNodeEventInfo { Add, Activate }
	public enum ActivateStyle { }
	public enum PortTypeFlag { All }

	public interface INode
	{
		string Name { get; set; }
		string FullName { get; }
		INode Parent { get; }
	}

	public interface INodeCollection : IEnumerable
	{
		int Count { get; }
	}

	public interface IBounds2DF
	{
		RectangleF Bounds { get; set; }
	}

	public interface ILabelContainer
	{
		LabelCollection Labels { get; }
	}

	public class EditStyleInfo
	{
		public bool AllowMove { get; set; } = true;
		public bool AllowResize { get; set; } = true;
		public bool AllowRotate { get; set; } = true;
		public bool AllowSelect { get; set; } = true;
		public bool Enabled { get; set; } = true;
		internal void CopyFrom(EditStyleInfo s) { AllowMove = s.AllowMove; AllowResize = s.AllowResize; AllowRotate = s.AllowRotate; AllowSelect = s.AllowSelect; Enabled = s.Enabled; }
	}

	public class FillStyleInfo
	{
		internal bool colorSet;
		Color color = Color.White;
		public Color Color { get { return color; } set { color = value; colorSet = true; } }
		public Color ForeColor { get; set; } = Color.Black;
		internal void CopyFrom(FillStyleInfo s) { color = s.color; colorSet = s.colorSet; ForeColor = s.ForeColor; }
	}

	public class LineStyleInfo
	{
		public Color LineColor { get; set; } = Color.Black;
		public float LineWidth { get; set; } = 1f;
		internal void CopyFrom(LineStyleInfo s) { LineColor = s.LineColor; LineWidth = s.LineWidth; }
	}

	public class ShadowStyleInfo
	{
		/// <summary>
		/// Only stored: no Draw method in this stub reads it, so a shape with a visible shadow is
		/// drawn without one, unlike in Syncfusion.
		/// </summary>
		public bool Visible { get; set; }
	}

	public class BackgroundStyleInfo
	{
		public Color Color { get; set; } = Color.White;
		public Color ForeColor { get; set; } = Color.White;
	}

	public class BorderStyleInfo
	{
		public Color BorderColor { get; set; } = Color.Black;
		public int BorderWidth { get; set; } = 1;
		public bool ShowBorder { get; set; }
	}

	public class FontStyleInfo
	{
		public string Family { get; set; } = "Arial";
		public float Size { get; set; } = 8f;
		public float PointSize { get { return Size; } set { Size = value; } }
		public bool Bold { get; set; }
		public bool Italic { get; set; }
		internal Font CreateFont()
		{
			FontStyle st = (Bold ? FontStyle.Bold : FontStyle.Regular) | (Italic ? FontStyle.Italic : FontStyle.Regular);
			try { return new Font(Family, Size > 0 ? Size : 8f, st); } catch { return new Font(FontFamily.GenericSansSerif, 8f, st); }
		}
		internal void CopyFrom(FontStyleInfo s) { Family = s.Family; Size = s.Size; Bold = s.Bold; Italic = s.Italic; }
	}

	/// <summary>Base of every diagram element: name, parent, edit flags and a place in the model's name table.</summary>
	[Serializable]
	public abstract class Node : INode, ICloneable, ISerializable
	{
		string name;
		internal Node parent;

		protected Node() { }
		protected Node(Node src)
		{
			name = src.name;
			Visible = src.Visible;
			Enabled = src.Enabled;
			EditStyle.CopyFrom(src.EditStyle);
		}
		protected Node(SerializationInfo info, StreamingContext context)
		{
			name = info.GetString("Name");
		}

		public string Name
		{
			get { return name; }
			set
			{
				if (name == value) return;
				Model m = parent as Model;
				if (m != null) m.Renamed(this, name, value);
				name = value;
			}
		}

		/// <summary>Parent's FullName + "." + Name; the model itself is "Model".</summary>
		public string FullName { get { return parent == null ? name : parent.FullName + "." + name; } }
		public INode Parent { get { return parent; } }
		public bool Visible { get; set; } = true;
		public bool Enabled { get; set; } = true;
		public EditStyleInfo EditStyle { get { return editStyle; } }
		EditStyleInfo editStyle = new EditStyleInfo();
		internal void NewEditStyle() { EditStyleInfo e = new EditStyleInfo(); e.CopyFrom(editStyle); editStyle = e; }

		internal Model RootModel
		{
			get { Node n = this; while (n.parent != null) n = n.parent; return n as Model; }
		}

		protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Name", name);
		}
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) { GetObjectData(info, context); }

		public abstract object Clone();

		/// <summary>Bounds in world coordinates (used for hit tests and selection).</summary>
		internal virtual RectangleF WorldBounds { get { return RectangleF.Empty; } }
		internal virtual void Draw(Graphics g) { }
		internal virtual bool HitTest(PointF world) { return WorldBounds.Contains(world); }
		internal virtual void Offset(float dx, float dy) { }
		internal PointF ParentToWorld(PointF p) { return parent is Group ? ((Group)parent).LocalToWorld(p) : p; }
	}

	/// <summary>A node with a rectangle in its parent's coordinates and fill/line styles.</summary>
	[Serializable]
	public abstract class Shape : Node, IBounds2DF
	{
		internal RectangleF rect;
		protected Shape() { }
		protected Shape(Shape src) : base(src)
		{
			rect = src.rect;
			FillStyle.CopyFrom(src.FillStyle);
			LineStyle.CopyFrom(src.LineStyle);
			ShadowStyle.Visible = src.ShadowStyle.Visible;
		}
		protected Shape(SerializationInfo info, StreamingContext context) : base(info, context) { }

		public FillStyleInfo FillStyle { get; } = new FillStyleInfo();
		public LineStyleInfo LineStyle { get; } = new LineStyleInfo();
		public ShadowStyleInfo ShadowStyle { get; } = new ShadowStyleInfo();

		public virtual RectangleF Bounds { get { return rect; } set { rect = value; Changed(); } }
		public float X { get { return Bounds.X; } set { RectangleF b = Bounds; Offset(value - b.X, 0); } }
		public float Y { get { return Bounds.Y; } set { RectangleF b = Bounds; Offset(0, value - b.Y); } }
		public float Width { get { return Bounds.Width; } set { RectangleF b = Bounds; b.Width = value; Bounds = b; } }
		public float Height { get { return Bounds.Height; } set { RectangleF b = Bounds; b.Height = value; Bounds = b; } }

		internal override void Offset(float dx, float dy) { rect.Offset(dx, dy); Changed(); }
		internal virtual void Changed() { }

		internal override RectangleF WorldBounds
		{
			get
			{
				RectangleF b = Bounds;
				PointF a = ParentToWorld(b.Location), c = ParentToWorld(new PointF(b.Right, b.Bottom));
				return RectangleF.FromLTRB(Math.Min(a.X, c.X), Math.Min(a.Y, c.Y), Math.Max(a.X, c.X), Math.Max(a.Y, c.Y));
			}
		}

		internal Color EffectiveFill
		{
			get
			{
				if (FillStyle.colorSet) return FillStyle.Color;
				Shape p = parent as Shape;
				return p != null && p.FillStyle.colorSet ? p.FillStyle.Color : FillStyle.Color;
			}
		}
	}

	/// <summary>A filled rectangle (symbol body).</summary>
	[Serializable]
	public class Rectangle : Shape
	{
		public Rectangle(float x, float y, float width, float height) { rect = new RectangleF(x, y, width, height); }
		protected Rectangle(Rectangle src) : base(src) { }
		public override object Clone() { return new Rectangle(this); }
		internal override void Draw(Graphics g)
		{
			if (!Visible) return;
			if (FillStyle.ForeColor != Color.Transparent)
				using (Brush b = new SolidBrush(EffectiveFill)) g.FillRectangle(b, rect);
			if (LineStyle.LineWidth > 0)
				using (Pen p = new Pen(LineStyle.LineColor, LineStyle.LineWidth)) g.DrawRectangle(p, rect.X, rect.Y, rect.Width, rect.Height);
		}
	}

	/// <summary>Plain text in a box.</summary>
	[Serializable]
	public class TextNode : Shape
	{
		public TextNode(string text) { Text = text; rect = new RectangleF(0, 0, 60, 14); }
		protected TextNode(TextNode src) : base(src)
		{
			Text = src.Text;
			FontStyle.CopyFrom(src.FontStyle);
			HorizontalAlignment = src.HorizontalAlignment;
			BackgroundStyle.Color = src.BackgroundStyle.Color;
			BackgroundStyle.ForeColor = src.BackgroundStyle.ForeColor;
		}
		public override object Clone() { return new TextNode(this); }
		public string Text { get; set; }
		public FontStyleInfo FontStyle { get; } = new FontStyleInfo();
		public StringAlignment HorizontalAlignment { get; set; } = StringAlignment.Near;
		public BackgroundStyleInfo BackgroundStyle { get; } = new BackgroundStyleInfo();
		internal override void Draw(Graphics g)
		{
			if (!Visible || string.IsNullOrEmpty(Text)) return;
			if (BackgroundStyle.Color.A > 0)
				using (Brush b = new SolidBrush(BackgroundStyle.Color)) g.FillRectangle(b, rect);
			using (Font f = FontStyle.CreateFont())
			using (StringFormat sf = new StringFormat { Alignment = HorizontalAlignment, LineAlignment = StringAlignment.Near })
				g.DrawString(Text, f, Brushes.Black, rect, sf);
		}
	}

	/// <summary>A picture, sized to the image unless bounds are given.</summary>
	[Serializable]
	public class BitmapNode : Shape
	{
		public BitmapNode(string fileName)
		{
			using (Image img = Image.FromFile(fileName)) Image = new Bitmap(img);
			rect = new RectangleF(0, 0, Image.Width, Image.Height);
		}
		public BitmapNode(Bitmap bitmap, RectangleF bounds) { Image = bitmap; rect = bounds; }
		protected BitmapNode(BitmapNode src) : base(src) { Image = src.Image; }
		public override object Clone() { return new BitmapNode(this); }
		public Image Image { get; private set; }
		internal override void Draw(Graphics g)
		{
			if (Visible && Image != null) g.DrawImage(Image, rect);
		}
	}

	/// <summary>Rich text kept as RTF; drawn as its plain text.</summary>
	[Serializable]
	public class RichTextNode : Shape
	{
		string rtf, text;
		Font font;
		public RichTextNode(string rtf) { RichText = rtf; rect = new RectangleF(0, 0, 150, 40); }
		protected RichTextNode(RichTextNode src) : base(src)
		{
			rtf = src.rtf; text = src.text; BackgroundColor = src.BackgroundColor;
			BorderStyle.BorderColor = src.BorderStyle.BorderColor; BorderStyle.BorderWidth = src.BorderStyle.BorderWidth; BorderStyle.ShowBorder = src.BorderStyle.ShowBorder;
		}
		public override object Clone() { return new RichTextNode(this); }
		public string RichText
		{
			get { return rtf; }
			set { rtf = value; text = null; font = null; }
		}
		public string Text
		{
			get { if (text == null && rtf != null) Parse(); return text; }
			set { text = value; }
		}
		public Color BackgroundColor { get; set; } = Color.Transparent;
		public BorderStyleInfo BorderStyle { get; } = new BorderStyleInfo();

		/// <summary>Reads the plain text and the font of the RTF.</summary>
		void Parse()
		{
			try
			{
				using (RichTextBox box = new RichTextBox())
				{
					IntPtr handle = box.Handle;
					box.Rtf = rtf;
					if (text == null) text = box.Text;
					box.Select(0, box.TextLength);
					font = box.SelectionFont != null ? (Font)box.SelectionFont.Clone() : null;
				}
			}
			catch (Exception) { if (text == null) text = rtf; }
			if (font == null) font = new Font("Arial", 10f);
		}
		internal Font DisplayFont { get { if (font == null) Parse(); return font; } }
		internal override void Draw(Graphics g)
		{
			if (!Visible) return;
			if (BackgroundColor.A > 0)
				using (Brush b = new SolidBrush(BackgroundColor)) g.FillRectangle(b, rect);
			if (BorderStyle.ShowBorder)
				using (Pen p = new Pen(BorderStyle.BorderColor, BorderStyle.BorderWidth)) g.DrawRectangle(p, rect.X, rect.Y, rect.Width, rect.Height);
			g.DrawString(Text ?? "", DisplayFont, Brushes.Black, rect);
		}
	}

	/// <summary>A hosted WinForms control created by reflection from ControlAssemblyName/ControlClassName.</summary>
	[Serializable]
	public class ControlNode : Shape
	{
		Hashtable props = new Hashtable();
		bool active;
		public ControlNode(RectangleF bounds) { rect = bounds; }
		protected ControlNode(ControlNode src) : base(src)
		{
			ControlClassName = src.ControlClassName;
			ControlAssemblyName = src.ControlAssemblyName;
			ActivateStyle = src.ActivateStyle;
			props = (Hashtable)src.props.Clone();
		}
		public override object Clone() { return new ControlNode(this); }

		public string ControlClassName { get; set; }
		public string ControlAssemblyName { get; set; }
		public ActivateStyle ActivateStyle { get; set; }
		public Control Control { get; private set; }

		public void SetPropertyValue(string name, object value) { props[name] = value; }
		public object GetPropertyValue(string name) { return props[name]; }

		/// <summary>Creates the control from ControlAssemblyName/ControlClassName.</summary>
		public void CreateControl()
		{
			if (Control != null) { DeactivateControl(); Control.Dispose(); Control = null; }
			Assembly asm = FindAssembly(ControlAssemblyName);
			Type t = asm != null ? asm.GetType(ControlClassName) : Type.GetType(ControlClassName);
			if (t == null) throw new TypeLoadException("Control class not found: " + ControlClassName);
			Control = (Control)Activator.CreateInstance(t);
		}

		internal static Assembly FindAssembly(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				if (a.FullName == name || a.GetName().Name == name) return a;
			return Assembly.Load(name);
		}

		internal bool IsActive { get { return active; } }

		/// <summary>Shows the control over the diagram canvas; the model hears Activate on the change of state only.</summary>
		public void ActivateControl()
		{
			if (active) return;
			Model m = RootModel;
			if (Control == null || m == null || m.host == null) return;
			active = true;
			m.host.ShowControlNode(this);
			m.OnControlNodeInfo(new ControlNodeEventArgs(this, ControlNodeEventInfo.Activate));
		}

		public void DeactivateControl()
		{
			if (!active) return;
			active = false;
			Model m = RootModel;
			if (Control != null && Control.Parent != null) Control.Parent.Controls.Remove(Control);
			if (m != null && m.host != null) m.host.Invalidate();
		}

		internal override void Draw(Graphics g)
		{
			if (!Visible || active) return;
			g.FillRectangle(SystemBrushes.Control, rect);
			g.DrawRectangle(SystemPens.ControlDark, rect.X, rect.Y, rect.Width, rect.Height);
		}
	}

	/// <summary>A node that holds child nodes in its own coordinates (translation and scale into its parent).</summary>
	[Serializable]
	public class Group : Shape
	{
		protected NodeCollection children = new NodeCollection();
		internal float ox, oy, sx = 1f, sy = 1f;

		public Group() { }
		protected Group(Group src) : base(src)
		{
			ox = src.ox; oy = src.oy; sx = src.sx; sy = src.sy;
			foreach (Node n in src.children) AddChild((Node)n.Clone());
		}
		protected Group(SerializationInfo info, StreamingContext context) : base(info, context) { }
		public override object Clone() { return new Group(this); }

		public NodeCollection Nodes { get { return children; } }

		public virtual int AppendChild(INode child)
		{
			AddChild((Node)child);
			return children.Count - 1;
		}

		internal void AddChild(Node n)
		{
			if (n.parent is Group && n.parent != this) ((Group)n.parent).children.Remove(n);
			n.parent = this;
			children.Add(n);
		}

		internal PointF LocalToWorld(PointF p)
		{
			PointF q = new PointF(p.X * sx + ox, p.Y * sy + oy);
			return ParentToWorld(q);
		}

		public Matrix WorldTransform
		{
			get
			{
				Matrix m = new Matrix();
				for (Node n = this; n is Group; n = n.parent)
				{
					Group g = (Group)n;
					Matrix own = new Matrix(g.sx, 0, 0, g.sy, g.ox, g.oy);
					m.Multiply(own, MatrixOrder.Append);
				}
				return m;
			}
		}

		internal RectangleF LocalChildBounds
		{
			get
			{
				RectangleF r = RectangleF.Empty; bool any = false;
				foreach (Node n in children)
				{
					Shape s = n as Shape;
					if (s == null) continue;
					RectangleF b = s.Bounds;
					r = any ? RectangleF.Union(r, b) : b; any = true;
				}
				return r;
			}
		}

		public override RectangleF Bounds
		{
			get
			{
				RectangleF c = LocalChildBounds;
				return new RectangleF(c.X * sx + ox, c.Y * sy + oy, c.Width * sx, c.Height * sy);
			}
			set
			{
				RectangleF c = LocalChildBounds;
				if (c.Width > 0 && value.Width > 0) sx = value.Width / c.Width;
				if (c.Height > 0 && value.Height > 0) sy = value.Height / c.Height;
				ox = value.X - c.X * sx;
				oy = value.Y - c.Y * sy;
				Changed();
			}
		}

		internal override void Offset(float dx, float dy) { ox += dx; oy += dy; Changed(); }

		internal void DrawChildren(Graphics g)
		{
			GraphicsState st = g.Save();
			g.TranslateTransform(ox, oy);
			g.ScaleTransform(sx, sy);
			foreach (Node n in children)
				if (!(n is Port)) n.Draw(g);
			g.Restore(st);
			foreach (Node n in children)
			{
				Port p = n as Port;
				if (p != null) p.Draw(g);
			}
		}
		internal override void Draw(Graphics g) { if (Visible) DrawChildren(g); }
	}

	/// <summary>A diagram symbol: a group with ports, labels and connections.</summary>
	[Serializable]
	public class Symbol : Group, ILabelContainer
	{
		internal string defaultLabelName;
		internal bool autoHidePorts;
		Port centerPort;

		public Symbol()
		{
			Labels = new LabelCollection(this);
			centerPort = new MoveablePort(PointF.Empty) { parent = this, Name = "CenterPort" };
			centerPort.container = this;
		}
		public Symbol(Symbol src) : base(src)
		{
			Labels = new LabelCollection(this);
			foreach (Label l in src.Labels) Labels.Add(l.Copy(this));
			defaultLabelName = src.defaultLabelName;
			autoHidePorts = src.autoHidePorts;
			centerPort = new MoveablePort(PointF.Empty) { parent = this, Name = "CenterPort" };
			centerPort.container = this;
			centerPort.Enabled = src.centerPort.Enabled;
		}
		public Symbol(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			Labels = new LabelCollection(this);
			centerPort = new MoveablePort(PointF.Empty) { parent = this, Name = "CenterPort" };
			centerPort.container = this;
		}
		public override object Clone() { return new Symbol(this); }

		public Model Model { get { return RootModel; } }
		public LabelCollection Labels { get; private set; }
		public ConnectionCollection Connections { get; } = new ConnectionCollection();
		public Port CenterPort { get { return centerPort; } }

		/// <summary>Name of the symbol model's first label when this symbol was created from it.</summary>
		public string DefaultLabelName { get { return defaultLabelName; } }

		/// <summary>The symbol's own ports (not the center port).</summary>
		public PortCollection Ports
		{
			get
			{
				PortCollection pc = new PortCollection();
				foreach (Node n in children) if (n is Port) pc.Add((Port)n);
				return pc;
			}
		}

		/// <summary>Links connected to this symbol.</summary>
		public NodeCollection Edges
		{
			get
			{
				NodeCollection nc = new NodeCollection();
				foreach (Connection c in Connections)
				{
					Link l = c.LinkEnd.Container as Link;
					if (l != null && !nc.Contains(l)) nc.Add(l);
				}
				return nc;
			}
		}

		protected internal virtual void OnLabelsChangeComplete(LabelCollectionEventArgs evtArgs) { Model m = Model; if (m != null) m.UpdateViews(); }
		protected internal virtual void OnMouseEnter(NodeMouseEventArgs evtArgs) { }
		protected internal virtual void OnMouseLeave(NodeMouseEventArgs evtArgs) { }

		internal override void Changed()
		{
			foreach (Connection c in Connections) c.SymbolMoved(this);
		}

		internal override void Draw(Graphics g)
		{
			if (!Visible) return;
			DrawChildren(g);
			RectangleF b = WorldBounds;
			foreach (Label l in Labels) l.Draw(g, b);
		}
	}

	/// <summary>A palette entry: the template from which CreateSymbol builds symbols of class PlugInClass.</summary>
	[Serializable]
	public class SymbolModel : Group, ILabelContainer
	{
		public SymbolModel() { Labels = new LabelCollection(this); }
		protected SymbolModel(SymbolModel src) : base(src)
		{
			Labels = new LabelCollection(this);
			foreach (Label l in src.Labels) Labels.Add(l.Copy(this));
			CenterPortEnabled = src.CenterPortEnabled; AutoHidePorts = src.AutoHidePorts;
			PlugInAssembly = src.PlugInAssembly; PlugInClass = src.PlugInClass; LargeIcon = src.LargeIcon;
		}
		public override object Clone() { return new SymbolModel(this); }

		public LabelCollection Labels { get; private set; }
		public bool CenterPortEnabled { get; set; } = true;
		public bool AutoHidePorts { get; set; }
		public string PlugInAssembly { get; set; }
		public string PlugInClass { get; set; }
		public Image LargeIcon { get; set; }

		/// <summary>Creates a PlugInClass instance from PlugInAssembly and deep-copies this model's children and labels into it.</summary>
		public Symbol CreateSymbol()
		{
			Symbol sym;
			if (string.IsNullOrEmpty(PlugInClass)) sym = new Symbol();
			else
			{
				Assembly asm = ControlNode.FindAssembly(PlugInAssembly);
				Type t = asm != null ? asm.GetType(PlugInClass) : Type.GetType(PlugInClass);
				if (t == null) throw new TypeLoadException("Symbol class not found: " + PlugInClass);
				sym = (Symbol)Activator.CreateInstance(t);
			}
			sym.Name = Name;
			sym.FillStyle.CopyFrom(FillStyle);
			sym.LineStyle.CopyFrom(LineStyle);
			foreach (Node n in children) sym.AddChild((Node)n.Clone());
			sym.defaultLabelName = Labels.Count > 0 ? Labels[0].Name : Name;
			foreach (Label l in Labels) sym.Labels.Add(l.Copy(sym));
			sym.CenterPort.Enabled = CenterPortEnabled;
			sym.autoHidePorts = AutoHidePorts;
			return sym;
		}
	}

	/// <summary>A named group of symbol models shown by a PaletteGroupView.</summary>
	[Serializable]
	public class SymbolPalette : Group
	{
		internal event EventHandler Changed2;
		public SymbolPalette() { }
		protected SymbolPalette(SymbolPalette src) : base(src) { }
		public override object Clone() { return new SymbolPalette(this); }

		public SymbolModel AddSymbol(string name)
		{
			SymbolModel sm = new SymbolModel();
			sm.Name = name;
			AddChild(sm);
			if (Changed2 != null) Changed2(this, EventArgs.Empty);
			return sm;
		}

		public void RemoveSymbol(SymbolModel symbolModel)
		{
			children.Remove(symbolModel);
			symbolModel.parent = null;
			if (Changed2 != null) Changed2(this, EventArgs.Empty);
		}
	}

	public class TextBase
	{
		internal ILabelContainer container;
		string text;
		public string Name { get; set; }
		/// <summary>The text set (empty until set: JaltetroModel names a symbol after its component while its label is empty).</summary>
		public string Text
		{
			get { return text; }
			set { text = value; }
		}
		internal string OwnText { get { return text; } }
		public FontStyleInfo FontStyle { get; } = new FontStyleInfo();
		public StringAlignment HorizontalAlignment { get; set; } = StringAlignment.Center;
		public bool Visible { get; set; } = true;
	}

	/// <summary>Text attached to a label container, placed by Anchor relative to the container's bounds.</summary>
	public class Label : TextBase
	{
		public object Parent { get { return container; } }
		public float Width { get; set; } = 100f;
		public float Height { get; set; }
		public float OffsetY { get; set; }
		public BoxPosition Anchor { get; set; } = BoxPosition.Bottom;

		internal Label Copy(ILabelContainer owner)
		{
			Label l = this is SymbolLabel ? new SymbolLabel(owner) : new Label();
			l.container = owner; l.Name = Name; l.Text = OwnText; l.HorizontalAlignment = HorizontalAlignment; l.Visible = Visible;
			l.Width = Width; l.Height = Height; l.OffsetY = OffsetY; l.Anchor = Anchor;
			l.FontStyle.CopyFrom(FontStyle);
			return l;
		}

		internal void Draw(Graphics g, RectangleF owner)
		{
			if (!Visible || string.IsNullOrEmpty(Text)) return;
			using (Font f = FontStyle.CreateFont())
			{
				float h = Height > 0 ? Height : f.GetHeight(g) + 2;
				float w = Width > 0 ? Width : owner.Width;
				float x = Anchor == BoxPosition.TopLeft || Anchor == BoxPosition.BottomLeft ? owner.X : owner.X + owner.Width / 2 - w / 2;
				float y = Anchor == BoxPosition.TopLeft ? owner.Y - h - OffsetY : owner.Bottom + OffsetY;
				using (StringFormat sf = new StringFormat { Alignment = HorizontalAlignment })
					g.DrawString(Text, f, Brushes.Black, new RectangleF(x, y, w, h), sf);
			}
		}
	}

	public class SymbolLabel : Label
	{
		public SymbolLabel(ILabelContainer container) { this.container = container; }
		public SymbolLabel(ILabelContainer container, string text, BoxPosition anchor) { this.container = container; Text = text; Anchor = anchor; }
	}

	public class LabelCollection : CollectionBase
	{
		readonly ILabelContainer owner;
		internal LabelCollection(ILabelContainer owner) { this.owner = owner; }
		public Label this[int index] { get { return (Label)List[index]; } }
		public int Add(Label label)
		{
			label.container = owner;
			int i = List.Add(label);
			Symbol s = owner as Symbol;
			if (s != null) s.OnLabelsChangeComplete(new LabelCollectionEventArgs(CollectionExChangeType.Add, label));
			return i;
		}
	}

	public class LabelCollectionEventArgs : EventArgs
	{
		public LabelCollectionEventArgs(CollectionExChangeType changeType, Label label) { ChangeType = changeType; Label = label; }
		public CollectionExChangeType ChangeType { get; private set; }
		public Label Label { get; private set; }
	}

	/// <summary>A connection point. Location is in the container's coordinates.</summary>
	[Serializable]
	public class Port : Node
	{
		internal Node container;
		PointF location;
		internal Port(PointF location) { this.location = location; }
		protected Port(Port src) : base(src) { location = src.location; LineStyle.CopyFrom(src.LineStyle); }
		public override object Clone() { return new Port(this); }

		public INode Container { get { return container ?? parent; } }
		public LineStyleInfo LineStyle { get; } = new LineStyleInfo();
		public virtual PointF Location { get { return location; } set { location = value; } }
		public Matrix LocalTransform
		{
			get { PointF l = Location; return new Matrix(1, 0, 0, 1, l.X, l.Y); }
			set { Location = new PointF(value.OffsetX, value.OffsetY); }
		}

		internal virtual PointF WorldLocation
		{
			get
			{
				Group g = Container as Group;
				return g != null ? g.LocalToWorld(Location) : Location;
			}
		}
		internal override RectangleF WorldBounds { get { PointF p = WorldLocation; return new RectangleF(p.X - 4, p.Y - 4, 8, 8); } }
		internal override void Draw(Graphics g) { }
	}

	[Serializable]
	public class CirclePort : Port
	{
		public CirclePort(PointF location) : base(location) { }
		protected CirclePort(CirclePort src) : base(src) { }
		public override object Clone() { return new CirclePort(this); }
		internal override void Draw(Graphics g)
		{
			if (!Visible) return;
			PointF p = WorldLocation;
			using (Pen pen = new Pen(LineStyle.LineColor, 1f)) g.DrawEllipse(pen, p.X - 3, p.Y - 3, 6, 6);
		}
	}

	[Serializable]
	public class MoveablePort : Port
	{
		public MoveablePort(PointF location) : base(location) { }
		protected MoveablePort(MoveablePort src) : base(src) { }
		public override object Clone() { return new MoveablePort(this); }
		internal override void Draw(Graphics g)
		{
			if (!Visible || !Enabled) return;
			PointF p = WorldLocation;
			using (Pen pen = new Pen(LineStyle.LineColor, 1f)) g.DrawRectangle(pen, p.X - 2, p.Y - 2, 4, 4);
		}
	}

	/// <summary>An end of a link; its location is the link's first (tail) or last (head) point.</summary>
	[Serializable]
	public class LinkPort : Port
	{
		internal readonly bool head;
		internal LinkPort(Link link, bool head) : base(PointF.Empty) { container = link; parent = link; this.head = head; Name = head ? "HeadPort" : "TailPort"; }
		public override object Clone() { throw new NotSupportedException(); }
		Link Owner { get { return (Link)container; } }
		public override PointF Location
		{
			get { var p = Owner.Points; return p.Count == 0 ? PointF.Empty : p[head ? p.Count - 1 : 0]; }
			set { var p = Owner.Points; if (p.Count > 0) p[head ? p.Count - 1 : 0] = value; }
		}
		internal override PointF WorldLocation { get { return Location; } }
	}

	public class PortCollection : CollectionBase
	{
		public Port this[int index] { get { return (Port)List[index]; } }
		public int Add(Port port) { return List.Add(port); }
	}

	/// <summary>One link end (a LinkPort) joined to one symbol port.</summary>
	public class Connection
	{
		internal Connection(Port sourcePort, Port targetPort) { SourcePort = sourcePort; TargetPort = targetPort; }
		public Port SourcePort { get; private set; }
		public Port TargetPort { get; private set; }
		internal LinkPort LinkEnd { get { return SourcePort as LinkPort ?? TargetPort as LinkPort; } }
		internal Port NodeEnd { get { return SourcePort is LinkPort ? TargetPort : SourcePort; } }

		/// <summary>The port at the other end from the given link.</summary>
		public Port GetForeignPort(Link link)
		{
			if (SourcePort != null && SourcePort.Container != link) return SourcePort;
			if (TargetPort != null && TargetPort.Container != link) return TargetPort;
			return null;
		}

		/// <summary>Moves the link end onto the symbol port after the symbol moved.</summary>
		public void SymbolMoved(Symbol symbol)
		{
			Port np = NodeEnd;
			LinkPort lp = LinkEnd;
			if (np == null || lp == null || np.Container != symbol) return;
			lp.Location = np.WorldLocation;
		}

		internal void Attach()
		{
			Link l = LinkEnd.Container as Link;
			if (l != null && !l.Connections.Contains(this)) l.Connections.Add(this);
			Symbol s = NodeEnd.Container as Symbol;
			if (s != null && !s.Connections.Contains(this)) s.Connections.Add(this);
			LinkEnd.Location = NodeEnd.WorldLocation;
		}

		internal void Detach()
		{
			Link l = LinkEnd.Container as Link;
			if (l != null) l.Connections.Remove(this);
			Symbol s = NodeEnd.Container as Symbol;
			if (s != null) s.Connections.Remove(this);
		}
	}

	public class ConnectionCollection : CollectionBase
	{
		internal Connection this[int index] { get { return (Connection)List[index]; } }
		internal int Add(Connection c) { return List.Add(c); }
		public void Remove(Connection c) { if (List.Contains(c)) List.Remove(c); }
		internal bool Contains(Connection c) { return List.Contains(c); }
		public object Clone()
		{
			ConnectionCollection cc = new ConnectionCollection();
			foreach (Connection c in List) cc.Add(c);
			return cc;
		}
	}

	public class PointCollection
	{
		internal readonly ArrayList pts = new ArrayList();
		public PointF[] GetPoints() { return (PointF[])pts.ToArray(typeof(PointF)); }
		internal int Count { get { return pts.Count; } }
		internal PointF this[int i] { get { return (PointF)pts[i]; } set { pts[i] = value; } }
	}

	public delegate Link LinkFactory(PointF[] pts);

	/// <summary>A polyline between a tail port and a head port.</summary>
	[Serializable]
	public class Link : Node, IBounds2DF
	{
		public enum Shapes { Polyline, MultipleSegmentLine }

		public Link(Shapes shape) : this(shape, new PointF[] { PointF.Empty, PointF.Empty }) { }
		public Link(PointF[] pts) : this(Shapes.Polyline, pts) { }
		public Link(Shapes shape, PointF[] pts)
		{
			if (pts == null || pts.Length == 0) pts = new PointF[] { PointF.Empty, PointF.Empty };
			if (pts.Length == 1) pts = new PointF[] { pts[0], pts[0] };
			Points = new PointCollection();
			Points.pts.AddRange(pts);
			TailPort = new LinkPort(this, false);
			HeadPort = new LinkPort(this, true);
		}
		/// <summary>Copies the link, keeping its runtime class; the copy has no connections and no parent.</summary>
		public override object Clone()
		{
			Link l = (Link)MemberwiseClone();
			l.parent = null;
			l.NewEditStyle();
			l.Points = new PointCollection();
			l.Points.pts.AddRange(Points.GetPoints());
			l.LineStyle = new LineStyleInfo();
			l.LineStyle.CopyFrom(LineStyle);
			l.Connections = new ConnectionCollection();
			l.TailPort = new LinkPort(l, false);
			l.HeadPort = new LinkPort(l, true);
			return l;
		}

		public PointCollection Points { get; private set; }
		public Port TailPort { get; private set; }
		public Port HeadPort { get; private set; }
		public ConnectionCollection Connections { get; private set; } = new ConnectionCollection();
		public LineStyleInfo LineStyle { get; private set; } = new LineStyleInfo();

		/// <summary>The node joined to the tail.</summary>
		public INode FromNode { get { return EndNode(TailPort); } }
		/// <summary>The node joined to the head.</summary>
		public INode ToNode { get { return EndNode(HeadPort); } }
		INode EndNode(Port end)
		{
			foreach (Connection c in Connections)
				if (c.LinkEnd == end && c.NodeEnd != null) return c.NodeEnd.Container;
			return null;
		}

		public RectangleF Bounds
		{
			get
			{
				PointF[] p = Points.GetPoints();
				float l = float.MaxValue, t = float.MaxValue, r = float.MinValue, b = float.MinValue;
				foreach (PointF q in p) { l = Math.Min(l, q.X); t = Math.Min(t, q.Y); r = Math.Max(r, q.X); b = Math.Max(b, q.Y); }
				return p.Length == 0 ? RectangleF.Empty : RectangleF.FromLTRB(l, t, r, b);
			}
			set { RectangleF b = Bounds; Offset(value.X - b.X, value.Y - b.Y); }
		}

		internal override RectangleF WorldBounds { get { RectangleF b = Bounds; b.Inflate(2, 2); return b; } }
		/// <summary>Moves the points; ends joined to symbol ports stay on their ports.</summary>
		internal override void Offset(float dx, float dy)
		{
			for (int i = 0; i < Points.Count; i++) { PointF p = Points[i]; Points[i] = new PointF(p.X + dx, p.Y + dy); }
			foreach (Connection c in Connections) c.SymbolMoved(c.NodeEnd.Container as Symbol);
		}
		internal override bool HitTest(PointF w)
		{
			PointF[] p = Points.GetPoints();
			for (int i = 1; i < p.Length; i++)
				if (SegmentDistance(w, p[i - 1], p[i]) <= Math.Max(4f, LineStyle.LineWidth)) return true;
			return false;
		}
		static float SegmentDistance(PointF p, PointF a, PointF b)
		{
			float dx = b.X - a.X, dy = b.Y - a.Y, len = dx * dx + dy * dy;
			float t = len == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len));
			float x = a.X + t * dx - p.X, y = a.Y + t * dy - p.Y;
			return (float)Math.Sqrt(x * x + y * y);
		}
		internal override void Draw(Graphics g)
		{
			if (!Visible) return;
			PointF[] p = Points.GetPoints();
			if (p.Length < 2) return;
			using (Pen pen = new Pen(LineStyle.LineColor, LineStyle.LineWidth))
			{
				pen.CustomEndCap = new AdjustableArrowCap(4, 4);
				g.DrawLines(pen, p);
			}
		}
	}

	public class LayerCollection : CollectionBase
	{
		public void Insert(int index, string name) { List.Insert(Math.Min(index, List.Count), name); }
	}

	public class HeaderFooterBounds
	{
		public float Width { get; set; }
	}

	public class HeaderFooterPart
	{
		public bool Visible { get; set; }
		public HeaderFooterBounds Bounds { get; } = new HeaderFooterBounds();
	}

	public class HeaderFooterInfo
	{
		public HeaderFooterPart Header { get; } = new HeaderFooterPart();
		public HeaderFooterPart Footer { get; } = new HeaderFooterPart();
	}

	public class DuplicateNodeNameException : Exception
	{
		public DuplicateNodeNameException(string name) : base(name) { }
	}

	/// <summary>The document: an ordered, uniquely named node list with change events, a page size and a background.</summary>
	[Serializable]
	public class Model : Group, System.ComponentModel.ISupportInitialize
	{
		protected Hashtable nameTable = new Hashtable();
		protected Hashtable baseNameTable = new Hashtable();
		RectangleF page = new RectangleF(0, 0, 850, 1100);
		[NonSerialized] internal Controls.Diagram host;

		public Model() { Name = "Model"; SetDefaultPropertyValues(); }
		protected Model(SerializationInfo info, StreamingContext context) : base(info, context) { SetDefaultPropertyValues(); }
		public override object Clone() { throw new NotSupportedException(); }

		public virtual void SetDefaultPropertyValues() { }

		public BackgroundStyleInfo BackgroundStyle { get; } = new BackgroundStyleInfo();
		public HeaderFooterInfo HeaderFooterData { get; } = new HeaderFooterInfo();
		public LayerCollection Layers { get; } = new LayerCollection();
		public string DefaultLayerName { get; set; }
		/// <summary>
		/// This flag and LineRoutingEnabled are only stored: nothing in this stub bridges crossing
		/// links or routes links around symbols, which Syncfusion's model does when they are set.
		/// </summary>
		public bool LineBridgingEnabled { get; set; }
		public bool LineRoutingEnabled { get; set; }
		public bool Modified { get; set; }

		/// <summary>The page rectangle.</summary>
		public override RectangleF Bounds { get { return page; } set { page = value; UpdateViews(); } }
		internal override void Offset(float dx, float dy) { }

		public void UpdateViews() { if (host != null) host.UpdateScroll(); }

		public void BeginInit() { }
		public void EndInit() { }

		/// <summary>Inserts through the change events; returns -1 when a handler cancels.</summary>
		public override int AppendChild(INode child)
		{
			NodeCollection nc = new NodeCollection();
			nc.Add(child);
			return InsertNodes(nc) ? children.Count - 1 : -1;
		}

		protected virtual bool GenerateUniqueNodeName(INode obj, out string nodeName)
		{
			string baseName = string.IsNullOrEmpty(obj.Name) ? obj.GetType().Name : obj.Name;
			if (!string.IsNullOrEmpty(obj.Name) && !nameTable.Contains(obj.Name)) { nodeName = obj.Name; return false; }
			int i = baseNameTable.Contains(baseName) ? (int)baseNameTable[baseName] : 1;
			do nodeName = baseName + "_" + i++; while (nameTable.Contains(nodeName));
			baseNameTable[baseName] = i;
			return true;
		}

		protected virtual void OnChildrenChanging(NodeCollectionEventArgs evtArgs) { }
		protected virtual void OnChildrenChangeComplete(NodeCollectionEventArgs evtArgs) { }

		protected internal virtual void OnControlNodeInfo(ControlNodeEventArgs evtArgs)
		{
			ControlNode cn = evtArgs.Node as ControlNode;
			if (evtArgs.EventInfo == ControlNodeEventInfo.Add && cn != null && cn.Control == null) cn.CreateControl();
		}

		internal void Renamed(Node n, string oldName, string newName)
		{
			if (oldName != null && nameTable[oldName] == n) nameTable.Remove(oldName);
			if (newName != null) nameTable[newName] = n;
		}

		/// <summary>Inserts the nodes; with keepNames (an undo putting them back) each keeps its name while it is free.</summary>
		internal bool InsertNodes(NodeCollection nodes, bool keepNames = false)
		{
			NodeCollectionEventArgs args = new NodeCollectionEventArgs(CollectionExChangeType.Insert, nodes);
			OnChildrenChanging(args);
			if (args.Cancel) return false;
			foreach (Node n in nodes)
			{
				string name;
				if (n.parent == this) continue;
				if (!(keepNames && n.Name != null && !nameTable.Contains(n.Name)) && GenerateUniqueNodeName(n, out name)) n.Name = name;
				AddChild(n);
				nameTable[n.Name] = n;
			}
			OnChildrenChangeComplete(args);
			if (host != null) host.RaiseChildrenChangeComplete(args);
			Modified = true;
			foreach (Node n in nodes)
				foreach (ControlNode cn in ControlNodesOf(n))
					OnControlNodeInfo(new ControlNodeEventArgs(cn, ControlNodeEventInfo.Add));
			if (host != null && host.controlsOn)
				foreach (Node n in nodes)
					foreach (ControlNode cn in ControlNodesOf(n)) cn.ActivateControl();
			UpdateViews();
			return true;
		}

		internal bool RemoveNodes(NodeCollection nodes)
		{
			NodeCollectionEventArgs args = new NodeCollectionEventArgs(CollectionExChangeType.Remove, nodes);
			OnChildrenChanging(args);
			if (args.Cancel) return false;
			foreach (Node n in nodes)
			{
				foreach (ControlNode cn in ControlNodesOf(n)) cn.DeactivateControl();
				if (n.Name != null && nameTable[n.Name] == n) nameTable.Remove(n.Name);
				children.Remove(n);
				n.parent = null;
			}
			OnChildrenChangeComplete(args);
			if (host != null) host.RaiseChildrenChangeComplete(args);
			if (host != null)
				foreach (Node n in nodes) if (host.Controller.SelectionList.Contains(n)) host.Controller.SelectionList.Remove(n);
			Modified = true;
			UpdateViews();
			return true;
		}

		internal static ArrayList ControlNodesOf(Node n)
		{
			ArrayList l = new ArrayList();
			Group g = n as Group;
			if (g != null) foreach (Node c in g.Nodes) { if (c is ControlNode) l.Add(c); else if (c is Group) l.AddRange(ControlNodesOf(c)); }
			return l;
		}

		internal void RaiseConnections(bool changing, ConnectionCollectionEventArgs e)
		{
			if (host != null) host.RaiseConnections(changing, e);
		}
	}

	public class NodeCollection : CollectionBase, INodeCollection
	{
		public INode this[int index] { get { return (INode)List[index]; } }
		public int Add(INode node) { return List.Add(node); }
		public void Insert(int index, INode node) { List.Insert(index, node); }
		public void Remove(INode node) { if (List.Contains(node)) List.Remove(node); }
		public bool Contains(INode node) { return List.Contains(node); }
		public void Concat(NodeCollection nodes) { foreach (INode n in nodes) List.Add(n); }
		/// <summary>Index of the node with this name, or -1.</summary>
		public int Find(string name) { for (int i = 0; i < List.Count; i++) if (((INode)List[i]).Name == name) return i; return -1; }
		public INode GetNodeByName(string name) { int i = Find(name); return i < 0 ? null : (INode)List[i]; }
		public INode First { get { return List.Count > 0 ? (INode)List[0] : null; } }
	}

	[Serializable]
	public class ClipboardNodeCollection : NodeCollection { }

	public class DragDropData
	{
		internal DragDropData(NodeCollection nodes) { Nodes = nodes; }
		public NodeCollection Nodes { get; private set; }
	}

	public delegate void NodeCollectionEventHandler(object sender, NodeCollectionEventArgs evtArgs);
	public delegate void ConnectionCollectionEventHandler(object sender, ConnectionCollectionEventArgs evtArgs);
	public delegate void MoveEventHandler(object sender, MoveEventArgs evtArgs);

	public class NodeCollectionEventArgs : EventArgs
	{
		internal NodeCollectionEventArgs(CollectionExChangeType changeType, NodeCollection nodes) { ChangeType = changeType; Nodes = nodes; }
		public CollectionExChangeType ChangeType { get; private set; }
		public NodeCollection Nodes { get; private set; }
		public bool Cancel { get; set; }
	}

	public class ConnectionCollectionEventArgs : EventArgs
	{
		internal ConnectionCollectionEventArgs(CollectionExChangeType changeType, ConnectionCollection connections)
		{
			ChangeType = changeType; Connections = connections; Connection = connections.Count > 0 ? connections[0] : null;
		}
		public CollectionExChangeType ChangeType { get; private set; }
		public ConnectionCollection Connections { get; private set; }
		public Connection Connection { get; private set; }
	}

	public class MoveEventArgs : EventArgs
	{
		internal MoveEventArgs(NodeCollection nodes) { Nodes = nodes; }
		public NodeCollection Nodes { get; private set; }
	}

	public class NodeEventArgs : EventArgs
	{
		internal NodeEventArgs(INode node) { Node = node; }
		public INode Node { get; private set; }
	}

	public class ControlNodeEventArgs : NodeEventArgs
	{
		internal ControlNodeEventArgs(ControlNode node, ControlNodeEventInfo info) : base(node) { EventInfo = info; }
		public ControlNodeEventInfo EventInfo { get; private set; }
	}

	public class NodeMouseEventArgs : EventArgs
	{
		internal NodeMouseEventArgs(INode node) { this.node = node; }
		internal readonly INode node;
	}
}
