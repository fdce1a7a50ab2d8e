/*
 * Wraps System.Threading.Monitor so that a lock taken through it is released by Dispose, letting a
 * using block take the place of try/finally. Each instance holds at most one object, kept in
 * m_refObject. Enter and the TryEnter overloads return 1 on success and 0 otherwise. ReleaseLock
 * exits that object's lock and clears the field.
 */
using System;
using System.Threading;

namespace CmosDentalCamera
{
    /// <summary>
    /// Clean up the allocated critical code block when an exception is thrown.
    /// This class is similar to System.Threading.Monitor however more flexible
    /// because it does not require the use of the try{}, catch{} syntax.
    /// </summary>
    class CAutoMonitor : IDisposable
    {
        /// <summary>
        /// The object whose lock is held; null means nothing is held, so ReleaseLock skips
        /// Monitor.Exit.
        /// </summary>
        private Object m_refObject;
        /// <summary>
        /// Constructor: Calls System.Threading.Monitor.Enter(obj).
        /// </summary>
        /// <param name="obj"></param>
        public CAutoMonitor(Object obj)
        {
            m_refObject = null;
            // A null object leaves the instance empty, and disposing it then does nothing.
            if (null != obj)
            {
                m_refObject = obj;
                try
                {
                    System.Threading.Monitor.Enter(obj);
                }
                catch (System.Threading.SynchronizationLockException ex)
                {
                }
            }
        }
        /// <summary>
        /// The parameterless form holds nothing until Enter or TryEnter succeeds, as
        /// CAutoLog4NetLogger does with its static lock.
        /// </summary>
        public CAutoMonitor() { m_refObject = null; }

        public int Enter(Object obj)
        {
            // An instance that already holds a lock refuses a second one and returns 0 without
            // touching the held lock.
            if (null != m_refObject)
            {
                return 0;
            }
            if (null != obj)
            {
                m_refObject = obj;
                try
                {
                    System.Threading.Monitor.Enter(m_refObject);
                }
                catch (System.Threading.SynchronizationLockException ex)
                {
                    return 0;
                }
                return 1;
            }
            return 0;
        }
        public int TryEnter(Object obj, int waitTime)
        {
            if (null != m_refObject)
            {
                return 0;
            }
            if (null != obj)
            {
                m_refObject = obj;
                try
                {
                    // waitTime is in milliseconds. On timeout the field is cleared so that a later
                    // Dispose does not exit a lock this thread never got.
                    if (false == System.Threading.Monitor.TryEnter(m_refObject, waitTime))
                    {
                        m_refObject = null;
                        return 0;
                    }
                }
                catch (System.Threading.SynchronizationLockException ex)
                {
                    return 0;
                }
                return 1;
            }
            return 0;
        }
        public int TryEnter(Object obj)
        {
            if (null != m_refObject)
            {
                return 0;
            }
            if (null != obj)
            {
                m_refObject = obj;
                try
                {
                    // Returns at once, without waiting, if another thread holds the lock.
                    if (false == System.Threading.Monitor.TryEnter(m_refObject))
                    {
                        m_refObject = null;
                        return 0;
                    }
                }
                catch (System.Threading.SynchronizationLockException ex)
                {
                    return 0;
                }
                return 1;
            }
            return 0;
        }

        private void ReleaseLock()
        {
            if (null != m_refObject)
            {
                try
                {
                    Monitor.Exit(m_refObject);
                }
                catch (System.Threading.SynchronizationLockException ex)
                {
                }
                // Cleared after exiting so that a repeated Dispose exits only once.
                m_refObject = null;
            }
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ReleaseLock();
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

}
