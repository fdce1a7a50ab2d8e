using System;

namespace CmosDentalCamera
{
    public partial class CCameraApi
    {
        /// <summary>
        /// The camera that fiAPI_Initialize made, until CyClose disposes it.
        /// </summary>
        private static CManagedUsbCamera m_camera;

        internal static uint fiAPI_Initialize(int hWnd, uint msgBase)
        {
            if (null == m_camera)
            {
                m_camera = new CManagedUsbCamera(hWnd, msgBase);
            }
            return 0;
        }

        /// <summary>
        /// Runs the enumeration and returns the number of attached cameras.
        /// </summary>
        internal static int fiAPI_EnumerateDevices()
        {
            return m_camera.EnumerateDevices();
        }

        /// <summary>
        /// Runs one vendor request on the first camera: 0 when it was done, 1 when not.
        /// </summary>
        unsafe int CyControlEndpointRead(int nVendorRequestCode, int nVendorRequestValue, int nIndex, byte[] pArray)
        {
            int size = pArray.Length;
            fixed (byte* buffer = pArray)
            {
                return (null != m_camera && 1 == m_camera.controlEndpointRead(0, buffer, ref size, 0xC0, (byte)nVendorRequestCode, (ushort)nVendorRequestValue, (ushort)nIndex)) ? 0 : 1;
            }
        }

        unsafe int CyControlEndpointWrite(int nVendorRequestCode, int nVendorRequestValue, int nIndex, byte[] pArray)
        {
            int size = pArray.Length;
            fixed (byte* buffer = pArray)
            {
                return (null != m_camera && 1 == m_camera.controlEndpointWrite(0, buffer, ref size, 0x40, (byte)nVendorRequestCode, (ushort)nVendorRequestValue, (ushort)nIndex)) ? 0 : 1;
            }
        }
    }
}
