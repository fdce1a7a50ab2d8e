// Stand-in for Cypress's CyUSB device library, which no registry serves. The attached cameras
// come from the environment variable CYUSB_STANDIN_DEVICES: a comma-separated list of serial
// numbers, each a high-speed camera with two alternate interfaces whose control endpoint keeps
// the bytes written to each (request, value, index) and reads them back.
using System;
using System.Collections.Generic;

namespace CyUSB
{
    public delegate void App_PnP_Callback(IntPtr pnpEvent, IntPtr hRemovedDevice);

    /// <summary>
    /// The devices attached when the list is made.
    /// </summary>
    public class USBDeviceList
    {
        private readonly List<CyUSBDevice> devices = new List<CyUSBDevice>();

        /// <summary>
        /// Bit 0x01 of the mask selects devices on the CyUSB driver, which every stand-in camera is.
        /// </summary>
        public USBDeviceList(byte deviceMask)
        {
            string serials = Environment.GetEnvironmentVariable("CYUSB_STANDIN_DEVICES");
            if (0 == (deviceMask & 0x01) || string.IsNullOrEmpty(serials))
            {
                return;
            }
            foreach (string serial in serials.Split(','))
            {
                devices.Add(new CyUSBDevice(serial.Trim(), (byte)(devices.Count + 1)));
            }
        }

        public int Count
        {
            get { return devices.Count; }
        }

        public CyUSBDevice this[int index]
        {
            get { return (index >= 0 && index < devices.Count) ? devices[index] : null; }
        }
    }

    public class CyUSBDevice
    {
        /// <summary>
        /// What each camera was written, by serial number, request, value and index.
        /// </summary>
        private static readonly Dictionary<string, byte[]> memory = new Dictionary<string, byte[]>();

        public CyUSBDevice(string serialNumber, byte address)
        {
            SerialNumber = serialNumber;
            USBAddress = address;
            FriendlyName = "CyUSB stand-in camera";
            bHighSpeed = true;
            AltIntfcCount = 2;
        }

        public string FriendlyName { get; private set; }
        public string SerialNumber { get; private set; }
        public byte USBAddress { get; private set; }
        public bool bHighSpeed { get; private set; }
        public byte AltIntfcCount { get; private set; }
        public byte AltIntfc { get; set; }

        /// <summary>
        /// One control transfer: bit 0x80 of requestType reads length bytes into buffer (zeros where
        /// nothing was written), otherwise the first length bytes of buffer are written.
        /// </summary>
        public bool ControlTransfer(byte requestType, byte request, ushort value, ushort index, byte[] buffer, ref int length)
        {
            if (length < 0 || length > buffer.Length)
            {
                return false;
            }
            string key = SerialNumber + "/" + request + "/" + value + "/" + index;
            lock (memory)
            {
                if (0 == (requestType & 0x80))
                {
                    byte[] data = new byte[length];
                    Array.Copy(buffer, data, length);
                    memory[key] = data;
                    return true;
                }
                byte[] stored;
                memory.TryGetValue(key, out stored);
                for (int i = 0; i < length; i++)
                {
                    buffer[i] = (null != stored && i < stored.Length) ? stored[i] : (byte)0;
                }
            }
            return true;
        }
    }
}
