// Stand-in for the print spooler API (System.Printing), which Mono lacks.
// The default print queue is the one that Windows names in the registry value
// Device, "<printer>,winspool,<port>"; a port IP_<address> is a raw network
// printer, printed to by a TCP connection to <address>:9100.
using System;
using System.IO;
using System.Net.Sockets;
using Microsoft.Win32;

namespace System.Printing
{
	public class LocalPrintServer
	{
		public static PrintQueue GetDefaultPrintQueue()
		{
			RegistryKey windows = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\Windows");
			String[] device = ((String) windows.GetValue("Device")).Split(',');
			windows.Close();

			return new PrintQueue(device[0], new PrintPort(device[device.Length - 1]));
		}
	}

	public class PrintQueue
	{
		public String FullName { get; private set; }
		public PrintPort QueuePort { get; private set; }

		internal PrintQueue(String fullName, PrintPort queuePort)
		{
			FullName = fullName;
			QueuePort = queuePort;
		}
	}

	public class PrintPort
	{
		public String Name { get; private set; }

		internal PrintPort(String name)
		{
			Name = name;
		}

		// The network address of an IP_<address> port, null for any other
		internal String Address
		{
			get { return Name.StartsWith("IP_") ? Name.Substring(3) : null; }
		}

		// Opens a raw printing connection to <address>:9100
		internal static TcpClient Connect(String address, int timeout)
		{
			TcpClient client = new TcpClient();
			try
			{
				IAsyncResult connecting = client.BeginConnect(address, 9100, null, null);
				if (!connecting.AsyncWaitHandle.WaitOne(timeout))
					throw new SocketException((int) SocketError.TimedOut);
				client.EndConnect(connecting);
				return client;
			}
			catch (SocketException ex)
			{
				client.Close();
				throw new IOException("Cannot connect to " + address + ":9100: " + ex.Message, ex);
			}
		}
	}
}
