using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;

using CalteZa.Common.Enums;

using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Diagram.Controls;


namespace CalteZa.Jaltetro
{
	/// <summary>
	/// The graphical drawing canvas for the JALTETRO application.
	/// </summary>
	public class JaltetroDiagram : Diagram
	{
		#region Class Data
		private bool displayMouseLocation = false;
		// NOTE: added to resolve issue with simultaneous SynFusion event handling
		private bool moving = false;
        private ContextMenu contextMenu;

        internal const int WM_LSCROLL = 0x115;

        
        #endregion


        #region Construction
        /// <summary>
		/// Initializes an instance of JALTETRODiagram.
		/// </summary>
		public JaltetroDiagram()
		{
			InitializeComponent();
            
            if (Jaltetro.mainForm != null)
            {
                NudgeIncrement = Jaltetro.mainForm.GridSize;
            }

            
        }

		/// <summary>
		/// Must override in order to use the custom model.
		/// </summary>
		/// <returns>A new custom model.</returns>
        public override Syncfusion.Windows.Forms.Diagram.Model CreateModel()
		{
			return new JaltetroModel();
		}
		#endregion

		#region Public Interface
		/// <summary>
		/// The custom model currently being displayed.
		/// </summary>
        public new JaltetroModel Model
		{
			get { return base.Model as JaltetroModel; }
		}

		/// <summary>
		/// Determines whether of not mouse position is displayed.
		/// </summary>
		public bool DisplayMouseLocation
		{
			get { return displayMouseLocation; }
		}

		/// <summary>
		/// Must override in order to use the custom View.
		/// </summary>
		/// <returns>A new custom View.</returns>
		public override Syncfusion.Windows.Forms.Diagram.View CreateView()
		{
			return new JaltetroView();
		}

		/// <summary>
		/// Must override in order to use the custom controller.
		/// </summary>
		/// <returns>A new custom controller.</returns>
		public override DiagramController CreateController()
		{
            return new JaltetroController();
		}
		#endregion

		#region Overriden Methods
		/// <summary>
		/// Overiden to provide a CutNode hotkey.
		/// </summary>
		/// <param name="msg">Window message.</param>
		/// <param name="keyData">The data of the key.</param>
		/// <returns>Whether or no the command was handled.</returns>
        protected override bool ProcessCmdKey(ref Message msg,Keys keyData)
		{
			bool resultcode = true;
			switch(keyData)
			{
				case Keys.Delete:
                    // In run mode the Delete key is consumed and nothing is deleted.
                    if (Jaltetro.mainForm.CurrentRunEditMode != Jaltetro.RunEditModeType.RunMode)
                    {
                        EventArgs e = new EventArgs();
                        DeleteNode(this, e);
                    }
					break;
				case Keys.Up:
                    // The arrow keys reread the grid size before each nudge, so a grid change on
                    // the main form takes effect at once and moves stay on the grid.
                    NudgeIncrement = Jaltetro.mainForm.GridSize;
					resultcode = base.NudgeUp();
					break;
				case Keys.Down:
                    NudgeIncrement = Jaltetro.mainForm.GridSize;
					resultcode = base.NudgeDown();
					break;
				case Keys.Left:
                    NudgeIncrement = Jaltetro.mainForm.GridSize;
					resultcode = base.NudgeLeft();
					break;
				case Keys.Right:
                    NudgeIncrement = Jaltetro.mainForm.GridSize;
					resultcode = base.NudgeRight();
					break;
				default:
					resultcode = base.ProcessCmdKey(ref msg, keyData);
					break;
			}
			return resultcode;
		}

        protected override void WndProc(ref Message m)
        {
            try
            {
                switch (m.Msg)
                {
                    case WM_LSCROLL:
                        {
                            // A scroll message that carries a control handle in LParam is sent on
                            // to that control instead of being handled here.
                            if (m.LParam != IntPtr.Zero)
                            {
                                Message forward = Message.Create(m.LParam, m.Msg, m.WParam, IntPtr.Zero);
                                ReflectMessage(m.LParam, ref forward);
                            }
                            else
                                base.WndProc(ref m);
                        }
                        break;
                    default:
                        base.WndProc(ref m);
                        break;
                }
            }
            catch (Exception) { }
        }
        

