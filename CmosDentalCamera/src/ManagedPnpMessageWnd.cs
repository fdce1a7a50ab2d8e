/*
 * A form hosting a child native window that turns Windows power broadcasts into camera power
 * messages. On suspend and on automatic resume it calls CameraApiBridge.SendPowerMessage with 125
 * and 100, then runs the default handling.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

class FusionNativeWindow : NativeWindow
{
	private int windowHandle;

	public FusionNativeWindow(Form parent)
	{
		CreateParams createParams = new CreateParams();
		createParams.Caption = "Fusion Message Window";
		// Reading parent.Handle creates the form's handle if needed, so the child has a real
		// parent.
		createParams.Parent = parent.Handle;
		createParams.Style = 13565952;
		base.CreateHandle(createParams);
	}

	protected override void OnHandleChange()
	{
		this.windowHandle = (int)base.Handle;
	}
}

public class ManagedPnpMessageWnd : Form
{
	#region Private data

	private FusionNativeWindow nw;
	private System.ComponentModel.Container components = null;

	#endregion Private data

	public ManagedPnpMessageWnd()
	{
		bool creationCompleted = false;
		try
		{
			InitializeComponent();
			nw = new FusionNativeWindow(this);
			creationCompleted = true;
		}
		finally
		{
			// If a step above throws, the form is disposed before the exception leaves.
			if (! creationCompleted)
				base.Dispose(true);
		}
	}


	#region InitializeComponent
	private void InitializeComponent()
	{
		components = new System.ComponentModel.Container();
		this.Size = new System.Drawing.Size(300,300);
		this.Text = "ManagedPnpMessageWnd";
		this.Padding = new System.Windows.Forms.Padding(0);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
	}
	#endregion


	#region Cleanup

	[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			try
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			finally
			{
				// In finally, so the base form is disposed even if disposing the components
				// throws.
				base.Dispose( disposing );
			}
		}
		else
			base.Dispose(disposing);
	}
	#endregion


	protected override void WndProc(ref Message msg)
	{
		if (msg.Msg == 536)		// WM_POWERBROADCAST
		{
			if (msg.WParam == ((System.IntPtr) 4))				// PBT_APMSUSPEND
			{
				CameraApiBridge.SendPowerMessage(125, 0);
			}
			else if (msg.WParam == ((System.IntPtr) 0x12))		// PBT_APMRESUMEAUTOMATIC
			{
				CameraApiBridge.SendPowerMessage(100, 0);
			}
		}
		base.WndProc(ref msg);
	}
}
