/*
 * Runs jobs on a pool of up to one worker thread per processor, with each job gated by its memory
 * estimate. QueueWork puts a job and its estimate on the shared queue, then wakes an idle
 * WorkThread or creates a new one. Each worker empties the queue, and before each job it waits
 * until the free virtual memory reported by MemoryInfo covers the estimate at the head of the
 * queue. A management thread checks once a second and retires workers that have been idle too
 * long. ShutDown stops the management thread, joins every worker and drops any queued jobs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Threading;

namespace BRASATEC.Application
{
    /// <summary>
    /// Each property runs a new WMI query of Win32_OperatingSystem and reads the first instance. It
    /// converts the kilobyte figure to bytes by multiplying by 1024, so 4,194,304 KB gives
    /// 4,294,967,296 bytes. Any exception, or a query with no results, gives 0.
    /// </summary>
    public static class MemoryInfo
    {
        public static long TotalPhysicalMemory
        {
            get
            {
                try
                {
                    ManagementObjectSearcher wmi = new ManagementObjectSearcher("Select * from Win32_OperatingSystem");
                    foreach (ManagementObject mgmt in wmi.Get())
                    {
                        return Convert.ToInt64(mgmt.Properties["TotalVisibleMemorySize"].Value) * 1024;
                    }
                }
                catch
                { }
                return 0;
            }
        }
        public static long AvailablePhysicalMemory
        {
            get
            {
                try
                {
                    ManagementObjectSearcher wmi = new ManagementObjectSearcher("Select * from Win32_OperatingSystem");
                    foreach (ManagementObject mgmt in wmi.Get())
                    {
                        return Convert.ToInt64(mgmt.Properties["FreePhysicalMemory"].Value) * 1024;
                    }
                }
                catch
                { }
                return 0;
            }
        }
        public static long TotalVirtualMemory
        {
            get
            {
                try
                {
                    ManagementObjectSearcher wmi = new ManagementObjectSearcher("Select * from Win32_OperatingSystem");
                    foreach (ManagementObject mgmt in wmi.Get())
                    {
                        return Convert.ToInt64(mgmt.Properties["TotalVirtualMemorySize"].Value) * 1024;
                    }
                }
                catch
                { }
                return 0;
            }
        }
        public static long AvailableVirtualMemory
        {
            get
            {
                try
                {
                    ManagementObjectSearcher wmi = new ManagementObjectSearcher("Select * from Win32_OperatingSystem");
                    foreach (ManagementObject mgmt in wmi.Get())
                    {
                        return Convert.ToInt64(mgmt.Properties["FreeVirtualMemory"].Value) * 1024;
                    }
                }
                catch
                { }
                return 0;
            }
        }
    }

    public class ThreadPool : IDisposable
    {
        internal class WorkItem
        {
            public long MemoryEstimate { get; set; }
            public Action Action { get; set; }
        }

        private class WorkThread : IDisposable
        {
            /// <summary>
            /// WakeUp sets this before the thread resumes, so QueueWork does not pick the same
            /// thread twice and the idle reaper leaves it alone. A new thread starts on a pass at
            /// once, so it starts busy. It is cleared after each pass through the queue.
            /// </summary>
            public bool Busy { get; private set; } = true;
            /// <summary>
            /// Set when a job starts, not when it ends, so idle time is counted from the start of
            /// the last job.
            /// </summary>
            public DateTime LastOperation { get; private set; } = DateTime.Now;

            bool _keepRunning = true;
            Thread _thread;
            ThreadPool _pool;

            public WorkThread(ThreadPool pool)
            {
                _pool = pool;
                _thread = new Thread(Worker);
                _thread.Start();
                Trace.WriteLine("Thread created");
            }
            public void WakeUp()
            {
                // Only a sleeping thread is interrupted. A thread that is working sees the new
                // item when its loop checks QueueLength again.
                if (_thread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                {
                    _thread.Interrupt();
                }
                Busy = true;
            }
            public void ShutDown()
            {
                if (_thread != null)
                {
                    Busy = false;
                    _keepRunning = false;
                    if (_thread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                    {
                        _thread.Interrupt();
                    }
                    _thread.Join();
                    _thread = null;
                    Trace.WriteLine("Thread shut down");
                }
            }

            private void Worker()
            {
                while (_keepRunning)
                {
                    try
                    {
                        while (_pool.QueueLength > 0)
                        {
                            // Waits in one-second steps while the estimate at the head of the
                            // queue is larger than free virtual memory. An empty queue peeks as 0,
                            // which ends the wait. If the WMI query fails, free memory reads as 0
                            // and any positive estimate keeps waiting.
                            while (_pool.PeekMemoryEstimate > MemoryInfo.AvailableVirtualMemory)
                            {
                                Thread.Sleep(1000);
                            }
                            // Another worker may take the item during the wait, so the length is
                            // checked again before dequeuing.
                            if (_pool.QueueLength == 0)
                            {
                                break;
                            }
                            WorkItem work = null;
                            lock (_pool.Queue)
                            {
                                work = _pool.Queue.Dequeue();
                            }
                            if (work != null)
                            {
                                Trace.WriteLine($"Work started on object {work}");
                                LastOperation = DateTime.Now;
                                Busy = true;
                                // The job runs on this worker thread. An exception it throws is
                                // caught below and logged, and the worker goes on to its next
                                // pass.
                                work.Action.Invoke();
                                Trace.WriteLine($"Work ended on object {work}");
                            }
                            else
                            {
                                Trace.WriteLine("WorkItem was null!");
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e.Message);
                    }
                    try
                    {
                        // An Interrupt from WakeUp or ShutDown ends this sleep early with
                        // ThreadInterruptedException, which the catch logs.
                        Busy = false;
                        // wait for queue events
                        Thread.Sleep(1000);
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(e.Message);
                    }
                }
            }

            public void Dispose()
            {
                ShutDown();
            }
        }

        readonly int _idleTimeThreshold = 5; // seconds
        readonly int _maxThreads = Environment.ProcessorCount;

        public int QueueLength => Queue.Count;
        public int ThreadCount => _threads.Count;
        /// <summary>
        /// Gives zero on an empty queue, which lets a waiting worker's memory check pass.
        /// </summary>
        public long PeekMemoryEstimate => (Queue.Count > 0) ? Queue.Peek().MemoryEstimate : 0;

        List<WorkThread> _threads = new List<WorkThread>();
        bool _keepManagementThreadRunning = true;
        Thread _threadManagement;
        /// <summary>
        /// Shared by all workers; QueueWork and each worker lock it around enqueue and dequeue.
        /// </summary>
        internal Queue<WorkItem> Queue { get; } = new Queue<WorkItem>();

        public ThreadPool()
        {
            _threadManagement = new Thread(ManagementWorker);
            _threadManagement.Start();
        }

        ~ThreadPool()
        {
            Dispose();
        }

        /// <param name="lMemoryEstimate">The estimated amount of memory this thread will utilize</param>
        public void QueueWork(long lMemoryEstimate, Action action)
        {
            // The item is queued before a thread is looked for, so a worker that is woken or
            // created finds it. If every thread is busy and the count has reached _maxThreads, for
            // example four busy threads on four processors, the item waits until a worker finishes
            // its job and loops back.
            WorkItem item = new WorkItem { MemoryEstimate = lMemoryEstimate, Action = action };
            lock (Queue)
            {
                Queue.Enqueue(item);
            }
            bool bThreadFound = false;
            foreach (var thread in _threads)
            {
                if (!thread.Busy)
                {
                    thread.WakeUp();
                    bThreadFound = true;
                    break;
                }
            }
            if (!bThreadFound)
            {
                if (_threads.Count < _maxThreads)
                {
                    var newThread = new WorkThread(this);
                    lock (_threads)
                    {
                        _threads.Add(newThread);
                    }
                }
            }
        }

        public void ShutDown()
        {
            _keepManagementThreadRunning = false;
            if (_threadManagement != null)
            {
                if (_threadManagement.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                {
                    _threadManagement.Interrupt();
                }
                _threadManagement.Join();
            }
            _threadManagement = null;
            // Each worker's ShutDown joins it, waiting for any job in progress, before the queue
            // is cleared.
            foreach (var thread in _threads)
            {
                thread.ShutDown();
            }
            _threads.Clear();
            Queue.Clear();
        }
        private void ManagementWorker()
        {
            while (_keepManagementThreadRunning)
            {
                try
                {
                    foreach (var thread in _threads)
                    {
                        if (!thread.Busy)
                        {
                            // Compares the seconds part of the idle time with _idleTimeThreshold.
                            // A thread idle for 7 seconds gives 7 > 5, so it is shut down and
                            // removed.
                            if (DateTime.Now.Subtract(thread.LastOperation).Seconds > _idleTimeThreshold)
                            {
                                thread.ShutDown();
                                lock (_threads)
                                {
                                    _threads.Remove(thread);
                                    // Leaving the loop right after Remove means the foreach never
                                    // continues over a list that has just changed, so at most one
                                    // thread is retired per second.
                                    break;
                                }
                            }
                        }
                    }
                }
                catch
                { }
                try
                {
                    Thread.Sleep(1000);
                }
                catch { }
            }
        }

        public void Dispose()
        {
            Trace.WriteLine($"{Queue.Count} queue items remaining");
            ShutDown();
        }

    }
}
