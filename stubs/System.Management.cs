// Stand-in for WMI (System.Management), which Mono leaves unimplemented.
// It answers queries on Win32_Printer only: one object for each printer that
// the registry lists under Devices ("<printer>" = "winspool,<port>"), off line
// when its port is IP_<address> and nothing accepts a connection there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Printing;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace System.Management
{
	public class ManagementException : Exception
	{
		public ManagementException(String message) : base(message)
		{
		}
	}

	public class ObjectQuery
	{
		public String QueryString { get; private set; }

		public ObjectQuery(String queryString)
		{
			QueryString = queryString;
		}
	}

	public class PropertyData
	{
		public Object Value { get; private set; }

		internal PropertyData(Object value)
		{
			Value = value;
		}
	}

	public class ManagementObject
	{
		public Dictionary<String, PropertyData> Properties { get; private set; }

		internal ManagementObject()
		{
			Properties = new Dictionary<String, PropertyData>();
		}

		public Object this[String propertyName]
		{
			get { return Properties[propertyName].Value; }
		}
	}

	public class ManagementObjectSearcher
	{
		private ObjectQuery query;

		public ManagementObjectSearcher(ObjectQuery query)
		{
			this.query = query;
		}

		public List<ManagementObject> Get()
		{
			// Only the class after FROM is read, and a property list or WHERE clause is ignored,
			// unlike WMI, which applies them.
			Match from = Regex.Match(query.QueryString, @"\bFROM\s+(\w+)", RegexOptions.IgnoreCase);
			if (!from.Success || !from.Groups[1].Value.Equals("Win32_Printer", StringComparison.OrdinalIgnoreCase))
				throw new ManagementException("Invalid class");

			List<ManagementObject> printers = new List<ManagementObject>();
			String defaultPrinter = LocalPrintServer.GetDefaultPrintQueue().FullName;
			RegistryKey devices = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion\Devices");

			foreach (String name in devices.GetValueNames())
			{
				String[] fields = ((String) devices.GetValue(name)).Split(',');
				String address = new PrintPort(fields[fields.Length - 1]).Address;
				bool offline = false;

				if (address != null)
				{
					try
					{
						PrintPort.Connect(address, 2000).Close();
					}
					catch (IOException)
					{
						offline = true;
					}
				}

				// Availability 8 is "Off Line", PrinterStatus 7 is "Offline"; 3 is "Running" and "Idle"
				ManagementObject printer = new ManagementObject();
				printer.Properties["Default"] = new PropertyData(name == defaultPrinter);
				printer.Properties["Availability"] = new PropertyData((ushort) (offline ? 8 : 3));
				printer.Properties["PrinterStatus"] = new PropertyData((ushort) (offline ? 7 : 3));
				printers.Add(printer);
			}

			devices.Close();
			return printers;
		}
	}
}