        /// <summary>
		/// Overridden to support zoom on large diagrams.
		/// </summary>
		/// <param name="sender">The object that invoked the event.</param>
		/// <param name="evtArgs">Arguments associated with the event.</param>
		protected override void OnToolActivate(object sender, DiagramController.ToolEventArgs evtArgs)
		{
			// Control nodes are switched off while zooming and switched back on only after the
			// base class has finished with the zoom tool.
			if(evtArgs.Tool.Name == "ZoomTool")
				Model.DeactivateControlNodes();
			base.OnToolActivate (sender, evtArgs);
		}

		/// <summary>
		/// Overridden to support zoom on large diagrams.
		/// </summary>
		/// <param name="sender">The object that invoked the event.</param>
		/// <param name="evtArgs">Arguments associated with the event.</param>
		protected override void OnToolDeactivate(object sender, DiagramController.ToolEventArgs evtArgs)
		{
			base.OnToolDeactivate (sender, evtArgs);
			if(evtArgs.Tool.Name == "ZoomTool")
				Model.ActivateControlNodes();
		}

		/// <summary>
		/// Overridden to support drag/drop from the symbols view.  Keeps track of how the symbol is
		/// was created.
		/// </summary>
		/// <param name="e">Arguments associated with the drag/drop action.</param>
		protected override void OnDragDrop(DragEventArgs e)
		{
			if(e.Data.GetDataPresent(typeof(DragDropData)))
			{
				DragDropData data = e.Data.GetData(typeof(DragDropData)) as DragDropData;
				if(data != null)
				{					
					// Marking dropped symbols as DragDrop lets later code tell how each symbol was
					// created.
					foreach(INode node in data.Nodes)
					{
                        JaltetroSymbol symbol = node as JaltetroSymbol;
                        if (symbol != null)
                            symbol.CreationType = JaltetroSymbol.SymbolCreationType.DragDrop;
					}
				}
			}
			base.OnDragDrop(e);
			// Focus is taken back after a drop so the key shortcuts act on this canvas.
			this.Focus();
		}

		/// <summary>
		/// Overidden to open pop-ups on double click.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnDoubleClick(EventArgs e)
		{
            object node=Controller.NodesHit.First;
            if (node == null)
                return;
            else if (node is RichTextNode) //double click diagram title node is in editing mode
                base.OnDoubleClick(e); //the same as text box, do nothing but show editbox
            else if(node is JaltetroSymbol) {
                JaltetroSymbol symbol = node as JaltetroSymbol;
                if(symbol.Component.PopupDll != null)
                {
                    OpenPopUpGui(symbol);
                }
            }
       	}

		/// <summary>
		/// Sets boolean that allows mouse position to be displayed.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnMouseEnter(EventArgs e)
		{
			displayMouseLocation = true;
			// OnEnter and OnLeave are what get called here, not the base OnMouseEnter and
			// OnMouseLeave.
			base.OnEnter(e);
		}

		/// <summary>
		/// Sets boolean that prevents mouse position from being displayed.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnMouseLeave(EventArgs e)
		{
			displayMouseLocation = false;
			base.OnLeave(e);
		}
		#endregion

		#region Private Event Handlers

		private bool FrameworkIsSelected()
		{
			foreach(INode node in SelectionList)
			{
				if(node is JaltetroSymbol)
				{
					JaltetroSymbol symbol = node as JaltetroSymbol;
					if(symbol.Component.Singleton == "Framework")
						return true;
				}
			}
			return false;
		}

