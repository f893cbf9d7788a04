using System;
using System.Reflection; 
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Syncfusion.Windows.Forms.Diagram;

namespace CalteZa.Jaltetro
{
	/// <summary>
	/// Caches one process flow controller per component name for the life of the manager; ClearAll
	/// forces the next request to reload.
	/// </summary>
	public class ProcessFlowControllerManager
	{
		public void ClearAll()
		{
			pfcTable.Clear();
		}

		public IProcessFlowController GetProcessFlowController(Component c, JaltetroModel m)
		{
			IProcessFlowController pfc = null; 
			string s;
			Assembly assemblyLib;

			if (c == null) return null;
			// The cache is keyed by ComponentName only, so a later call with a different model
			// gets the controller registered against the first model.
			if (pfcTable.ContainsKey(c.ComponentName))
				return pfcTable[c.ComponentName] as IProcessFlowController;
			
			// A component with no controller DLL name has no controller; this result is not
			// cached, so it is checked again on every call.
			if (c.PfcDll == null || c.PfcDll.Length == 0)
				return null;

			// try to get the pfc from the cached pfc dlls
			// build the string for the path to the assembly
			s = System.IO.Path.Combine(CalteZa.Jaltetro.Jaltetro.componentCacheDir, c.ComponentId);    
            
			try
			{
				// Controllers with this prefix load from the application directory; all others
				// load from the component's own folder under the component cache, named by
				// ComponentId.
				if (c.PfcDll.StartsWith("PfcGeneric_TI_"))
					assemblyLib = Assembly.LoadFrom(System.IO.Path.Combine(CalteZa.Jaltetro.Jaltetro.jaltetroDir, c.PfcDll));
				else
					assemblyLib = Assembly.LoadFrom(System.IO.Path.Combine(s, c.PfcDll));
			}
			catch (System.IO.FileNotFoundException)
			{
				Jaltetro.mainForm.ShowOutputWindow(true);
				Jaltetro.mainForm.PrintOutputWindowError(String.Format("Unable to create an instance of the process flow controller.\n{0} not found.", System.IO.Path.Combine(s, c.PfcDll)));
				// Rethrow after reporting, so the caller still sees the load failure.
				throw;
			}
			catch (System.Exception ex)
			{
				Jaltetro.mainForm.ShowOutputWindow(true);
				Jaltetro.mainForm.PrintOutputWindowError(ex.Message + "\n");
				Jaltetro.mainForm.PrintOutputWindowError("Unable to create an instance of the process flow controller.\n");
				throw;
			}

			// Only the first exported type that implements IProcessFlowController is used; later
			// matching types are ignored.
			if (assemblyLib == null ) return null; 
			Type[] types = assemblyLib.GetTypes();
			foreach(Type t in types)
      {
				// dynamically load the process flow controller class
				// need to make sure that the process flow controller
				// implements IProcessFlowController, so that it has
				// the appropriate methods...
				if(t.GetInterface("IProcessFlowController") != null)
				{
					try
					{
						pfc = assemblyLib.CreateInstance(t.FullName) as IProcessFlowController;
						// If the first matching type cannot be instantiated as the interface, null
						// is returned without trying other types and nothing is cached.
						if (pfc == null) return null;
						// Register the property access and resource manager before caching, so a
						// cached controller is always fully registered.
						pfc.RegisterPropertyAccess( new PropertyAccess(m));
						pfc.RegisterResourceManager(m.ResMgr);
						pfcTable[c.ComponentName] = pfc;
						return pfc;
					}
					catch (System.Reflection.TargetInvocationException tie)
					{
						// Rethrow with the constructor's own message, dropping the reflection
						// wrapper.
						throw new System.Exception(tie.InnerException.Message);
					}
				}
			}
			return null; 
		}

		private Hashtable pfcTable = new Hashtable(10);
	}


	public class JaltetroController : Syncfusion.Windows.Forms.Diagram.DiagramController
	{
		public JaltetroController()
		{

		}

		public override bool CanCopy
		{
			get
			{
				if (Jaltetro.mainForm.CurrentRunEditMode == Jaltetro.RunEditModeType.RunMode ||
					Jaltetro.readOnlyPfw ) return false;

				// need to make sure user is not trying to select a link
				if( SelectionList.Count == 1 && SelectionList.First is JaltetroLink) return false;

				return base.CanCopy;
			}
		}

		public override bool CanPaste
		{
			get
			{
				if (Jaltetro.mainForm.CurrentRunEditMode == Jaltetro.RunEditModeType.RunMode ||
					Jaltetro.readOnlyPfw) return false;
				return base.CanPaste;
			}
		}

		public override bool CanCut
		{
			get
			{
				if ( Jaltetro.mainForm.CurrentRunEditMode == Jaltetro.RunEditModeType.RunMode ||
					Jaltetro.readOnlyPfw) return false;

				// need to make sure user is not trying to cut a link
				if( SelectionList.Count == 1 && SelectionList.First is JaltetroLink) return false;

				return base.CanCut;
			}
		}

