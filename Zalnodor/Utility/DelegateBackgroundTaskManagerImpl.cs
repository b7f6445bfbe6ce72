/*
 * AddRequest queues a Request and starts a background worker while fewer than maxThreads exist.
 * Each WorkerLoop drains the shared queue, runs the method outside the lock, catches its exception
 * and reports through Post. Post either queues the event on a hidden per-thread Control or raises
 * it inline under a process-wide lock. CalcelAll flags running requests and empties the queue.
 * pending, running, workers, active and context are all accessed under lockObj.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace Zalnodor.Utility
{
    /// <summary>
    /// Runs requests in the order they were added on up to maxThreads worker threads. Each
    /// request reports one start state and exactly one final state; the events are posted to the
    /// Windows Forms context (the UI thread) of the thread that created the manager or first added
    /// a request. Without one they are raised on the worker, one at a time.
    /// </summary>
    public class DelegateBackgroundTaskManagerImpl : IBackgroundTaskManager
    {
        /// <summary>
        /// Events of managers without a synchronization context are raised one at a time.
        /// </summary>
        private static readonly object noContextLock = new object();

        private readonly object lockObj = new object();
        private readonly int maxThreads;
        private readonly Queue<Request> pending = new Queue<Request>();
        /// <summary>
        /// Set only once, either by the constructor or by the first AddRequest made on a Windows
        /// Forms thread.
        /// </summary>
        private Control context;
        private int nextRequestID = 0;
        private int workers = 0;
        /// <summary>
        /// Raised when a worker takes a request or CalcelAll drops one, and lowered when that
        /// request's final event is raised. It therefore counts requests whose final event has not
        /// yet been raised.
        /// </summary>
        private int active = 0;

        public event TaskStateChangeEventHandler TaskStateChangeEvent;

        public DelegateBackgroundTaskManagerImpl(int maxThreads)
        {
            // Zero or a negative value becomes 1, so at least one worker can run.
            this.maxThreads = Math.Max(1, maxThreads);
            this.context = UIContext();
        }

        public int AddRequest(TaskMethodHandler method, object userParams)
        {
            lock (lockObj)
            {
                if (context == null)
                {
                    context = UIContext();
                }
                Request req = new Request(++nextRequestID, method, userParams);
                pending.Enqueue(req);
                // Enqueueing, this check and the worker's empty-queue exit all share lockObj, so a
                // queued request always has a worker. With maxThreads 2, three quick calls start
                // two workers, and the third request waits for one of them.
                if (workers < maxThreads)
                {
                    workers++;
                    Thread th = new Thread(new ThreadStart(WorkerLoop));
                    th.IsBackground = true;
                    th.Start();
                }
                return req.RequestID;
            }
        }

        public void CalcelAll()
        {
            List<Request> dropped = new List<Request>();
            lock (lockObj)
            {
                // Running requests are only flagged. Their methods keep going, and their final
                // event reports TaskCanceled true.
                foreach (Request req in running)
                {
                    req.Canceled = true;
                }
                while (0 < pending.Count)
                {
                    Request req = pending.Dequeue();
                    req.Canceled = true;
                    // Raised here so that the decrement in the final event balances. Dropped
                    // requests get no Executing event.
                    active++;
                    dropped.Add(req);
                }
            }
            // Events are posted only after the lock is released.
            foreach (Request req in dropped)
            {
                PostFinal(req, TaskState.Completed, null);
            }
        }

        public int ActiveThreadCount
        {
            get { lock (lockObj) { return active; } }
        }

        public int AvailableThreadCount
        {
            get { lock (lockObj) { return active; } }
        }

        public int PendingRequestCount
        {
            get { lock (lockObj) { return pending.Count; } }
        }

        /// <summary>
        /// Holds requests whose method has not yet returned; only CalcelAll reads it.
        /// </summary>
        private readonly List<Request> running = new List<Request>();

        /// <summary>
        /// A control of the current thread when it has a Windows Forms context, or null when it
        /// is not a UI thread. Posts go through it, not through the context: Mono's
        /// WindowsFormsSynchronizationContext sends them to the first UI thread of the process.
        /// </summary>
        [ThreadStatic]
        private static Control marshal;

        private static Control UIContext()
        {
            if (!(SynchronizationContext.Current is WindowsFormsSynchronizationContext))
            {
                return null;
            }
            if (marshal == null)
            {
                // There is one hidden control per thread, shared by every manager created on that
                // thread. CreateControl makes its handle so that BeginInvoke can be used.
                marshal = new Control();
                marshal.CreateControl();
            }
            return marshal;
        }

        private void WorkerLoop()
        {
            while (true)
            {
                Request req;
                lock (lockObj)
                {
                    if (pending.Count == 0)
                    {
                        workers--;
                        return;
                    }
                    req = pending.Dequeue();
                    running.Add(req);
                    active++;
                }

                // With a context, posts from one worker keep their order, so Executing arrives
                // before the final state.
                Post(req, TaskState.Executing, null, false);

                Exception error = null;
                try
                {
                    req.Method(req.RequestID, req.UserParams);
                }
                catch (Exception ex)
                {
                    error = ex;
                }

                lock (lockObj)
                {
                    // Removed before the final post, so a later CalcelAll no longer flags a
                    // finished request.
                    running.Remove(req);
                }
                PostFinal(req, error == null ? TaskState.Completed : TaskState.CompletedWithError, error);
            }
        }

        private void PostFinal(Request req, TaskState state, Exception error)
        {
            Post(req, state, error, true);
        }

        private void Post(Request req, TaskState state, Exception error, bool final)
        {
            SendOrPostCallback raise = delegate(object o)
            {
                // With a context, this decrement runs only when the UI thread handles the post, so
                // active can stay raised after the worker has moved on.
                if (final)
                {
                    lock (lockObj)
                    {
                        active--;
                    }
                }
                // Copied first so that an unsubscribe between the check and the call cannot leave
                // a null handler.
                TaskStateChangeEventHandler handler = TaskStateChangeEvent;
                if (handler != null)
                {
                    handler(new TaskStateChangeArgs(req.RequestID, req.UserParams, state, req.Canceled, error));
                }
            };

            Control ctx;
            // AddRequest may write context on another thread, so it is read under the lock.
            lock (lockObj)
            {
                ctx = context;
            }
            if (ctx != null)
            {
                ctx.BeginInvoke(raise, new object[] { null });
            }
            else
            {
                // The static lock makes handlers run one at a time across all managers without a
                // context. A handler exception is logged and swallowed, so the worker keeps taking
                // requests.
                lock (noContextLock)
                {
                    try
                    {
                        raise(null);
                    }
                    catch (Exception ex)
                    {
                        ExceptionLog.Write(ex, "TaskStateChangeEvent");
                    }
                }
            }
        }

        private class Request
        {
            public readonly int RequestID;
            public readonly TaskMethodHandler Method;
            public readonly object UserParams;
            /// <summary>
            /// Written by CalcelAll and read when the event is raised, possibly on another thread.
            /// </summary>
            public volatile bool Canceled;

            public Request(int requestID, TaskMethodHandler method, object userParams)
            {
                RequestID = requestID;
                Method = method;
                UserParams = userParams;
            }
        }

        private class TaskStateChangeArgs : ITaskStateChangeArgs
        {
            private readonly int requestID;
            private readonly object userParams;
            private readonly TaskState taskState;
            private readonly bool taskCanceled;
            private readonly Exception occuredException;

            public TaskStateChangeArgs(int requestID, object userParams, TaskState taskState, bool taskCanceled, Exception occuredException)
            {
                this.requestID = requestID;
                this.userParams = userParams;
                this.taskState = taskState;
                this.taskCanceled = taskCanceled;
                this.occuredException = occuredException;
            }

            public int RequestID { get { return requestID; } }
            public object UserParams { get { return userParams; } }
            public TaskState TaskState { get { return taskState; } }
            public bool TaskCanceled { get { return taskCanceled; } }
            public Exception OccuredException { get { return occuredException; } }
        }
    }
}
