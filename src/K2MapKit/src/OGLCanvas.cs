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

	private Queue<long> RenderingTimes;

	private Stopwatch RenderingWatch;

	private bool Activated;

	private unsafe DeviceContextHandle* hdc;

	private unsafe GlRenderContextHandle* hrc;

	private Thread ActionThread;

	private ManualResetEvent Terminated;

	private ManualResetEvent WaitLock;

	private string ErrorMessage;

	private Queue<Tuple<Delegate, object[]>> ActionQueue;

	private object ActionQueueLock;

	private object DoActionsLock;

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

	private unsafe void DeactivateOpenGLRendering(IntPtr WindowHandle)
	{
		Activated = false;
		if (hrc != null)
		{
			NativeMethods.wglMakeCurrent(null, null);
			NativeMethods.wglDeleteContext(hrc);
		}
		DeviceContextHandle* ptr = hdc;
		if (ptr != null)
		{
			NativeMethods.ReleaseDC((WindowHandleStruct*)WindowHandle.ToPointer(), ptr);
		}
	}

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
			if (!Terminated.WaitOne(0))
			{
				do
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
				while (!Terminated.WaitOne(0));
			}
			DeactivateOpenGLRendering((IntPtr)WindowHandle);
		}
	}

	private void CreateThread()
	{
		Terminated?.Dispose();
		WaitLock?.Dispose();
		Terminated = new ManualResetEvent(false);
		WaitLock = new ManualResetEvent(false);
		Thread thread = new Thread(ActionThread_Execute);
		ActionThread = thread;
		thread.Priority = ThreadPriority.AboveNormal;
	}

	private void StartThread()
	{
		// Each thread starts once: a handle recreation starts its new one, and under Mono raises Load again.
		if (ActionThread != null && (ActionThread.ThreadState & System.Threading.ThreadState.Unstarted) != 0)
		{
			IntPtr handle= Handle;
			ActionThread.Start(handle);
		}
	}

	private void TerminateThread()
	{
		ManualResetEvent terminated = Terminated;
		if (terminated != null)
		{
			terminated.Set();
		}
		WaitLock?.Set();
		if (ActionThread != null && ActionThread.IsAlive)
		{
			ActionThread.Join();
		}
	}

	private void SaveRenderingTime(long ElapsedTime)
	{
		if (RenderingTimes.Count >= AverageFrameRateBase)
		{
			do
			{
				RenderingTimes.Dequeue();
			}
			while (RenderingTimes.Count >= AverageFrameRateBase);
		}
		RenderingTimes.Enqueue(ElapsedTime);
		ActualizeFrameRate();
	}

	private void ActualizeFrameRate()
	{
		long num = 0L;
		using (Queue<long>.Enumerator enumerator = RenderingTimes.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				long current = enumerator.Current;
				num = current + num;
			}
		}
		if (RenderingTimes.Count != 0 && 0 != num)
		{
			double num2 = (float)Stopwatch.Frequency;
			AverageFrameRate = (float)(num2 / (float)(num / RenderingTimes.Count));
		}
		else
		{
			AverageFrameRate = 0f;
		}
	}

	private void EnqueueAction(Delegate AsyncAction, params object[] Args)
	{
		Monitor.Enter(ActionQueueLock);
		try
		{
			Tuple<Delegate, object[]> item = Tuple.Create(AsyncAction, Args);
			ActionQueue.Enqueue(item);
			WaitLock.Set();
		}
		finally
		{
			Monitor.Exit(ActionQueueLock);
		}
	}

	private long TicksPerFrame
	{
		get
		{
			if ((double)MaxFrameRate <= 0.0)
			{
				return long.MaxValue;
			}
			return (long)(Stopwatch.Frequency / (double)MaxFrameRate);
		}
	}

	private long TicksPerMilisecond => Stopwatch.Frequency / 1000L;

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

	public virtual void Render()
	{
		if (Activated && RenderStyle != ERenderStyle.Auto)
		{
			EnqueueAction(new EventHandler(OnOpenGLRender), this, EventArgs.Empty);
		}
	}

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
		if (DesignMode || !Activated)
		{
			base.OnPaint(e);
			string text = "Initializing Graphics...";
			using Font font = new Font("Arial", 24f);
			using SolidBrush brush = new SolidBrush(Color.DarkBlue);
			double num = Height / 2 - 30;
			double num2 = Width / 2 - 100;
			PointF point = new PointF((float)num2, (float)num);
			PointF pointF = point;
			e.Graphics.DrawString(text, font, brush, pointF);
			using Pen pen = new Pen(ForeColor, 1f);
			e.Graphics.DrawLine(pen, 0, 0, Width - 1, Height - 1);
			e.Graphics.DrawLine(pen, Width - 1, 0, 0, Height - 1);
			e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
			SizeF sizeF = e.Graphics.MeasureString(ErrorMessage, Font);
			double num3 = (float)Height * 0.5;
			double num4 = (float)Width * 0.5;
			point = new PointF((float)(num4 - (double)sizeF.Width * 0.5), (float)(num3 - (double)sizeF.Height * 0.5));
			pointF = point;
			Color backColor = BackColor;
			using SolidBrush backBrush = new SolidBrush(backColor);
			e.Graphics.FillRectangle(backBrush, pointF.X - 1f, pointF.Y - 1f, sizeF.Width + 1f, sizeF.Height + 1f);
			Color foreColor = ForeColor;
			using SolidBrush foreBrush = new SolidBrush(foreColor);
			e.Graphics.DrawString(ErrorMessage, Font, foreBrush, pointF);
		}
		else if (!DesignMode && RenderStyle == ERenderStyle.Auto)
		{
			EnqueueAction(new EventHandler(OnOpenGLRender), this, EventArgs.Empty);
		}
	}

	protected override void OnPaintBackground(PaintEventArgs e)
	{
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
		StartThread();
		base.OnLoad(e);
	}

	protected override void CreateHandle()
	{
		base.CreateHandle();
		if (RecreatingHandle)
		{
			CreateThread();
			StartThread();
		}
	}

	protected override void DestroyHandle()
	{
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
		case 15:
		{
			// The base handler paints a UserPaint control itself, and under Mono every control.
			if (GetStyle(ControlStyles.UserPaint) || Type.GetType("Mono.Runtime") != null)
			{
				break;
			}
			Rectangle clientRectangle = ClientRectangle;
			IntPtr hwnd = Handle;
			using (Graphics graphics = System.Drawing.Graphics.FromHwnd(hwnd))
			{
				OnPaint(new PaintEventArgs(graphics, clientRectangle));
			}
			break;
		}
		case 20:
		{
			if (GetStyle(ControlStyles.UserPaint))
			{
				break;
			}
			Rectangle clientRectangle = ClientRectangle;
			IntPtr hwnd = Handle;
			using (Graphics graphics = System.Drawing.Graphics.FromHwnd(hwnd))
			{
				OnPaintBackground(new PaintEventArgs(graphics, clientRectangle));
			}
			break;
		}
		}
		base.WndProc(ref m);
	}

	protected virtual void OnRenderFrameRate(EventArgs e)
	{
	}

	protected virtual void OnOpenGLRender(object obj, EventArgs e)
	{
		if (RenderingWatch.IsRunning)
		{
			long elapsedTicks = RenderingWatch.ElapsedTicks;
			if (RenderStyle == ERenderStyle.Auto && elapsedTicks < TicksPerFrame)
			{
				if (!PreciseTiming && TicksPerFrame - elapsedTicks > TicksPerMilisecond * 2)
				{
					Thread.Sleep(1);
				}
				return;
			}
			lock (RenderingTimes)
			{
				SaveRenderingTime(elapsedTicks);
			}
		}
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

	[SpecialName]
	protected void raise_OpenGLInit(object value0, EventArgs value1)
	{
		openGLInitHandlers?.Invoke(value0, value1);
	}

	[SpecialName]
	protected void raise_OpenGLRender(object value0, EventArgs value1)
	{
		openGLRenderHandlers?.Invoke(value0, value1);
	}

	[SpecialName]
	protected void raise_OpenGLResize(object value0, EventArgs value1)
	{
		openGLResizeHandlers?.Invoke(value0, value1);
	}

	[SpecialName]
	protected void raise_OpenGLKeyDown(object value0, KeyEventArgs value1)
	{
		openGLKeyDownHandlers?.Invoke(value0, value1);
	}

	[SpecialName]
	protected void raise_OpenGLKeyPress(object value0, KeyPressEventArgs value1)
	{
		openGLKeyPressHandlers?.Invoke(value0, value1);
	}

	[SpecialName]
	protected void raise_OpenGLKeyUp(object value0, KeyEventArgs value1)
	{
		openGLKeyUpHandlers?.Invoke(value0, value1);
	}

	[SpecialName]
	protected void raise_OpenGLMouseClick(object value0, MouseEventArgs value1)
	{
		openGLMouseClickHandlers?.Invoke(value0, value1);
	}

	[SpecialName]
	protected void raise_OpenGLMouseDoubleClick(object value0, MouseEventArgs value1)
	{
		openGLMouseDoubleClickHandlers?.Invoke(value0, value1);
	}

	[SpecialName]
	protected void raise_OpenGLMouseDown(object value0, MouseEventArgs value1)
	{
		openGLMouseDownHandlers?.Invoke(value0, value1);
	}

	[SpecialName]
	protected void raise_OpenGLMouseEnter(object value0, EventArgs value1)
	{
		openGLMouseEnterHandlers?.Invoke(value0, value1);
	}

	[SpecialName]
	protected void raise_OpenGLMouseHover(object value0, EventArgs value1)
	{
		openGLMouseHoverHandlers?.Invoke(value0, value1);
	}

	[SpecialName]
	protected void raise_OpenGLMouseLeave(object value0, EventArgs value1)
	{
		openGLMouseLeaveHandlers?.Invoke(value0, value1);
	}

	[SpecialName]
	protected void raise_OpenGLMouseMove(object value0, MouseEventArgs value1)
	{
		openGLMouseMoveHandlers?.Invoke(value0, value1);
	}

	[SpecialName]
	protected void raise_OpenGLMouseUp(object value0, MouseEventArgs value1)
	{
		openGLMouseUpHandlers?.Invoke(value0, value1);
	}

	[SpecialName]
	protected void raise_OpenGLMouseWheel(object value0, MouseEventArgs value1)
	{
		openGLMouseWheelHandlers?.Invoke(value0, value1);
	}
}