		public override void Cut()
		{
			// just return if in run mode
			if (Jaltetro.mainForm.CurrentRunEditMode == Jaltetro.RunEditModeType.RunMode ||
				Jaltetro.readOnlyPfw) 
				return;

			if (FrameworkIsSelected())
			{
				Jaltetro.mainForm.ShowOutputWindow(true);
				Jaltetro.mainForm.PrintOutputWindowMessage("Framework component can not be cut from the diagram.\n");
				Jaltetro.mainForm.PrintOutputWindowMessage("Framework component can only be removed using Delete or Ctl-D.\n");
				return; 
			}

      // Pull in every edge of each selected symbol so no link is left pointing at a removed
      // symbol. The index loop is needed because the list grows while it is walked; added links
      // are not symbols, so the loop ends.
      AddSymbolLinks();

			// we need to set the aliasOf field in the JaltetroSymbol that is cut so
			// the if it is pasted it will paste as an alias not a duplicate
			NodeCollection nc = new NodeCollection(); 
			// Copy the selection before clearing it, so it can be re-added in order.
			nc.Concat(SelectionList);
			SelectionList.Clear();

      // add links first
      foreach (INode n in nc)
      {
          if (n is JaltetroLink)
              SelectionList.Add(n);
      }

			foreach (INode n in nc)
			{
				if (!(n is JaltetroLink))
				{
					SelectionList.Add(n);
				}
			}

			// Walks the reordered list, in which links come before nodes.
			foreach (INode n in SelectionList)
			{
				JaltetroSymbol gs = n as JaltetroSymbol;
				if (gs != null)
				{
					// update all of the other JALTETRO symbols that are aliases of this symbol
					foreach (INode ln in Model.Nodes)
					{
						JaltetroSymbol ls = ln as JaltetroSymbol;
						if (ls != null)
						{
							// Symbols that were aliases of the cut symbol stop being aliases,
							// because their source is leaving the diagram.
							if (ls.AliasOf == gs.InstanceId)
							{
								ls.AliasOf = "None";
							}
						}
					}
					gs.AliasOf = "None";
					// Marked Removed so a later paste is treated as the return of a removed symbol
					// rather than a new one.
					gs.CreationType = JaltetroSymbol.SymbolCreationType.Removed;
				}
			}

			base.Cut();

			// after done with cut lets make sure that the link tool gets deactivated
			Tool t = base.GetTool("LinkTool");
			// Deactivate the link tool so it does not stay active after the selection it was
			// linking is gone.
			if (t != null) base.DeactivateTool(t);

		}

		public override bool UndoCommand()
		{
			if (Jaltetro.mainForm.CurrentRunEditMode == Jaltetro.RunEditModeType.RunMode) return false; 

			ICommand cmd = (ICommand)undoStack.Peek();
			LinkCmd lcmd = cmd as LinkCmd;
			if (lcmd != null)
			{
				// A link command whose link is already gone from the model is dropped from the
				// stack and reports failure; undo must be run again to reach the next command.
				if (Model.Nodes.Contains(lcmd.Link) == false)
				{
					undoStack.Pop(); 
					Jaltetro.mainForm.ShowOutputWindow(true);
					Jaltetro.mainForm.PrintOutputWindowMessage(String.Format("Link has already been removed.\n"));
					return false; 
				}
			}

			return base.UndoCommand();
		}

		public override bool RedoCommand()
		{
			if (Jaltetro.mainForm.CurrentRunEditMode == Jaltetro.RunEditModeType.RunMode) return false; 


			ICommand cmd = (ICommand)redoStack.Peek();
			InsertNodesCmd inc = cmd as InsertNodesCmd;
			LinkCmd lcmd = cmd as LinkCmd;

			if (inc != null)
			{
				NodeCollection removedSymbols = new NodeCollection();
				removedSymbols.Concat(inc.Nodes);
				// Rebuilds the insert command's node list in place, so dropped links stay dropped
				// for any later redo.
				inc.Nodes.Clear();
				
				foreach (INode n in removedSymbols)
				{
					JaltetroLink l = n as JaltetroLink;
					if (l != null)
					{
						JaltetroSymbol ts = l.ToNode as JaltetroSymbol;
						JaltetroSymbol fs = l.FromNode as JaltetroSymbol;

						// A link is re-inserted only if both ends are symbols that are being
						// re-inserted or are already in the model.
						if ((ts == null) || ((!removedSymbols.Contains(ts)) && (!Model.Nodes.Contains(ts))))
						{
							Jaltetro.mainForm.ShowOutputWindow(true);
							Jaltetro.mainForm.PrintOutputWindowMessage(String.Format("Unable to re-insert link.\n"));
							continue;
						}

						if ((fs == null) || ((!removedSymbols.Contains(fs)) && (!Model.Nodes.Contains(fs))))
						{
							Jaltetro.mainForm.ShowOutputWindow(true);
							Jaltetro.mainForm.PrintOutputWindowMessage(String.Format("Unable to re-insert link.\n"));
							continue;
						}
						inc.Nodes.Add(n);
					}
					else inc.Nodes.Add(n);
				}
			}

			return base.RedoCommand();
		}

		public void PopRedoStack()
		{ 
			if (redoStack.Count > 0)
				redoStack.Pop();
		}

