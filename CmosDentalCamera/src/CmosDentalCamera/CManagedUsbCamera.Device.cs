using System;
using System.IO;
using System.Threading;

using LogLevelEx;
using log4net;
using log4net.Core;

using CyUSB;

namespace CmosDentalCamera
{
    /// <summary>
    /// Opaque window handle, as the host passes it.
    /// </summary>
    internal struct HWND__
    {
        public int unused;
    }

    internal partial class CManagedUsbCamera
    {
        /// <summary>
        /// Opens the camera library for the host window hWnd, whose messages start at msgBase.
        /// </summary>
        public unsafe CManagedUsbCamera(int hWnd, uint msgBase)
        {
            m_pthis = this;
            m_hWndCaller = (HWND__*)hWnd;
            m_msgBase = msgBase;

            m_enableLog = 1;
            m_logLevel = Level.Info;
            m_logFileName = Path.Combine(Path.GetDirectoryName(typeof(CManagedUsbCamera).Assembly.Location), "CmosDentalCamera.log");
            loggerName = "CmosDentalCamera";
            cameraLogger = LogLevelExManager.GetLogger(loggerName);
            configureLogger();

            m_usbDevices = new USBDeviceList(m_deviceMask);
            m_pMessageWnd = new ManagedPnpMessageWnd();
            m_bInitialized = 1;
            CAutoLog4NetLogger.Write(cameraLogger, "CManagedUsbCamera initialized.", 3, true);
        }

        /// <summary>
        /// Adds the log file to the camera logger once, then sets its level: m_logLevel while
        /// logging is enabled, Off while it is not.
        /// </summary>
        private void configureLogger()
        {
            if (null == fileAppender)
            {
                fileAppender = CLogManager.CreateFileAppender("CmosDentalCameraFileAppender", m_logFileName, true);
                CLogManager.AddAppender(loggerName, fileAppender);
                LogManager.GetRepository().Configured = true;
            }
            CLogManager.SetLevel(loggerName, (1 == m_enableLog) ? m_logLevel.Name : Level.Off.Name);
        }

        /// <summary>
        /// The device at index devID of the device list, or null.
        /// </summary>
        private CyUSBDevice GetCypressDevice(int devID)
        {
            return m_usbDevices[devID];
        }

        /// <summary>
        /// Reads size bytes of a vendor request into buffer. Returns 1 with the bytes and their
        /// count in size, or 0 when there is no such device or the transfer fails.
        /// </summary>
        internal unsafe int controlEndpointRead(int devID, byte* buffer, ref int size, byte requestType, byte request, ushort value, ushort index = 0)
        {
            return controlEndpointTransfer(devID, buffer, ref size, requestType, request, value, index);
        }

        /// <summary>
        /// Writes size bytes of buffer as a vendor request, with the same results as controlEndpointRead.
        /// </summary>
        internal unsafe int controlEndpointWrite(int devID, byte* buffer, ref int size, byte requestType, byte request, ushort value, ushort index = 0)
        {
            return controlEndpointTransfer(devID, buffer, ref size, requestType, request, value, index);
        }

        /// <summary>
        /// One request on the device's control endpoint, holding the control endpoint mutex.
        /// </summary>
        unsafe int controlEndpointTransfer(int devID, byte* buffer, ref int size, byte requestType, byte request, ushort value, ushort index)
        {
            using (CAutoMutex mutex = new CAutoMutex(m_controlEndpointMutex))
            {
                CyUSBDevice device = GetCypressDevice(devID);
                if (null == device)
                {
                    CAutoLog4NetLogger.Write(cameraLogger, "Error: no device " + devID + " for the control endpoint.", 5, true);
                    return 0;
                }
                byte[] data = new byte[size];
                for (int i = 0; i < size; i++)
                {
                    data[i] = buffer[i];
                }
                if (!device.ControlTransfer(requestType, request, value, index, data, ref size))
                {
                    CAutoLog4NetLogger.Write(cameraLogger, "Error: control endpoint request " + request + " failed.", 5, true);
                    return 0;
                }
                for (int i = 0; i < size; i++)
                {
                    buffer[i] = data[i];
                }
                return 1;
            }
        }

        /// <summary>
        /// Reads the device list afresh and fills CCameraInfo's list with the attached cameras,
        /// each serial number once. Returns the number of attached cameras.
        /// </summary>
        public int EnumerateDevices()
        {
            Interlocked.Exchange(ref m_enumerateState, 1);
            m_usbDevices = new USBDeviceList(m_deviceMask);
            m_SerialNumberArrayList.Clear();
            CCameraInfo.Clear();
            for (int i = 0; i < m_usbDevices.Count; i++)
            {
                CyUSBDevice device = m_usbDevices[i];
                if (!m_SerialNumberArrayList.Contains(device.SerialNumber))
                {
                    m_SerialNumberArrayList.Add(device.SerialNumber);
                    new CCameraInfo().Add(new CCameraInfo((byte)i, device.USBAddress, device.FriendlyName, device.SerialNumber));
                    CAutoLog4NetLogger.Write(cameraLogger, "Found camera " + device.SerialNumber + ".", 3, true);
                }
            }
            Interlocked.Exchange(ref m_enumerateState, 2);
            return m_usbDevices.Count;
        }

        /// <summary>
        /// Asks the status thread to stop, and waits for it where one runs.
        /// </summary>
        private void StopStatusThreadFunction(string reason)
        {
            CAutoLog4NetLogger.Write(cameraLogger, reason, 3, true);
            m_abortThreadEvent.Set();
            if (null != m_statusThread)
            {
                m_statusThread.Join();
            }
        }
    }
}
