// Stand-in for Star Micronics' StarIO library, which no package registry serves.
// A port "tcp:<address>" is a TCP connection to the printer at <address>:9100;
// this machine has no USB printer, so a "usb:" port can't be opened.
using System;
using System.IO;
using System.Net.Sockets;
using System.Printing;

namespace StarMicronics.StarIO
{
	public class PortException : Exception
	{
		public PortException(String message) : base(message)
		{
		}
	}

	public interface IPort
	{
		uint WritePort(byte[] writeBuffer, uint offset, uint size);
	}

	public class Factory
	{
		public static Factory I { get; } = new Factory();

		public IPort GetPort(String portName, String portSettings, int timeoutMillis)
		{
			if (!portName.StartsWith("tcp:"))
				throw new PortException("Cannot open port " + portName + ": there is no such printer on this machine");

			try
			{
				return new TcpPort(PrintPort.Connect(portName.Substring(4), timeoutMillis));
			}
			catch (IOException ex)
			{
				throw new PortException("Cannot open port " + portName + ": " + ex.Message);
			}
		}

		public void ReleasePort(IPort port)
		{
			((TcpPort) port).Client.Close();
		}
	}

	class TcpPort : IPort
	{
		public TcpClient Client { get; private set; }

		public TcpPort(TcpClient client)
		{
			Client = client;
		}

		public uint WritePort(byte[] writeBuffer, uint offset, uint size)
		{
			try
			{
				Client.GetStream().Write(writeBuffer, (int) offset, (int) size);
			}
			catch (IOException ex)
			{
				throw new PortException("Cannot write to the port: " + ex.Message);
			}
			return size;
		}
	}
}
