/*
 * Menu handlers for the main MDI window: they open diagrams and device GUIs as child DiagramForm
 * windows, close and save them, replay recent files, forward edit commands to the active diagram's
 * controller, and build a downloadable image. The build in GenerateCode_Click is a chain. It
 * saves, runs the code generator into the diagram's folder, assembles with DspAsm.exe, compiles
 * with a per-target batch file, checks address conflicts, writes an I2C table, and links
 * everything with ImageBuilder.exe. Each stage stops the build by printing to the output window
 * and returning. Several handlers share CurrentRunEditMode and refuse to save, delete or open
 * recent files while in run mode. JaltetroConstants.allLoadedDeviceGUIs tracks the one loaded
 * device GUI.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.IO;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Diagram.Controls;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms.Tools.XPMenus;
using Syncfusion.Windows.Forms.Grid;
using CalteZa.Common;
using CalteZa.Common.Enums;
using Syncfusion.Diagram;

namespace CalteZa.Jaltetro
{
	public partial class Jaltetro : System.Windows.Forms.Form
	{

        /// <summary>
        /// Opens the file picked in openDiagramDialog in a new MDI child. The child is shown before
        /// OpenFile runs. If anything throws, the catch closes the half-built child and swallows
        /// the exception, so a failed open adds no MRU entry.
        /// </summary>
        private void biFileOpen_Click(object sender, System.EventArgs e)
        {
            DiagramForm child = null;
            try
            {
                if (openDiagramDialog.ShowDialog(this) == DialogResult.OK)
                {
                    child = new DiagramForm();
                    child.MdiParent = this;
                    child.Closing += new System.ComponentModel.CancelEventHandler(this.DiagramForm_Closing);
                    // An active form with no file name and no changes is an untouched blank
                    // diagram, so it is closed in favour of the new one. A named or modified form
                    // stays open.
                    if (ActiveDiagramForm != null && (!ActiveDiagramForm.HasFileName && !ActiveDiagramForm.Diagram.Model.Modified))
                        ActiveDiagramForm.Close();

                    child.Show();
                    // Clearing output first leaves only the messages that OpenFile prints for this
                    // file.
                    OutputWindow.Text = string.Empty;
                    child.OpenFile(openDiagramDialog.FileName);
                    
                    // Reached only after OpenFile returns, so files that fail to load never enter
                    // the recent list.
                    AddMRUEntry(openDiagramDialog.FileName);
                }
            }
            catch (Exception)
            {
                // child is still null when the failure came before the form was created, leaving
                // nothing to close.
                if(child != null)
                    child.Close();
            }
        }

        /// <summary>
        /// Loads a device GUI from a Format menu item. At most one device GUI is kept:
        /// allLoadedDeviceGUIs maps a device name to its form. Choosing a new device closes the
        /// first non-null form in the map, clears the map and registers the new form. Choosing a
        /// device already in the map only shows a message.
        /// </summary>
        private void barItem_Format_Click(object sender, System.EventArgs e)
		{
            DiagramForm child = null;
            string pfwFileName = string.Empty;

            // The cast throws for any sender that is not a BarItem.
            BarItem bi = (BarItem)sender;
            // The ID holds Parentname|num|filename|DevName|devType. For "X|1|a.pfw|Dev|TAS5717",
            // the file is jaltetroDir\a.pfw, the device is "Dev" and the type is "TAS5717". A shorter
            // ID throws at the lookups, before the try block.
            string id = bi.ID;
            //id    ... Parentname|num|filename|DevName|devType
            string[] items = id.Split(new char[] { '|' });
            // items[2] is a name relative to jaltetroDir, not a full path.
            pfwFileName = Path.Combine( jaltetroDir, items[2]);
            string deviceName = items[3];
            string deviceType = items[4];
            
            try
            {
                if (!JaltetroConstants.allLoadedDeviceGUIs.ContainsKey(deviceName))
                {
                    if (JaltetroConstants.allLoadedDeviceGUIs.Count > 0)
                    {
                        // The loop breaks right after the first Close, so it closes at most one
                        // form and does not keep enumerating the map after that call.
                        foreach (var item in JaltetroConstants.allLoadedDeviceGUIs)
                        {
                            DiagramForm form = (DiagramForm)item.Value;
                            if (form != null)
                            {
                                form.Close();
                                break;
                            }
                        }
                    }
                    // After Clear and Add the map holds exactly the new device, even when an
                    // earlier entry held a null form.
                    JaltetroConstants.allLoadedDeviceGUIs.Clear();
                    child = new DiagramForm();
                    // The form is registered before Show and OpenFile, so a load failure still
                    // finds it in the map when the catch closes it.
                    JaltetroConstants.allLoadedDeviceGUIs.Add(deviceName, child);
                    child.MdiParent = this;
                    child.Closing += new System.ComponentModel.CancelEventHandler(this.DiagramForm_Closing);
                    if (ActiveDiagramForm != null && (!ActiveDiagramForm.HasFileName && !ActiveDiagramForm.Diagram.Model.Modified))
                        ActiveDiagramForm.Close();

                    child.Show();
                    // Makes the docked property editor visible for the new device form.
                    dockingManager.SetDockVisibility(propertyEditor, true);

                    OutputWindow.Text = string.Empty;
                    // The type is trimmed and upper-cased first, so " tas5719 " selects TAS5719. A
                    // type matching none of the five cases leaves the model's device settings
                    // untouched and raises no error. These settings are applied before OpenFile
                    // reads the file.
                    if (deviceType.Trim().ToUpper().Equals("TAS5717"))
                        child.Diagram.Model.setDeviceSpecificSettings(Common.Enums.DeviceType.TAS5717);
                    if (deviceType.Trim().ToUpper().Equals("TAS5727"))
                        child.Diagram.Model.setDeviceSpecificSettings(Common.Enums.DeviceType.TAS5727);
                    if (deviceType.Trim().ToUpper().Equals("TAS5719"))
                        child.Diagram.Model.setDeviceSpecificSettings(Common.Enums.DeviceType.TAS5719);
                    if (deviceType.Trim().ToUpper().Equals("TAS5713"))
                        child.Diagram.Model.setDeviceSpecificSettings(Common.Enums.DeviceType.TAS5713);
                    if (deviceType.Trim().ToUpper().Equals("TAS5715"))
                        child.Diagram.Model.setDeviceSpecificSettings(Common.Enums.DeviceType.TAS5715);
                    // The device name is assigned before OpenFile, and DisplayText is assigned
                    // again after it, so the device name is the final shown value whatever loading
                    // leaves behind.
                    child.Text = deviceName;
                    child.DisplayText = deviceName;
                    child.Diagram.Text = deviceName;
                    child.OpenFile(pfwFileName);

                    child.DisplayText = deviceName;
                    child.tabName = deviceName;

                    // Post-load device settings run only when OpenFile returned; a throw skips
                    // straight to the catch.
                    SetPostPfwDeviceSpecificSettings(deviceType);
                }
                else
                {
                    MessageBox.Show("Device " + deviceName + " is already loaded");
                }
            }
            catch (Exception ex)
            {
                // As OpenDiagram does: the user is told, and the half-loaded form is closed, which
                // also takes it out of the loaded devices, so the device can be loaded again.
                PrintOutputWindowError(string.Format("{0}: {1}\n", pfwFileName, ex.Message));
                if (child != null)
                    child.Close();
            }
		}

        /// <summary>
        /// Does nothing when no diagram form is active.
        /// </summary>
        private void biFileClose_Click(object sender, System.EventArgs e)
        {
            DiagramForm child = ActiveDiagramForm;
            if (child != null)
            {
                child.Close();
            }
        }

        /// <summary>
        /// Refuses to save in run mode and shows a message instead. A diagram without a file name
        /// goes through SaveAsFileDialog, and its RootDirectory becomes ProcessFlowRootDir. A named
        /// diagram is saved in place. Either way the file moves into the MRU list, and cancelling
        /// the dialog leaves the diagram unsaved.
        /// </summary>
        private void biFileSave_Click(object sender, System.EventArgs e)
        {
            if (CurrentRunEditMode == RunEditModeType.RunMode)
            {
                bool showOutputWindow = true;

                ShowOutputWindow(showOutputWindow);
                PrintOutputWindowError("Please disconnect from the target before saving or closing the diagram.\n");
            }
            else
            {
                DiagramForm child = ActiveDiagramForm;
                if (child != null)
                {
                    if (!child.HasFileName)
                    {
                        SaveAsFileDialog dlg = new SaveAsFileDialog();

                        if (dlg.ShowDialog(this) == DialogResult.OK)
                        {
                            ProcessFlowRootDir = dlg.RootDirectory;
                            child.SaveAsFile(dlg.FileName);
                            AddMRUEntry(dlg.FileName);
                        }
                    }
                    else
                    {
                        child.SaveFile();
                        AddMRUEntry(child.FileName);
                    }
                }
            }
        }

        /// <summary>
        /// Always asks for a new name, even for a diagram that already has one. After a confirmed
        /// save, CodeGenerated is cleared, so the diagram counts as unbuilt until
        /// GenerateCode_Click completes again.
        /// </summary>
        private void biFileSaveAs_Click(object sender, System.EventArgs e)
        {
            if (CurrentRunEditMode == RunEditModeType.RunMode)
            {
                bool showOutputWindow = true;

                ShowOutputWindow(showOutputWindow);
                PrintOutputWindowError("Please disconnect from the target before saving or closing the diagram.\n");
            }
            else
            {
                DiagramForm child = ActiveDiagramForm;
                if (child != null)
                {
                    // The current name goes into saveDiagramDialog and the MRU list before the
                    // save-as dialog opens, whether or not the user then confirms.
                    if (child.HasFileName)
                    {
                        saveDiagramDialog.FileName = child.FileName;
                        AddMRUEntry(child.FileName);
                    }

                    SaveAsFileDialog dlg = new SaveAsFileDialog();
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        ProcessFlowRootDir =dlg.RootDirectory;
                        child.SaveAsFile(dlg.FileName);
                        child.Diagram.Model.CodeGenerated = false;
                        AddMRUEntry(dlg.FileName);
                    }
                }
            }
        }

        private void biPageSetup_Click(object sender, System.EventArgs e)
        {
            PageSetup();
        }

        private void biPrintPreview_Click(object sender, System.EventArgs e)
        {

            // Control nodes are deactivated for the preview and reactivated once PrintPreview
            // returns.
            if (ActiveDiagram != null)
            {
                ActiveDiagram.Model.DeactivateControlNodes();
                PrintPreview();
                ActiveDiagram.Model.ActivateControlNodes();
            }
        }

        private void biFilePrint_Click(object sender, System.EventArgs e)
        {
            Print();
        }

        /// <summary>
        /// Ignored in run mode and for event arguments other than ListBarItemClickedEventArgs.
        /// IndexClicked selects the caption, which holds the full path, and a missing file only
        /// raises a warning box. Unlike biFileOpen_Click, the blank-form close runs only after the
        /// new file has loaded.
        /// </summary>
        private void biFileMRU_Click(object sender, System.EventArgs e)
        {
            if (CurrentRunEditMode == RunEditModeType.RunMode)
            {
                return;
            }

            ListBarItemClickedEventArgs barItem = e as ListBarItemClickedEventArgs;
            if (barItem == null)
            {
                return;
            }

            string mruFilename = biFileMRU.ChildCaptions[barItem.IndexClicked] as string;
            FileInfo info = new FileInfo(mruFilename);
            if ( ! info.Exists )
            {
                MessageBox.Show(String.Format("The file {0} is not available.", mruFilename), "Jaltetro", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                DiagramForm child = new DiagramForm();
                child.MdiParent = this;
                child.Closing += new System.ComponentModel.CancelEventHandler(this.DiagramForm_Closing);
                child.Show();
                try
                {
                    child.OpenFile(mruFilename);
                }
                catch (Exception)
                {
                    // A failed load closes the new child and returns before the MRU update and
                    // before the current blank form could be closed.
                    child.Close();
                    return;
                }
                AddMRUEntry(child.FileName);
                if (ActiveDiagramForm != null && (!ActiveDiagramForm.HasFileName && !ActiveDiagramForm.Diagram.Model.Modified))
                    ActiveDiagramForm.Close();
                // Usage figures are cleared after loading, so the resource data stays empty until
                // a build publishes new figures.
                child.Diagram.Model.ResMgr.ClearAllUsageData();
            }
        }

        private void biFileExit_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Delete is enabled only with an active diagram, a non-empty selection and edit mode. The
        /// null check comes first, so SelectionList is never read without a diagram.
        /// </summary>
        private void parentBarItemEdit_Popup(object sender, System.EventArgs e)
        {
            if (ActiveDiagram == null)
            {
                barItemDelete.Enabled = false;
            }
            else if (ActiveDiagram.Controller.SelectionList.Count == 0)
            {
                barItemDelete.Enabled = false;
            }
            else if (CurrentRunEditMode == RunEditModeType.RunMode)
            {
                barItemDelete.Enabled = false;
            }
            else
            {
                barItemDelete.Enabled = true;
            }
        }

        /// <summary>
        /// This and the Redo, Cut, Copy and Paste handlers forward to the controller of the active
        /// MDI child only when it is a DiagramForm; other child types are ignored.
        /// </summary>
        private void barItemEditUndo_Click(object sender, System.EventArgs e)
		{
			if (ActiveMdiChild != null)
			{
				DiagramForm activeChild = ActiveMdiChild as DiagramForm;
				if (activeChild != null)
					activeChild.Diagram.Controller.UndoCommand();
			}
		}

		private void barItemEditRedo_Click(object sender, System.EventArgs e)
		{
			if (ActiveMdiChild != null)
			{
				DiagramForm activeChild = ActiveMdiChild as DiagramForm;
				if (activeChild != null)
					activeChild.Diagram.Controller.RedoCommand();
			}
		}

		private void barItemEditSelectAll_Click(object sender, System.EventArgs e)
		{
            // When the output window has focus, Select All selects its text instead of the
            // diagram's nodes.
            if (mainForm.OutputWindow.Focused)
            {
                mainForm.OutputWindow.SelectAll();
            }
            else if (ActiveMdiChild != null)
			{
				DiagramForm activeChild = ActiveMdiChild as DiagramForm;
				if (activeChild != null)
					activeChild.Diagram.Controller.SelectAll();
			}
		}

		private void barItemEditCut_Click(object sender, System.EventArgs e)
		{
			if (ActiveMdiChild != null)
			{
				DiagramForm activeChild = ActiveMdiChild as DiagramForm;
				if (activeChild != null)
					activeChild.Diagram.Controller.Cut();
			}
		}

		private void barItemEditCopy_Click(object sender, System.EventArgs e)
		{
			if (ActiveMdiChild != null)
			{
				DiagramForm activeChild = ActiveMdiChild as DiagramForm;
				if (activeChild != null)
					activeChild.Diagram.Controller.Copy();
			}
		}

		private void barItemEditPaste_Click(object sender, System.EventArgs e)
		{
			if (ActiveMdiChild != null)
			{
				DiagramForm activeChild = ActiveMdiChild as DiagramForm;
				if (activeChild != null)
					activeChild.Diagram.Controller.Paste();
			}
		}

		private void barItemDelete_Click(object sender, System.EventArgs e)
		{
            // The handler repeats the run-mode check because the menu item's Enabled state is only
            // refreshed when the Edit menu pops up.
            if (CurrentRunEditMode == RunEditModeType.RunMode)
            {
                return;
            }
            if (ActiveDiagram != null)
            {
                ActiveDiagram.DeleteNode(sender, e);
            }
		}

		private void parentBarItemBuild_Popup(object sender, System.EventArgs e)
		{
			// All three build items are enabled together whenever a diagram is active; run mode is
			// not considered here.
			if (ActiveDiagram == null)
			{
				barItemGenerateCode.Enabled = false;
				barItemDownloadCode.Enabled = false;
                barItemRun.Enabled = false;
            }
			else
			{
				barItemGenerateCode.Enabled = true;
				barItemDownloadCode.Enabled = true;
                barItemRun.Enabled = true;
            }
		}

		/// <summary>
		/// The build pipeline for the active diagram. It saves the diagram, fires the PFCs, checks
		/// required singletons and generates DSP_main.asm in the diagram's folder. It then
		/// assembles it, publishes code/data/coef usage, optionally compiles the 8051 part, checks
		/// I2C/Coef/Data address conflicts and writes 8051_i2c.object. Finally ImageBuilder links
		/// the four objects into the .image file. Each failing stage prints to the output window
		/// and returns.
		/// </summary>
		private void GenerateCode_Click(object sender, System.EventArgs e)
		{
			// comment1 and comment2 receive the two text outputs that ReadProcOutStreams reads
			// from each tool. comment1 is searched for usage figures and comment2 for errors.
			// comment collects the generator's and assembler's diagnostic text for the optional
			// warnings display at the end.
			string comment1 = "";
			string comment2 = "";
			string comment = "";
            ClearOutputWindow();
            // Clear all resource data before generating a new code
            ActiveDiagram.Model.ResMgr.ClearAllUsageData();

            // save file
            biFileSave_Click(this, null);
			JaltetroModel model;
			bool error = false;

			// Covers a cancelled save (no name), a missing file and a read-only file. File.Exists
			// is tested before GetAttributes because GetAttributes throws for a missing file.
			if (ActiveDiagramForm.FileName == null
				|| !File.Exists(ActiveDiagramForm.FileName)
				|| (File.GetAttributes(ActiveDiagramForm.FileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly
				)
			{
                ShowOutputWindow(true);
                PrintOutputWindowMessage("Code generation terminated by user\n");
				return;
			}
			
			// WaitForExit takes milliseconds, so this allows 600 ms.
			const int timeOut = 600;

			model = ActiveDiagram.Model;
            // The using block restores the cursor on every early return inside it.
            using (WaitCursorManager manager = new WaitCursorManager(mainForm))
            {
                model.FireAllPFCs();
                // Verify that singleton components are present
                error = false;
                // Each missing required singleton prints its own line before the single return, so
                // all of them are reported at once.
                foreach (SingletonItem mySingle in model.Singletons.Values)
                {
                    if (mySingle.SingleType == SingletonItem.SingletonType.Required)
                    {
                        if (!mySingle.Value)
                        {
                            ShowOutputWindow(true);
                            PrintOutputWindowError(String.Format("One {0} component is required.\n", mySingle.Name));
                            error = true;
                        }
                    }
                }
                if (error)
                {
                    return;
                }

                // Make sure all pertinent output windows are visible
                ShowOutputWindow(true);
                ShowResourceWindow(false);
                // The resource window is emptied and hidden here; the usage figures published
                // later repopulate it.
                resourceWindow.Clear();

                // Generate the main pfw file
                PrintOutputWindowMessage("Generating code .");
                outputWindow.Refresh();
                resourceWindow.Refresh();
                
                DiagramForm dForm = ActiveDiagramForm;

                // rename ".pfw" as ".image" and ".debug"
                string fileName = dForm.FileName;
                // exeDir is the diagram's folder. Every tool runs there and every intermediate
                // object is written there. For C:\p\flow.pfw the outputs are C:\p\flow.image and
                // C:\p\flow.debug.
                string exeDir = Path.GetDirectoryName(Path.GetFullPath(fileName));
                string imageName = Path.ChangeExtension(dForm.FileName, ".image");
                string debugName = Path.ChangeExtension(dForm.FileName, ".debug");

                //Delete the image file if it is there
                if (File.Exists(imageName))
                {
                    // The old image is removed so that a build failing later does not leave it
                    // beside the diagram. If the delete fails, the build continues with a warning.
                    try
                    {
                        File.Delete(imageName);
                    }
                    catch
                    {
                        PrintOutputWindowError("Old image file may exist and must be deleted manually.\n");
                    }
                }
                // Start code generation
                string fullPath = Path.GetFullPath(ActiveDiagramForm.FileName);
                CodeGenerator gen = new CodeGenerator();

                // The current directory is switched to the diagram folder for CodeGenerate and
                // restored right after, so relative paths used during generation resolve there.
                string cd = Directory.GetCurrentDirectory();
                Directory.SetCurrentDirectory(exeDir);

                StringWriter sw = new StringWriter();
                StringWriter sw2 = new StringWriter();
                // sw carries the generator's normal output, which is always printed. sw2 carries
                // diagnostics, and any "Error:" in it stops the build.
                gen.CodeGenerate(fullPath, componentCacheDir, sw, sw2);
                Directory.SetCurrentDirectory(cd);
                PrintOutputWindowMessage(".");
                outputWindow.Refresh();
                ShowOutputWindow(true);
                PrintOutputWindowMessage(sw.ToString());
                comment = sw2.ToString();
                // Search for the regular expression 
                Match m = Regex.Match(sw2.ToString(), "Error:");
                if (m.Success)
                {
                    // There is an error
                    PrintOutputWindowMessage("\n");

                    // Show error string
                    PrintOutputWindowError(sw2.ToString());
                    PrintOutputWindowError("Code generation was terminated.\n");
                    // show error summary
                    MatchCollection mc = Regex.Matches(sw2.ToString(), @"\bError: \b");
                    // Detection matches "Error:" anywhere, but the count needs a word boundary on
                    // both sides. "Error: bad" is counted, while "xError: bad" or "Error:  bad"
                    // triggers the stop yet adds nothing to the summary.
                    PrintOutputWindowMessage(String.Format("Summary: {0} Error(s)\n", mc.Count));
                    return;
                }
                else
                {
                    PrintOutputWindowMessage(" ");
                }

                // Update delay usage and check to see if all the delay resources are below the limit
                DelaySupport.UpdateDelayUsage();
                // Delay usage is recomputed from the generated code; going over the limit clears
                // CodeGenerated and ends the build.
                if (DelaySupport.ResourcesExceeded())
                {
                    PrintOutputWindowError("\nDelay resources exceed 100%. Build is terminated.\n");
                    model.CodeGenerated = false;
                    return;
                }

                // At this point, the code generator has created "DSP_main.asm"
                // --------------------------------------------
                // Assemble DSP_main.asm and create DSP_main.object
                PrintOutputWindowMessage(" assembling .");
                outputWindow.Refresh();

                // Run with exeDir as its working directory, so the relative DSP_main.asm and
                // DSP_main.object resolve in the diagram folder.
                string fileName2 = Path.Combine(jaltetroDir, "DspAsm.exe");

                // Take options "X", a debug file of C:\p\flow.debug, optimize on, warnings off,
                // target Tas3208 and two sample rates. The arguments become: DSP_main.asm X
                // /out=DSP_main.object /list /extended /debug='C:\p\flow.debug' /optimize
                // /warnings=OFF /Target=TAS3208 /multirate.
                string arg2 = string.Format("DSP_main.asm {0} /out=DSP_main.object /list /extended /debug='{1}'", DspAsmOptions, debugName);

                if (OptionsOptimizeDSPAssembler)
                    arg2 += " /optimize";

                if (optionsShowDSPAssemblerWarnings)
                    arg2 += " /warnings=ON";
                else
                    arg2 += " /warnings=OFF";

                string tasTarget = " /Target=";
                // Any target other than Tas3204, Tas3208 or Tas3308 is assembled as TAS3108.
                switch (ActiveDiagram.Model.TasTarget)
                {
                    case TargetType.Tas3204: tasTarget += "TAS3204"; break;
                    case TargetType.Tas3208: tasTarget += "TAS3208"; break;
                    case TargetType.Tas3308: tasTarget += "TAS3308"; break;
                    default: tasTarget += "TAS3108"; break;
                }

                arg2 += tasTarget;

                // Counts the enabled sample rates; with 44 and 48 enabled the count is 2, which
                // adds /multirate.
                int numSampleRates = 0;
                if (ActiveDiagram.Model.SampleRates.Sample32)
                    numSampleRates++;
                if (ActiveDiagram.Model.SampleRates.Sample44)
                    numSampleRates++;
                if (ActiveDiagram.Model.SampleRates.Sample48)
                    numSampleRates++;
                if (ActiveDiagram.Model.SampleRates.Sample88)
                    numSampleRates++;
                if (ActiveDiagram.Model.SampleRates.Sample96)
                    numSampleRates++;
                if (ActiveDiagram.Model.SampleRates.Sample176)
                    numSampleRates++;
                if (ActiveDiagram.Model.SampleRates.Sample192)
                    numSampleRates++;

                if(numSampleRates > 1)
                {
                    SDS_Debug.Print("Multirate process flow");
                    arg2 += " /multirate";
                }
                SDS_Debug.Print("Running: {0} {1}", fileName2, arg2);
                
                ProcessStartInfo myInfo = new ProcessStartInfo(fileName2);
                // UseShellExecute must be false for the output streams to be redirected and read
                // by ReadProcOutStreams.
                myInfo.UseShellExecute = false;
                myInfo.RedirectStandardInput = false;
                myInfo.RedirectStandardOutput = true;
                myInfo.RedirectStandardError = true;
                myInfo.CreateNoWindow = true;
                myInfo.WindowStyle = ProcessWindowStyle.Hidden;
                myInfo.Arguments = arg2;
                myInfo.WorkingDirectory = exeDir;
                myInfo.Arguments = arg2;
                Process proc2 = new Process();
                proc2.StartInfo = myInfo;
                PrintOutputWindowMessage(".");
                outputWindow.Refresh();
                proc2.Start();
                SDS_ProcUtils.ReadProcOutStreams(proc2, ref comment1, ref comment2);


                proc2.WaitForExit(timeOut);
                PrintOutputWindowMessage(".");
                outputWindow.Refresh();
                // Combine the comment
                comment += comment2;
                // The assembler counts as successful when comment2 contains no "Error:".
                // CodeGenerated is set true at this point, before the later stages run.
                m = Regex.Match(comment2, "Error:");
                if (!m.Success)
                {
                    JaltetroModel model2 = ActiveDiagram.Model;
                    model2.CodeGenerated = true;
                }
                else
                {
                    // Error
                    PrintOutputWindowMessage(comment1);
                    PrintOutputWindowMessage("\n");

                    // Show error string
                    PrintOutputWindowError(comment2);
                    PrintOutputWindowError("Assembler was terminated.\n");

                    // show error summary
                    MatchCollection mc = Regex.Matches(comment2, @"\bError: \b");

                    PrintOutputWindowMessage(String.Format("Summary: {0} Error(s)\n", mc.Count));
                    return;
                }
                // Extract the number of codes for resource update
                string resourceUsagePattern = @"Code:\s*(?<code>\d*).*Data:\s*(?<data>\d*).*Coef:\s*(?<coef>\d*).*Pointers:\s*(?<delay>\d*)";
                // Reads the counts following "Code:", "Data:", "Coef:" and "Pointers:", in that
                // order, from comment1. For "Code: 120 ... Data: 40 ... Coef: 30 ... Pointers: 5",
                // the groups are code 120, data 40, coef 30 and delay 5.
                Regex resourceRegEx = new Regex(resourceUsagePattern, RegexOptions.Compiled);

                // A null comment1 means no output text was captured, and the build stops rather
                // than matching against it.
                if (comment1 == null)
                {
                    PrintOutputWindowError("An internal error has occurred\n");
                    return;
                }

                bool tooManyResources = false;

                m = resourceRegEx.Match(comment1);
                if (m.Success)
                {
                    // Each figure is published with its limit: 3096 code words, and 1022 words
                    // each for data and coef. Because the results are combined with |=, all three
                    // are published and checked even when the first already exceeds its limit.
                    model.ResMgr.PublishUsage("DSP Code (words)", int.Parse(m.Groups["code"].Value), 3096);
                    tooManyResources = model.ResMgr.ResourcesExceeded(int.Parse(m.Groups["code"].Value), 3096);

                    model.ResMgr.PublishUsage("DSP Data (words)", int.Parse(m.Groups["data"].Value), 1022);
                    tooManyResources |= model.ResMgr.ResourcesExceeded(int.Parse(m.Groups["data"].Value), 1022);

                    model.ResMgr.PublishUsage("DSP Coef (words)", int.Parse(m.Groups["coef"].Value), 1022);
                    tooManyResources |= model.ResMgr.ResourcesExceeded(int.Parse(m.Groups["coef"].Value), 1022);

                }
                if (tooManyResources)
                {
                    PrintOutputWindowError("\nResources exceed 100%. Build is terminated.\n");
                    model.CodeGenerated = false;
                    return;
                }

                // -------------------------------------------
                // External 8051 Program
                if (!Static8051Framework)
                {
                    PrintOutputWindowMessage(" compiling .");
                    outputWindow.Refresh();

                    string fileName3;
                    // The batch file follows the same target mapping as the assembler switch and
                    // falls back to TAS3108.bat.
                    if (ActiveDiagram.Model.TasTarget == TargetType.Tas3204)
                        fileName3 = Path.Combine(jaltetroDir, "TAS3204.bat");
                    else if (ActiveDiagram.Model.TasTarget == TargetType.Tas3208)
                        fileName3 = Path.Combine(jaltetroDir, "TAS3208.bat");
                    else if (ActiveDiagram.Model.TasTarget == TargetType.Tas3308)
                        fileName3 = Path.Combine(jaltetroDir, "TAS3308.bat");
                    else
                        fileName3 = Path.Combine(jaltetroDir, "TAS3108.bat");

                    SDS_Debug.Print("Running: {0}", fileName3);

                    ProcessStartInfo myInfo3 = new ProcessStartInfo(fileName3);

                    // EnvironmentVariables starts as a copy of this process's environment. The
                    // indexer overwrites an existing entry, because Add would throw on a key that
                    // is already present. The batch file thus receives keilCompilerPath.
                    if (myInfo3.EnvironmentVariables.ContainsKey("KEIL_HOME"))
                        myInfo3.EnvironmentVariables["KEIL_HOME"] = keilCompilerPath;
                    else
                        myInfo3.EnvironmentVariables.Add("KEIL_HOME", keilCompilerPath);

                    myInfo3.UseShellExecute = false;
                    myInfo3.RedirectStandardInput = false;
                    myInfo3.RedirectStandardOutput = true;
                    myInfo3.RedirectStandardError = true;
                    myInfo3.CreateNoWindow = true;
                    myInfo3.WindowStyle = ProcessWindowStyle.Hidden;
                    myInfo3.Arguments = arg2;
                    myInfo3.WorkingDirectory = exeDir;
                    myInfo3.Arguments = arg2;
                    Process proc3 = new Process();
                    proc3.StartInfo = myInfo3;

                    PrintOutputWindowMessage(".");

                    outputWindow.Refresh();
                    proc3.Start();
                    PrintOutputWindowMessage(".");
                    outputWindow.Refresh();

                    SDS_ProcUtils.ReadProcOutStreams(proc3, ref comment1, ref comment2);
                    PrintOutputWindowMessage(comment1);

                    // Compile failure is detected by "*** ERROR:" in comment1, not comment2. When
                    // the pattern is found, comment2 is printed as the error text.
                    m = Regex.Match(comment1, @"\*\*\* ERROR:");
                    if (m.Success)
                    {
                        // Show error string
                        PrintOutputWindowError(comment2);
                        PrintOutputWindowError("Building image was terminated.\n");
                        return;
                    }
                    else
                    {
                        // After a successful compile, downloadedDiagram is cleared when it refers
                        // to this diagram.
                        if (downloadedDiagram == ActiveDiagram)
                            downloadedDiagram = null;
                    }
                }

				// ----------------------------------------------------------
				// Detect I2C Address conflicts

				bool error2 = false;
				// The I2C, Coef and Data conflict lists are each sorted and printed in turn.
				// error2 delays the return until all three have been reported.
				I2CAllocation i2cAllocator = ActiveDiagram.Model.I2CAllocator;
				List<int> list = i2cAllocator.I2CAddressConflicts;
				list.Sort();

				if (list.Count > 0)
				{
					PrintOutputWindowError(String.Format("The following I2C addresses conflict:\n"));
					for (int curAdr = 0; curAdr < list.Count; curAdr++)
					{
						PrintOutputWindowError(String.Format("{0}\n", list[curAdr]));
					}
					error2 = true;
				}

                list = i2cAllocator.CoefAddressConflicts;
                list.Sort();

                if (list.Count > 0)
                {
                    PrintOutputWindowError(String.Format("The following Coef addresses conflict:\n"));
                    for (int curAdr = 0; curAdr < list.Count; curAdr++)
                    {
                        PrintOutputWindowError(String.Format("{0}\n", list[curAdr]));
                    }
                    error2 = true;
                }

                list = i2cAllocator.DataAddressConflicts;
                list.Sort();

                if (list.Count > 0)
                {
                    PrintOutputWindowError(String.Format("The following Data addresses conflict:\n"));
                    for (int curAdr = 0; curAdr < list.Count; curAdr++)
                    {
                        PrintOutputWindowError(String.Format("{0}\n", list[curAdr]));
                    }
                    error2 = true;
                }

                if (error2)
				{
					PrintOutputWindowError(String.Format("I2C conflicts have been detected.\nManually resolve the conflicts or use the" +
														" automatic I2C address reassignment tool in the I2C Overview Dialog.\n"));
					return;
				}
				
				// End possible I2C conflicts resolution
				// ----------------------------------------------------------

                
				// ----------------------------------------------------------
				// Now create the I2C table
				
				PrintOutputWindowMessage(" i2c table .");
				outputWindow.Refresh();

				I2CGeneration i2cGenerator = new I2CGeneration();
				i2cGenerator.Model = ActiveDiagram.Model;
				string finalTable;
				string message;
				string table;

				// Pass the address conflict check, try to generate the table.
				if (!i2cGenerator.GenerateI2CTable(out table, out message))
				{
					// A failed table generation reports its message as an error. On success, a
					// non-empty message carries warnings only.
					PrintOutputWindowError(message);
					return;
				}

				PrintOutputWindowMessage(".");
				outputWindow.Refresh();

				finalTable = table;

				if (!string.IsNullOrEmpty(message))
				{
					// Only bring up message when there are warnings
					PrintOutputWindowMessage(message);
				}

				// Creates or overwrites 8051_i2c.object in the diagram folder, which ImageBuilder
				// links below.
				StreamWriter i2cStream = File.CreateText( Path.Combine(exeDir, "8051_i2c.object"));
				i2cStream.Write(finalTable);
				i2cStream.Close();

				PrintOutputWindowMessage(".");
				outputWindow.Refresh();
				PrintOutputWindowMessage(" building image .");
				outputWindow.Refresh();

				fileName2 = Path.Combine(jaltetroDir, "ImageBuilder.exe");

                int startAddress = 0;
                string imageBuilderOptions = "";
                // The framework component's EEPROMStartAddress, parsed as decimal or hex by
                // TryParseIntOrHex, becomes /start. When the property is absent or unparseable,
                // /start is 0. Its imageBuilderOptionsTag property is appended after the global
                // ImageBuilderOptions.
                JaltetroSymbol f = ActiveDiagram.Model.GetFrameworkComponent();
                if (f != null)
                {
                    PropertyAccess pa = new PropertyAccess(ActiveDiagram.Model);
                    int value = new int();
                    if (pa.HasProperty(f.Name, "EEPROMStartAddress") && SDS_NumUtils.TryParseIntOrHex(pa.GetPropertyValue(f.Name, "EEPROMStartAddress"), ref value))
                        startAddress = value;

                    if (pa.HasProperty(f.Name, imageBuilderOptionsTag))
                        imageBuilderOptions = pa.GetPropertyValue(f.Name, imageBuilderOptionsTag);
                }

                // For C:\p\flow.image, a start of 0x100, global options G and component options P,
                // the arguments end: /map /out="'C:\p\flow.image'" /intel /start=256 G P.
                arg2 = string.Format("8051_external.object 8051_main.object 8051_i2c.object DSP_main.object /map /out=\"'{0}'\" /intel /start={1} {2} {3}", imageName, startAddress, ImageBuilderOptions, imageBuilderOptions);
                SDS_Debug.Print("Running: {0} {1}", fileName2, arg2);

                myInfo = new ProcessStartInfo(fileName2);
                myInfo.UseShellExecute = false;
                myInfo.RedirectStandardInput = false;
                myInfo.RedirectStandardOutput = true;
                myInfo.RedirectStandardError = true;
                myInfo.CreateNoWindow = true;
                myInfo.WindowStyle = ProcessWindowStyle.Hidden;
                myInfo.Arguments = arg2;
                myInfo.WorkingDirectory = exeDir;
                myInfo.Arguments = arg2;
                Process proc4 = new Process();
                proc4.StartInfo = myInfo;

                PrintOutputWindowMessage(".");
                outputWindow.Refresh();

                proc4.Start();
                SDS_ProcUtils.ReadProcOutStreams(proc4, ref comment1, ref comment2);
                PrintOutputWindowMessage(".");
                outputWindow.Refresh();

                // Compute memory usage from textual output
                Regex usageRegex = new Regex("Memory usage: EPROM: (?<eprom>\\d*), MicroExternal: (?<mext>\\d*), MicroProgram: (?<mprog>\\d*), DspCode: (?<code>\\d*), DspCoef: (?<coef>\\d*), DspData: (?<data>\\d*)", RegexOptions.Compiled);

                // For "Memory usage: EPROM: 5000, MicroExternal: 100, MicroProgram: 9000, ...",
                // three figures are published. EPROM 5000 goes against EpromSize, MicroProgram
                // 9000 against 12288 on Tas3108 or 16384 otherwise, and MicroExternal 100 against
                // 2048.
                m = usageRegex.Match(comment1);
                if (m.Success)
                {
                    model.ResMgr.PublishUsage("EPROM Image (bytes)", int.Parse(m.Groups["eprom"].Value), EpromSize);
                    model.ResMgr.PublishUsage("Micro Program (bytes)", int.Parse(m.Groups["mprog"].Value), ActiveDiagram.Model.TasTarget == TargetType.Tas3108 ? 12288 : 16384);
                    model.ResMgr.PublishUsage("Micro External (bytes)", int.Parse(m.Groups["mext"].Value), 2048);
                }

                // Any word character in comment2 counts as an ImageBuilder failure, a wider test
                // than the "Error:" search used for the earlier tools.
                m = Regex.Match(comment2, @"\w+");
                if (!m.Success)
                {
                    // No error
                    PrintOutputWindowMessage(" done.\n");
                    if (downloadedDiagram == ActiveDiagram)
                        downloadedDiagram = null;
                }
                else
                {
                    // Error
                    PrintOutputWindowMessage("\n");

                    // Show error string
                    PrintOutputWindowError(comment2);
                    PrintOutputWindowError("Building image was terminated.\n");

                    // show error summary
                    MatchCollection mc = Regex.Matches(comment2, @"\bError: \b");
                    PrintOutputWindowMessage(String.Format("Summary: {0} Error(s)\n", mc.Count));

                    return;
                }
                // comment holds the generator and assembler diagnostics gathered above; they are
                // shown only when assembler warnings are enabled.
                if (OptionsShowDSPAssemblerWarnings)
                {
                    PrintOutputWindowMessage(comment);
                }
                PrintOutputWindowMessage("Summary: 0 Errors\n");
                // Only a build that passes every stage clears Modified and ends with CodeGenerated
                // true.
                model.Modified = false;
                ActiveDiagram.Model.CodeGenerated = true;
            }
		}

        /// <summary>
        /// Writes the active diagram's configuration as an I2C command file. I2C.IsWritingConfig
        /// and a StringWriter in I2C.I2CFile are set first, so the writes made while entering run
        /// mode and firing the PFCs are captured as text. PostProcess then converts that text by
        /// device type into the chosen file. Edit mode and the flag are restored afterwards;
        /// cancelling the dialog does nothing.
        /// </summary>
        private void barItemWriteSSFormat_Click(object sender, EventArgs e)
        {
            //Put up the file dialog and generate the file
            SaveFileDialog sd = new SaveFileDialog();
            sd.DefaultExt = "cfg";
            // The filter entries are, in order, cfg, 4cfg, csv and all files; DefaultExt adds .cfg
            // when the user types no extension.
            sd.Filter = "I²C Command Files (*.cfg)|*.cfg|I²C 4 Byte Command Files (*.4cfg)|*.4cfg|CSV Files (*.csv)|*.csv|All files (*.*)|*.*";
            if(sd.ShowDialog() == DialogResult.OK)
            {
                StringWriter sw = new StringWriter();
                
                I2C.IsWritingConfig = true;
                I2C.I2CFile = sw;
                //Ok, setup the run mode screen and components  This should force everything to populate correctly for the configuration scripts
                //to retrieve the correct initial data for the file to be written
                SetRunMode();
                //Setup the status window
                PrintOutputWindowMessage("Generating output in SS EVM format...");
                JaltetroModel model = ActiveDiagram.Model;
                PrintOutputWindowMessage(".");
                model.FireAllPFCs();
                // The captured text is read back only after FireAllPFCs, so it includes everything
                // written during SetRunMode and the firing.
                StringReader sr = new StringReader(sw.ToString());
                //Now process the file by deviceType
                string devType = ActiveDiagram.Model.Device.ToString();
                // devType is the name of the model's Device enum value; the ganging flag comes
                // from the model, and the last argument is fixed at false.
                PostProcess.ProcessFileSSFormat(devType, sr, sd.FileName, ActiveDiagram.Model.IsLRBiquadGangingOn, false);

                sr.Close();
                //Close the I2C runmode
                SetEditMode();
                PrintOutputWindowMessage(". Done.\n");
                CalteZa.Common.I2C.IsWritingConfig = false;
            }

        }

	}
	

}