		#region Event Handling Stuff
		/// <summary>
		/// Initializes stuff.
		/// </summary>
		private void InitializeComponent()
		{
			contextMenu = new System.Windows.Forms.ContextMenu();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(Model)).BeginInit();
			this.Controller.MaxHistory = 256;
			this.Model.BackgroundStyle.Color = System.Drawing.Color.White;
			this.Model.BackgroundStyle.ForeColor = System.Drawing.Color.White;
			this.Model.HeaderFooterData.Footer.Bounds.Width = 650F;
			this.Model.HeaderFooterData.Header.Bounds.Width = 650F;
			this.Model.Height = 800F;
			this.Model.Name = "Model";
			this.Model.Width = 1000F;
			this.View.PrintZoom.SheetsAcross = 1;
			this.View.PrintZoom.SheetsDown = 1;
			this.View.PrintZoom.UsePrintingZoom = false;
			this.View.PageSettings.Landscape = true;
			this.View.RulerUnits = Syncfusion.Windows.Forms.Diagram.MeasurementsUnit.Inch;
			this.NudgeIncrement = 12F;			
			this.ConnectionsChangeComplete += new Syncfusion.Windows.Forms.Diagram.ConnectionCollectionEventHandler(this.JALTETRODiagram_ConnectionsChangeComplete);
			this.SelectionChanged += new Syncfusion.Windows.Forms.Diagram.NodeCollectionEventHandler(this.JaltetroDiagram_SelectionChanged);
			this.ConnectionsChanging += new Syncfusion.Windows.Forms.Diagram.ConnectionCollectionEventHandler(this.JaltetroDiagram_ConnectionsChanging);
			this.ChildrenChangeComplete += new Syncfusion.Windows.Forms.Diagram.NodeCollectionEventHandler(this.JALTETRODiagram_ChildrenChangeComplete);
			this.NodeMoved += new Syncfusion.Windows.Forms.Diagram.MoveEventHandler(this.JaltetroDiagram_NodeMoved);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.JaltetroDiagram_MouseUp);
			((System.ComponentModel.ISupportInitialize)(this.Model)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}

		private void JaltetroDiagram_NodeMoved(object sender, Syncfusion.Windows.Forms.Diagram.MoveEventArgs evtArgs)
		{
			// The moving flag blocks re-entry: setting X or Y below can raise NodeMoved again, and
			// without the guard each correction would recurse into this handler.
			if(!moving)
			{
				foreach(INode node in evtArgs.Nodes)
				{
					if(node is JaltetroSymbol)
					{
						JaltetroSymbol symbol = node as JaltetroSymbol;
						// left
						if(symbol.X < 0)
						{
							moving = true;
							symbol.X = 0;
						}
						// right
						if(symbol.X+symbol.Width > Model.Width)
						{
							moving = true;
							symbol.X = Model.Width - symbol.Width;
						}
						// top
						if(symbol.Y < 0)
						{
							moving = true;
							symbol.Y = 0;
						}
						// bottom
						if(symbol.Y+symbol.Height > Model.Height)
						{
							moving = true;
							symbol.Y = Model.Height - symbol.Height;
						}
						// Snapping runs after the clamp, so a symbol at a page edge can still be
						// pushed a little past it if the edge is not on a grid line.
						symbol.SnapToGrid(this.View);

						// The flag is cleared on every symbol, so the next node in the same batch
						// is checked normally.
						moving = false;
					}
					else if(node is RichTextNode)
					{
						RichTextNode diagramTitle = node as RichTextNode;
						// left
						if(diagramTitle.X < 0)
						{
							moving = true;
							diagramTitle.X = 0;
						}
						// right
						if(diagramTitle.X + diagramTitle.Width > Model.Width)
						{
							moving = true;
							diagramTitle.X = Model.Width - diagramTitle.Width;
						}
						// top
						if(diagramTitle.Y < 0)
						{
							moving = true;
							diagramTitle.Y = 0;
						}
						// bottom
						if(diagramTitle.Y+diagramTitle.Height > Model.Height)
						{
							moving = true;
							diagramTitle.Y = Model.Height - diagramTitle.Height;
						}
						// Title nodes are clamped the same way but not snapped to the grid; the
						// refresh redraws the moved title.
						this.Refresh();
						
						moving = false;
					}
				}

			}
		}

		private void JALTETRODiagram_ChildrenChangeComplete(object sender, NodeCollectionEventArgs evtArgs)
		{
			foreach(INode node in evtArgs.Nodes)
			{
				if(node is JaltetroSymbol)
				{
					JaltetroSymbol symbol = node as JaltetroSymbol;
					symbol.SnapToGrid(this.View);
				}
				else if(node is JaltetroLink)
				{
					JaltetroLink link = node as JaltetroLink;
					link.SnapToGrid(this.View);
				}
			}
		}

