using System;
using System.Printing;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Management;
using Microsoft.Win32;

using StarMicronics.StarIO;

namespace ValdaNex
{
	/// <summary>
	/// PrintControl is a .NET Control utilizing the Microsoft DHTML edit component.
	/// It is used to set its contents to the passed String as HTML and then print it
	/// without care of popups, dialogs, and the like.
	/// 
	/// It also sets the print options to hide the header and footer, which is something
	/// the browser control doesn't give you access to.
	/// </summary>

	public class PrintControl : System.Windows.Forms.Control
	{
		private AxDHTMLEDLib.AxDHTMLEdit axDHTMLEdit;
		private System.ComponentModel.Container components = null;

		// Constructor
		public PrintControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( Boolean disposing )
		{
			// Some Java exceptions aren't caught without this try/catch.
			
			// Normal on exit :
			// Message:System.Reflection.TargetInvocationException: Exception has been thrown by the target of an invocation.
			//    at System.Runtime.Remoting.Proxies.RealProxy.HandleReturnMessage(IMessage reqMsg, IMessage retMsg)
			//    at System.Runtime.Remoting.Proxies.RealProxy.PrivateInvoke(MessageData& msgData, Int32 type)
			//    at System.Windows.Forms.AxHost.State.set_OcxState(AxHost ctl, OcxState value)
			//    at System.Windows.Forms.AxHost.ContainingControl.Dispose(Boolean disposing)
			// System.Windows.Forms.Control.Dispose(Boolean disposing)

			try
			{
				if( disposing )
				{
					if( components != null )
					{
						components.Dispose();
					}
				}
				
				// base.Dispose also disposes the hosted axDHTMLEdit as a child control. Only
				// TargetInvocationException is swallowed; any other exception still leaves
				// Dispose.
				base.Dispose( disposing );
			}
			catch (System.Reflection.TargetInvocationException)
			{
			}
		}

		#region Component Designer generated code

