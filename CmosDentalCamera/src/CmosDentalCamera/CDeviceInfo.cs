/*
 * Holds per-device settings: two mutexes, trigger mode, WGC, WGD and MCU file paths, image width
 * and height, an image buffer, USB transfer mode and timing values. All fields are public. Dispose
 * drops the buffer reference and closes each mutex that is not null.
 */
using System;
using System.Threading;

namespace CmosDentalCamera
{
    internal class CDeviceInfo : IDisposable
    {
        public Mutex m_usbDeviceMutex;
        public Mutex m_controlEndpointMutex;
        public uint m_triggerMode;
        public string m_wgcMifFilePath;
        public string m_wgdMifFilePath;
        public string m_mcuFilePath;
        public uint m_nHeight;
        public uint m_nWidth;
        /// <summary>
        /// Set to null on Dispose so the array can be collected once no other reference to it
        /// remains.
        /// </summary>
        public byte[] m_internalImageBuffer;
        public eUsbTransferModes m_eUSB_Transfer_Mode;
        public uint m_dwExposureTimeout;
        public uint m_dwIntegrationTime;
        public uint m_triggerBinningThreshold;

        private void ReleaseBuffer()
        {
            m_internalImageBuffer = null;
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ReleaseBuffer();
                if (null != m_usbDeviceMutex)
                    m_usbDeviceMutex.Close();
                if (null != m_controlEndpointMutex)
                    m_controlEndpointMutex.Close();
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }


        private static string m_strGUID = "{DD9047D9-45F4-43e2-B116-6835FB4EEAE0}_";

    }

    /// <summary>
    /// USB transfer mode of a device (CDeviceInfo.m_eUSB_Transfer_Mode).
    /// </summary>
    internal enum eUsbTransferModes
    {
    }
}
