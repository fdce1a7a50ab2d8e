/*
 * Pushes a string onto log4net's nested diagnostic context when built and pops it on Dispose, so a
 * using block scopes that context on the current thread.
 */
using System;
using log4net;

namespace CmosDentalCamera
{
    class CAutoLog4NetNdcContext : IDisposable
    {
        public CAutoLog4NetNdcContext(String context)
        {
            log4net.NDC.Push(context);
        }

        private void PopContext()
        {
            log4net.NDC.Pop();
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                log4net.NDC.Pop();
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

    }
}
