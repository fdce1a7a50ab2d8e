/*
 * Exposes port re-enumeration through CameraApiBridge behind a disposable object that has no
 * fields, so ReEnumeratePort needs no setup and Dispose only runs an empty cleanup step.
 */
using System;

namespace CmosDentalCamera
{
    class CManagedOvercurrentDetector : IDisposable
    {
        public CManagedOvercurrentDetector()
        {
        }


        private void ReleaseResources()
        {
        }
        protected virtual void Dispose(bool disposing)
        {
            // A call with disposing false releases nothing.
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
        /// Returns the result of CameraApiBridge.DoReEnumeratePort to the caller unchanged.
        /// </summary>
        public int ReEnumeratePort()
        {
            return CameraApiBridge.DoReEnumeratePort();
        }

    }
}
