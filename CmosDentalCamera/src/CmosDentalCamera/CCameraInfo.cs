/*
 * Describes one camera by its device ID, port, name and serial number. It also serves as its own
 * enumerator over a static list that every instance shares. Any instance, even one from the
 * parameterless constructor, adds to and walks that same list. Enumeration fills the list through
 * Add after Clear. GetEnumerator resets the position and returns the instance itself, so nested
 * loops over one instance share a single cursor.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;

namespace CmosDentalCamera
{
    /// <summary>
    /// 相机信息
    /// </summary>
    [Guid("5D042325-69F0-426c-B310-1A0C09AB000F")]
    [ComVisible(true)]
    [ProgId("CmosDentalCamera.CameraInfo")]
    [ClassInterface(ClassInterfaceType.None)]
    public class CCameraInfo : ICameraInfo, IEnumerable, IEnumerator
    {
        /// <summary>
        /// Starts before the first element. MoveNext advances it, and Reset sets it back to -1.
        /// </summary>
        private int nCurrentPos = -1;
        /// <summary>
        /// Static, so Count, Add and iteration see the same cameras from any instance.
        /// </summary>
        private static ArrayList _arrayList = new ArrayList();
        private byte _devID;            // 设备ID
        private byte _port;             // 端口
        private string _name;           // 相机名
        private string _sn;             // 序列号
        
        /// <summary>
        /// 构造函数
        /// </summary>
        public CCameraInfo(byte devID, byte port, string name, string sn)
        {
            this._devID = devID;
            this._port = port;
            this._name = name;
            this._sn = sn;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public CCameraInfo()
        {
            this._devID = 0;
            this._port = 0;
            this._name = this._sn = "";
        }

        /// <summary>
        /// 设备ID
        /// </summary>
        public byte DeviceID
        {
            get
            {
                return this._devID;
            }
            set
            {
                this._devID = value;
            }
        }

        /// <summary>
        /// 端口
        /// </summary>
        public byte Port
        {
            get
            {
                return this._port;
            }
            set
            {
                this._port = value;
            }
        }

        /// <summary>
        /// 相机名
        /// </summary>
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }

        /// <summary>
        /// 序列号
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return this._sn;
            }
            set
            {
                this._sn = value;
            }
        }

        /// <summary>
        /// Counts the shared list, not anything held by this instance.
        /// </summary>
        public int Count
        {
            get
            {
                return _arrayList.Count;
            }
        }

        /// <summary>
        /// Returns the index that ArrayList.Add gives the new entry. Duplicates are not checked
        /// here.
        /// </summary>
        public int Add(CCameraInfo info)
        {
            return _arrayList.Add(info);
        }

        /// <summary>
        /// Empties the list that every instance shares, before an enumeration fills it afresh.
        /// </summary>
        internal static void Clear()
        {
            _arrayList.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            // Resetting first lets the same instance be walked again from the start.
            Reset();
            return this;
        }

        /// <summary>
        /// With 3 entries, lastRecord is 2. Positions -1, 0 and 1 advance and return true, and at 2
        /// it returns false. An empty list returns false at once.
        /// </summary>
        public bool MoveNext()
        {
            int lastRecord = _arrayList.Count - 1;
            if (nCurrentPos < lastRecord)
            {
                nCurrentPos++;
                return true;
            }
            return false;
        }

        public void Reset()
        {
            nCurrentPos = -1;
        }

        public object Current
        {
            get {
                // Before the first MoveNext, or after Reset, position -1 makes the ArrayList
                // indexer throw ArgumentOutOfRangeException.
                return _arrayList[nCurrentPos];
            }
        }
    }
}