		private void JALTETRODiagram_ConnectionsChangeComplete(object sender, ConnectionCollectionEventArgs evtArgs)
		{
            JaltetroLink currentLink=null;
            JaltetroSymbol symbol1=null, symbol2=null;
            Port port1=null, port2=null;

            foreach(Connection conn in evtArgs.Connections)
            {
                //check added new connection
                if( evtArgs.ChangeType == CollectionExChangeType.ItemInserted && conn!=null)
                {
                    if(conn.SourcePort is LinkPort)
                        currentLink=conn.SourcePort.Container as JaltetroLink;
                    else if(conn.TargetPort is LinkPort)
                        currentLink=conn.TargetPort.Container as JaltetroLink;

                    if( currentLink !=null && currentLink.FromNode!=null && currentLink.ToNode!=null)
                    {
                        // A link whose both ends sit on one component is undone right away, and
                        // the handler stops without checking the other connections in the batch.
                        if( currentLink.FromNode == currentLink.ToNode )
                        {
                            //remove this link
                            RemoveLink(currentLink, "Error: Invalid link connection. Links cannot connect to input and output ports on the same component.\n");
                            return;
                        }

                        //check only two attached nodes and initialize their attached ports
                        foreach ( Connection c in currentLink.Connections )
                        {
                            Port foreignP = c.GetForeignPort(currentLink);
                            // The tail end of the link gives the start symbol and port, and the
                            // head end gives the end symbol and port. Only the first match for
                            // each end is kept.
                            if( symbol2==null && (currentLink.TailPort == c.SourcePort || currentLink.TailPort == c.TargetPort))
                            {
                                if(foreignP != null)
                                {
                                    symbol2 = foreignP.Container as JaltetroSymbol;
                                    port2 = foreignP;
                                    //update the tail/start point of link with port location of connected symbol
                                    currentLink.DrawStartPort = port2;
                                    currentLink.DrawStartSymbol = symbol2;
                                }
                            }

                            if( symbol1==null && (currentLink.HeadPort == c.SourcePort || currentLink.HeadPort == c.TargetPort) )
                            {
                                if(foreignP != null)
                                {
                                    symbol1 = foreignP.Container as JaltetroSymbol;
                                    port1 = foreignP;
                                    currentLink.DrawEndPort = port1;
                                    currentLink.DrawEndSymbol = symbol1;
                                }
                            }
                            
                        }

                        // Either end may still be unattached while the user is drawing the link;
                        // it is left for later events to check.
                        if(symbol1==null || symbol2==null)
                        {
                                //this should have been taken care of when the inital link creation was made
                            return;
                        }
                        else
                        {
                            // PortTypes is keyed by port name and holds a ConnectorDirection. Two
                            // ends with the same direction, such as output to output, are
                            // rejected.
                            Connector.ConnectorDirection port1CD = (Connector.ConnectorDirection)symbol1.PortTypes[port1.Name];
                            Connector.ConnectorDirection port2CD = (Connector.ConnectorDirection)symbol2.PortTypes[port2.Name];

                            if( port1CD == port2CD )
                            {
                                RemoveLink(currentLink, "Error: Invalid link connection. Links must connect an output port to an input port.\n");
                                return;
                            }
                            // if source or target ends are connected to more than one link, remove this link which attampts to connect 
                            // to a used port
                            if ( (symbol1.PortsUsed[port1.Name] != null && symbol1.PortsUsed[port1.Name] != currentLink)
                             || ( symbol2.PortsUsed[port2.Name] != null && symbol2.PortsUsed[port2.Name] != currentLink) )
                            {
                                RemoveLink(currentLink, "Error: Ports can only have one link connected to them.\n");
                                return;
                            }
                        }
                    }
                }
            }

            //snap the link of the changed connection to the grid
            if ( (evtArgs.ChangeType == CollectionExChangeType.ItemInserted 
                || evtArgs.ChangeType == CollectionExChangeType.Clear ) && evtArgs.Connection!=null )
            {
                if(evtArgs.Connection.SourcePort is LinkPort)
                    currentLink=evtArgs.Connection.SourcePort.Container as JaltetroLink;
                else if(evtArgs.Connection.TargetPort is LinkPort)
                    currentLink=evtArgs.Connection.TargetPort.Container as JaltetroLink;

                if(currentLink !=null && currentLink.FromNode!=null)
                    //for those links which are disconnected, no ports are associated with them
                {
                    if(evtArgs.Connection.TargetPort.Container is JaltetroLink)
                    {
                        JaltetroLink l = evtArgs.Connection.TargetPort.Container as JaltetroLink;
                        if(l != null)
                            l.SnapToGrid(this.View);
                    }
                }
            }
		}

