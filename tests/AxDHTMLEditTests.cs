/*
 * Checks both event paths: one driven through the control by setting DocumentHTML, the other by
 * calling a sink directly, as the control would.
 */
using System;
using AxDHTMLEDLib;
using DHTMLEDLib;
using Xunit;

namespace ValdaNex.Tests
{
	public class AxDHTMLEditTests
	{
		[Fact]
		public void LoadingHtmlRaisesDocumentComplete()
		{
			AxDHTMLEdit edit = new AxDHTMLEdit();
			Object sender = null;
			edit.DocumentComplete += (s, e) => sender = s;

			edit.DocumentHTML = "<p>Receipt</p>";

			Assert.Same(edit, sender);
		}

		[Fact]
		public void ContextMenuEventsCarryTheirArguments()
		{
			AxDHTMLEdit edit = new AxDHTMLEdit();
			_DHTMLEditEvents_ShowContextMenuEvent shown = null;
			_DHTMLEditEvents_ContextMenuActionEvent chosen = null;
			edit.ShowContextMenu += (s, e) => shown = e;
			edit.ContextMenuAction += (s, e) => chosen = e;
			// A second multicaster on the same wrapper raises the same events, so the test needs
			// no control callback to fire them.
			_DHTMLEditEvents sink = new AxDHTMLEditEventMulticaster(edit);

			sink.ShowContextMenu(12, 34);
			sink.ContextMenuAction(2);

			Assert.Equal(12, shown.xPos);
			Assert.Equal(34, shown.yPos);
			Assert.Equal(2, chosen.itemIndex);
		}
	}
}
