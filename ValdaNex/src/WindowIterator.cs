/*
 * Finds a top-level window whose caption contains a given substring: FindWindow stores the
 * substring, then EnumWindows calls Report for each window, and Report saves the first match and
 * returns false to stop the enumeration.
 */
using System;
using System.Text;

public delegate bool CallBackPtr(int hwnd, int lParam);

namespace ValdaNex
{
	public class WindowIterator
	{
		private int handle;
		private String captionPart;

		public bool Report(int handle, int lParam)
		{
			StringBuilder aText = new StringBuilder(256);

			if (Win32Lib.GetWindowText(handle, aText, 256) > 0 && aText.ToString().Contains(captionPart))
			{
				this.handle = handle;
				return false;
			}

			return true;
		}

		public int FindWindow(String captionPart)
		{
			this.captionPart = captionPart;
			Win32Lib.EnumWindows(new CallBackPtr(Report), 0);
			return handle;
		}
	}
}
