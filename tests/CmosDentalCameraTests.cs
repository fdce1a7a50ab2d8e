using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CmosDentalCamera;
using Xunit;

public class CmosDentalCameraTests : IDisposable
{
    readonly CCameraApi api = new CCameraApi();

    public void Dispose()
    {
        api.CyClose();
        Environment.SetEnvironmentVariable("CYUSB_STANDIN_DEVICES", null);
    }

    static void Attach(params string[] serials)
    {
        Environment.SetEnvironmentVariable("CYUSB_STANDIN_DEVICES", string.Join(",", serials));
    }

    [Fact]
    public void CyInitializeListsTheAttachedCameras()
    {
        Attach();
        Assert.Equal(1, api.CyInitialize());

        string first = Guid.NewGuid().ToString("N"), second = Guid.NewGuid().ToString("N");
        Attach(first, second);
        Assert.Equal(0, api.CyInitialize());
        CCameraInfo info = new CCameraInfo();
        // DeviceID is the zero-based position in the list (0, 1). Listing twice gives the same
        // result, so each foreach starts over.
        Assert.Equal(new[] { first + " 0", second + " 1" }, Listed(info));
        Assert.Equal(new[] { first + " 0", second + " 1" }, Listed(info));
        // A new CCameraInfo starts at the first camera even while another enumerator has moved.
        IEnumerator one = info.GetEnumerator(), other = new CCameraInfo().GetEnumerator();
        Assert.True(one.MoveNext() && other.MoveNext());
        Assert.Equal(first, ((CCameraInfo)other.Current).SerialNumber);

        api.CyClose();
        Attach(second);
        Assert.Equal(0, api.CyInitialize());
        // After close and re-initialize, the list holds only the current camera, with DeviceID 0,
        // so it is rebuilt rather than appended to.
        Assert.Equal(new[] { second + " 0" }, Listed(new CCameraInfo()));
    }

    static List<string> Listed(CCameraInfo info)
    {
        List<string> listed = new List<string>();
        foreach (CCameraInfo camera in info)
        {
            listed.Add(camera.SerialNumber + " " + camera.DeviceID);
        }
        return listed;
    }

    [Fact]
    public void VendorRequestReadsBackOnlyAfterCyInitialize()
    {
        Attach(Guid.NewGuid().ToString("N"));
        api.CyInitialize();
        api.CyClose();
        // After CyClose the write answers 1.
        Assert.Equal(1, api.CyControlEndpointWriteEx(0xB1, 5, 2, new byte[] { 1 }));

        Attach(Guid.NewGuid().ToString("N"));
        Assert.Equal(0, api.CyInitialize());
        Assert.Equal(0, api.CyControlEndpointWriteEx(0xB1, 5, 2, new byte[] { 7, 8, 9 }));
        byte[] read = new byte[4];
        Assert.Equal(0, api.CyControlEndpointReadEx(0xB1, 5, 2, read));
        Assert.Equal(new byte[] { 7, 8, 9, 0 }, read);
    }

    [Fact]
    public void RaiseEventReturnsTheHandlersValue()
    {
        CameraEvents events = new CameraEvents();
        events.OnCameraEvent += (param1, param2) => param1 + param2;
        api.AddEventHandler(events);
        Assert.Equal(5u, api.RaiseEvent(2, 3));

        // The newest handler object is the one raised, and one with no subscriber makes RaiseEvent
        // answer 0.
        api.AddEventHandler(new CameraEvents());
        Assert.Equal(0u, api.RaiseEvent(2, 3));
    }

    /// <summary>
    /// Subclassing lets the test call the protected WndProc directly with a made-up message instead
    /// of waiting for a real broadcast.
    /// </summary>
    class PowerWindow : ManagedPnpMessageWnd
    {
        public void Send(int wParam)
        {
            // 536 is 0x218, the Windows power-broadcast message; wParam carries the event code.
            Message msg = Message.Create(Handle, 536, (IntPtr)wParam, IntPtr.Zero);
            WndProc(ref msg);
        }
    }

    [Fact]
    public void PowerBroadcastSuspendAndResumeReachTheHost()
    {
        List<uint> received = new List<uint>();
        CameraEvents events = new CameraEvents();
        events.OnCameraEvent += (param1, param2) => { received.Add(param1); return 0; };
        api.AddEventHandler(events);
        using (PowerWindow window = new PowerWindow())
        {
            window.Send(4);
            window.Send(0x12);
            window.Send(7);
        }
        // The three messages give only two host events, with param1 125 then 100, so one of the
        // three codes raises none.
        Assert.Equal(new uint[] { 125, 100 }, received);
    }