        /// <summary>
        /// The link is removed by undoing a LinkCmd built for it. The redo entry this leaves is
        /// then popped so that Redo cannot bring the rejected link back.
        /// </summary>
        private void RemoveLink(JaltetroLink link, string message)
        {
            // remove this link
            LinkCmd cmd = new LinkCmd();
            cmd.Link = link;
            cmd.Undo();
            // no need need to add this to redo  stack
            JaltetroController contr = Controller as JaltetroController;
            if (contr != null)
                contr.PopRedoStack();
            Jaltetro.mainForm.ShowOutputWindow(true);
            Jaltetro.mainForm.PrintOutputWindowMessage(message);
        }

		private void JaltetroDiagram_SelectionChanged(object sender, NodeCollectionEventArgs evtArgs)
		{
			int trueComponentCount = 0;
			if(Parent is DiagramForm)
			{
                // need to do this to get property access for the form
				DiagramForm dform = (DiagramForm)Parent;
				// can't allow property changes to be set on multiple symbols
				// this was crashing the delete oepration, since the property grid would report an error
				// each time it was refreshed for each symbol selected if the property grid has enabled = true
				foreach(INode node in SelectionList)
				{
					// The exact type is compared, so subclasses of JaltetroSymbol are not counted here,
					// unlike the "is" checks used elsewhere.
					if(node.GetType()==typeof(JaltetroSymbol))
					{
						trueComponentCount++;
					}
				}
				// The property editor stays enabled for zero or one selected symbol and is
				// disabled for two or more.
				if(trueComponentCount>1)
				{
					dform.PropertyEditor.Enabled = false;
				}
				else
				{
					dform.PropertyEditor.Enabled = true;
				}
			}



		}

		// Validate the Connection between source port and target
		// port,if not connected to the right ports then don't add the link
		private void JaltetroDiagram_ConnectionsChanging(object sender,ConnectionCollectionEventArgs evtArgs)
		{
            JaltetroLink currentLink=null;
            JaltetroSymbol symbol1=null;
            Port port1=null;

            foreach(Connection conn in evtArgs.Connections)
            {
                // currentLink, symbol1 and port1 are not reset between iterations, so a connection
                // with no link or circle port reuses values from an earlier one.
                Connection con=conn;

                if(con.SourcePort is LinkPort)
                    currentLink=con.SourcePort.Container as JaltetroLink;
                else if(con.TargetPort is LinkPort)
                    currentLink=con.TargetPort.Container as JaltetroLink;

                if (con.SourcePort is CirclePort)
                {
                    symbol1=con.SourcePort.Container as JaltetroSymbol;
                    port1 = con.SourcePort;
                }
                else if( con.TargetPort is CirclePort)
                {
                    symbol1=con.TargetPort.Container as JaltetroSymbol;
                    port1 = con.TargetPort;
                }

                //if is deleting the link, disconnect the symbol port from this link
                if(symbol1!=null && currentLink!=null)
                {
                    if(evtArgs.ChangeType == CollectionExChangeType.ItemRemoved)
                    {
                        if( symbol1.PortsUsed[port1.Name] == currentLink )
                            symbol1.PortsUsed[port1.Name] = null;
                    }
                    else if (evtArgs.ChangeType == CollectionExChangeType.ItemInserted)
                    {
                        if(symbol1.PortsUsed[port1.Name] == null)
                            symbol1.PortsUsed[port1.Name] = currentLink;
                    }
                }
            }

		}
		#endregion

