// Stand-in for Windows' user32/gdi32/wgl calls of the OpenGL canvas (GetDC, ReleaseDC,
// ChoosePixelFormat, SetPixelFormat, SwapBuffers, wglCreateContext, wglMakeCurrent,
// wglDeleteContext), which this machine lacks. It does the same work with X11/GLX
// (libX11.so.6, libGL.so.1) on the calling thread's own display connection; the
// control's Handle is taken as the X window.
using System;
using System.Runtime.InteropServices;

namespace OGLCanvas;

/// <summary>
/// Each device context and render context is a heap block allocated by these calls, so every GetDC
/// needs a ReleaseDC and every wglCreateContext needs a wglDeleteContext. This descriptor keeps
/// only seven of the Win32 structure's fields.
/// </summary>
public struct PIXELFORMATDESCRIPTOR
{
	public ushort nSize;
	public ushort nVersion;
	public uint dwFlags;
	public byte iPixelType;
	public byte cColorBits;
	public byte cDepthBits;
}

internal static unsafe class NativeMethods
{
	public const uint PFD_DOUBLEBUFFER = 0x1;
	public const uint PFD_STEREO = 0x2;
	public const uint PFD_DRAW_TO_WINDOW = 0x4;
	public const uint PFD_SUPPORT_OPENGL = 0x20;
	public const byte PFD_TYPE_RGBA = 0;

	private const int GLX_USE_GL = 1, GLX_RGBA = 4, GLX_DOUBLEBUFFER = 5, GLX_STEREO = 6, GLX_DEPTH_SIZE = 12;

	// What a device context stands for here: the display connection, the window and its visual.
	private struct XDeviceContext
	{
		public IntPtr display;
		public IntPtr window;
		public IntPtr visualInfo;
	}

	private struct XRenderContext
	{
		public IntPtr display;
		public IntPtr context;
	}

	// Xlib's XVisualInfo, the fields read here.
	[StructLayout(LayoutKind.Sequential)]
	private struct XVisualInfo
	{
		public IntPtr visual;
		public IntPtr visualid;
		public int screen;
		public int depth;
		public int @class;
		public IntPtr red_mask, green_mask, blue_mask;
		public int colormap_size;
		public int bits_per_rgb;
	}

	[DllImport("libX11.so.6")] private static extern IntPtr XOpenDisplay(IntPtr name);
	[DllImport("libX11.so.6")] private static extern int XCloseDisplay(IntPtr display);
	[DllImport("libX11.so.6")] private static extern int XGetWindowAttributes(IntPtr display, IntPtr window, byte* attributes);
	[DllImport("libX11.so.6")] private static extern IntPtr XVisualIDFromVisual(IntPtr visual);
	[DllImport("libX11.so.6")] private static extern XVisualInfo* XGetVisualInfo(IntPtr display, long mask, XVisualInfo* template, int* count);
	[DllImport("libX11.so.6")] private static extern int XFree(void* data);
	[DllImport("libGL.so.1")] private static extern int glXGetConfig(IntPtr display, XVisualInfo* visual, int attribute, int* value);
	[DllImport("libGL.so.1")] private static extern IntPtr glXCreateContext(IntPtr display, IntPtr visualInfo, IntPtr shareList, bool direct);
	[DllImport("libGL.so.1")] private static extern bool glXMakeCurrent(IntPtr display, IntPtr drawable, IntPtr context);
	[DllImport("libGL.so.1")] private static extern void glXDestroyContext(IntPtr display, IntPtr context);
	[DllImport("libGL.so.1")] private static extern void glXSwapBuffers(IntPtr display, IntPtr drawable);
	[DllImport("libGL.so.1")] private static extern IntPtr glXGetCurrentDisplay();

	public static DeviceContextHandle* GetDC(WindowHandleStruct* window)
	{
		IntPtr display = XOpenDisplay(IntPtr.Zero);
		if (display == IntPtr.Zero)
		{
			return null;
		}
		XDeviceContext* dc = (XDeviceContext*)Marshal.AllocHGlobal(sizeof(XDeviceContext));
		dc->display = display;
		dc->window = (IntPtr)window;
		dc->visualInfo = IntPtr.Zero;
		return (DeviceContextHandle*)dc;
	}

