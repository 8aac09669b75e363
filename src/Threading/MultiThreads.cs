/*
 * Runs queued delegates in parallel on a fixed set of background worker threads and raises
 * OnCompleted once every worker has finished. The constructor starts the workers and a watch
 * thread at once, and each worker blocks on the shared gate _mre until Start opens it. Workers
 * take items from the front of _workItems under _workItemsLock until the list is empty, then leave
 * their loop and set their own event in _threadsMres. The watch thread waits on all of those
 * events before raising the event. Items should be queued before Start is called.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Melvoza.Library.Threading
{
    /// <summary>
    /// 多线程工作类
    /// </summary>
    /// <remarks>使用方式：先QueueWorkItem投放多个任务，然后指定Start运行，
    /// 执行的线程个数为构造该类时指定的threadsNum，任务是并行工作的。
    /// 执行中可以暂停(Pause)，进操作(Start)，或中断(Abort)，全部执行完事件OnCompleted。
    /// </remarks>
    public class MultiThreads
    {
        /// <summary>
        /// Holds one queued task: the delegate and the argument it is called with.
        /// </summary>
        private class WorkItem
        {
            /// <summary>
            /// 线程执行的工作项
            /// </summary>
            public System.Action<object> Work { get; set; }
            /// <summary>
            /// 工作的状态
            /// </summary>
            public object State { get; set; }
        }

        /// <summary>
        /// Being static, this lock is shared by every instance of the class; it guards each add to
        /// and removal from _workItems.
        /// </summary>
        private static object _workItemsLock = new object();

        /// <summary>
        /// Holds one event per worker, in the same order as _threads; a worker sets its event when
        /// it finds the queue empty.
        /// </summary>
        private List<ManualResetEvent> _threadsMres;
        private List<Thread> _threads;
        private List<WorkItem> _workItems;
        private Thread _watchThread;

        /// <summary>
        /// The shared gate starts unset, so new workers block until Start sets it.
        /// </summary>
        private ManualResetEvent _mre = new ManualResetEvent(false);
        /// <summary>
        /// 构造此实例
        /// </summary>
        /// <param name="threadsNum">开启的线程数量</param>
        public MultiThreads(int threadsNum)
        {
            if (threadsNum <= 0)
            {
                throw new ArgumentException("线程数必须大于零", "threadsNum");
            }

            _workItems = new List<WorkItem>();
            _threads = new List<Thread>();
            _threadsMres = new List<ManualResetEvent>();

            for (int i = 0; i < threadsNum; i++)
            {
                // This event is passed as the thread argument, and ThreadProc sets it when the
                // worker leaves its loop.
                ManualResetEvent mre = new ManualResetEvent(false);
                _threadsMres.Add(mre);
                Thread thread = new Thread(ThreadProc);
                thread.Name = "MelvozaThread_" + (i + 1);
                // Background threads do not keep the process alive.
                thread.IsBackground = true;
                thread.Start(mre);
                _threads.Add(thread);
            }

            // The watch thread is started after every worker event has been added, so the array it
            // waits on is complete.
            StartWatch();
        }
        /// <summary>
        /// 投放一个新任务，此时并未开始执行
        /// </summary>
        /// <param name="work">任务</param>
        /// <param name="state">任务参数</param>
        public void QueueWorkItem(System.Action<object> work, object state = null)
        {
            // Workers remove items under the same lock, so an add can run while the workers are
            // running.
            lock (_workItemsLock)
            {
                _workItems.Add(new WorkItem() { Work = work, State = state });
            }
        }
        /// <summary>
        /// 开始所有任务执行，包括暂停时也用此函数继续让加工作
        /// </summary>
        public void Start()
        {
            // With nothing queued, OnCompleted is raised here at once and the gate stays shut, so
            // the watch thread does not raise it a second time.
            if (_workItems == null || _workItems.Count == 0)
            {
                if (OnCompleted != null)
                {
                    OnCompleted(this, new EventArgs());
                }
                return;
            }

            _mre.Set();
        }
        /// <summary>
        /// 暂停执行
        /// </summary>
        public void Pause()
        {
            // Resetting the gate stops workers only at their next WaitOne; an item that is already
            // running finishes first.
            _mre.Reset();
        }
        /// <summary>
        /// 停止执行
        /// </summary>
        public void Abort()
        {
            _mre.Reset();
            if (_threads != null && _threads.Count > 0)
            {
                foreach (var thread in _threads)
                {
                    // The watch thread is not aborted here; only the workers are.
                    thread.Abort();
                }
            }
        }

        /// <summary>
        /// 全部任务执行完成
        /// </summary>
        public event EventHandler OnCompleted;

        private void ThreadProc(object mre)
        {
            ManualResetEvent threadMre = mre as ManualResetEvent;

            while (true)
            {
                // Every pass through the loop waits on the gate, so Pause takes effect between
                // items.
                _mre.WaitOne();

                WorkItem item = null;
                lock (_workItemsLock)
                {
                    if (_workItems != null && _workItems.Count > 0)
                    {
                        // Taking index 0 hands items out in queued order, but with several workers
                        // they may finish in a different order.
                        item = _workItems[0];
                        _workItems.RemoveAt(0);
                    }
                    else
                    {
                        // The worker does not wait for more items: once the queue is empty it
                        // exits and signals its event.
                        break;
                    }
                }
                // The item runs outside the lock so that other workers can take items at the same
                // time.
                item.Work(item.State);
            }

            threadMre.Set();
        }

        private void StartWatch()
        {
            if (_watchThread != null)
            {
                _watchThread.Abort();
            }
            _watchThread = new Thread(() =>
            {
                // Blocks until every worker has set its event, that is, until all of them have
                // found the queue empty.
                WaitHandle.WaitAll(_threadsMres.ToArray());
                // The event is raised on the watch thread, not on the thread that called Start.
                if (OnCompleted != null)
                {
                    OnCompleted(this, new EventArgs());
                }
            });
            _watchThread.IsBackground = true;
            _watchThread.Start();
        }

    }
}