		// Required method for Designer support - do not modify
		// the contents of this method with the code editor.
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintControl));
			this.axDHTMLEdit = new AxDHTMLEDLib.AxDHTMLEdit();
			((System.ComponentModel.ISupportInitialize)(this.axDHTMLEdit)).BeginInit();
			this.SuspendLayout();
			// 
			// axDHTMLEdit
			// 
			this.axDHTMLEdit.Enabled = false;
			this.axDHTMLEdit.Location = new System.Drawing.Point(40, 40);
			this.axDHTMLEdit.Name = "axDHTMLEdit";
			this.axDHTMLEdit.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axDHTMLEdit.OcxState")));
			this.axDHTMLEdit.Size = new System.Drawing.Size(64, 64);
			this.axDHTMLEdit.TabIndex = 0;
			this.axDHTMLEdit.DocumentComplete += new System.EventHandler(this.axDHTMLEdit_DocumentComplete);
			// 
			// PrintControl
			// 
			this.Controls.Add(this.axDHTMLEdit);
			this.Enabled = false;
			this.Size = new System.Drawing.Size(120, 118);
			this.Text = "ValdaNex";
			((System.ComponentModel.ISupportInitialize)(this.axDHTMLEdit)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// True only when the default printer reports Availability 8 or PrinterStatus 8. No default
		/// printer, or a failed WMI query, gives false, so printing goes ahead.
		/// </summary>
		private bool IsPrinterOffline()
		{
			try
			{
				// Find the 'default' printer
				ManagementObjectSearcher searcher = new ManagementObjectSearcher(new ObjectQuery("SELECT * FROM Win32_Printer"));

				foreach (ManagementObject printer in searcher.Get())
					if ((bool) printer["Default"])
					{
						// Available and PrinterStatus values can be found at 
						// http://msdn.microsoft.com/en-us/library/aa394363(VS.85).aspx
						int availability = Convert.ToInt32(printer.Properties["Availability"].Value);
						// Convert.ToInt32 turns a null property value into 0, so a missing value
						// never counts as off line.
						int printerStatus = Convert.ToInt32(printer.Properties["PrinterStatus"].Value);

						// Availability 8 is "Off-line", PrinterStatus 8 is "Error"
						// This is insufficient to detection dialog boxes blocking a print, unfortunately

						if ((availability == 8) || (printerStatus == 8))
							return true;
					}
			}
			catch (ManagementException)
			{
				// Cannot query the status of the printer, assume OK and print anyway
			}

			return false;
		}

		// Exit the application after n seconds
		private void shutdownTimer_Tick(Object sender, EventArgs eArgs)
		{
			Application.Exit();
		}

		public void Print(String html)
		{
			// Set this to longer than the longest print
			Timer shutdownTimer = new Timer();

			// Put the HTML on the control, this should be inclusive of all dependent resources
			// e.g. it is not possible to print images that are included with a '../' path relative
			// to the document file.

			try
			{
				// Each step below catches only IOException, shows it and goes on to the next step.
				// Any other exception leaves Print at once.
				axDHTMLEdit.DocumentHTML = html;
			}
			catch(System.IO.IOException ex)
			{
				MessageBox.Show("Exception while assigning HTML : " + ex.Message, "Error");
			}

			// Setup for the print call
			System.Object o = null;
			String oNewHeader = "";
			String oNewFooter = "";
			// The old values start as "", equal to the new ones. If IESetHeaderFooter throws, the
			// restore step finds them equal and writes nothing back.
			Object oOldHeader = "";
			Object oOldFooter = "";

			try
			{
				// Changed before PrintDocument and put back after it, so the blank header and
				// footer apply only to this print.
				oOldHeader = IESetHeaderFooter(true, oNewHeader);
				oOldFooter = IESetHeaderFooter(false, oNewFooter);
			}
		
			catch(System.IO.IOException ex)
			{
				MessageBox.Show("Exception while setting header/footer : " + ex.Message, "Error");
			}

			// Wait for the HTML to finish loading (images, etc.)
			try
			{
				while (axDHTMLEdit.Busy)
				{
					// Pumps messages on this thread so the control can go on loading while Busy is
					// true.
					Application.DoEvents();
				}
			}

			catch(System.IO.IOException ex)
			{
				MessageBox.Show("Exception while waiting for HTML parse : " + ex.Message, "Error");
			}

			// Actually print
			try
			{
				axDHTMLEdit.PrintDocument(ref o);
			}

			catch(System.IO.IOException ex)
			{
				MessageBox.Show("Exception while printing : " + ex.Message, "Error");
			}

			// Issue Cash Drawer Physical Signal
			// usb:Star SM-L300 Cutter15b

			bool bCashDraw = (html.IndexOf("opencashdrawersezme") > 0);
			String defaultPrinter = LocalPrintServer.GetDefaultPrintQueue().FullName;
			String networkAddress = LocalPrintServer.GetDefaultPrintQueue().QueuePort.Name;
			int ipStart = networkAddress.IndexOf('_') + 1;
			String networkIP = (networkAddress.Length >= ipStart + 13) ? networkAddress.Substring(ipStart, 13) : networkAddress.Substring(ipStart);

			if(bCashDraw)
			{
				if(defaultPrinter == null)
				{
					MessageBox.Show("Unable to find the name of the default printer. Please ensure your Star printer is installed and set as the default printer.", "Error");
					bCashDraw = false;
				}

				else if(defaultPrinter.IndexOf("Star") < 0)
				{
					MessageBox.Show("The default printer is not a Star Printer. Please select the Star printer as your default for Cash Drawer functions.", "Error");
					bCashDraw = false;
				}
			}

			if(bCashDraw)
			{
				IPort port = null;

				// Try USB First
				try
				{
					String portName = "usb:" + defaultPrinter;
					String portSettings = "";
					// The USB port is named after the default printer. Only a PortException moves
					// on to the network port.
					port = Factory.I.GetPort(portName, portSettings, 10000);
				}
				catch (PortException)
				{
					// Okay, that failed, try network
					try
					{
						String portName = "tcp:" + networkIP;
						String portSettings = "";
						port = Factory.I.GetPort(portName, portSettings, 10000);
					}
					catch (PortException ex1)
					{
						MessageBox.Show("Unable to open printer Port, error is: " + ex1.ToString(), "Error");
					}
				}

				if (port != null)
				{
					byte[] commands = new byte[] { 0x1b, 0x70, 0x00, 0x19, 0xfa }; //  Open Cash Drawer

					uint total = 0;
				
					try
					{
						while (commands.Length > total)
						{
							// total is the offset of the first unwritten byte. A short write is
							// continued from there until all 5 bytes are sent.
							total += port.WritePort(commands, total,(uint) commands.Length - total);
						}
					}
					catch (PortException ex2)
					{
						MessageBox.Show("Unable to write to printer Port : " + ex2.ToString(), "Error");
					}

					Factory.I.ReleasePort(port);
				}
			}

			// Restore document state	
			try
			{
				while (axDHTMLEdit.Busy)
				{
					Application.DoEvents();
				}
			}
			catch(System.IO.IOException ex)
			{
				MessageBox.Show("Exception handling events after printing : " + ex.Message, "Error");
			}

			// Restore to previous state
			try
			{
				// If the old value equals the one that was set, nothing was changed, so nothing is
				// written back.
				if (!oOldHeader.Equals(oNewHeader))
				{
					IESetHeaderFooter(true, oOldHeader);
				}
			
				if (!oOldFooter.Equals(oNewFooter))
				{
					IESetHeaderFooter(false, oOldFooter);
				}
 			}
			catch(System.IO.IOException ex)
			{
				MessageBox.Show("Exception while restoring header/footer : " + ex.Message, "Error");
			}

			// Start a shutdown timer
			try
			{
				// 40000 ms is 40 s from the end of Print. The Windows Forms timer raises Tick
				// through this thread's message loop, so attaching the handler after Start is
				// still in time.
				shutdownTimer.Interval = 40000;
				shutdownTimer.Start();
				shutdownTimer.Tick += new EventHandler(this.shutdownTimer_Tick);
			}
			catch(System.IO.IOException ex)
			{
				MessageBox.Show("Exception while starting timer : " + ex.Message, "Error");
			}
		}


		// Try to obtain a window:
		// - with a known class name,
		// - with some text in its caption, and
		// - present on the screen.
		//
		//  FindWindow ( LPCTSTR lpClassName, // указатель на строку, 
		//                                    // задающую имя имя класса
		//               LPCTSTR lpWindowName // указатель на строку,
		//                                    // задающую имя окна
		//             );
		//
		// Returns a program-assigned Handle if found, zero if not.
		private int FindWindow(String className, String captionPart)
		{
			int nHandle = Win32Lib.FindWindow(className, null);
			if (nHandle == 0)
				return 0;

			StringBuilder aText = new StringBuilder(256);
			if (Win32Lib.GetWindowText(nHandle,aText,256) > 0 && aText.ToString().Contains(captionPart))
				return nHandle;

			return 0;
		}

		public void SetBrowserFocusOnCirculationDesk()
		{
			WindowIterator i = new WindowIterator();
			int nHandle = i.FindWindow("Circulation Desk");
			if (nHandle != 0)
			{
				Win32Lib.SetForegroundWindow(nHandle);
				Win32Lib.SetActiveWindow(nHandle);
			}
		}

		/*
		 * Control the "header" and "footer" values shown for the report in IE
		 * 
		 * The functions first find out what the current settings are, and if
		 * different, adjust them to the values provided as input.
		 * 
		 * File Settings:
		 *   IE:&w               empty filename
		 *   IE:&w of &p         empty filename
		 *   
		 * Initial Setting:
		 *   IE:&w               empty filename
		 *
		 * Desired Setting:
		 *   ""
		 */

		public object IESetHeaderFooter(bool isHeader, object oValue)
		{
			String sHF = isHeader ? "header" : "footer";
			const string sTheKey = @"Software\Microsoft\Internet Explorer\PageSetup";
			const bool bWritable = true;

			RegistryKey oPageSetupKey = Registry.CurrentUser.OpenSubKey(sTheKey, bWritable);
			if (oPageSetupKey == null)
				return oValue;
			// A missing value gives oValue back, so nothing is written and the caller sees nothing
			// to restore. Example: a header of "&w&bPage &p of &P" with oValue "" writes "" and
			// returns "&w&bPage &p of &P".
			Object oOldValue = oPageSetupKey.GetValue(sHF, oValue);

			if (!oValue.Equals(oOldValue))
				oPageSetupKey.SetValue(sHF, oValue);

			oPageSetupKey.Close();

			return oOldValue;
		}

		/// <summary>
		/// Hosting an ActiveX control through AxHost requires a single-threaded apartment thread.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			// Print just works with spool files; write the file
			// passed as input to a string and pass it to PrintControl

			if (args.Length != 0)
			{
				// Stays "" when the file can't be read or is empty. Main then returns without
				// printing or running the message loop.
				String sSpool = "";

				try 
				{
					FileStream fsInput = new FileStream(args[0],FileMode.Open, FileAccess.Read);
					StreamReader strInput = new StreamReader(fsInput);
					sSpool += strInput.ReadToEnd();
					strInput.Close();
					fsInput.Close();
				}

				catch(System.IO.IOException ex)
				{
					MessageBox.Show("Exception while reading input file : " + ex.Message, "Error");
				}

				if (sSpool.Length > 0)
				{
					// Turn it into a control and have it print
					PrintControl pc = new PrintControl();

					if (pc.IsPrinterOffline())
					{
						MessageBox.Show("Cannot access default printer.", "Error");
						return;
					}
					
					pc.Print(sSpool);
					try
					{
						pc.SetBrowserFocusOnCirculationDesk();
					}
					catch(System.IO.IOException ex)
					{
						MessageBox.Show("Exception in SetBrowserFocusOnCirculationDesk : " + ex.Message, "Error");
					}

					// Keep application running until printing is complete
					try
					{
						// No form is shown. The loop runs until the shutdown timer started in
						// Print calls Application.Exit.
						Application.Run();
					}
				
					catch(System.IO.IOException ex)
					{
						MessageBox.Show("Exception in Application.Run() : " + ex.Message, "Error");
					}
				}
			}
		}

		private void axDHTMLEdit_DocumentComplete(object sender, System.EventArgs e)
		{
		
		}
	}
}
