/*
 * Keeps one process-wide record of the thread that opened the native Soldemex library. A non-null
 * stored thread means it is open. Setting IsSoldemexOpened true stores the calling thread, setting
 * it false clears it, and CheckThreadAccess lets later calls verify they run on that thread. The
 * lock is only tried, never waited on, so in the setter, contention raises the thread error. At
 * process exit, an open library triggers the registered close delegate and then an
 * ApplicationException naming it.
 */
using System;
using System.Threading;
using System.Reflection;
using System.Runtime.CompilerServices;

using Soldemex.Legacy;

namespace Soldemex
{
    public static class SOLDEMEXApiUtils
    {
        internal delegate void CloseSoldemexDelegate(string szOpt, out int iErr);
        internal static CloseSoldemexDelegate CloseSoldemexMethod { get; set; }

        private static readonly object g_threadLock = new object();
        private static Thread g_soldemexNativeThread;

        static SOLDEMEXApiUtils()
        {
            // Runs on first use of the class, so the exit check is registered before Soldemex can
            // be marked open here.
            AppDomain.CurrentDomain.ProcessExit += CurrentDomain_ProcessExit;
        }

        static void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            if (IsSoldemexOpened)
            {
                // Makes the exiting thread the native thread so that thread checks made during the
                // close call pass.
                Interlocked.Exchange(ref g_soldemexNativeThread, Thread.CurrentThread);
                string methodName = "<CloseSoldemex>";
                if (CloseSoldemexMethod != null)
                {
                    MethodInfo method = CloseSoldemexMethod.Method;
                    methodName = string.Format("{0}.{1}", method.DeclaringType.FullName, method.Name);
                    int iErr;
                    CloseSoldemexMethod("", out iErr);
                }
                // Thrown whether or not a close delegate ran.
                throw new ApplicationException(string.Format("'{0}' not called before process exit.", methodName));
            }
        }

        private static void ThrowThreadException()
        {
            throw new InvalidOperationException("Soldemex's core functions must be executed in the same thread. ({0})");
        }

        public static void CheckThreadAccess()
        {
            // If another thread holds the lock, the check falls back to a lock-free read. A closed
            // library then fails with the thread error, since the stored thread is null.
            if (Monitor.TryEnter(g_threadLock))
            {
                try
                {
                    if (!IsSoldemexOpened)
                    {
                        throw new InvalidOperationException("Soldemex is not opened.");
                    }
                    if (g_soldemexNativeThread != Thread.CurrentThread)
                    {
                        ThrowThreadException();
                    }
                }
                finally
                {
                    Monitor.Exit(g_threadLock);
                }
            }
            else
            {
                if (SoldemexNativeThread != Thread.CurrentThread)
                {
                    ThrowThreadException();
                }
            }
        }

        public static Thread SoldemexNativeThread
        {
            // Compare-exchange with the field as both value and comparand never changes it and
            // returns the current value as an atomic read.
            get { return Interlocked.CompareExchange(ref g_soldemexNativeThread, g_soldemexNativeThread, g_soldemexNativeThread); }
        }

        public static bool IsSoldemexOpened
        {
            get
            {
                return SoldemexNativeThread != null;
            }
            internal set
            {
                if (value)
                {
                    if (IsSoldemexOpened)
                    {
                        throw new InvalidOperationException("Soldemex is already opened.");
                    }
                    if (Monitor.TryEnter(g_threadLock))
                    {
                        // Stores the thread only when none is stored.
                        Interlocked.CompareExchange(ref g_soldemexNativeThread, Thread.CurrentThread, null);
                        Monitor.Exit(g_threadLock);
                    }
                    else
                    {
                        ThrowThreadException();
                    }
                }
                else
                {
                    if (!IsSoldemexOpened)
                    {
                        throw new InvalidOperationException("Soldemex is not opened.");
                    }
                    if (Monitor.TryEnter(g_threadLock))
                    {
                        // Clears only when called from the stored thread. From another thread the
                        // compare fails and the library stays open without an error.
                        Interlocked.CompareExchange(ref g_soldemexNativeThread, null, Thread.CurrentThread);
                        Monitor.Exit(g_threadLock);
                    }
                    else
                    {
                        ThrowThreadException();
                    }
                }
            }
        }
    }
}
