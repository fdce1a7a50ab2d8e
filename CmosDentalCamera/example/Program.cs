/*
 * Parses the command line into a vendor request code, value, index and payload bytes. It then goes
 * through the camera API in order: the event handler, initialization, the camera list, a write, a
 * read of the same length, and CyClose. Exit code 2 means too few arguments, and 0 means the run
 * finished.
 */
using System;
using CmosDentalCamera;

namespace CameraExample
{
    /// <summary>
    /// Plays the imaging program's part: registers an event handler, initializes the camera,
    /// lists the cameras, writes the bytes of the command line as a vendor request, reads them
    /// back and closes.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            // Fewer than three arguments exit with code 2. Later, int.Parse and byte.Parse throw
            // on text that is not a number or is out of range, such as a data byte of 256.
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: CameraExample.exe request value index [byte ...]");
                return 2;
            }
            int request = int.Parse(args[0]);
            int value = int.Parse(args[1]);
            int index = int.Parse(args[2]);
            // Arguments after the first three become the payload. For example, "5 0 0 1 2" gives
            // data {1, 2}, and exactly three arguments give an empty array.
            byte[] data = new byte[args.Length - 3];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = byte.Parse(args[i + 3]);
            }

            CameraEvents events = new CameraEvents();
            events.OnCameraEvent += (param1, param2) =>
            {
                Console.WriteLine("Camera event: " + param1 + ", " + param2);
                return 0;
            };
            CCameraApi api = new CCameraApi();
            api.AddEventHandler(events);
            Console.WriteLine("CyInitialize: " + api.CyInitialize());

            CCameraInfo cameras = new CCameraInfo();
            // A new CCameraInfo walks the list that every instance shares, so this prints whatever
            // the last enumeration stored.
            foreach (CCameraInfo camera in cameras)
            {
                Console.WriteLine("Camera " + camera.DeviceID + ": " + camera.Name + ", serial number " + camera.SerialNumber + ", port " + camera.Port);
            }

            Console.WriteLine("CyControlEndpointWriteEx: " + api.CyControlEndpointWriteEx(request, value, index, data));
            // The read buffer has the same length as the payload, so the read asks for as many
            // bytes as were written.
            byte[] read = new byte[data.Length];
            Console.WriteLine("CyControlEndpointReadEx: " + api.CyControlEndpointReadEx(request, value, index, read));
            Console.WriteLine("Read back: " + string.Join(" ", read));
            api.CyClose();
            return 0;
        }
    }
}
