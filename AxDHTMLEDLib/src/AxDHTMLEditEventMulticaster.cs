/*
 * Turns COM event callbacks from the editing control into .NET events on the owning AxDHTMLEdit.
 * The control calls the _DHTMLEditEvents methods on this object, and each one forwards to the
 * matching Raise method on the parent, always passing the parent as the sender. Callbacks with
 * arguments wrap them in the small event classes; the others send a fresh EventArgs. The only
 * shared state is the parent reference, which must be supplied before any callback arrives.
 */
using System;
using DHTMLEDLib;

namespace AxDHTMLEDLib
{
	/// <summary>
	/// Holds the position that the control passes with a show-context-menu callback, copied
	/// unchanged.
	/// </summary>
	public class _DHTMLEditEvents_ShowContextMenuEvent
	{
		public int xPos;
		public int yPos;

		public _DHTMLEditEvents_ShowContextMenuEvent(int xPos, int yPos)
		{
			this.xPos = xPos;
			this.yPos = yPos;
		}
	}

	/// <summary>
	/// Holds the menu item index that the control passes with a context-menu-action callback,
	/// unchanged.
	/// </summary>
	public class _DHTMLEditEvents_ContextMenuActionEvent
	{
		public int itemIndex;

		public _DHTMLEditEvents_ContextMenuActionEvent(int itemIndex)
		{
			this.itemIndex = itemIndex;
		}
	}

	/// <summary>
	/// ClassInterfaceType.None stops COM from generating a class interface, so the control reaches
	/// this object only through _DHTMLEditEvents.
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class AxDHTMLEditEventMulticaster : _DHTMLEditEvents
	{
		/// <summary>
		/// Each callback dereferences this field, so a null parent fails on the first event rather
		/// than at construction.
		/// </summary>
		private AxDHTMLEdit parent;

		public AxDHTMLEditEventMulticaster(AxDHTMLEdit parent)
		{
			this.parent = parent;
		}

		public virtual void DocumentComplete()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnDocumentComplete(parent,e);
		}

		public virtual void DisplayChanged()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnDisplayChanged(parent,e);
		}

		public virtual void ShowContextMenu(int xPos, int yPos)
		{
			_DHTMLEditEvents_ShowContextMenuEvent e = new _DHTMLEditEvents_ShowContextMenuEvent(xPos,yPos);
			parent.RaiseOnShowContextMenu(parent,e);
		}

		public virtual void ContextMenuAction(int itemIndex)
		{
			_DHTMLEditEvents_ContextMenuActionEvent e = new _DHTMLEditEvents_ContextMenuActionEvent(itemIndex);
			parent.RaiseOnContextMenuAction(parent,e);
		}
		
		/// <summary>
		/// The mouse, keyboard, focus and ready-state callbacks carry no data from the control, so
		/// handlers learn only which event fired.
		/// </summary>
		public virtual void onmousedown()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnonmousedown(parent,e);
		}

		public virtual void onmousemove()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnonmousemove(parent,e);
		}

		public virtual void onmouseup()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnonmouseup(parent,e);
		}

		public virtual void onmouseout()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnonmouseout(parent,e);
		}

		public virtual void onmouseover()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnonmouseover(parent,e);
		}

		public virtual void onclick()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnonclick(parent,e);
		}

		public virtual void ondblclick()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnondblclick(parent,e);
		}

		public virtual void onkeydown()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnonkeydown(parent,e);
		}

		public virtual void onkeypress()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnonkeypress(parent,e);
		}

		public virtual void onkeyup()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnonkeyup(parent,e);
		}

		public virtual void onblur()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnonblur(parent,e);
		}

		public virtual void onreadystatechange()
		{
			System.EventArgs e = new System.EventArgs();
			parent.RaiseOnonreadystatechange(parent,e);
		}
	}

	/// <summary>
	/// Event handlers for context menu
	/// </summary>
	public delegate void _DHTMLEditEvents_ShowContextMenuEventHandler(object sender, _DHTMLEditEvents_ShowContextMenuEvent e);
	/// <summary>
	/// Handler signature for OnContextMenuAction; the sender is the parent control, not this
	/// multicaster.
	/// </summary>
	public delegate void _DHTMLEditEvents_ContextMenuActionEventHandler(object sender, _DHTMLEditEvents_ContextMenuActionEvent e);
}
