/*
 * Stand-in for User32.dll over Xlib: the window functions that ValdaNex's
 * Win32Lib declares and its jobs call. Mono finds it as libUser32.so beside
 * ValdaNex.exe. A window handle is an X window; the top-level windows are
 * the children of the root window.
 */
#include <string.h>
#include <X11/Xlib.h>

typedef int (*CallBackPtr)(int hwnd, int lParam);

static Display *display(void)
{
	static Display *d = NULL;

	if (d == NULL)
		d = XOpenDisplay(NULL);
	return d;
}

int EnumWindows(CallBackPtr callPtr, int lPar)
{
	Window root, parent, *children;
	unsigned int count, i;

	if (!XQueryTree(display(), DefaultRootWindow(display()), &root, &parent, &children, &count))
		return 0;

	for (i = 0; i < count; i++)
		if (!callPtr((int) children[i], lPar))
			break;

	if (children != NULL)
		XFree(children);
	return 1;
}

int GetWindowText(int hwnd, char *text, int count)
{
	char *name = NULL;

	if (count <= 0)
		return 0;

	text[0] = '\0';
	if (XFetchName(display(), (Window) hwnd, &name) && name != NULL)
	{
		strncat(text, name, count - 1);
		XFree(name);
	}
	return strlen(text);
}

int SetForegroundWindow(int hwnd)
{
	XRaiseWindow(display(), (Window) hwnd);
	XSetInputFocus(display(), (Window) hwnd, RevertToParent, CurrentTime);
	XFlush(display());
	return 1;
}

int SetActiveWindow(int hwnd)
{
	Window previous;
	int revert;

	XGetInputFocus(display(), &previous, &revert);
	XSetInputFocus(display(), (Window) hwnd, RevertToParent, CurrentTime);
	XFlush(display());
	return (int) previous;
}
