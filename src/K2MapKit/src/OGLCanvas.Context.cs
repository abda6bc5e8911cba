/*
 * Sets up Win32 OpenGL rendering for the canvas window. It gets the window's device context, then
 * chooses and sets a double-buffered RGBA pixel format with 24-bit colour and 24-bit depth, adding
 * stereo when asked. It then creates a WGL context and makes it current. A failed step goes
 * through FailActivation, which deactivates, keeps the message and posts a repaint. DoActions runs
 * queued delegates on whichever thread calls it.
 */
using System;
using System.Windows.Forms;

namespace OGLCanvas;

public enum ERenderStyle
{
	Auto,
	SystemRender
}

public struct DeviceContextHandle
{
}

public struct GlRenderContextHandle
{
}

public struct WindowHandleStruct
{
}

public partial class OpenGLCanvas
{
	/// <summary>
	/// Drains the queue one action at a time, holding ActionQueueLock only for the dequeue, so a
	/// running action can enqueue more. DoActionsLock keeps two callers from draining at once.
	/// </summary>
	private void DoActions()
	{
		lock (DoActionsLock)
		{
			while (true)
			{
				Tuple<Delegate, object[]> action;
				lock (ActionQueueLock)
				{
					if (ActionQueue.Count == 0)
					{
						WaitLock.Reset();
						return;
					}
					action = ActionQueue.Dequeue();
				}
				action.Item1.DynamicInvoke(action.Item2);
			}
		}
	}

	private void ActivateMonoOpenGLRendering(IntPtr WindowHandle)
	{
		ActivateOpenGLRendering(WindowHandle, stereo: false);
	}

	private void ActivateStereoOpenGLRendering(IntPtr WindowHandle)
	{
		ActivateOpenGLRendering(WindowHandle, stereo: true);
	}

	private unsafe void ActivateOpenGLRendering(IntPtr WindowHandle, bool stereo)
	{
		hdc = NativeMethods.GetDC((WindowHandleStruct*)WindowHandle.ToPointer());
		if (hdc == null)
		{
			FailActivation(WindowHandle, "Unable to get a device context for the canvas.");
			return;
		}
		PIXELFORMATDESCRIPTOR pfd = default;
		pfd.nSize = (ushort)sizeof(PIXELFORMATDESCRIPTOR);
		pfd.nVersion = 1;
		pfd.dwFlags = NativeMethods.PFD_DRAW_TO_WINDOW | NativeMethods.PFD_SUPPORT_OPENGL | NativeMethods.PFD_DOUBLEBUFFER | (stereo ? NativeMethods.PFD_STEREO : 0);
		pfd.iPixelType = NativeMethods.PFD_TYPE_RGBA;
		pfd.cColorBits = 24;
		pfd.cDepthBits = 24;
		int format = NativeMethods.ChoosePixelFormat(hdc, &pfd);
		if (format == 0 || !NativeMethods.SetPixelFormat(hdc, format, &pfd))
		{
			FailActivation(WindowHandle, stereo ? "No stereo OpenGL pixel format with double buffer and depth is available." : "No OpenGL pixel format with double buffer and depth is available.");
			return;
		}
		hrc = NativeMethods.wglCreateContext(hdc);
		if (hrc == null || !NativeMethods.wglMakeCurrent(hdc, hrc))
		{
			FailActivation(WindowHandle, "Unable to create the OpenGL rendering context.");
			return;
		}
		Activated = true;
		// Resizes before activation were not passed on: the first one tells the size the canvas has now.
		EnqueueAction(new EventHandler(OnOpenGLResize), this, EventArgs.Empty);
	}

	private void FailActivation(IntPtr WindowHandle, string message)
	{
		DeactivateOpenGLRendering(WindowHandle);
		ErrorMessage = message;
		// Invalidate is posted through BeginInvoke so that it runs on the thread that owns the
		// control.
		BeginInvoke(new MethodInvoker(Invalidate));
	}
}