		public void PopUndoStack()
		{
			if (undoStack.Count > 0)
				undoStack.Pop();
		}

		public override void Copy()
		{
		  // When the output window has focus and selected text, Copy copies that text instead of
		  // diagram nodes.
		  if (Jaltetro.mainForm.OutputWindow.Focused && Jaltetro.mainForm.OutputWindow.SelectionLength > 0)
			Jaltetro.mainForm.OutputWindow.Copy(); 
			else
		  {
				if (FrameworkIsSelected())
				{
					Jaltetro.mainForm.ShowOutputWindow(true);
					Jaltetro.mainForm.PrintOutputWindowMessage("Framework component can not be copied.\n");
					return; 
				}
				else
				{
					NodeCollection nc = new NodeCollection(); 
					nc.Concat(SelectionList);
					// need to ensure that order of links is correct for 
					// pasting 
					SelectionList.Clear();
					foreach (INode n in nc)
					{
						// Nodes go before links so the link ends exist when the selection is
						// pasted.
						if (n is JaltetroLink == false) SelectionList.Add(n);
					}
					foreach (INode n in nc)
					{
						if (n is JaltetroLink == true) SelectionList.Add(n);
					}

					// force the framework symbol to only be copied first in the 
					// selection list
					JaltetroSymbol gfwSymbol = null;
					foreach (INode n in SelectionList)
					{
						if (n is JaltetroSymbol)
						{ 
							gfwSymbol = n as JaltetroSymbol; 
							if (gfwSymbol.Component.Singleton == "Framework")
							{
								break;
							}
						}
					}

					if (gfwSymbol != null)
					{
						SelectionList.Remove(gfwSymbol);
						// Move the chosen symbol to the front so it is pasted before everything
						// that depends on it.
						SelectionList.Insert(0, gfwSymbol);
					}
					base.Copy();
				}
			}
		}

		public override void Paste()
		{
			IDataObject dataObject = Clipboard.GetDataObject();
			if (dataObject.GetDataPresent(typeof(ClipboardNodeCollection)))
			{
				ClipboardNodeCollection clipBoardNodes = (ClipboardNodeCollection)dataObject.GetData(typeof(ClipboardNodeCollection));
									
				// NOTE: syncfusion diagram has issues with selection list not
				// properly containing links and nodes associated with links
				// The call to the base paste method doesn't seem to be
				// adding all of the nodes and only the links to the selection
				// list before paste.  Thus we need to remove the stale links
				// from the clipboard so they don't get pasted by the base class 
				// Paste method

				if (clipBoardNodes != null)
				{
					NodeCollection nodes = new NodeCollection();
					nodes.Concat(clipBoardNodes);
					clipBoardNodes.Clear();

					foreach (INode n in nodes)
					{
						JaltetroLink l = n as JaltetroLink;
						if (l != null)
						{
							JaltetroSymbol ts = l.ToNode as JaltetroSymbol;
							JaltetroSymbol fs = l.FromNode as JaltetroSymbol;
									
							// A link stays on the clipboard only if both its end symbols are also
							// on it; other links are dropped.
							if ((fs != null) && (nodes.Contains(fs)) &&
								(ts != null) && (nodes.Contains(ts)))
							{
								clipBoardNodes.Add(n);
							}
						}
						else
						{
							clipBoardNodes.Add(n);			
						}
					}
				}
				// put cleaned up node collection back in clipboard
				Clipboard.SetDataObject(clipBoardNodes,false);
			}

			base.Paste();
		}


		protected override void OnMouseDown(System.Object sender, System.Windows.Forms.MouseEventArgs evtArgs)
		{
			if (evtArgs.Button == MouseButtons.Left)
			{
				Port p = base.View.GetPortAt(new Point(evtArgs.X, evtArgs.Y), PortTypeFlag.All);
				if (p != null)
				{
					// A left click on a circle port starts the link tool before the base handler
					// processes the press, unless the flow is read-only.
					if ( (p.GetType() == typeof(CirclePort)) &&
					   (Jaltetro.readOnlyPfw == false))
					{
						// if the user is clicking on a circle port let's activate the
						// link tool manually
						base.ActivateTool("LinkTool"); 
					}
				}
			}
			base.OnMouseDown(sender, evtArgs);
		}

		public void JaltetroController_Click(object sender, EventArgs e)
		{
			base.OnClick(sender, e);	
		}

		private bool FrameworkIsSelected()
		{
			foreach (INode n in SelectionList)
			{
				if (n is JaltetroSymbol) 
				{ 
					JaltetroSymbol gs = n as JaltetroSymbol; 
					if (gs.Component.Singleton == "Framework")
						return true;
				}
			}
			return false; 
		}

    private void AddSymbolLinks()
    {
      // Index loop on purpose: the list is extended during the walk.
      for(int i = 0; i < SelectionList.Count; i++ )
      {
        JaltetroSymbol sym = SelectionList[i] as JaltetroSymbol;
        if (sym != null)
        {
          foreach (INode n in sym.Edges)
          {
            if (!SelectionList.Contains(n))    
              SelectionList.Add(n);
          }
        }
      }
    }
	}
}
