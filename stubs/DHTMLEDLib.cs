// Stand-in for the DHTML Edit control (dhtmled.ocx) and its type library
// DHTMLEDLib, which only Windows has. The control keeps the HTML it is given,
// raises DocumentComplete on its event sink once the document is loaded, and
// prints by sending the document to the default print queue's port.
using System;
using System.IO;
using System.Net.Sockets;
using System.Printing;
using System.Text;

namespace DHTMLEDLib
{
	// The events that the control raises
	public interface _DHTMLEditEvents
	{
		void DocumentComplete();
		void DisplayChanged();
		void ShowContextMenu(int xPos, int yPos);
		void ContextMenuAction(int itemIndex);
		void onmousedown();
		void onmousemove();
		void onmouseup();
		void onmouseout();
		void onmouseover();
		void onclick();
		void ondblclick();
		void onkeydown();
		void onkeypress();
		void onkeyup();
		void onblur();
		void onreadystatechange();
	}

	public class DHTMLEdit
	{
		private _DHTMLEditEvents sink;
		private String documentHTML = "";
		private bool busy;

		public DHTMLEdit(_DHTMLEditEvents sink)
		{
			this.sink = sink;
		}

		public String DocumentHTML
		{
			get { return documentHTML; }
			set
			{
				documentHTML = value;
				sink.DocumentComplete();
			}
		}

		public bool Busy
		{
			get { return busy; }
		}

		// Prints without a dialog, whatever vWithUI asks
		public void PrintDocument(ref Object vWithUI)
		{
			PrintPort port = LocalPrintServer.GetDefaultPrintQueue().QueuePort;
			if (port.Address == null)
				throw new IOException("Cannot print to port " + port.Name);

			busy = true;
			try
			{
				using (TcpClient printer = PrintPort.Connect(port.Address, 10000))
				{
					byte[] document = Encoding.UTF8.GetBytes(documentHTML);
					printer.GetStream().Write(document, 0, document.Length);
				}
			}
			finally
			{
				busy = false;
			}
		}
	}
}
