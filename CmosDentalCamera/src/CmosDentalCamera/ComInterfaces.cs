/*
 * Declares the three COM-visible interfaces through which a COM host drives the camera. ICameraApi
 * covers setup, vendor control-endpoint reads and writes, and raising events. ICameraInfo gives
 * each attached camera's identity and a collection walked by an enumerator. ICameraEvents is the
 * dispatch-only callback the host receives.
 */
using System.Collections;
using System.Runtime.InteropServices;

namespace CmosDentalCamera
{
    /// <summary>
    /// 相机接口
    /// </summary>
    [Guid("4C3AA61E-1141-4CF1-872D-1D6158CA11B5")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ICameraApi
    {
        void AddEventHandler(CameraEvents evt);
        uint RaiseEvent(uint param1, uint param2);
        /// <summary>
        /// As the tests expect, this answers 0 with cameras attached and 1 with none.
        /// </summary>
        int CyInitialize();
        void CyClose();
        int CyReset();
        int CyControlEndpointReadEx(int nVendorRequestCode, int nVendorRequestValue, int nIndex, byte[] pArray);
        int CyControlEndpointWriteEx(int nVendorRequestCode, int nVendorRequestValue, int nIndex, byte[] pArray);
    }

    /// <summary>
    /// 相机信息接口
    /// </summary>
    [Guid("5FEE3261-E3B4-4B6B-BEA2-0D7818A74F9A")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ICameraInfo
    {
        byte DeviceID { get; set; }
        byte Port { get; set; }
        string Name { get; set; }
        string SerialNumber { get; set; }
        int Count { get; }
        int Add(CCameraInfo info);
        /// <summary>
        /// DispId -4 is DISPID_NEWENUM, the ID that COM clients such as For Each call to get an
        /// enumerator.
        /// </summary>
        [DispId(-4)]
        IEnumerator GetEnumerator();
        bool MoveNext();
        void Reset();
        object Current { get; }
    }

    /// <summary>
    /// 相机事件接口
    /// </summary>
    [Guid("37E4FE74-E5F6-4B6F-ADFF-CAFA1C08FDAC")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ICameraEvents
    {
        /// <summary>
        /// The interface is IDispatch-only, so late-bound clients reach this method by DispId 1.
        /// </summary>
        [DispId(1)]
        uint OnCameraEvent(uint param1, uint param2);
    }
}