    [Fact]
    public void ReEnumeratePortCountsTheAttachedCameras()
    {
        Attach(Guid.NewGuid().ToString("N"), Guid.NewGuid().ToString("N"));
        Assert.Equal(0, api.CyInitialize());
        Attach(Guid.NewGuid().ToString("N"), Guid.NewGuid().ToString("N"), Guid.NewGuid().ToString("N"));
        // ReEnumeratePort counts the cameras attached when it runs (3), not the two seen by
        // CyInitialize.
        Assert.Equal(3, new CManagedOvercurrentDetector().ReEnumeratePort());
    }

    static unsafe string ApiLog(CManagedUsbCamera camera, uint level)
    {
        string message = Guid.NewGuid().ToString("N");
        // The message goes in as a C-style pointer, so it needs the trailing zero byte.
        byte[] text = Encoding.ASCII.GetBytes(message + "\0");
        fixed (byte* str = text)
        {
            Assert.Equal(0u, camera.SetApiLog(level, (sbyte*)str));
        }
        string log = Path.Combine(Path.GetDirectoryName(typeof(CManagedUsbCamera).Assembly.Location), "CmosDentalCamera.log");
        // FileShare.ReadWrite lets the file open while the logger still holds it for writing.
        using (StreamReader reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
        {
            return reader.ReadToEnd().Contains(message) ? "logged" : "not logged";
        }
    }

    [Fact]
    public void LogFileGetsOnlyEnabledLevels()
    {
        using (CManagedUsbCamera camera = new CManagedUsbCamera(0, 1000))
        {
            // By these expectations, a message is written when its level is at least the set
            // level. The default passes 3 but not 2, and after SetLogLevel(2) level 2 passes.
            Assert.Equal("not logged", ApiLog(camera, 2));
            Assert.Equal("logged", ApiLog(camera, 3));
            Assert.Equal(0u, camera.SetLogLevel(2));
            Assert.Equal("logged", ApiLog(camera, 2));
            // EnableLog(0) drops even level 6 until EnableLog(1) turns logging back on.
            Assert.Equal(0u, camera.EnableLog(0));
            Assert.Equal("not logged", ApiLog(camera, 6));
            Assert.Equal(0u, camera.EnableLog(1));
            Assert.Equal("logged", ApiLog(camera, 6));
            // EnableLog(2) and SetLogLevel(7) are refused, and both answer 4.
            Assert.Equal(4u, camera.EnableLog(2));
            Assert.Equal(4u, camera.SetLogLevel(7));
        }
    }

    [Fact]
    public unsafe void CreateTestImageFillsThePattern()
    {
        using (CManagedUsbCamera camera = new CManagedUsbCamera(0, 1000))
        {
            ushort[] small = new ushort[9];
            // The 0xFFFF just past the eight pixels of a 4 by 2 image must survive, showing that
            // nothing is written beyond width times height.
            small[8] = 0xFFFF;
            fixed (ushort* pixels = small)
            {
                // The pixels are 16-bit values passed as a byte pointer.
                Assert.Equal(0u, camera.createTestImage((byte*)pixels, 4, 2));
            }
            // Row 1 equals row 0 plus 0x400.
            Assert.Equal(new ushort[] { 0x0000, 0x0011, 0x0023, 0x0032, 0x0400, 0x0411, 0x0423, 0x0432, 0xFFFF }, small);

            ushort[] image = new ushort[6 * 4];
            fixed (ushort* pixels = image)
            {
                camera.createTestImage((byte*)pixels, 6, 4);
            }
            // Row 3, column 5 of a 6 by 4 image: 3 × 0x400 = 0x0C00, plus 0x57 for that column.
            Assert.Equal(0x0C57, image[3 * 6 + 5]);
        }
    }

    [Fact]
    public void TryEnterOnALockHeldElsewhereAnswersZeroAndReleasesNothing()
    {
        // The holder thread owns both the mutex and the monitor until done is set, so both
        // TryEnter calls below must fail.
        Mutex mutex = new Mutex();
        object monitor = new object();
        ManualResetEvent held = new ManualResetEvent(false), done = new ManualResetEvent(false);
        Thread holder = new Thread(() =>
        {
            mutex.WaitOne();
            Monitor.Enter(monitor);
            held.Set();
            done.WaitOne();
            Monitor.Exit(monitor);
            mutex.ReleaseMutex();
        });
        holder.Start();
        held.WaitOne();

        using (CAutoMutex autoMutex = new CAutoMutex())
        {
            Assert.Equal(0, autoMutex.TryEnter(mutex));
        }
        using (CAutoMonitor autoMonitor = new CAutoMonitor())
        {
            Assert.Equal(0, autoMonitor.TryEnter(monitor, 10));
        }
        // Both locks still belong to the holder after the helpers are disposed, so Dispose
        // released nothing it had not taken.
        Assert.False(mutex.WaitOne(0));
        Assert.False(Monitor.TryEnter(monitor));

        // Lets the holder release both locks and end before the test returns.
        done.Set();
        holder.Join();
    }
}
