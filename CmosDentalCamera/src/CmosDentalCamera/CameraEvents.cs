/*
 * Exposes camera events and the camera API to COM clients. A client creates CameraEvents,
 * subscribes to OnCameraEvent and passes it to CCameraApi.AddEventHandler. CCameraApi.RaiseEvent
 * then forwards two numbers to the subscribed handlers and returns a handler's result, or 0 when
 * nobody listens. CyInitialize and CyClose set up and release the device, and the Ex methods pass
 * straight through to the control-endpoint read and write calls.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime;
using log4net;
using log4net.Core;
using log4net.Appender;

namespace CmosDentalCamera
{
    /// <summary>
    /// 告诉MS相机事件DELEGATE的类型
    /// </summary>
    public delegate uint CameraEventDelegate(uint param1, uint param2);

    /// <summary>
    /// 相机事件
    /// </summary>
    [Guid("BB7ABEBB-E49F-40a3-AD21-5870C26D9F5B")]
    [ComVisible(true)]
    [ProgId("CmosDentalCamera.CameraEvents")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComSourceInterfaces(typeof(ICameraEvents))]
    public class CameraEvents
    {
        private CameraEventDelegate _cameraEventDelegate;

        /// <summary>
        /// OnCameraEvent事件
        /// </summary>
        public event CameraEventDelegate OnCameraEvent
        {
            // Synchronized locks on the CameraEvents instance, so concurrent adds and removes
            // cannot lose a handler while delegates are combined.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _cameraEventDelegate = (CameraEventDelegate)Delegate.Combine(_cameraEventDelegate, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _cameraEventDelegate = (CameraEventDelegate)Delegate.Remove(_cameraEventDelegate, value);
            }
        }

        /// <summary>
        /// 相机事件处理函数
        /// </summary>
        internal uint RaiseEvent(uint param1, uint param2)
        {
            // The local copy keeps a handler removed on another thread between the check and the
            // call from causing a NullReferenceException.
            CameraEventDelegate temp = _cameraEventDelegate;
            if (temp == null)
            {
                return 0;
            }
            // With several handlers, each runs in order and only the last one's return value is
            // kept.
            return temp(param1, param2);
        }
    }

    [Guid("2756F2E8-C20C-4994-A8CF-4E8D6850BEFC")]
    [ComVisible(true)]
    [ProgId("CmosDentalCamera.CameraApi")]
    [ClassInterface(ClassInterfaceType.None)]
    public partial class CCameraApi : ICameraApi
    {
        /// <summary>
        /// Static, so every CCameraApi instance shares one sink; AddEventHandler replaces it rather
        /// than adding to it.
        /// </summary>
        public static CameraEvents events;

        public void AddEventHandler(CameraEvents evt)
        {
            events = evt;
        }

        public uint RaiseEvent(uint param1, uint param2)
        {
            if (events == null)
            {
                return 0;
            }
            return events.RaiseEvent(param1, param2);
        }

        public int CyInitialize()
        {
            int result = (int)fiAPI_Initialize(0, 1000);
            if (0 != result)
            {
                return result;
            }
            // A nonzero initialize code is returned unchanged; otherwise the result is 1 if
            // fiAPI_EnumerateDevices returned 0, and 0 for any other value.
            return ((0 == fiAPI_EnumerateDevices()) ? 1 : 0);
        }

        public void CyClose()
        {
            if (null != m_camera)
            {
                m_camera.Dispose();
                // Clearing the field makes a second CyClose do nothing.
                m_camera = null;
            }
        }

        public int CyReset()
        {
            return 1000;
        }

        public int CyControlEndpointReadEx(int nVendorRequestCode, int nVendorRequestValue, int nIndex, byte[] pArray)
        {
            return CyControlEndpointRead(nVendorRequestCode, nVendorRequestValue, nIndex, pArray);
        }

        public int CyControlEndpointWriteEx(int nVendorRequestCode, int nVendorRequestValue, int nIndex, byte[] pArray)
        {
            return CyControlEndpointWrite(nVendorRequestCode, nVendorRequestValue, nIndex, pArray);
        }
    }
}
