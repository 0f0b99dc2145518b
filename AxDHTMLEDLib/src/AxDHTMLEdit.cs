/*
 * Hosts the DHTML Edit control in a Windows Forms AxHost and passes property and print calls
 * straight through to one DHTMLEdit object made in the constructor. Events travel the other way:
 * the control calls its _DHTMLEditEvents sink, a multicaster holding this wrapper, and the
 * wrapper's internal RaiseOn methods invoke whichever public handlers are subscribed. Because the
 * sink exists before any property is set, even the first DocumentHTML assignment reaches
 * DocumentComplete handlers.
 */
using System;

namespace AxDHTMLEDLib
{
	/// <summary>
	/// Windows Forms wrapper of the DHTML Edit control.
	/// 
	/// The wrapper creates the control itself and hands it an AxDHTMLEditEventMulticaster
	/// as its event sink, so that the control's events are raised as the events below.
	/// </summary>
	public class AxDHTMLEdit : System.Windows.Forms.AxHost
	{
		/// <summary>
		/// Never reassigned after the constructor, so every property and PrintDocument call goes to
		/// the same control and the HTML it keeps.
		/// </summary>
		private DHTMLEDLib.DHTMLEdit ocx;

		/// <summary>
		/// The string is handed to AxHost as the control's class id.
		/// </summary>
		public AxDHTMLEdit() : base("2d360200-fff5-11d1-8d03-00a0c959bc0a")
		{
			// The multicaster gets this wrapper so that its callbacks land in the RaiseOn methods
			// below.
			ocx = new DHTMLEDLib.DHTMLEdit(new AxDHTMLEditEventMulticaster(this));
		}

		public virtual String DocumentHTML
		{
			get { return ocx.DocumentHTML; }
			// The control raises DocumentComplete from inside this setter, so subscribed handlers
			// run before the assignment returns.
			set { ocx.DocumentHTML = value; }
		}

		public virtual bool Busy
		{
			// True only while PrintDocument is sending the document; afterwards it is false again,
			// even if sending failed.
			get { return ocx.Busy; }
		}

		public virtual void PrintDocument(ref Object vWithUI)
		{
			// Exceptions from the control propagate unchanged, such as an IOException when the
			// default queue's port is not an IP_ port or cannot be reached.
			ocx.PrintDocument(ref vWithUI);
		}

		public event System.EventHandler DocumentComplete;
		public event System.EventHandler DisplayChanged;
		public event _DHTMLEditEvents_ShowContextMenuEventHandler ShowContextMenu;
		public event _DHTMLEditEvents_ContextMenuActionEventHandler ContextMenuAction;
		public event System.EventHandler onmousedown;
		public event System.EventHandler onmousemove;
		public event System.EventHandler onmouseup;
		public event System.EventHandler onmouseout;
		public event System.EventHandler onmouseover;
		public event System.EventHandler onclick;
		public event System.EventHandler ondblclick;
		public event System.EventHandler onkeydown;
		public event System.EventHandler onkeypress;
		public event System.EventHandler onkeyup;
		public event System.EventHandler onblur;
		public event System.EventHandler onreadystatechange;

		/// <summary>
		/// Each RaiseOn method does nothing when nobody has subscribed, and passes sender and
		/// arguments through unchanged; the DocumentComplete test expects the sender to be this
		/// wrapper.
		/// </summary>
		internal void RaiseOnDocumentComplete(Object sender, System.EventArgs e)
		{
			if (DocumentComplete != null)
				DocumentComplete(sender, e);
		}

		internal void RaiseOnDisplayChanged(Object sender, System.EventArgs e)
		{
			if (DisplayChanged != null)
				DisplayChanged(sender, e);
		}

		internal void RaiseOnShowContextMenu(Object sender, _DHTMLEditEvents_ShowContextMenuEvent e)
		{
			if (ShowContextMenu != null)
				ShowContextMenu(sender, e);
		}

		internal void RaiseOnContextMenuAction(Object sender, _DHTMLEditEvents_ContextMenuActionEvent e)
		{
			if (ContextMenuAction != null)
				ContextMenuAction(sender, e);
		}

		internal void RaiseOnonmousedown(Object sender, System.EventArgs e)
		{
			if (onmousedown != null)
				onmousedown(sender, e);
		}

		internal void RaiseOnonmousemove(Object sender, System.EventArgs e)
		{
			if (onmousemove != null)
				onmousemove(sender, e);
		}

		internal void RaiseOnonmouseup(Object sender, System.EventArgs e)
		{
			if (onmouseup != null)
				onmouseup(sender, e);
		}

		internal void RaiseOnonmouseout(Object sender, System.EventArgs e)
		{
			if (onmouseout != null)
				onmouseout(sender, e);
		}

		internal void RaiseOnonmouseover(Object sender, System.EventArgs e)
		{
			if (onmouseover != null)
				onmouseover(sender, e);
		}

		internal void RaiseOnonclick(Object sender, System.EventArgs e)
		{
			if (onclick != null)
				onclick(sender, e);
		}

		internal void RaiseOnondblclick(Object sender, System.EventArgs e)
		{
			if (ondblclick != null)
				ondblclick(sender, e);
		}

		internal void RaiseOnonkeydown(Object sender, System.EventArgs e)
		{
			if (onkeydown != null)
				onkeydown(sender, e);
		}

		internal void RaiseOnonkeypress(Object sender, System.EventArgs e)
		{
			if (onkeypress != null)
				onkeypress(sender, e);
		}

		internal void RaiseOnonkeyup(Object sender, System.EventArgs e)
		{
			if (onkeyup != null)
				onkeyup(sender, e);
		}

		internal void RaiseOnonblur(Object sender, System.EventArgs e)
		{
			if (onblur != null)
				onblur(sender, e);
		}

		internal void RaiseOnonreadystatechange(Object sender, System.EventArgs e)
		{
			if (onreadystatechange != null)
				onreadystatechange(sender, e);
		}
	}
}
