using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using CalteZa.Jaltetro;

namespace DRCGUI
{
	/// <summary>
	/// Summary description for JALTETROPlugIn.
	/// There are two mendatory method to be implemented
	/// 1. Register 
	/// 2. ShowPopUp
	/// </summary>
	public class JALTETROPlugIn: IPopUp
	{
		/// <summary>
		/// Full access mask for a Win32 event object, used only to test whether the named event
		/// exists.
		/// </summary>
		private const uint EVENT_ALL_ACCESS = 0x1f0003;
		public string compName ;
		IPropertyAccess propAcc;
	    public string str ;
		public CMainFrame frmMain;
		public System.Windows.Forms.Form frmParent;  
		// Named events as managed EventWaitHandles, kept under a number of their own so CloseHandle
		// can close each one (two opens of one name may share the same OS handle value).
		static System.Collections.Generic.Dictionary<IntPtr, EventWaitHandle> events = new System.Collections.Generic.Dictionary<IntPtr, EventWaitHandle>();
		static int lastEvent = 0;
		static IntPtr Keep(EventWaitHandle h) { IntPtr p = (IntPtr)(++lastEvent); events[p] = h; return p; }
		static IntPtr CreateEvent(IntPtr lpEventAttributes,bool bManualReset, bool bInitialState , string lpName)
		{ return Keep(new EventWaitHandle(bInitialState, bManualReset ? EventResetMode.ManualReset : EventResetMode.AutoReset, lpName)); }
		static IntPtr OpenEvent(uint dwDesiredAccess,bool bInheritHandle,string lpName)
		{ EventWaitHandle h; return EventWaitHandle.TryOpenExisting(lpName, out h) ? Keep(h) : IntPtr.Zero; }
		public static int CloseHandle(IntPtr hObject)
		{ EventWaitHandle h; if(!events.TryGetValue(hObject, out h)) return 0; events.Remove(hObject); h.Close(); return 1; }

		//-----------
		// Register
		// This method is called during file association.
		//-----------
		public void Register(string componentName, 
			IPropertyAccess propAccess,
			System.Windows.Forms.Form parent)
		{
			compName = componentName ;
			propAcc = propAccess;
			frmParent = parent;
               // Sets a static flag on CMainFrame, so it affects every frame in the process.
               CMainFrame.isRegister = 1;
		}

		//-----------------
		// ShowPopUp
		// This method is called when user open's the file
		// from ConfigKit.
		//-----------------
		public void ShowPopUp()
		{
			// A named event per component marks an open window. If it already exists, a window for
			// that name is open and no second one is made.
			if(compName != null)
			{
				IntPtr hEvent = OpenEvent(EVENT_ALL_ACCESS,false, compName);
				if(hEvent != IntPtr.Zero)
				{
					string str = @"Please note :" + "\n" + "1. " + compName + " can have only one instance of the DRG-GUI.\n"
						+ "2. Every instance of the DRC component is restricted to show only one instance of its GUI.";
					MessageBox.Show(str,"DRC_GUI");
					// Only the handle from this check is closed; the open window's event stays.
					CloseHandle(hEvent);
					return;
				}

			}
			frmMain = new CMainFrame(compName, propAcc);
			frmMain.dllObj = this;
			// Creates the marker event before showing the window. Its handle is left to
			// CMainFrame, so the check in ShowPopUp keeps blocking while that handle is open. A
			// null compName skips both the check and the event.
			if(compName != null) frmMain.hEventGLb = CreateEvent(IntPtr.Zero,false,true,compName);
			frmMain.Show();
		}

	}
}