	public static int ReleaseDC(WindowHandleStruct* window, DeviceContextHandle* hdc)
	{
		XDeviceContext* dc = (XDeviceContext*)hdc;
		if (dc->visualInfo != IntPtr.Zero)
		{
			XFree((void*)dc->visualInfo);
		}
		XCloseDisplay(dc->display);
		Marshal.FreeHGlobal((IntPtr)dc);
		return 1;
	}

	// The window's own visual is the only format its drawable takes: it is returned (as its
	// visual id) when it has what the descriptor asks for, else 0.
	public static int ChoosePixelFormat(DeviceContextHandle* hdc, PIXELFORMATDESCRIPTOR* pfd)
	{
		XDeviceContext* dc = (XDeviceContext*)hdc;
		byte* attributes = stackalloc byte[256];
		if (XGetWindowAttributes(dc->display, dc->window, attributes) == 0)
		{
			return 0;
		}
		IntPtr visualId = XVisualIDFromVisual(*(IntPtr*)(attributes + 24));
		XVisualInfo* info = FindVisual(dc->display, visualId);
		if (info == null)
		{
			return 0;
		}
		// Win32 returns the closest available format; here, a visual whose double-buffer or stereo
		// setting differs from the request, or whose depth is smaller, gives 0.
		bool matches = Config(dc->display, info, GLX_USE_GL) != 0 && Config(dc->display, info, GLX_RGBA) != 0
			&& Config(dc->display, info, GLX_DEPTH_SIZE) >= pfd->cDepthBits
			&& (Config(dc->display, info, GLX_DOUBLEBUFFER) != 0) == ((pfd->dwFlags & PFD_DOUBLEBUFFER) != 0)
			&& (Config(dc->display, info, GLX_STEREO) != 0) == ((pfd->dwFlags & PFD_STEREO) != 0);
		XFree(info);
		return matches ? (int)visualId : 0;
	}

	public static bool SetPixelFormat(DeviceContextHandle* hdc, int format, PIXELFORMATDESCRIPTOR* pfd)
	{
		XDeviceContext* dc = (XDeviceContext*)hdc;
		dc->visualInfo = (IntPtr)FindVisual(dc->display, (IntPtr)format);
		return dc->visualInfo != IntPtr.Zero;
	}

	public static GlRenderContextHandle* wglCreateContext(DeviceContextHandle* hdc)
	{
		XDeviceContext* dc = (XDeviceContext*)hdc;
		IntPtr context = glXCreateContext(dc->display, dc->visualInfo, IntPtr.Zero, true);
		if (context == IntPtr.Zero)
		{
			return null;
		}
		XRenderContext* rc = (XRenderContext*)Marshal.AllocHGlobal(sizeof(XRenderContext));
		rc->display = dc->display;
		rc->context = context;
		return (GlRenderContextHandle*)rc;
	}

	public static bool wglMakeCurrent(DeviceContextHandle* hdc, GlRenderContextHandle* hrc)
	{
		if (hrc == null)
		{
			IntPtr display = glXGetCurrentDisplay();
			return display == IntPtr.Zero || glXMakeCurrent(display, IntPtr.Zero, IntPtr.Zero);
		}
		XDeviceContext* dc = (XDeviceContext*)hdc;
		return glXMakeCurrent(dc->display, dc->window, ((XRenderContext*)hrc)->context);
	}

	public static bool wglDeleteContext(GlRenderContextHandle* hrc)
	{
		XRenderContext* rc = (XRenderContext*)hrc;
		glXDestroyContext(rc->display, rc->context);
		Marshal.FreeHGlobal((IntPtr)rc);
		return true;
	}

	public static bool SwapBuffers(DeviceContextHandle* hdc)
	{
		XDeviceContext* dc = (XDeviceContext*)hdc;
		glXSwapBuffers(dc->display, dc->window);
		// Always reports success here, whereas Win32's SwapBuffers returns false when it fails.
		return true;
	}

	private static XVisualInfo* FindVisual(IntPtr display, IntPtr visualId)
	{
		XVisualInfo template = default;
		template.visualid = visualId;
		int count;
		return XGetVisualInfo(display, 1 /* VisualIDMask */, &template, &count);
	}

	private static int Config(IntPtr display, XVisualInfo* info, int attribute)
	{
		int value;
		return glXGetConfig(display, info, attribute, &value) == 0 ? value : 0;
	}
}
