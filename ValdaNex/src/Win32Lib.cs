using System.Text;
using System.Runtime.InteropServices;

namespace ValdaNex
{
	/// <summary>
	/// Declaration of Win32 library functions.
	/// </summary>
	class Win32Lib
	{
		/// <summary>
		/// Returns 0 when no window matches; a null argument matches any class or title.
		/// </summary>
		[DllImport("User32.dll",
	             CharSet=CharSet.Auto)]
	    public static extern int FindWindow(
	                        string lpClassName,     // класс окна
	                        string lpWindowName     // название окна
	                                       );

		[DllImport("User32.dll",
	             CharSet=CharSet.Auto)]
	    public static extern int PostMessageA(
	            int hwnd,       // handle of destination window
	            int wMsg,       // message to post
	            int wParam,     // first message parameter
	            int lParam      // second message parameter
	                                       );

		[DllImport("User32.dll",
	             CharSet=CharSet.Auto)]
	    public static extern int BringWindowToTop(
	            int hwnd        // window handle
	                                       );

		[DllImport("User32.dll",
	             CharSet=CharSet.Auto)]
	    public static extern int SetForegroundWindow(
	            int hwnd        // window handle
	                                       );

		[DllImport("User32.dll",
	             CharSet=CharSet.Auto)]
	    public static extern int SetActiveWindow(
	            int hwnd        // window handle
	                                       );

		/// <summary>
		/// The count includes the terminating null, so at most count minus one characters are
		/// copied. The result is the copied length, or 0 for an empty title or failure.
		/// </summary>
		[DllImport("User32.dll",
	             CharSet=CharSet.Auto)]
	    public static extern int GetWindowText(
	            int hwnd,        // window handle
				StringBuilder text,      // buffer for window text
				int count	 
	                                       );

		/// <summary>
		/// Calls the delegate for each top-level window, passing lPar unchanged, until it returns
		/// false.
		/// </summary>
		[DllImport("User32.dll",
	             CharSet=CharSet.Auto)]
	    public static extern int EnumWindows(
			CallBackPtr callPtr,
			int lPar
	                                       );
	}
}
