/*
 * Part of the managed USB camera class: it reads a camera error byte over the control endpoint,
 * builds a 16-bit test image, reports status and enumeration state, and sets log switches and
 * levels, then calls configureLogger. Much of the state is static and shared by every instance,
 * including m_Status, which both nested guards write with Interlocked.Exchange. CAutoStatus sets
 * one status for a using block and leaves a final one on Dispose. CAutoAlternateInterface selects
 * alternate interface 1 on a high-speed device and puts 0 back on Dispose.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Management;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

using LogLevelEx;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Config;
using log4net.Repository;
using log4net.Repository.Hierarchy;

using CyUSB;

namespace CmosDentalCamera
{
    internal partial class CManagedUsbCamera : IDisposable
    {
        /// <summary>
        /// Get the error code from the camera.
        /// </summary>
        /// <param name="devID"></param>
        /// <param name="errorCode"></param>
        unsafe int GetCameraErrorCode(int devID, byte* errorCode)
        {
            // Asks for one byte, written into errorCode. A zero return from controlEndpointRead is
            // logged at level 5 and gives 0; otherwise the method returns 1.
            int size = 1;

            if (0 == controlEndpointRead(devID, errorCode, ref size, 128,
                176, 0))
            {
                CAutoLog4NetLogger.Write(cameraLogger, "Error reading error code.", 5, true);
                return 0;
            }
            return 1;

        }


        private void ReleaseResources()
        {
            StopStatusThreadFunction("Stopping the status thread from ~CManagedUsbCamera" );
            m_pMessageWnd.Dispose();
        }

        public int IsInitialized()
        {
            // Maps any nonzero m_bInitialized to 1.
            return (0 == m_bInitialized) ? 0 : 1;
        }

        /// <summary>
        /// Fill the buffer with a 16-bit test pattern of the given size.
        /// </summary>
        public unsafe uint createTestImage(byte* imgBuf, uint width, uint height)
        {
            // imgBuf must hold width * height 16-bit pixels, that is 2 * width * height bytes,
            // written row by row.
            ushort* pixels = (ushort*)imgBuf;
            uint index = 0;
            for (ushort row = 0; row < height; row++)
            {
                // The low 6 bits of the row go to bits 10-15, so the pattern repeats every 64
                // rows.
                ushort rowBits = (ushort)((row << 10) & 0xFC00);
                for (ushort col = 0; col < width; col++)
                {
                    ushort lowBits = (ushort)(col & 0x0F);
                    // The low 6 bits of the column go to bits 4-9, and the Gray code of its low 4
                    // bits goes to bits 0-3. Example: row 3, col 5 gives 0x0C00 | 0x50 | ((5 >> 1)
                    // ^ 5 = 7) = 0x0C57.
                    pixels[index] = (ushort)(((col << 4) & 0x3F0) | ((lowBits >> 1) ^ lowBits) | rowBits);
                    index++;
                }
            }
            return 0;
        }

        public uint GetStatus()
        {
            return (uint)m_Status;
        }

        public int IsEnumerationComplete()
        {
            // Read once into a local so both tests see the same value. States 0 and 2 report
            // complete; any other value reports not complete.
            int state = m_enumerateState;
            if (2 == state || 0 == state)
            {
                return 1;
            }
            return 0;
        }

        public uint EnableLog(uint mode)
        {
            // Only 0 and 1 are accepted. Any other mode returns 4 without changing m_enableLog or
            // calling configureLogger.
            switch (mode)
            {
                case 0:
                    m_enableLog = 0;
                    break;
                case 1:
                    m_enableLog = 1;
                    break;
                default:
                    return 4;
            }
            // configureLogger runs after every accepted change.
            configureLogger();
            return 0;
        }

        public uint SetLogLevel(uint level)
        {
            // Levels 0-6 run from most verbose to Fatal. VERBOSE and TRACE are looked up by name
            // in the default repository's level map. Any other value returns 4 and keeps the
            // current level.
            switch (level)
            {
                case 0:
                    m_logLevel = LogManager.GetRepository().LevelMap["VERBOSE"];
                    break;
                case 1:
                    m_logLevel = LogManager.GetRepository().LevelMap["TRACE"];
                    break;
                case 2:
                    m_logLevel = Level.Debug;
                    break;
                case 3:
                    m_logLevel = Level.Info;
                    break;
                case 4:
                    m_logLevel = Level.Warn;
                    break;
                case 5:
                    m_logLevel = Level.Error;
                    break;
                case 6:
                    m_logLevel = Level.Fatal;
                    break;
                default:
                    return 4;
            }
            configureLogger();
            return 0;
        }

        public unsafe uint SetApiLog(uint level, sbyte* str)
        {
            // Reads a null-terminated 8-bit string and logs it at the caller's level; the method
            // always returns 0.
            string message = new string(str);
            CAutoLog4NetLogger.Write(cameraLogger, message, level, true);
            return 0;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ReleaseResources();
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Sets the shared m_Status to InitialValue when built and writes the final value on
        /// Dispose, so a using block shows one status while it runs and another afterwards.
        /// SetFinalState changes the value that Dispose will write.
        /// </summary>
        class CAutoStatus : IDisposable
        {
            /// <summary>
            /// Change the member pointer to the status.
            /// </summary>
            /// <param name="InitialValue"></param>
            /// <param name="FinalValue"></param>
            public CAutoStatus(int InitialValue, int FinalValue)
            {
                m_RefFinalValue = FinalValue;
                System.Threading.Interlocked.Exchange(ref CManagedUsbCamera.m_Status, InitialValue);
            }
            private void RestoreStatus()
            {
                System.Threading.Interlocked.Exchange(ref CManagedUsbCamera.m_Status, m_RefFinalValue);
            }
            public void SetFinalState(int val)
            {
                System.Threading.Interlocked.Exchange(ref m_RefFinalValue, val);
            }
            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                    {
                        System.Threading.Interlocked.Exchange(ref CManagedUsbCamera.m_Status, m_RefFinalValue);
                    }
            }
            public void Dispose()
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// The status written back on Dispose, set by the constructor and by SetFinalState.
            /// </summary>
            int m_RefFinalValue;
        }

        /// <summary>
        /// SwitchInterface moves a high-speed device to alternate interface 1. On Dispose the
        /// interface is put back to 0 if it is still 1 and no error was recorded. Example: a
        /// high-speed device with AltIntfcCount 1 sets m_bIsError, SwitchInterface returns 0, and
        /// Dispose leaves AltIntfc alone.
        /// </summary>
        private class CAutoAlternateInterface : IDisposable
        {
            /// <summary>
            /// Stores the camera and the device whose alternate interface
            /// is switched by SwitchInterface.
            /// </summary>
            /// <param name="camera"></param>
            /// <param name="devID"></param>
            public CAutoAlternateInterface(CManagedUsbCamera camera, Int32 devID)
            {
                m_devID = devID;
                m_camera = camera;
                m_bIsError = 0;
            }
            /// <summary>
            /// Returns nonzero if switching the alternate interface failed.
            /// </summary>
            public int IsError()
            {
                return m_bIsError;
            }


            /// <summary>
            /// If we are in high-speed mode, then make sure that the high
            /// bandwidth alternate interface (#1) is enabled.
            /// </summary>
            public int SwitchInterface()
            {
                if (null == m_camera)
                {
                    m_bIsError = 1;
                    CAutoLog4NetLogger.Write(cameraLogger, "Error: invalid CManagedUsbCamera pointer passed to CAutoAlternateInterface.", 4, true);
                    return 0;
                }
                CyUSBDevice device = m_camera.GetCypressDevice(m_devID);
                // A missing device sets m_Status to 2 but not m_bIsError, and the method returns
                // 0.
                if (null == device)
                {
                    System.Threading.Interlocked.Exchange(ref CManagedUsbCamera.m_Status, 2);
                    CAutoLog4NetLogger.Write(cameraLogger, "Error: invalid CyUSBDevice in ~CAutoAlternateInterface.", 4, true);
                    return 0;
                }
                // Full-speed devices need no change, and the method returns 1 with the interface
                // untouched.
                if (device.bHighSpeed)
                {
                    // Interface 1 must exist, so at least two alternate settings are required.
                    if (device.AltIntfcCount <= 1)
                    {
                        m_bIsError = 1;
                        return 0;
                    }
                    device.AltIntfc = 1;
                }
                return 1;
            }

            private void RestoreInterface()
            {
                if (null == m_camera)
                {
                    System.Threading.Interlocked.Exchange(ref CManagedUsbCamera.m_Status, 2);
                    CAutoLog4NetLogger.Write(cameraLogger, "Error: invalid CManagedUsbCamera pointer passed to ~CAutoAlternateInterface.", 4, true);
                    return;
                }
                CyUSBDevice device = m_camera.GetCypressDevice(m_devID);
                if (null == device)
                {
                    System.Threading.Interlocked.Exchange(ref CManagedUsbCamera.m_Status, 2);
                    CAutoLog4NetLogger.Write(cameraLogger, "Error: invalid CyUSBDevice in ~CAutoAlternateInterface.", 4, true);
                    return;
                }

                // Only a device still on interface 1 is reset, and only when SwitchInterface did
                // not fail.
                if (1 == device.AltIntfc)
                {
                    if (0 == m_bIsError)
                    {
                        device.AltIntfc = 0;
                    }
                }
            }
            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                {
                    this.RestoreInterface();
                }
            }
            public void Dispose()
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }



            int m_devID;
            CManagedUsbCamera m_camera;
            /// <summary>
            /// Nonzero once switching has failed; it blocks the reset in RestoreInterface.
            /// </summary>
            int m_bIsError;
        }


        static String DRIVER_GUID = "{52EA7F3D-6D8A-4c27-9A82-C68EBE8B1AA0}";
        /// <summary>
        /// Static collections shared by every instance.
        /// </summary>
        static System.Collections.Hashtable m_DeviceInfoHashtable = new System.Collections.Hashtable();
        static System.Collections.ArrayList m_SkippedDeviceArrayList = new System.Collections.ArrayList();
        static System.Collections.ArrayList m_SerialNumberArrayList = new System.Collections.ArrayList();
        static System.Collections.Hashtable m_SerialNumberArrayHashtable = new System.Collections.Hashtable();

        /// <summary>
        /// WGC and WGD mif file names for each sensor variant, followed by the MCU .spt names.
        /// CDeviceInfo keeps per-device paths in matching fields.
        /// </summary>
        static String m_WGC_MIF_FILE_PATH_SYDAVIA = "WGC_WGTiming_Sydavia_rev1_0_3.mif";
        static String m_WGD_MIF_FILE_PATH_SYDAVIA = "WGD0_WGTiming_Sydavia_rev1_0_3.mif";

        static String m_WGC_MIF_FILE_PATH_CALDAVO_SMALL = "WGC_WGTiming_Caldavo_I_rev1_0_4.mif";
        static String m_WGD_MIF_FILE_PATH_CALDAVO_SMALL = "WGD0_WGTiming_Caldavo_I_rev1_0_4.mif";

        static String m_WGC_MIF_FILE_PATH_CALDAVO_LARGE = "WGC_WGTiming_Caldavo_II_rev1_0_3.mif";
        static String m_WGD_MIF_FILE_PATH_CALDAVO_LARGE = "WGD0_WGTiming_Caldavo_II_rev1_0_3.mif";

        static String m_WGC_MIF_FILE_PATH_JALROTRA_SMALL = "WGC_WGTiming_Jalrotra_I_rev1_0_4.mif";
        static String m_WGD_MIF_FILE_PATH_JALROTRA_SMALL = "WGD0_WGTiming_Jalrotra_I_rev1_0_4.mif";

        static String m_WGC_MIF_FILE_PATH_JALROTRA_LARGE = "WGC_WGTiming_Jalrotra_II_rev1_0_3.mif";
        static String m_WGD_MIF_FILE_PATH_JALROTRA_LARGE = "WGD0_WGTiming_Jalrotra_II_rev1_0_3.mif";

        static String m_MCU_FILE_NAME_SYDAVIA_SPT = "Sydavia.spt";
        static String m_MCU_FILE_NAME_CALDAVO_SMALL_SPT = "CaldavoI.spt";
        static String m_MCU_FILE_NAME_CALDAVO_LARGE_SPT = "CaldavoII.spt";
        static String m_MCU_FILE_NAME_JALROTRA_SMALL_SPT = "JalrotraI.spt";
        static String m_MCU_FILE_NAME_JALROTRA_LARGE_SPT = "JalrotraII.spt";

        /// <summary>
        /// Static values shared by all instances: device mask, control endpoint timeout and write
        /// delay, and bulk endpoint buffer size (65536) and timeout.
        /// </summary>
        static Byte m_deviceMask = 0x01;
        static UInt32 m_controlEndpointTimeout = 100;
        static UInt32 m_dwControlEndpointWriteDelay = 0;

        static Int32 m_bulkEndpointInternalBufferSize = 65536;
        static Int32 m_bulkEndpointTimeout = 100;

        /// <summary>
        /// These are named system mutexes, so every process that opens the same name shares them.
        /// They are created unowned with the class's static fields.
        /// </summary>
        private static Mutex m_GlobalMutex = new Mutex(false, "m_GlobalMutex");
        private static Mutex m_controlEndpointMutex = new Mutex(false, "m_controlEndpointMutex");
        /// <summary>
        /// Starts unsignaled; a manual-reset event stays signaled until Reset is called.
        /// </summary>
        private static ManualResetEvent m_abortThreadEvent = new ManualResetEvent(false);

        static UInt32 m_enumerationReturnCodeMessage = 0;
        static int m_bEnableImageReady = 1;

        /// <summary>
        /// Created with the class's static fields and shared by every instance.
        /// </summary>
        static CManagedOvercurrentDetector m_OvercurrentDetector = new CManagedOvercurrentDetector();
        static int m_bSuspendModeOccurred = 0;


        private static string loggerName;
        /// <summary>
        /// Shared by all instances and by the nested guards, which log through it.
        /// </summary>
        private static ILogLevelEx cameraLogger;
        static log4net.Appender.IAppender debugAppender;
        static log4net.Appender.IAppender fileAppender;
        static log4net.Appender.IAppender eventLogAppender;

        private string m_wgcMifFilePath_SYDAVIA;
        private string m_wgdMifFilePath_SYDAVIA;

        private string m_wgcMifFilePath_CALDAVO_SMALL;
        private string m_wgdMifFilePath_CALDAVO_SMALL;

        private string m_wgcMifFilePath_CALDAVO_LARGE;
        private string m_wgdMifFilePath_CALDAVO_LARGE;

        private string m_wgcMifFilePath_JALROTRA_SMALL;
        private string m_wgdMifFilePath_JALROTRA_SMALL;

        private string m_wgcMifFilePath_JALROTRA_LARGE;
        private string m_wgdMifFilePath_JALROTRA_LARGE;

        private string m_currentDirectoryPath;

        private String m_McuFilePath_SYDAVIA_SPT;
        private String m_McuFilePath_CALDAVO_SMALL_SPT;
        private String m_McuFilePath_CALDAVO_LARGE_SPT;
        private String m_McuFilePath_JALROTRA_SMALL_SPT;
        private String m_McuFilePath_JALROTRA_LARGE_SPT;

        private Level m_logLevel;
        private UInt32 m_enableLog;
        private UInt32 m_logMediaType;
        private UInt32 m_msgBase;
        private string m_logFileName;

        static private CManagedUsbCamera m_pthis;
        static unsafe HWND__* m_hWndCaller;
        static private USBDeviceList m_usbDevices;
        static CyUSB.App_PnP_Callback m_evHandler;
        /// <summary>
        /// Starts null; ReleaseResources calls Dispose on it.
        /// </summary>
        ManagedPnpMessageWnd m_pMessageWnd = null;
        /// <summary>
        /// A static thread that ReleaseResources stops through StopStatusThreadFunction.
        /// </summary>
        private static Thread m_statusThread;

        /// <summary>
        /// Read by IsEnumerationComplete, where 0 and 2 count as complete.
        /// </summary>
        private static int m_enumerateState;

        // indicator of the current status code of any camera thread which is in process.
        private static int m_Status;

        /// <summary>
        /// Nonzero means initialized; IsInitialized reports it as 1.
        /// </summary>
        private static int m_bInitialized;
    }


}
