/*
 * Turns a component definition, loaded by file name, into a symbol on the main form's symbol
 * palette. CreateSymbolModel loads the component through ComponentFactory from
 * Jaltetro.componentCacheDir and checks it. It then finds or creates the palette named by the
 * component, drops an older version from the same family, and records the new symbol in the main
 * form's SymbolModelTable under the component id. Next it builds the body: a gray rectangle sized
 * from a row-by-row layout of the component's controls, or from the component's own width and
 * height, or a small transparent box for Splitter3D components. Last come an optional icon and
 * centred graphic, ports placed along the rectangle's edges by the digit in each connector name,
 * and a bottom label that holds the file name. The private helpers build ports and text labels,
 * and TextExtent supplies the text widths the layout adds to its fixed control widths.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Diagram.Controls;
using Syncfusion.Windows.Forms.Tools;
using Rectangle = Syncfusion.Windows.Forms.Diagram.Rectangle;
namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Has no instance state; all work goes through static members of Jaltetro, mainly mainForm and
    /// componentCacheDir.
    /// </summary>
    public class JaltetroSymbolModel
    {
        /// <summary>
        /// Size of the text drawn in the font (managed stand-in for the gdi32 GetTextExtentPoint32).
        /// </summary>
        public static SIZE TextExtent(string str, Font font)
        {
            // NoPadding removes the side padding TextRenderer would otherwise add, so callers get
            // the bare text extent and add their own fixed margins to it.
            Size size = TextRenderer.MeasureText(str, font, Size.Empty, TextFormatFlags.NoPadding);
            SIZE result = new SIZE();
            result.cx = size.Width;
            result.cy = size.Height;
            return result;
        }
        /// <summary>
        /// Width (cx) and height (cy) in pixels, laid out like the Win32 SIZE structure.
        /// </summary>
        public struct SIZE
        {
            public int cx;
            public int cy;
        }
        public JaltetroSymbolModel()
        {
        }

        /// <summary>
        /// Returns without adding a symbol for "Singletons", a load error (reported to the output
        /// window), a component_id that differs from fileName, a component with a Channels
        /// property, or a non-custom component. Throws ArgumentException if no palette view is
        /// found even after one is added. fileName serves as component id, cache subdirectory name
        /// and the symbol's label name.
        /// </summary>
        public void CreateSymbolModel(string fileName)
        {
            // Set when the component name contains "Splitter3D" (case-sensitive). It switches the
            // body to a small transparent box, uses movable splitter ports and hides the name
            // label.
            bool splitter3D = false;
            Component component;
            SymbolPalette Palette = null;
            SymbolModel symbolModel;
            PaletteGroupView newView = null;
            string displayName;
            BitmapNode bitmapNode = null;

            // Skip singleton component creation
            if (fileName == "Singletons")
            {
                return;
            }

            try
            {
                // Only InvalidOperationException is caught and reported, with the inner message
                // when there is one. Any other exception from Build propagates to the caller.
                ComponentFactory factory = new ComponentFactory(Jaltetro.componentCacheDir);
                factory.Build(fileName);
                component = factory.Component;
                if (component.ComponentName.IndexOf("Splitter3D") > -1)
                {
                    splitter3D = true;
                }
            } 
            catch (InvalidOperationException ex)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.AppendFormat("There was an error opening {0}.\n", fileName);
                sb.AppendLine(ex.Message);
                if (ex.InnerException != null)
                {
                    sb.Append(ex.InnerException.Message);
                }                

                Jaltetro.mainForm.PrintOutputWindowError(sb.ToString());
                return;
            }

            // The comparison ignores case, so "Gain_1" loaded from "gain_1" passes. Any other
            // difference stops the load with a message box.
            if (String.Compare(component.ComponentId, fileName, true) != 0)
            {
                MessageBox.Show("Invalid xml: <component_id> value must be the same as the directory name and xml filename.",
                                fileName, MessageBoxButtons.OK);
                return;
            }

            // One Channels design property rejects the whole component before anything is added to
            // a palette.
            foreach (Property props in component.DesignProperties)
            {
                if (props.Name == "Channels")
                {
                    MessageBox.Show(
                        string.Format("Failed to load component {0} - unsupported property: Channels - obtain an updated component from your vendor.", component.ComponentId), 
                        fileName, MessageBoxButtons.OK);
                    return;
                }
            }

            // Non-custom components are still loaded and checked above but get no palette symbol.
            if (component.Custom == false)
            {
                return;
            }

            // A missing or empty palette name files the symbol under "User Defined".
            if (component.Palette == null || component.Palette == String.Empty)
            {
                component.Palette = "User Defined";
            }
    
            // Finds an existing palette by exact name; the first match wins.
            foreach (PaletteGroupView view in Jaltetro.mainForm.SymbolPaletteGroupBar.Controls)
            {
                if (view.Palette.Name == component.Palette)
                {
                    Palette = view.Palette;
                    break;
                }
            }

            if (Palette == null)
            {
                // AddPalette creates the group view for the new palette, which is why the view
                // search below runs again after it.
                Palette = new SymbolPalette();
                Palette.Name = component.Palette;
                // Add it to the symbol palette.
                Jaltetro.mainForm.SymbolPaletteGroupBar.AddPalette(Palette);
            }

            // Searches again so newView is set whether the palette already existed or was just
            // added.
            foreach (PaletteGroupView view in Jaltetro.mainForm.SymbolPaletteGroupBar.Controls)
            {
                if (view.Palette.Name == component.Palette)
                {
                    newView = view;
                    break;
                }
            }

            if (newView == null)
            {
                throw new ArgumentException("Illegal reference encountered in the JALTETRO.");
            }

            // When DisplayName is null, the component name is used and is also written back into
            // the component.
            if (component.DisplayName != null)
            {
                displayName = component.DisplayName;
            }
            else
            {
                displayName = component.ComponentName;
                component.DisplayName = component.ComponentName;
            }

            // Find symbol with the same family and replace it only if
            // the new symbol has a higher version 
            {
                // Splits the id only at its last underscore: Split starts its search at that
                // index, and the capture group keeps the separator. For example "Mixer_Stereo_2"
                // gives ["Mixer_Stereo", "_", "2"], so pieces[0] is the family and pieces[2] the
                // version. An id without an underscore gives a single piece.
                int index = component.ComponentId.LastIndexOf('_');
                Regex regex = new Regex("(_)");
                string[] pieces = regex.Split(component.ComponentId, 3, Math.Max(index, 0));
                
                // Compares against existing symbols by the Name of their first label, which this
                // method sets to the file name. Removing inside the loop is followed at once by
                // break, so the enumeration never continues over the changed collection.
                foreach (SymbolModel sm in newView.Palette.Nodes)
                {
                    // Scanning stops at the first symbol whose label has no underscore.
                    int i = ((TextBase)sm.Labels[0]).Name.LastIndexOf('_');

                    if (i < 0)
                        break;

                    string[] label = regex.Split(((TextBase)sm.Labels[0]).Name, 3, i);
                    
                    if (pieces.Length < 3 || label.Length < 3) break;

                    // Families are matched without regard to case; a different family moves on to
                    // the next symbol.
                    if (String.Compare(pieces[0], label[0], true) != 0)
                        continue;

                    // Versions are compared as case-insensitive text, so "3" beats "2". Only a
                    // strictly higher new version removes the old symbol.
                    if (String.Compare(pieces[2], label[2], true) > 0)
                    {
                        newView.Palette.RemoveSymbol(sm);
                        break;
                    }

                    // The first same-family symbol ends the scan. The new symbol is added below in
                    // every case, so an equal or lower version leaves both on the palette.
                    break;
                }
            }
 
            // Add child nodes here..
            symbolModel = newView.Palette.AddSymbol(displayName);
            //Make the mapping of ComponentID vs Symbol Model
            Jaltetro.mainForm.SymbolModelTable.Add(component.ComponentId, symbolModel);

            // An obsolete component's symbol is removed from the palette straight after being
            // added. It stays in SymbolModelTable and is still fully built below.
            if (component.Obsolete == true)
            {
                Palette.RemoveSymbol(symbolModel);
            }

            symbolModel.CenterPortEnabled = false;
            // Names the plug-in assembly and class that the symbol is tied to.
            symbolModel.PlugInAssembly = "Jaltetro";
            symbolModel.PlugInClass = "CalteZa.Jaltetro.JaltetroSymbol";

            symbolModel.AutoHidePorts = false;

            // Defaults to yellow. Color.FromName returns a fully transparent color for an unknown
            // name instead of throwing.
            if (component.FillColor == null || component.FillColor == string.Empty)
            {
                symbolModel.FillStyle.Color = Color.Yellow;
            }
            else
            {
                symbolModel.FillStyle.Color = Color.FromName(component.FillColor);
            }

            // These defaults (24 wide, 108 high) are only read when the component has no controls.
            if (component.Width == 0)
            {
                component.Width = 24;
            }

            if (component.Height == 0)
            {
                component.Height = 108;
            }

            Rectangle rect;
            // First pass lays out controls left to right in rows. width is the x cursor in the
            // current row, y is the row's top, height is the total of finished rows, thisRowHeight
            // is the tallest item in the row plus 3, and minWidth is the widest row so far. X, Y,
            // Width and Height are written back into each ControlItem for the second pass.
            if (component.ControlList.Count > 0)
            {
                int minWidth = 10, height = 8, thisRowHeight = 0, width = 8, y = 8;
                NodeCollection nodeCollection = new NodeCollection();
                
                foreach (ControlItem ct in component.ControlList)
                {
                    ControlItem ctrlInfo = ct;
                    
                    // Closes the current row: its width may raise minWidth, its height is added,
                    // and the cursor goes back to x = 8. The next row's height starts at 8, while
                    // the first row starts at 0.
                    if (ctrlInfo.NewRow)
                    {
                        if (width > minWidth) minWidth = width; 
                        height += thisRowHeight;
                        y = height;
                        width = 8;
                        thisRowHeight = 8;
                    }

                    if (ctrlInfo.CtrlType == ControlItem.ControlType.VSlider)
                    {
                        ctrlInfo.X = width;
                        ctrlInfo.Width = 16;
                        ctrlInfo.Y = y;
                        ctrlInfo.Height = 150;
                        TextNode label1 = CreateTextNode(ctrlInfo.LabelName, ctrlInfo.X, ctrlInfo.Y + ctrlInfo.Height - 2);
                        label1.HorizontalAlignment = StringAlignment.Near;
                        label1.Width = 16;
                        nodeCollection.Add(label1);
                        width += ctrlInfo.Width > label1.Width ? ctrlInfo.Width : (int)label1.Width;

                        if (ctrlInfo.Height + label1.Height - 2 > thisRowHeight + 3) thisRowHeight = ctrlInfo.Height + (int)label1.Height + 3;
                    }
                    else if (ctrlInfo.CtrlType == ControlItem.ControlType.NumericUpDown)
                    {
                        // A 60 by 25 spinner with a centred label under it. The cursor moves by
                        // the wider of 60 and the label, then 3 more.
                        ctrlInfo.X = width;
                        ctrlInfo.Width = 60;
                        ctrlInfo.Y = y;
                        ctrlInfo.Height = 25;
                        TextNode label1 = CreateTextNode(ctrlInfo.LabelName, ctrlInfo.X, ctrlInfo.Y + ctrlInfo.Height - 2);
                        nodeCollection.Add(label1);

                        width += ctrlInfo.Width > label1.Width ? ctrlInfo.Width : (int)label1.Width;
                        width += 3;

                        if (ctrlInfo.Height + label1.Height - 2 > thisRowHeight + 3) thisRowHeight = ctrlInfo.Height + (int)label1.Height + 3;
                    }
                    else if (ctrlInfo.CtrlType == ControlItem.ControlType.CheckBox)
                    {
                        // Width is a 20-pixel box plus the text width plus 3, and the cursor moves
                        // that plus 3. For 40 pixels of text that is 63 wide, and the cursor moves
                        // 66.
                        ctrlInfo.X = width;
                        ctrlInfo.Y = y;
                        ctrlInfo.Height = 20;

                        CheckBoxControl checkBox = new CheckBoxControl();
                        Font AFont = new Font("Arial", 7, FontStyle.Bold);
                        checkBox.Text = ctrlInfo.LabelName;

                        SIZE strSize = TextExtent(ctrlInfo.LabelName, AFont);

                        ctrlInfo.Width = 20 + strSize.cx + 3;

                        width += ctrlInfo.Width + 3;

                        // Keeps the row height at the tallest control plus 3 gap pixels.
                        if (ctrlInfo.Height > thisRowHeight + 3) thisRowHeight = ctrlInfo.Height + 3;
                    }
                    else if (ctrlInfo.CtrlType == ControlItem.ControlType.TextBox)
                    {
                        // Text boxes use a 100-pixel base on top of the text width and are 20
                        // high.
                        ctrlInfo.X = width;
                        ctrlInfo.Y = y;
                        ctrlInfo.Height = 20;

                        TextBoxControl textBox = new TextBoxControl();
                        Font AFont = new Font("Arial", 7, FontStyle.Bold);
                        textBox.Text = ctrlInfo.LabelName;

                        SIZE strSize = TextExtent(ctrlInfo.LabelName, AFont);

                        ctrlInfo.Width = 100 + strSize.cx + 3;

                        width += ctrlInfo.Width + 3;

                        if (ctrlInfo.Height > thisRowHeight + 3) thisRowHeight = ctrlInfo.Height + 3;
                    }
                    else if (ctrlInfo.CtrlType == ControlItem.ControlType.Button)
                    {
                        // Buttons use a 120-pixel base and are 40 high. No label node is made here
                        // for buttons or the controls below.
                        ctrlInfo.X = width;
                        ctrlInfo.Y = y;
                        ctrlInfo.Height = 40;

                        ButtonControl button = new ButtonControl();
                        Font AFont = new Font("Arial", 7, FontStyle.Bold);

                        SIZE strSize = TextExtent(ctrlInfo.LabelName, AFont);

                        ctrlInfo.Width = 120 + strSize.cx + 3;

                        width += ctrlInfo.Width + 3;

                        if (ctrlInfo.Height > thisRowHeight + 3) thisRowHeight = ctrlInfo.Height + 3;
                    }
                    else if (ctrlInfo.CtrlType == ControlItem.ControlType.Label)
                    {
                        // Labels use a 46-pixel base and are 30 high.
                        ctrlInfo.X = width;
                        ctrlInfo.Y = y;
                        ctrlInfo.Height = 30;

                        LabelControl lbl = new LabelControl();
                        Font AFont = new Font("Arial", 7, FontStyle.Bold);

                        SIZE strSize = TextExtent(ctrlInfo.LabelName, AFont);

                        ctrlInfo.Width = 46 + strSize.cx + 3;

                        width += ctrlInfo.Width + 3;

                        if (ctrlInfo.Height > thisRowHeight + 3) thisRowHeight = ctrlInfo.Height + 3;
                    }
                    else if (ctrlInfo.CtrlType == ControlItem.ControlType.CheckBoxTest)
                    {
                        // Same 46-pixel base as labels, but only 15 high.
                        ctrlInfo.X = width;
                        ctrlInfo.Y = y;
                        ctrlInfo.Height = 15;

                        CheckBoxControlTest checkBox = new CheckBoxControlTest();
                        Font AFont = new Font("Arial", 7, FontStyle.Bold);

                        SIZE strSize = TextExtent(ctrlInfo.LabelName, AFont);

                        ctrlInfo.Width = 46 + strSize.cx + 3;

                        width += ctrlInfo.Width + 3;

                        if (ctrlInfo.Height > thisRowHeight + 3) thisRowHeight = ctrlInfo.Height + 3;
                    }
                    else if (ctrlInfo.CtrlType == ControlItem.ControlType.CheckBoxWrite)
                    {
                        // Same sizing as CheckBoxTest: 46 pixels plus text, 15 high.
                        ctrlInfo.X = width;
                        ctrlInfo.Y = y;
                        ctrlInfo.Height = 15;

                        CheckBoxControlWrite checkBox = new CheckBoxControlWrite();
                        Font AFont = new Font("Arial", 7, FontStyle.Bold);

                        SIZE strSize = TextExtent(ctrlInfo.LabelName, AFont);

                        ctrlInfo.Width = 46 + strSize.cx + 3;

                        width += ctrlInfo.Width + 3;

                        if (ctrlInfo.Height > thisRowHeight + 3) thisRowHeight = ctrlInfo.Height + 3;
                    }
                }

                // Closes the last row and removes its trailing 3-pixel gap. Both sizes are then
                // rounded up to a multiple of 12; for example 130 by 181 becomes 132 by 192.
                if (width > minWidth) minWidth = width;
                height += thisRowHeight - 3;
                if (minWidth % 12 != 0) minWidth += (12 - (minWidth % 12));
                if (height % 12 != 0) height += (12 - (height % 12));

                // add rectangle here...
                rect = new Rectangle(4, 4, minWidth, height);
                // The background rectangle sits at (4, 4). Controls keep the coordinates from the
                // layout pass.
                rect.FillStyle.ForeColor = Color.LightGray;
                rect.ShadowStyle.Visible = false;
                rect.LineStyle.LineWidth = 1;
                rect.EditStyle.AllowMove = false;
                rect.EditStyle.AllowResize = false;
                rect.EditStyle.AllowRotate = false;
                symbolModel.AppendChild(rect);
                
                // Add all controls here...
                foreach (ControlItem ci in component.ControlList)
                {
                    ControlItem ctrlInfo = ci;
                    ControlNode cn = new ControlNode(new RectangleF(ctrlInfo.X, ctrlInfo.Y, ctrlInfo.Width, ctrlInfo.Height));
                    
                    switch (ctrlInfo.CtrlType)
                    {
                        case ControlItem.ControlType.VSlider:
                            cn.ControlClassName = "CalteZa.Jaltetro.SliderControl";
                            break;
                        case ControlItem.ControlType.NumericUpDown:
                            cn.ControlClassName = "CalteZa.Jaltetro.SpinControl";
                            break;
                        case ControlItem.ControlType.CheckBox:
                            cn.ControlClassName = "CalteZa.Jaltetro.CheckBoxControl";
                            cn.SetPropertyValue("CheckBoxText", ctrlInfo.LabelName);
                            break;
                        case ControlItem.ControlType.TextBox:
                            cn.ControlClassName = "CalteZa.Jaltetro.TextBoxControl";
                            break;
                        case ControlItem.ControlType.Button:
                            cn.ControlClassName = "CalteZa.Jaltetro.ButtonControl";
                            break;
                        case ControlItem.ControlType.Label:
                            cn.ControlClassName = "CalteZa.Jaltetro.LabelControl";
                            break;
                        case ControlItem.ControlType.CheckBoxTest:
                            cn.ControlClassName = "CalteZa.Jaltetro.CheckBoxControlTest";
                            break;
                        case ControlItem.ControlType.CheckBoxWrite:
                            cn.ControlClassName = "CalteZa.Jaltetro.CheckBoxControlWrite";
                            break;
                    }
                    
                    // Gives the assembly name of the Jaltetro type so the control classes named
                    // above can be found by name.
                    cn.ControlAssemblyName = typeof(Jaltetro).Assembly.FullName;
                    cn.EditStyle.AllowMove = false;
                    cn.EditStyle.AllowResize = false;
                    cn.EditStyle.Enabled = true;
                    // The node name and its PropertyName both come from PropName, which ties the
                    // control to that component property.
                    cn.Name = ctrlInfo.PropName;
                    cn.SetPropertyValue("PropertyName", ctrlInfo.PropName);
                    symbolModel.AppendChild(cn);
                }
                // Labels are appended after the rectangle and all controls. Moving each label 3
                // left and widening it by 3 keeps its right edge where it was.
                foreach (TextNode label in nodeCollection)
                {
                    label.X -= 3;
                    label.Width += 3;
                    symbolModel.AppendChild(label);
                }
            }
            else
            {
                // Without controls the body sits at (12, 12). Splitter3D components get a
                // transparent 5 by 20 box; other components use their width and height, with the
                // defaults set above.
                if (splitter3D)
                {
                    rect = new Rectangle(12, 12, 5, 20);
                    rect.FillStyle.ForeColor = Color.Transparent;
                }
                else
                {
                    rect = new Rectangle(12, 12, component.Width, component.Height);
                    rect.FillStyle.ForeColor = Color.LightGray;
                }
                rect.ShadowStyle.Visible = false;
                rect.LineStyle.LineWidth = 1;
                rect.EditStyle.AllowMove = false;
                rect.EditStyle.AllowResize = false;
                rect.EditStyle.AllowRotate = false;
                symbolModel.AppendChild(rect);
            }

            // graphicIndex is never changed, so in small-image view the palette item always gets
            // image 0.
            int iconIndex = 0;
            int graphicIndex = 0;
            // Add icon
            if ((component.LargeIcon != null) && (component.LargeIcon != String.Empty))
            {
                try
                {
                    // The path to the large icon .bmp file
                    string componentPath = Path.Combine(Jaltetro.componentCacheDir, component.ComponentId);
                    // The icon path is componentCacheDir/ComponentId/LargeIcon. If loading fails,
                    // a message box is shown and the symbol is kept without an icon.
                    symbolModel.LargeIcon = new Bitmap(Path.Combine(componentPath, component.LargeIcon));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format("Error opening {0} for {1} - {2}",
                        component.LargeIcon, fileName, ex.Message),
                        "Error setting icon");
                }

                if (symbolModel.LargeIcon != null)
                {
                    // AddLargeIcon returns the icon's position in the view's image list.
                    iconIndex = newView.AddLargeIcon(symbolModel.LargeIcon);
                }

                int newIndex;
                if (newView.SmallImageView)
                {
                    newIndex = graphicIndex;
                }
                else
                {
                    newIndex = iconIndex;
                }

                // Every group item whose text equals the symbol name gets the chosen image index.
                foreach (PaletteGroupView.GroupViewPaletteItem item in newView.GroupViewItems)
                {
                    if (item.Text == symbolModel.Name)
                    {
                        item.ImageIndex = newIndex;
                    }
                }
            }

            if (component.Graphic != null && component.Graphic != String.Empty)
            {
                try
                {
                    // The path to the graphic file
                    string componentPath = Path.Combine(Jaltetro.componentCacheDir, component.ComponentId);
                    // A graphic that fails to load leaves bitmapNode null, so no graphic node is
                    // added.
                    bitmapNode = new BitmapNode(Path.Combine(componentPath, component.Graphic));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(string.Format("Error opening {0} for {1} - {2}",
                        component.Graphic, fileName, ex.Message),
                        "Error setting graphic");
                }

                if (bitmapNode != null)
                {
                    // Shrinks the graphic to fit the rectangle and centres it. The +12 matches the
                    // rectangle origin used when there are no controls. For a 24 by 108 body and a
                    // 20 by 20 graphic, it lands at X = 12 - 10 + 12 = 14 and Y = 54 - 10 + 12 =
                    // 56.
                    if (bitmapNode.Width > rect.Width) bitmapNode.Width = rect.Width;
                    if (bitmapNode.Height > rect.Height) bitmapNode.Height = rect.Height;
                    bitmapNode.X = rect.Width / 2 - bitmapNode.Width / 2 + 12;
                    bitmapNode.Y = rect.Height / 2 - bitmapNode.Height / 2 + 12;

                    symbolModel.AppendChild(bitmapNode);
                }
            }

            foreach (Connector con in component.Connectors)
            {
                // Only the first digit in the name is used, so "Out12" counts as 1. A name without
                // digits gets no port.
                int indx = con.Name.IndexOfAny("0123456789".ToCharArray());
                if (indx != -1)
                {
                    int connector = Convert.ToInt16(con.Name.Substring(indx, 1));
                    CirclePort port;
                    if (splitter3D == false)
                    {
                        if (con.Direction == Connector.ConnectorDirection.In)
                        {
                            // For a body at (12, 12, 24, 108): "In2" goes on the left edge at (12,
                            // 36), an In connector not ending in "In", such as "Ctrl1", goes on
                            // the bottom edge at (24, 120), and "Out3" goes on the right edge at
                            // (36, 48).
                            if (con.Name.EndsWith("In"))
                                port = CreateNewPort(con.Name, rect.X, connector * 12 + rect.Y);
                            else port = CreateNewPort(con.Name, rect.X + connector * 12, rect.Height + rect.Y);
                        }
                        else
                        {
                            port = CreateNewPort(con.Name, rect.Width + rect.X, connector * 12 + rect.Y);
                        }
                        symbolModel.AppendChild(port);
                    }
                    else
                    {
                        // Splitter ports are created at the rectangle's top-left corner (rect.X,
                        // rect.Y), whatever their direction.
                        Port port2;
                        if (con.Direction == Connector.ConnectorDirection.In)
                        {
                            port2 = CreateSplitterPort(con.Name, rect.X + connector * 5, rect.Height + rect.Y);
                            port2 = CreateSplitterPort(con.Name, rect.X, rect.Y);
                        }
                        else
                        {
                            port2 = CreateSplitterPort(con.Name, rect.X, rect.Y);
                        }
                        symbolModel.AppendChild(port2);
                    }
                }
            }
            //Label
            SymbolLabel myLabel = new SymbolLabel(symbolModel as ILabelContainer, String.Empty, BoxPosition.Bottom);
            // This label's Name holds the file name, which the family and version scan reads from
            // the first label of existing symbols. It is hidden for Splitter3D components.
            myLabel.Name = fileName;
            myLabel.Visible = !splitter3D;
            symbolModel.Labels.Add(myLabel);
            // Resizable components get an extra hidden label named "Resizable".
            if (component.Resizable == true)
            {
                myLabel = new SymbolLabel(symbolModel as ILabelContainer);
                myLabel.Name = "Resizable";
                myLabel.Visible = false;
                symbolModel.Labels.Add(myLabel);

            }
        }

        /// <summary>
        /// Builds a dark violet circle port at the given point that cannot be moved or resized.
        /// </summary>
        private static CirclePort CreateNewPort(String portName, float X, float Y)
        {
            PointF point = new PointF(X, Y);
            CirclePort port = new CirclePort(point);
            port.Name = portName;
            port.LineStyle.LineColor = Color.DarkViolet;
            port.EditStyle.AllowMove = false;
            port.EditStyle.AllowResize = false;
            port.Visible = true;
            port.Enabled = true;
            return port;
        }

        /// <summary>
        /// Builds a MoveablePort with the same style as CreateNewPort, but with moving turned off
        /// in its edit style.
        /// </summary>
        private static Port CreateSplitterPort(String portName, float X, float Y)
        {
            PointF point = new PointF(X, Y);
            Port port = new MoveablePort(point);
            port.Name = portName;
            port.LineStyle.LineColor = Color.DarkViolet;
            port.EditStyle.AllowMove = false;
            port.EditStyle.AllowResize = false;
            port.Visible = true;
            port.Enabled = true;
            return port;
        }

        /// <summary>
        /// Builds a transparent text label that cannot be selected, moved, resized or rotated, at
        /// (X, Y).
        /// </summary>
        private static TextNode CreateTextNode(string text, int X, int Y)
        {
            Font AFont = new Font("Arial", 7, FontStyle.Bold | FontStyle.Italic);

            // The size is measured with 7-point bold italic Arial, while the node is drawn at 6
            // points. With the extra 6 pixels of width and 2 of height, the label has some slack
            // around the text.
            SIZE strSize = TextExtent(text, AFont);

            TextNode labelNode = new TextNode(text);
            labelNode.FontStyle.Family = "Arial";
            labelNode.FontStyle.Size = 6;
            labelNode.FontStyle.Bold = true;
            labelNode.FontStyle.Italic = true;
            labelNode.BackgroundStyle.Color = Color.Transparent;
            labelNode.BackgroundStyle.ForeColor = Color.Transparent;
            labelNode.EditStyle.AllowMove = false;
            labelNode.EditStyle.AllowResize = false;
            labelNode.EditStyle.AllowRotate = false;
            labelNode.EditStyle.AllowSelect = false;
            labelNode.HorizontalAlignment = StringAlignment.Center;
            labelNode.X = X;
            labelNode.Y = Y;
            labelNode.Height = strSize.cy + 2;
            labelNode.Width = strSize.cx + 6;
            return labelNode;
        }
    }

}
