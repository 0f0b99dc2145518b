using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// The tests share the printer's port and the registry
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValdaNex.Tests
{
	// The Star printer on IP_127.0.0.1 that stubs/setup.sh makes the default one
	class Printer : IDisposable
	{
		/// <summary>
		/// Start throws if another listener already holds port 9100, so each test disposes its
		/// Printer before the next one begins.
		/// </summary>
		private TcpListener listener = new TcpListener(IPAddress.Loopback, 9100);

		public Printer()
		{
			listener.Start();
		}

		// All that has been sent to the printer, one connection after the other
		public byte[] Received()
		{
			MemoryStream received = new MemoryStream();
			// Pending only sees connections already queued, so this must be called after printing
			// has finished; CopyTo then reads each connection until the sender closes it.
			while (listener.Pending())
			{
				using (TcpClient client = listener.AcceptTcpClient())
				{
					client.GetStream().CopyTo(received);
				}
			}
			return received.ToArray();
		}

		public void Dispose()
		{
			listener.Stop();
		}
	}

	public class PrintControlTests
	{
		const String PageSetup = @"HKEY_CURRENT_USER\Software\Microsoft\Internet Explorer\PageSetup";
		static readonly byte[] OpenCashDrawer = { 0x1b, 0x70, 0x00, 0x19, 0xfa };

		static Process Start(params String[] args)
		{
			String exe = typeof(PrintControl).Assembly.Location;
			// Every argument, the assembly path first, is wrapped in quotes so that paths with
			// spaces reach the program as single arguments.
			return Process.Start(new ProcessStartInfo("mono", String.Join(" ", new[] { exe }.Concat(args).Select(a => "\"" + a + "\""))) { UseShellExecute = false });
		}

		static String SpoolFile(String html)
		{
			String file = Path.GetTempFileName();
			File.WriteAllText(file, html);
			return file;
		}

		[Fact]
		public void PrintsSpoolFileAndExitsLater()
		{
			String html = "<html><body>Loan receipt: 2 items</body></html>";
			using (Printer printer = new Printer())
			using (Process valdaNex = Start(SpoolFile(html)))
			{
				// The first wait must time out, so the process is still running 30 seconds after
				// it starts, and it must end within the next 30.
				Assert.False(valdaNex.WaitForExit(30000));
				Assert.True(valdaNex.WaitForExit(30000));
				Assert.Equal(0, valdaNex.ExitCode);
				Assert.Equal(html, Encoding.UTF8.GetString(printer.Received()));
			}
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ExitsAtOnceWithNothingToPrint(bool emptyFile)
		{
			using (Printer printer = new Printer())
			using (Process valdaNex = emptyFile ? Start(SpoolFile("")) : Start())
			{
				Assert.True(valdaNex.WaitForExit(20000));
				Assert.Empty(printer.Received());
			}
		}

		static bool IsPrinterOffline(PrintControl pc)
		{
			// IsPrinterOffline is a private instance method reached by reflection; its boxed bool
			// result is unboxed.
			return (bool) typeof(PrintControl).GetMethod("IsPrinterOffline", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(pc, null);
		}

		[Fact]
		public void DefaultPrinterIsOfflineWhenNothingListens()
		{
			PrintControl pc = new PrintControl();

			// With no listener started yet, nothing accepts a connection on the default printer's
			// port.
			Assert.True(IsPrinterOffline(pc));
			using (new Printer())
			{
				Assert.False(IsPrinterOffline(pc));
			}
		}

		[Theory]
		[InlineData("<p>Fine paid: 2.00</p><!-- opencashdrawersezme -->", true)]
		[InlineData("<p>Loan receipt</p>", false)]
		[InlineData("opencashdrawersezme<p>Fine paid: 2.00</p>", false)]
		public void OpensCashDrawerAfterPrintingWhenAsked(String html, bool drawer)
		{
			using (Printer printer = new Printer())
			{
				new PrintControl().Print(html);

				byte[] document = Encoding.UTF8.GetBytes(html);
				// Only the marker inside an HTML comment at the end asks for the drawer; the same
				// word as plain text at the start does not.
				Assert.Equal(drawer ? document.Concat(OpenCashDrawer) : document, printer.Received());
			}
		}

		[Fact]
		public void PrintRestoresHeaderAndFooter()
		{
			PrintControl pc = new PrintControl();
			// The call returns the header it replaces.
			Assert.Equal("&w&bPage &p of &P", pc.IESetHeaderFooter(true, "Branch library"));
			Assert.Equal("Branch library", Registry.GetValue(PageSetup, "header", null));

			using (new Printer())
			{
				pc.Print("<p>Loan receipt</p>");
			}

			Assert.Equal("Branch library", Registry.GetValue(PageSetup, "header", null));
			Assert.Equal("&u&b&d", Registry.GetValue(PageSetup, "footer", null));
			// Puts back the header that the other tests expect.
			pc.IESetHeaderFooter(true, "&w&bPage &p of &P");
		}

		[Fact]
		public void PrintsWhenThereIsNoPageSetup()
		{
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\Internet Explorer\PageSetup");
			try
			{
				using (Printer printer = new Printer())
				{
					new PrintControl().Print("<p>Loan receipt</p>");
					Assert.Equal("<p>Loan receipt</p>", Encoding.UTF8.GetString(printer.Received()));
				}
				// Printing leaves no header value behind when the page setup key was missing.
				Assert.Null(Registry.GetValue(PageSetup, "header", null));
			}
			finally
			{
				Registry.SetValue(PageSetup, "header", "&w&bPage &p of &P");
				Registry.SetValue(PageSetup, "footer", "&u&b&d");
			}
		}

		static void DoEvents()
		{
			// Twenty rounds of 25 ms give the window system about half a second to process
			// activation messages.
			for (int i = 0; i < 20; i++)
			{
				Application.DoEvents();
				Thread.Sleep(25);
			}
		}

		[Fact]
		public void GivesFocusBackToCirculationDesk()
		{
			Form desk = null, other = null, activeBefore = null, activeAfter = null;

			// On a thread of its own, away from the exit timers that Print starts on this one
			Thread desktop = new Thread(() =>
			{
				using (desk = new Form { Text = "Valda Circulation Desk" })
				using (other = new Form { Text = "ValdaNex test" })
				{
					desk.Show();
					other.Show();
					Win32Lib.SetForegroundWindow(other.Handle.ToInt32());
					DoEvents();
					activeBefore = Form.ActiveForm;

					// Called on the thread that owns both forms, after other has been made the
					// active one.
					new PrintControl().SetBrowserFocusOnCirculationDesk();
					DoEvents();
					activeAfter = Form.ActiveForm;
				}
			});
			desktop.Start();
			desktop.Join();

			Assert.Same(other, activeBefore);
			Assert.Same(desk, activeAfter);
		}
	}
}