		private void LaunchPopUpGui(object sender, EventArgs e)
		{
			INode node = Controller.NodesHit.First;
			JaltetroSymbol symbol = node as JaltetroSymbol;
			if(symbol != null && symbol.Component.PopupDll != null)
				OpenPopUpGui(symbol);
		}

		/// <summary>
		/// Loads and opens the IPopUp interface.
		/// </summary>
        /// <param name="sym">The selected node representing a component on the diagram.</param>
		private void OpenPopUpGui(JaltetroSymbol sym)
		{
            string componentDir = Path.Combine(Jaltetro.componentCacheDir,sym.Component.ComponentId);

            // In single-band mode the lower-band symbol has no settings dialog to open.
            if ((Jaltetro.DRCBand == CalteZa.Common.Enums.DRCBandType.Single_Band) && sym.Name.Equals("LOWER_BAND")) {
                // do nothing.  Don't show the pop-up GUI.
            } else {
                string dllPath = Path.Combine(componentDir, sym.Component.PopupDll);
                Assembly asm;

                try
                {
                    asm = Assembly.LoadFrom(dllPath);
                }
                catch (FileNotFoundException)
                {
                    Jaltetro.mainForm.ShowOutputWindow(true);
                    Jaltetro.mainForm.PrintOutputWindowError(String.Format("Unable to create an instance of the popupDll.\n{0} not found.", dllPath));
                    // Errors are reported in the output window and then rethrown, so the caller
                    // still sees the failure.
                    throw;
                }
                catch (Exception ex)
                {
                    Jaltetro.mainForm.ShowOutputWindow(true);
                    Jaltetro.mainForm.PrintOutputWindowError(ex.Message + "\n");
                    Jaltetro.mainForm.PrintOutputWindowError("Unable to create an instance of the process flow controller.\n");
                    throw;
                }

                if (asm == null)
                {
                    Jaltetro.mainForm.PrintOutputWindowError("Pop-up creation faild.\n");
                    return;
                }
                else
                {
                    // Ensure that no cached data remain to be written
                    sym.propDescriptorCache = null;

                    Type[] types = asm.GetTypes();
                    foreach (Type nextType in types)
                    {
                        IPopUp popup;
                        // need PropertyAccess obj from Model
                        if (nextType.GetInterface("IPopUp") != null)
                        {
                            popup = asm.CreateInstance(nextType.FullName) as IPopUp;
                            if (popup == null) return;

                            // NOTE: popup may not get our model yet if user opens the first dialog before propertywindow is loaded;
                            // Parent (form) may also be null, hence we pass in Jaltetro.mainForm as argument.
                            popup.Register (sym.Name, (IPropertyAccess)Model.PropertyAccess, (System.Windows.Forms.Form) Jaltetro.mainForm);
                            popup.ShowPopUp();
                        }
                    }
                }

                
                // this is for propagation: change current Model at Data
                PropertyAccess patemp = new PropertyAccess(Model);
                patemp.EndUpdate();
                //change the property grid - part of propagation
                Jaltetro.mainForm.PropertyEditor.PropertyGrid.Refresh();
            }
		}

