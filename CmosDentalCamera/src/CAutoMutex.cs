/*
 * Holds a System.Threading.Mutex for a scope. The mutex-taking constructor, or Enter or TryEnter
 * on an instance made empty, waits for the mutex and records it, and Dispose releases it, so a
 * using block owns the mutex for its body. Each instance holds at most one mutex. m_bReleaseOnExit
 * decides whether Dispose calls ReleaseMutex, and it is cleared when a timed wait fails or an
 * abandoned mutex was already handed back. Enter and TryEnter return 1 on a normal acquire and 0
 * otherwise.
 */
using System;
using System.Threading;

class CAutoMutex : IDisposable {
    /// <summary>
    /// The recorded mutex. Null means nothing is recorded, and while it is set, Enter and TryEnter
    /// refuse another.
    /// </summary>
    private System.Threading.Mutex m_refMutex;
    private bool m_bReleaseOnExit=true;

    public CAutoMutex(System.Threading.Mutex obj) {
        m_refMutex = null;
        m_bReleaseOnExit = true;

        if ( null != obj ) {
            m_refMutex = obj;
            try {
                obj.WaitOne();
            }
            catch ( AbandonedMutexException e ) {
                // An abandoned wait gives this thread ownership. Where the exception names the
                // mutex it is handed back at once, and Dispose must not release it again.
                if ( null != e.Mutex ) {
                    e.Mutex.ReleaseMutex();
                    m_bReleaseOnExit = false;
                }
            }
            catch ( SynchronizationLockException ) {
            }
        }
    }

    public CAutoMutex() {
        m_refMutex = null;
        m_bReleaseOnExit = true;
    }

    public int Enter( System.Threading.Mutex obj ) {
        // A second acquire on the same instance returns 0 without waiting, and the first mutex
        // stays recorded.
        if ( null != m_refMutex ) {
            return 0;
        }

        if ( null != obj ) {
            // The mutex is recorded before the wait, so Dispose still finds it if the wait throws.
            m_refMutex = obj;
            try {
                m_refMutex.WaitOne();
            }
            catch ( AbandonedMutexException e ) {
                // An abandoned wait still gave this thread ownership, and the call reports 0. It
                // is handed back at once where the exception names the mutex.
                if ( null != e.Mutex ) {
                    e.Mutex.ReleaseMutex();
                    m_bReleaseOnExit = false;
                }
                return 0;
            }
            catch ( SynchronizationLockException ) {
                return 0;
            }
            return 1;
        }
        else {
            return 0;
        }
    }

    public int TryEnter( System.Threading.Mutex obj, int waitTime ) {
        if ( null != m_refMutex ) {
            return 0;
        }

        if ( null != obj ) {
            m_refMutex = obj;
            try {
                // waitTime is in milliseconds. For example, 500 waits up to half a second, and
                // WaitOne returns false on timeout.
                if (!m_refMutex.WaitOne(waitTime, false)) {
                    // After a timeout the mutex stays recorded but is not owned, so Dispose must
                    // not call ReleaseMutex on it.
                    m_bReleaseOnExit = false;
                    return 0;
                }
            }
            catch ( AbandonedMutexException e ) {
                if ( null != e.Mutex ) {
                    e.Mutex.ReleaseMutex();
                    m_bReleaseOnExit = false;
                }
                return 0;
            }
            catch ( SynchronizationLockException ) {
                return 0;
            }
            return 1;
        }
        else {
            return 0;
        }
    }

    public int TryEnter( System.Threading.Mutex obj ) {
        if ( null != m_refMutex ) {
            return 0;
        }

        if ( null != obj ) {
            m_refMutex = obj;
            try {
                // A zero timeout polls once and never blocks.
                if (!m_refMutex.WaitOne( 0, false )) {
                    m_bReleaseOnExit = false;
                    return 0;
                }
            }
            catch ( AbandonedMutexException e ) {
                if ( null != e.Mutex ) {
                    e.Mutex.ReleaseMutex();
                    m_bReleaseOnExit = false;
                }
                return 0;
            }
            catch ( SynchronizationLockException ) {
                return 0;
            }
            return 1;
        }
        else {
            return 0;
        }
    }

    void ReleaseMutex() {
        if ( null != m_refMutex ) {
            try {
                // The flag is false after a failed wait or an early hand-back, and then the
                // release is skipped.
                if (m_bReleaseOnExit)
                    m_refMutex.ReleaseMutex();
            }
            catch ( AbandonedMutexException e ) {
                if ( null != e.Mutex )
                    e.Mutex.ReleaseMutex();
            }
            catch ( SynchronizationLockException ) {
            }
            // Clearing the reference makes any later Dispose do nothing.
            m_refMutex = null;
        }
    }
    protected virtual void Dispose(bool disposing)
    {
        // Called with false, it releases nothing.
        if (disposing)
            ReleaseMutex();
    }
    public void Dispose()
    {
        this.Dispose(true);
        System.GC.SuppressFinalize(this);
    }
}
