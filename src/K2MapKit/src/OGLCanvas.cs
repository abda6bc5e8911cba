/*
 * Hosts an OpenGL surface in a WinForms control and runs all GL work on one dedicated thread. At
 * runtime the constructor creates that thread, and OnLoad or a handle recreation starts it with
 * the window handle. The thread activates stereo or mono rendering, queues an init action, then
 * loops until Terminated is set. Paint, resize, key and mouse overrides do not raise events
 * directly: EnqueueAction pairs the matching OnOpenGL method with its arguments in ActionQueue and
 * sets WaitLock, which wakes a thread parked in a non-Auto style. Disposal and handle recreation
 * set both events and join the thread, which releases its contexts if it had activated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

namespace OGLCanvas;

public partial class OpenGLCanvas : UserControl
{
	private bool FShowFrameRate;

	private bool FPreciseTiming;

	private bool FAutomaticSwapBuffer;

	private string FText;

	private ERenderStyle FRenderStyle;

	private float FMaxFrameRate;

	private float FAverageFrameRate;

	private int FAverageFrameRateBase;

	private long FRenderedFrameCount;

	private bool useStereo;

	/// <summary>
	/// Sliding window of start-to-start frame intervals in Stopwatch ticks, at most
	/// AverageFrameRateBase long, averaged by ActualizeFrameRate.
	/// </summary>
	private Queue<long> RenderingTimes;

	private Stopwatch RenderingWatch;

	/// <summary>
	/// True only while the action thread holds a working GL context; the overrides queue input and
	/// the paint paths switch from the placeholder to GL based on it.
	/// </summary>
	private bool Activated;

	private unsafe DeviceContextHandle* hdc;

	private unsafe GlRenderContextHandle* hrc;

	private Thread ActionThread;

	/// <summary>
	/// Set once to end the thread loop, which polls it without blocking at the top of each pass.
	/// </summary>
	private ManualResetEvent Terminated;

	/// <summary>
	/// Wakes the loop in non-Auto styles; EnqueueAction and TerminateThread set it, so queued work
	/// or shutdown ends the wait.
	/// </summary>
	private ManualResetEvent WaitLock;

	private string ErrorMessage;

	/// <summary>
	/// Each entry is a delegate plus its argument array, queued under ActionQueueLock from whatever
	/// thread raised the UI event.
	/// </summary>
	private Queue<Tuple<Delegate, object[]>> ActionQueue;

	private object ActionQueueLock;

	private object DoActionsLock;

	/// <summary>
	/// Each event below has a backing field and Synchronized add and remove accessors, so handlers
	/// attached from the UI thread are combined under the instance lock while the action thread
	/// reads the field to invoke them.
	/// </summary>
	private EventHandler openGLInitHandlers;
	public event EventHandler OpenGLInit
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			openGLInitHandlers = (EventHandler)System.Delegate.Combine(openGLInitHandlers, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			openGLInitHandlers = (EventHandler)System.Delegate.Remove(openGLInitHandlers, value);
		}
	}

	private EventHandler openGLRenderHandlers;
	public event EventHandler OpenGLRender
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			openGLRenderHandlers = (EventHandler)System.Delegate.Combine(openGLRenderHandlers, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			openGLRenderHandlers = (EventHandler)System.Delegate.Remove(openGLRenderHandlers, value);
		}
	}

	private EventHandler openGLResizeHandlers;
	public event EventHandler OpenGLResize
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			openGLResizeHandlers = (EventHandler)System.Delegate.Combine(openGLResizeHandlers, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			openGLResizeHandlers = (EventHandler)System.Delegate.Remove(openGLResizeHandlers, value);
		}
	}

	private KeyEventHandler openGLKeyDownHandlers;
	public event KeyEventHandler OpenGLKeyDown
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			openGLKeyDownHandlers = (KeyEventHandler)System.Delegate.Combine(openGLKeyDownHandlers, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			openGLKeyDownHandlers = (KeyEventHandler)System.Delegate.Remove(openGLKeyDownHandlers, value);
		}
	}

	private KeyPressEventHandler openGLKeyPressHandlers;
	public event KeyPressEventHandler OpenGLKeyPress
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			openGLKeyPressHandlers = (KeyPressEventHandler)System.Delegate.Combine(openGLKeyPressHandlers, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			openGLKeyPressHandlers = (KeyPressEventHandler)System.Delegate.Remove(openGLKeyPressHandlers, value);
		}
	}

	private KeyEventHandler openGLKeyUpHandlers;
	public event KeyEventHandler OpenGLKeyUp
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			openGLKeyUpHandlers = (KeyEventHandler)System.Delegate.Combine(openGLKeyUpHandlers, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			openGLKeyUpHandlers = (KeyEventHandler)System.Delegate.Remove(openGLKeyUpHandlers, value);
		}
	}

	private MouseEventHandler openGLMouseClickHandlers;
	public event MouseEventHandler OpenGLMouseClick
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			openGLMouseClickHandlers = (MouseEventHandler)System.Delegate.Combine(openGLMouseClickHandlers, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			openGLMouseClickHandlers = (MouseEventHandler)System.Delegate.Remove(openGLMouseClickHandlers, value);
		}
	}

	private MouseEventHandler openGLMouseDoubleClickHandlers;
	public event MouseEventHandler OpenGLMouseDoubleClick
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			openGLMouseDoubleClickHandlers = (MouseEventHandler)System.Delegate.Combine(openGLMouseDoubleClickHandlers, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			openGLMouseDoubleClickHandlers = (MouseEventHandler)System.Delegate.Remove(openGLMouseDoubleClickHandlers, value);
		}
	}

	private MouseEventHandler openGLMouseDownHandlers;
	public event MouseEventHandler OpenGLMouseDown
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			openGLMouseDownHandlers = (MouseEventHandler)System.Delegate.Combine(openGLMouseDownHandlers, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			openGLMouseDownHandlers = (MouseEventHandler)System.Delegate.Remove(openGLMouseDownHandlers, value);
		}
	}

	private EventHandler openGLMouseEnterHandlers;
	public event EventHandler OpenGLMouseEnter
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			openGLMouseEnterHandlers = (EventHandler)System.Delegate.Combine(openGLMouseEnterHandlers, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			openGLMouseEnterHandlers = (EventHandler)System.Delegate.Remove(openGLMouseEnterHandlers, value);
		}
	}

	private EventHandler openGLMouseHoverHandlers;
	public event EventHandler OpenGLMouseHover
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			openGLMouseHoverHandlers = (EventHandler)System.Delegate.Combine(openGLMouseHoverHandlers, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			openGLMouseHoverHandlers = (EventHandler)System.Delegate.Remove(openGLMouseHoverHandlers, value);
		}
	}

	private EventHandler openGLMouseLeaveHandlers;
	public event EventHandler OpenGLMouseLeave
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			openGLMouseLeaveHandlers = (EventHandler)System.Delegate.Combine(openGLMouseLeaveHandlers, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			openGLMouseLeaveHandlers = (EventHandler)System.Delegate.Remove(openGLMouseLeaveHandlers, value);
		}
	}

	private MouseEventHandler openGLMouseMoveHandlers;
	public event MouseEventHandler OpenGLMouseMove
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			openGLMouseMoveHandlers = (MouseEventHandler)System.Delegate.Combine(openGLMouseMoveHandlers, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			openGLMouseMoveHandlers = (MouseEventHandler)System.Delegate.Remove(openGLMouseMoveHandlers, value);
		}
	}

	private MouseEventHandler openGLMouseUpHandlers;
	public event MouseEventHandler OpenGLMouseUp
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			openGLMouseUpHandlers = (MouseEventHandler)System.Delegate.Combine(openGLMouseUpHandlers, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			openGLMouseUpHandlers = (MouseEventHandler)System.Delegate.Remove(openGLMouseUpHandlers, value);
		}
	}

	private MouseEventHandler openGLMouseWheelHandlers;
	public event MouseEventHandler OpenGLMouseWheel
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add
		{
			openGLMouseWheelHandlers = (MouseEventHandler)System.Delegate.Combine(openGLMouseWheelHandlers, value);
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove
		{
			openGLMouseWheelHandlers = (MouseEventHandler)System.Delegate.Remove(openGLMouseWheelHandlers, value);
		}
	}

	private void Cleanup()
	{
		// Stops and joins the thread before disposing the events, because the loop still waits on
		// them until it sees Terminated.
		TerminateThread();
		Terminated?.Dispose();
		WaitLock?.Dispose();
		Terminated = null;
		WaitLock = null;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// The try/finally makes base.Dispose run even if stopping the thread throws.
			try
			{
				Cleanup();
			}
			finally
			{
				base.Dispose(true);
			}
		}
		else
		{
			base.Dispose(false);
		}
	}

	/// <summary>
	/// Runs on the action thread after its loop ends. The context is unbound before it is deleted,
	/// and the device context is released against the same window handle it came from.
	/// </summary>
	private unsafe void DeactivateOpenGLRendering(IntPtr WindowHandle)
	{
		Activated = false;
		if (hrc != null)
		{
			NativeMethods.wglMakeCurrent(null, null);
			NativeMethods.wglDeleteContext(hrc);
		}
		if (hdc != null)
		{
			NativeMethods.ReleaseDC((WindowHandleStruct*)WindowHandle.ToPointer(), hdc);
		}
	}

	/// <summary>
	/// The boxed IntPtr comes from StartThread's Start(Handle). Stereo is read only here, so
	/// changing it has no effect until a new thread starts. If activation leaves Activated false,
	/// the thread exits without queuing anything or releasing contexts.
	/// </summary>
	private void ActionThread_Execute(object WindowHandle)
	{
		if (useStereo)
		{
			ActivateStereoOpenGLRendering((IntPtr)WindowHandle);
		}
		else
		{
			ActivateMonoOpenGLRendering((IntPtr)WindowHandle);
		}
		if (Activated)
		{
			EnqueueAction(new EventHandler(OnOpenGLInit), this, EventArgs.Empty);
			// In Auto style each pass queues a render and returns without blocking, so the loop
			// spins, with OnOpenGLRender doing the frame pacing. Other styles block on WaitLock
			// until an action is queued or termination is signalled.
			while (!Terminated.WaitOne(0))
			{
				if (RenderStyle == ERenderStyle.Auto)
				{
					EnqueueAction(new EventHandler(OnOpenGLRender), this, EventArgs.Empty);
				}
				DoActions();
				if (RenderStyle != ERenderStyle.Auto)
				{
					WaitLock.WaitOne();
				}
			}
			DeactivateOpenGLRendering((IntPtr)WindowHandle);
		}
	}

	/// <summary>
	/// Creates fresh, unsignalled events and an unstarted thread. This is called again on handle
	/// recreation after TerminateThread, which is why the old events are disposed first.
	/// </summary>
	private void CreateThread()
	{
		Terminated?.Dispose();
		WaitLock?.Dispose();
		Terminated = new ManualResetEvent(false);
		WaitLock = new ManualResetEvent(false);
		ActionThread = new Thread(ActionThread_Execute);
		ActionThread.Priority = ThreadPriority.AboveNormal;
	}

	private void StartThread()
	{
		// Each thread starts once: a handle recreation starts its new one, and under Mono raises Load again.
		if (ActionThread != null && (ActionThread.ThreadState & System.Threading.ThreadState.Unstarted) != 0)
		{
			ActionThread.Start(Handle);
		}
	}

	/// <summary>
	/// Both events are set: Terminated makes the loop exit, and WaitLock releases a loop blocked in
	/// WaitOne so it can see Terminated. Join blocks the caller until the thread has run
	/// DeactivateOpenGLRendering.
	/// </summary>
	private void TerminateThread()
	{
		Terminated?.Set();
		WaitLock?.Set();
		if (ActionThread != null && ActionThread.IsAlive)
		{
			ActionThread.Join();
		}
	}

	/// <summary>
	/// Trims the window to one below AverageFrameRateBase before adding, so it never exceeds the
	/// base even after the base is lowered. With a base of 3 and three stored intervals, one is
	/// dropped and the new one makes three again.
	/// </summary>
	private void SaveRenderingTime(long ElapsedTime)
	{
		while (RenderingTimes.Count >= AverageFrameRateBase)
		{
			RenderingTimes.Dequeue();
		}
		RenderingTimes.Enqueue(ElapsedTime);
		ActualizeFrameRate();
	}

	/// <summary>
	/// Converts the mean interval into frames per second. For example, with a Frequency of
	/// 10,000,000 and intervals of 160,000 and 180,000 ticks, the mean is 170,000, giving about
	/// 58.8. An empty window or a zero total gives 0.
	/// </summary>
	private void ActualizeFrameRate()
	{
		long totalTicks = 0L;
		foreach (long ticks in RenderingTimes)
		{
			totalTicks += ticks;
		}
		if (RenderingTimes.Count != 0 && 0 != totalTicks)
		{
			double frequency = (float)Stopwatch.Frequency;
			AverageFrameRate = (float)(frequency / (float)(totalTicks / RenderingTimes.Count));
		}
		else
		{
			AverageFrameRate = 0f;
		}
	}

	/// <summary>
	/// Called from UI-thread overrides and from the action thread itself. WaitLock is set inside
	/// the same lock, so a waiting loop is woken after the entry is visible.
	/// </summary>
	private void EnqueueAction(Delegate AsyncAction, params object[] Args)
	{
		lock (ActionQueueLock)
		{
			ActionQueue.Enqueue(Tuple.Create(AsyncAction, Args));
			WaitLock.Set();
		}
	}

	/// <summary>
	/// Minimum ticks between frame starts. With a Frequency of 10,000,000 and MaxFrameRate 60, this
	/// is 166,666. A MaxFrameRate of 0 yields long.MaxValue.
	/// </summary>
	private long TicksPerFrame
	{
		get
		{
			if (MaxFrameRate <= 0f)
			{
				return long.MaxValue;
			}
			return (long)(Stopwatch.Frequency / (double)MaxFrameRate);
		}
	}

	private long TicksPerMillisecond => Stopwatch.Frequency / 1000L;

	/// <summary>
	/// RenderingTimes must exist before MaxFrameRate is assigned, because that setter locks on it
	/// and lock throws on null. The thread is created only at runtime outside the designer, and it
	/// is started later from OnLoad.
	/// </summary>
	public OpenGLCanvas()
	{
		useStereo = false;
		Activated = false;
		PreciseTiming = false;
		ActionQueue = new Queue<Tuple<Delegate, object[]>>();
		ActionQueueLock = new object();
		DoActionsLock = new object();
		AverageFrameRateBase = 1;
		AverageFrameRate = 0f;
		RenderingTimes = new Queue<long>();
		RenderingWatch = new Stopwatch();
		MaxFrameRate = 60f;
		AutomaticSwapBuffer = true;
		SetStyle(ControlStyles.ResizeRedraw, value: true);
		if (!DesignMode)
		{
			RenderStyle = ERenderStyle.Auto;
		}
		if (!DesignMode && LicenseManager.UsageMode == LicenseUsageMode.Runtime)
		{
			CreateThread();
		}
	}

	/// <summary>
	/// Before activation this falls back to an ordinary repaint of the placeholder. In Auto style
	/// it queues an extra render. In other activated styles it does nothing, and Render is the way
	/// to ask for a frame.
	/// </summary>
	public override void Refresh()
	{
		if (DesignMode || !Activated)
		{
			base.Refresh();
		}
		else if (!DesignMode && RenderStyle == ERenderStyle.Auto)
		{
			EnqueueAction(new EventHandler(OnOpenGLRender), this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// The explicit frame request for non-Auto styles. It is ignored in Auto style, where the loop
	/// already queues renders.
	/// </summary>
	public virtual void Render()
	{
		if (Activated && RenderStyle != ERenderStyle.Auto)
		{
			EnqueueAction(new EventHandler(OnOpenGLRender), this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Takes DoActionsLock on the caller's thread. Monitor requires the same thread to call
	/// EndSynchronization afterwards, or Exit throws SynchronizationLockException. Calling either
	/// method from the action thread throws InvalidOperationException instead.
	/// </summary>
	public void BeginSynchronization()
	{
		if (ActionThread.ManagedThreadId == Thread.CurrentThread.ManagedThreadId)
		{
			throw new InvalidOperationException("Do not call the BeginSynchronization() from the OpenGLCanvas's ActionThread!");
		}
		Monitor.Enter(DoActionsLock);
	}

	public void EndSynchronization()
	{
		if (ActionThread.ManagedThreadId == Thread.CurrentThread.ManagedThreadId)
		{
			throw new InvalidOperationException("Do not call the EndSynchronization() from the OpenGLCanvas's ActionThread!");
		}
		Monitor.Exit(DoActionsLock);
	}

	/// <summary>
	/// Presents the back buffer of this control's device context. It is called after each rendered
	/// frame when AutomaticSwapBuffer is true.
	/// </summary>
	public unsafe void SwapBuffers()
	{
		if (Activated)
		{
			NativeMethods.SwapBuffers(hdc);
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Browsable(true)]
	public override string Text
	{
		get
		{
			return FText;
		}
		set
		{
			FText = value;
		}
	}

	public ERenderStyle RenderStyle
	{
		get
		{
			return FRenderStyle;
		}
		set
		{
			// The value is always stored, but control styles change only at runtime. SystemRender
			// turns UserPaint and ResizeRedraw on, and every other style turns both off, which
			// changes how WndProc routes paint messages.
			FRenderStyle = value;
			if (DesignMode || LicenseManager.UsageMode != LicenseUsageMode.Runtime)
			{
				return;
			}
			if (RenderStyle == ERenderStyle.SystemRender)
			{
				SetStyle(ControlStyles.UserPaint, value: true);
			}
			else
			{
				SetStyle(ControlStyles.UserPaint, value: false);
			}
			if (RenderStyle == ERenderStyle.SystemRender)
			{
				SetStyle(ControlStyles.ResizeRedraw, value: true);
				return;
			}
			SetStyle(ControlStyles.ResizeRedraw, value: false);
		}
	}

	public bool PreciseTiming
	{
		get
		{
			return FPreciseTiming;
		}
		set
		{
			FPreciseTiming = value;
		}
	}

	public bool ShowFrameRate
	{
		get
		{
			return FShowFrameRate;
		}
		set
		{
			FShowFrameRate = value;
		}
	}

	public float MaxFrameRate
	{
		get
		{
			return FMaxFrameRate;
		}
		set
		{
			// Negative values clamp to 0 without clearing the window. Any other value clears it,
			// so the average restarts at the new rate.
			if (value < 0f)
			{
				FMaxFrameRate = 0f;
				return;
			}
			FMaxFrameRate = value;
			lock (RenderingTimes)
			{
				RenderingTimes.Clear();
			}
		}
	}

	public int AverageFrameRateBase
	{
		get
		{
			return FAverageFrameRateBase;
		}
		set
		{
			// Zero or negative becomes 1, so the window always holds at least the latest interval.
			if (value <= 0)
			{
				FAverageFrameRateBase = 1;
				return;
			}
			FAverageFrameRateBase = value;
		}
	}

	[Description("If false, please call OpenGLCanvas->SwapBuffers() manually")]
	public bool AutomaticSwapBuffer
	{
		get
		{
			return FAutomaticSwapBuffer;
		}
		set
		{
			FAutomaticSwapBuffer = value;
		}
	}

	[Browsable(false)]
	public long RenderedFrameCount
	{
		get
		{
			return FRenderedFrameCount;
		}
		private set
		{
			FRenderedFrameCount = value;
		}
	}

	[Browsable(false)]
	public float AverageFrameRate
	{
		get
		{
			return FAverageFrameRate;
		}
		private set
		{
			FAverageFrameRate = value;
		}
	}

	public bool Stereo
	{
		get
		{
			return useStereo;
		}
		set
		{
			useStereo = value;
		}
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		// Until GL is active, draws a placeholder: a message, both diagonals, a border, and
		// ErrorMessage centred over a box filled with BackColor so the lines don't cross the text.
		if (DesignMode || !Activated)
		{
			base.OnPaint(e);
			using Font font = new Font("Arial", 24f);
			using SolidBrush brush = new SolidBrush(Color.DarkBlue);
			e.Graphics.DrawString("Initializing Graphics...", font, brush, new PointF(Width / 2 - 100, Height / 2 - 30));
			using Pen pen = new Pen(ForeColor, 1f);
			e.Graphics.DrawLine(pen, 0, 0, Width - 1, Height - 1);
			e.Graphics.DrawLine(pen, Width - 1, 0, 0, Height - 1);
			e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
			SizeF size = e.Graphics.MeasureString(ErrorMessage, Font);
			PointF point = new PointF((float)(Width * 0.5 - size.Width * 0.5), (float)(Height * 0.5 - size.Height * 0.5));
			using SolidBrush backBrush = new SolidBrush(BackColor);
			e.Graphics.FillRectangle(backBrush, point.X - 1f, point.Y - 1f, size.Width + 1f, size.Height + 1f);
			using SolidBrush foreBrush = new SolidBrush(ForeColor);
			e.Graphics.DrawString(ErrorMessage, Font, foreBrush, point);
		}
		else if (!DesignMode && RenderStyle == ERenderStyle.Auto)
		{
			EnqueueAction(new EventHandler(OnOpenGLRender), this, EventArgs.Empty);
		}
	}

	protected override void OnPaintBackground(PaintEventArgs e)
	{
		// Once active, the background is not erased, which leaves the GL surface untouched.
		if (DesignMode || !Activated)
		{
			base.OnPaintBackground(e);
		}
	}

	protected override void OnResize(EventArgs e)
	{
		base.OnResize(e);
		if (Activated && !DesignMode)
		{
			EnqueueAction(new EventHandler(OnOpenGLResize), this, e);
		}
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		if (Activated && !DesignMode)
		{
			EnqueueAction(new KeyEventHandler(OnOpenGLKeyDown), this, e);
		}
	}

	protected override void OnKeyPress(KeyPressEventArgs e)
	{
		if (Activated && !DesignMode)
		{
			EnqueueAction(new KeyPressEventHandler(OnOpenGLKeyPress), this, e);
		}
	}

	protected override void OnKeyUp(KeyEventArgs e)
	{
		if (Activated && !DesignMode)
		{
			EnqueueAction(new KeyEventHandler(OnOpenGLKeyUp), this, e);
		}
	}

	protected override void OnMouseClick(MouseEventArgs e)
	{
		if (Activated && !DesignMode)
		{
			EnqueueAction(new MouseEventHandler(OnOpenGLMouseClick), this, e);
		}
	}

	protected override void OnMouseDoubleClick(MouseEventArgs e)
	{
		if (Activated && !DesignMode)
		{
			EnqueueAction(new MouseEventHandler(OnOpenGLMouseDoubleClick), this, e);
		}
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		if (Activated && !DesignMode)
		{
			EnqueueAction(new MouseEventHandler(OnOpenGLMouseDown), this, e);
		}
	}

	protected override void OnMouseEnter(EventArgs e)
	{
		if (Activated && !DesignMode)
		{
			// Select gives the control focus as the pointer enters, so the key overrides receive
			// input without a click.
			Select();
			EnqueueAction(new EventHandler(OnOpenGLMouseEnter), this, e);
		}
	}

	protected override void OnMouseHover(EventArgs e)
	{
		if (Activated && !DesignMode)
		{
			EnqueueAction(new EventHandler(OnOpenGLMouseHover), this, e);
		}
	}

	protected override void OnMouseLeave(EventArgs e)
	{
		if (Activated && !DesignMode)
		{
			EnqueueAction(new EventHandler(OnOpenGLMouseLeave), this, e);
		}
	}

	protected override void OnMouseMove(MouseEventArgs e)
	{
		if (Activated && !DesignMode)
		{
			EnqueueAction(new MouseEventHandler(OnOpenGLMouseMove), this, e);
		}
	}

	protected override void OnMouseUp(MouseEventArgs e)
	{
		if (Activated && !DesignMode)
		{
			EnqueueAction(new MouseEventHandler(OnOpenGLMouseUp), this, e);
		}
	}

	protected override void OnMouseWheel(MouseEventArgs e)
	{
		if (Activated && !DesignMode)
		{
			EnqueueAction(new MouseEventHandler(OnOpenGLMouseWheel), this, e);
		}
	}

	protected override void OnLoad(EventArgs e)
	{
		// StartThread runs before base.OnLoad, and its Unstarted check makes a repeated Load
		// harmless.
		StartThread();
		base.OnLoad(e);
	}

	protected override void CreateHandle()
	{
		base.CreateHandle();
		// On recreation, DestroyHandle has already stopped the old thread. A new thread is created
		// and started here with the new handle, since the old contexts were tied to the old
		// window.
		if (RecreatingHandle)
		{
			CreateThread();
			StartThread();
		}
	}

	protected override void DestroyHandle()
	{
		// Only a recreation stops the thread here; final teardown is left to Dispose through
		// Cleanup.
		if (RecreatingHandle)
		{
			TerminateThread();
		}
		base.DestroyHandle();
	}

	protected override void WndProc(ref Message m)
	{
		switch (m.Msg)
		{
		case 15: // WM_PAINT
		{
			// The base handler paints a UserPaint control itself, and under Mono every control.
			if (GetStyle(ControlStyles.UserPaint) || Type.GetType("Mono.Runtime") != null)
			{
				break;
			}
			// Without UserPaint, OnPaint is called by hand with a Graphics for the window, so the
			// placeholder or a queued Auto render still happens. base.WndProc still runs
			// afterwards to complete the message.
			using (Graphics graphics = Graphics.FromHwnd(Handle))
			{
				OnPaint(new PaintEventArgs(graphics, ClientRectangle));
			}
			break;
		}
		case 20: // WM_ERASEBKGND
		{
			// The same manual routing for erase messages: once Activated, OnPaintBackground does
			// nothing, so the surface is not cleared.
			if (GetStyle(ControlStyles.UserPaint))
			{
				break;
			}
			using (Graphics graphics = Graphics.FromHwnd(Handle))
			{
				OnPaintBackground(new PaintEventArgs(graphics, ClientRectangle));
			}
			break;
		}
		}
		base.WndProc(ref m);
	}

	/// <summary>
	/// Called after the frame's render handlers when ShowFrameRate is true, before the buffers are
	/// swapped.
	/// </summary>
	protected virtual void OnRenderFrameRate(EventArgs e)
	{
	}

	protected virtual void OnOpenGLRender(object obj, EventArgs e)
	{
		// Paces Auto style. If fewer than TicksPerFrame have passed since the last frame start, it
		// returns without restarting the watch, and the loop calls again on its next pass. At 60
		// fps with 10,000 ticks per millisecond, an elapsed 140,000 leaves 26,666 ticks, more than
		// 20,000, so it sleeps 1 ms. An elapsed 150,000 leaves 16,666, so it returns at once
		// unless PreciseTiming is set.
		if (RenderingWatch.IsRunning)
		{
			long elapsedTicks = RenderingWatch.ElapsedTicks;
			if (RenderStyle == ERenderStyle.Auto && elapsedTicks < TicksPerFrame)
			{
				if (!PreciseTiming && TicksPerFrame - elapsedTicks > TicksPerMillisecond * 2)
				{
					Thread.Sleep(1);
				}
				return;
			}
			// The recorded interval runs from one frame start to the next, so AverageFrameRate
			// includes handler time and pacing.
			lock (RenderingTimes)
			{
				SaveRenderingTime(elapsedTicks);
			}
		}
		// The watch restarts before the handlers run, so handler time counts toward the next
		// interval.
		RenderingWatch.Restart();
		raise_OpenGLRender(this, e);
		if (ShowFrameRate)
		{
			OnRenderFrameRate(EventArgs.Empty);
		}
		if (AutomaticSwapBuffer)
		{
			SwapBuffers();
		}
		RenderedFrameCount++;
	}

	protected virtual void OnOpenGLResize(object obj, EventArgs e)
	{
		raise_OpenGLResize(this, e);
	}

	protected virtual void OnOpenGLInit(object obj, EventArgs e)
	{
		raise_OpenGLInit(this, e);
	}

	protected virtual void OnOpenGLKeyDown(object obj, KeyEventArgs e)
	{
		raise_OpenGLKeyDown(this, e);
	}

	protected virtual void OnOpenGLKeyPress(object obj, KeyPressEventArgs e)
	{
		raise_OpenGLKeyPress(this, e);
	}

	protected virtual void OnOpenGLKeyUp(object obj, KeyEventArgs e)
	{
		raise_OpenGLKeyUp(this, e);
	}

	protected virtual void OnOpenGLMouseClick(object obj, MouseEventArgs e)
	{
		raise_OpenGLMouseClick(this, e);
	}

	protected virtual void OnOpenGLMouseDoubleClick(object obj, MouseEventArgs e)
	{
		raise_OpenGLMouseDoubleClick(this, e);
	}

	protected virtual void OnOpenGLMouseDown(object obj, MouseEventArgs e)
	{
		raise_OpenGLMouseDown(this, e);
	}

	protected virtual void OnOpenGLMouseEnter(object obj, EventArgs e)
	{
		raise_OpenGLMouseEnter(this, e);
	}

	protected virtual void OnOpenGLMouseHover(object obj, EventArgs e)
	{
		raise_OpenGLMouseHover(this, e);
	}

	protected virtual void OnOpenGLMouseLeave(object obj, EventArgs e)
	{
		raise_OpenGLMouseLeave(this, e);
	}

	protected virtual void OnOpenGLMouseMove(object obj, MouseEventArgs e)
	{
		raise_OpenGLMouseMove(this, e);
	}

	protected virtual void OnOpenGLMouseUp(object obj, MouseEventArgs e)
	{
		raise_OpenGLMouseUp(this, e);
	}

	protected virtual void OnOpenGLMouseWheel(object obj, MouseEventArgs e)
	{
		raise_OpenGLMouseWheel(this, e);
	}

	protected void raise_OpenGLInit(object sender, EventArgs e)
	{
		// The field is read once, so a handler removed on another thread during the call does not
		// cause a null invocation.
		openGLInitHandlers?.Invoke(sender, e);
	}

	protected void raise_OpenGLRender(object sender, EventArgs e)
	{
		openGLRenderHandlers?.Invoke(sender, e);
	}

	protected void raise_OpenGLResize(object sender, EventArgs e)
	{
		openGLResizeHandlers?.Invoke(sender, e);
	}

	protected void raise_OpenGLKeyDown(object sender, KeyEventArgs e)
	{
		openGLKeyDownHandlers?.Invoke(sender, e);
	}

	protected void raise_OpenGLKeyPress(object sender, KeyPressEventArgs e)
	{
		openGLKeyPressHandlers?.Invoke(sender, e);
	}

	protected void raise_OpenGLKeyUp(object sender, KeyEventArgs e)
	{
		openGLKeyUpHandlers?.Invoke(sender, e);
	}

	protected void raise_OpenGLMouseClick(object sender, MouseEventArgs e)
	{
		openGLMouseClickHandlers?.Invoke(sender, e);
	}

	protected void raise_OpenGLMouseDoubleClick(object sender, MouseEventArgs e)
	{
		openGLMouseDoubleClickHandlers?.Invoke(sender, e);
	}

	protected void raise_OpenGLMouseDown(object sender, MouseEventArgs e)
	{
		openGLMouseDownHandlers?.Invoke(sender, e);
	}

	protected void raise_OpenGLMouseEnter(object sender, EventArgs e)
	{
		openGLMouseEnterHandlers?.Invoke(sender, e);
	}

	protected void raise_OpenGLMouseHover(object sender, EventArgs e)
	{
		openGLMouseHoverHandlers?.Invoke(sender, e);
	}

	protected void raise_OpenGLMouseLeave(object sender, EventArgs e)
	{
		openGLMouseLeaveHandlers?.Invoke(sender, e);
	}

	protected void raise_OpenGLMouseMove(object sender, MouseEventArgs e)
	{
		openGLMouseMoveHandlers?.Invoke(sender, e);
	}

	protected void raise_OpenGLMouseUp(object sender, MouseEventArgs e)
	{
		openGLMouseUpHandlers?.Invoke(sender, e);
	}

	protected void raise_OpenGLMouseWheel(object sender, MouseEventArgs e)
	{
		openGLMouseWheelHandlers?.Invoke(sender, e);
	}
}