		private void LaunchHelpFile(object sender, EventArgs e)
		{
			INode hitNode = Controller.NodesHit.First;
			JaltetroSymbol symbol = hitNode as JaltetroSymbol;
			if(symbol == null)
				return;

			if(symbol.Component.HelpFile == null)
                return;

            string componentDir = Path.Combine(Jaltetro.componentCacheDir,symbol.ComponentID);

			try 
			{
				// Process.Start opens the help file with the shell's associated program. A missing
				// file or a missing association raises Win32Exception, which is reported instead
				// of thrown.
				Process.Start(Path.Combine(componentDir, symbol.Component.HelpFile));					
			}
			catch (Win32Exception)
			{
				Jaltetro.mainForm.ShowOutputWindow(true);
				Jaltetro.mainForm.PrintOutputWindowError(String.Format("Could not open {0}\n",symbol.Component.HelpFile));
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Gets the number of actual components.  Eleminates labels and the URL from the count of children.
		/// </summary>
		/// <param name="collection">The collection being examined.</param>
		/// <returns>The number of actual components.</returns>
		private int GetTrueComponentCount(INodeCollection collection)
		{
			// Title text and bitmap nodes are left out, so only components and links count.
			int trueCount = 0;
			foreach(INode node in collection)
			{
				if(!(node is RichTextNode) && !(node is BitmapNode))
					trueCount++;
			}
			return trueCount;
		}

		public void DeleteNode(object sender,EventArgs e)
		{	
			// don't allow user to make changes to read only pfw
			if(Jaltetro.readOnlyPfw) return;
			
			// The links of the selected symbols go with them, for either kind of delete.
			AddSymbolLinks();
			// The framework component can only go when every countable node in the model is in the
			// selection. For example, with a selection of 5 against 5 in the model it is deleted,
			// and with 3 against 5 the user gets a message instead.
			if(FrameworkIsSelected())
			{
				// can only remove framework component when all other components are removed
				if (GetTrueComponentCount(SelectionList) == GetTrueComponentCount(Model.Nodes))
				{
					// do special framework delete
					JaltetroSymbol frameworkPtr = null;
					foreach(INode node in SelectionList)
					{
						if(node is JaltetroSymbol)
						{
							frameworkPtr = node as JaltetroSymbol;
							if(frameworkPtr.Component.Singleton == "Framework")
							{
								break;
							}
						}
					}
					// NOTE: added to prevent crash when deleting framework
					if(frameworkPtr!=null)
					{
						// Moving the framework to the end of the selection makes it the last item
						// deleted.
						SelectionList.Remove(frameworkPtr);
						SelectionList.Add(frameworkPtr);						
					}    
					// changed load of all links and data before delete (so redo works)
					foreach(INode node in SelectionList)
					{
						JaltetroSymbol sym = node as JaltetroSymbol;
						if(sym!=null)
						{
							sym.AliasOf = "None";
							sym.CreationType = JaltetroSymbol.SymbolCreationType.Removed;
						}
					}
					Controller.Delete(); 
				}
				else
				{
					Jaltetro.mainForm.ShowOutputWindow(true);
					Jaltetro.mainForm.PrintOutputWindowMessage("All components must be deleted when deleting the framework component.\n");
					this.Focus();
				}
			}
			else
			{
				// Any symbol that is an alias of a selected symbol loses that alias, so no alias
				// points at a deleted instance.
				foreach(INode node in Model.Nodes)
				{
					if(node is JaltetroSymbol)
					{
						JaltetroSymbol symbol1 = node as JaltetroSymbol;
						foreach(INode node2 in SelectionList)
						{
							if(node2 is JaltetroSymbol)
							{
								JaltetroSymbol symbol2 = node2 as JaltetroSymbol;
								if(symbol1.AliasOf == symbol2.InstanceId)
								{
									symbol1.AliasOf = "None";
								}
								symbol2.AliasOf = "None";
								symbol2.CreationType = JaltetroSymbol.SymbolCreationType.Removed;
							}
						}
					}
				}
				Controller.Delete(); 
			}
			
			// deactivate the link tool if it is active
			Tool theTool = Controller.GetTool("LinkTool");
			if(theTool != null)
				Controller.DeactivateTool(theTool);
		}

		private void CutNode(object sender,EventArgs e)
		{	
			if(Controller.CanCut)
			{
				Controller.Cut();
			}
		}

		private void CopyNode(object sender,EventArgs e)
		{	
			if (Controller.CanCopy)
			{
				Controller.Copy();
			}
		}

		private void PasteNode(object sender,EventArgs e)
		{	
			if (Controller.CanPaste)
			{
				Controller.Paste();
			}
		}

		private void AddSymbolLinks()
		{
			// auto-select links if selecting from diagram - so cut/copy!
			for(int i = 0; i < SelectionList.Count; i++)
			{
				JaltetroSymbol symbol = SelectionList[i] as JaltetroSymbol;
					
				if(symbol != null)
				{
					// hook up links for cut/copy
					foreach(INode edge in symbol.Edges)
					{
						if(!SelectionList.Contains(edge))
							SelectionList.Add(edge);
					}
				}
			}
		}

		// handle right-click mouse event
		private void JaltetroDiagram_MouseUp(object sender,MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right ) 
			{
                // Create a Point object using the X and Y values of the Mouse.
                System.Drawing.Point ptLowerLeft = new System.Drawing.Point(e.X, e.Y);

                // Convert the point from client co-ordinates to screen co-ordinates.
                System.Drawing.Point ptScreenPos = PointToScreen(ptLowerLeft);

                // Convert the point from screen co-ordinates to control 
                System.Drawing.Point ptFormPos = PointToClient(ptScreenPos);

                // Creates the context menu, if it does not already exist.
                contextMenu.MenuItems.Clear();

    			
                // check to see if right clicked node is selected, it not then select the node
		        INode node = Controller.NodesHit.First;
		        if(node != null)
		        {
                    // Right-clicking a node that is not selected replaces the selection with that
                    // node, so the menu commands act on it.
                    if (!Controller.SelectionList.Contains(node))
                    {
                        Controller.SelectionList.Clear();
                        Controller.SelectionList.Add(node);
                        Controller.View.Update(true);  // update screen so it is reflected
                    }


                    JaltetroSymbol symbol = null;
                    if(node is JaltetroSymbol)
                        symbol = node as JaltetroSymbol; // get the symbol so we see if it is clickable

				    // add context menu items for launching pop-up UI or help file
				    if (symbol != null)
				    {
					    if(symbol.Component.PopupDll != null && symbol.Component.PopupText != null)
						    contextMenu.MenuItems.Add(symbol.Component.PopupText, new System.EventHandler(LaunchPopUpGui));
					    if(symbol.Component.HelpFile != null)
						    contextMenu.MenuItems.Add("Help", new System.EventHandler(LaunchHelpFile));
				    }

				    // Deployment builds show no edit commands at all. Otherwise edit commands
				    // appear only in edit mode on a writable file.
				    if (!Jaltetro.isDeployment)
				    {
					    // don't allow delete/cut/copy of read only pfw
					    if (Jaltetro.mainForm.CurrentRunEditMode == Jaltetro.RunEditModeType.EditMode && !Jaltetro.readOnlyPfw)
					    {
						    if (contextMenu.MenuItems.Count > 0)
						    {
							    contextMenu.MenuItems.Add("-");
						    }
						    // A lone link offers only Delete; cut and copy are left for symbol
						    // selections.
						    if (node is JaltetroLink && Controller.SelectionList.Count == 1)
						    {
							    contextMenu.MenuItems.Add("Delete", new System.EventHandler(DeleteNode));
						    }
						    else
						    {
							    contextMenu.MenuItems.Add("Cut", new System.EventHandler(CutNode));
							    contextMenu.MenuItems.Add("Copy", new System.EventHandler(CopyNode));
							    contextMenu.MenuItems.Add("Delete", new System.EventHandler(DeleteNode));
						    }   
                        }

                        // add break separator
                        if(contextMenu.MenuItems.Count > 0)
                        {
                            contextMenu.MenuItems.Add("-");
                        }
                    }
                    contextMenu.MenuItems.Add("Properties", new System.EventHandler(Jaltetro.mainForm.ShowPropertyWindow));
                    
                    // Display the ContextMenu for the Form.
			        contextMenu.Show(this, ptFormPos);
		        }
                else
                {
                    // A right-click on empty canvas shows a menu only when there is something to
                    // paste.
                    if (CanPaste)  // able to paste a copied shape(s)
                    {      
                        // select paste as available menu option            
                        contextMenu.MenuItems.Add("Paste", new System.EventHandler(PasteNode));
			            // Display the ContextMenu for the Form.
			            contextMenu.Show(this, ptFormPos);
                    }
                }
			}
		}
		#endregion

		#region Syn Suite Events needed for new pop ups
		private void LaunchProbePoints(Object sender, EventArgs e)
		{
			Jaltetro jaltetroForm = Jaltetro.FindMainForm(this.FindForm());
			jaltetroForm.ProbePoints_Click(sender, e);
		}		
		#endregion
	}
}
