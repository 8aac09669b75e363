/*
 * Checks the MultiThreads pool through its observable behaviour: items running concurrently, Pause
 * holding back queued items, Abort ending a running item, items queued after Start, and
 * OnCompleted firing exactly once. Every blocking wait uses a bounded timeout, so a broken pool
 * fails the test instead of hanging it.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using Melvoza.Library.Threading;
using Xunit;

namespace Melvoza.Library.Tests
{
    /// <summary>
    /// MultiThreads: parallel run, Pause and Start, Abort, and the OnCompleted event.
    /// </summary>
    public class MultiThreadsTests
    {
        /// <summary>
        /// A generous bound, so the test does not fail just because a loaded machine is slow.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

        [Fact]
        public void RunsItemsInParallelAndRaisesOnCompletedAfterTheLast()
        {
            Assert.Throws<ArgumentException>(() => new MultiThreads(0));

            var threads = new MultiThreads(3);
            // Each item signals once and then waits for all three. Wait returns true only if three
            // items are running at the same time, so a pool running fewer at once records false.
            var allStarted = new CountdownEvent(3);
            var states = new ConcurrentBag<object>();
            var together = new ConcurrentBag<bool>();
            var completed = new ManualResetEvent(false);
            threads.OnCompleted += (sender, e) => completed.Set();
            for (int i = 0; i < 3; i++)
            {
                threads.QueueWorkItem(state =>
                {
                    allStarted.Signal();
                    together.Add(allStarted.Wait(Wait));
                    states.Add(state);
                }, i);
            }

            threads.Start();

            Assert.True(completed.WaitOne(Wait));
            // The bag has no defined order, so it is sorted before comparing. This proves each
            // state value reached exactly one item.
            Assert.Equal(new object[] { 0, 1, 2 }, states.OrderBy(s => s));
            Assert.All(together, Assert.True);
        }

        [Fact]
        public void PauseKeepsNewItemsFromStartingUntilStart()
        {
            var threads = new MultiThreads(1);
            var firstRunning = new ManualResetEvent(false);
            var releaseFirst = new ManualResetEvent(false);
            var completed = new ManualResetEvent(false);
            int started = 0;
            threads.OnCompleted += (sender, e) => completed.Set();
            threads.QueueWorkItem(state =>
            {
                Interlocked.Increment(ref started);
                firstRunning.Set();
                releaseFirst.WaitOne(Wait);
            });
            threads.QueueWorkItem(state => Interlocked.Increment(ref started));
            threads.QueueWorkItem(state => Interlocked.Increment(ref started));

            threads.Start();
            Assert.True(firstRunning.WaitOne(Wait));
            // With a single worker, the pause lands while the first item is still blocked.
            // Releasing that item afterwards shows whether the worker picks up the next one.
            threads.Pause();
            releaseFirst.Set();

            // 500 ms is the window in which a pool ignoring Pause would finish the other two
            // items.
            Assert.False(completed.WaitOne(500));
            Assert.Equal(1, started);

            // Calling Start again resumes the paused queue, and both remaining items then run.
            threads.Start();
            Assert.True(completed.WaitOne(Wait));
            Assert.Equal(3, started);
        }

        [Fact]
        public void AbortStopsTheRunningItemAndRaisesNoOnCompleted()
        {
            var threads = new MultiThreads(1);
            var running = new ManualResetEvent(false);
            var aborted = new ManualResetEvent(false);
            var completed = new ManualResetEvent(false);
            bool finished = false;
            threads.OnCompleted += (sender, e) => completed.Set();
            threads.QueueWorkItem(state =>
            {
                try
                {
                    running.Set();
                    // The item sleeps forever, so only Abort can end it.
                    Thread.Sleep(Timeout.Infinite);
                }
                catch (ThreadAbortException)
                {
                    // A ThreadAbortException is raised again at the end of its catch block. The
                    // assignment after the block is therefore skipped, which the last assertion
                    // relies on.
                    aborted.Set();
                }
                finished = true;
            });

            threads.Start();
            Assert.True(running.WaitOne(Wait));
            threads.Abort();

            Assert.True(aborted.WaitOne(Wait));
            Assert.False(completed.WaitOne(500));
            Assert.False(finished);
        }

        [Fact]
        public void ItemsQueuedWhileWorkersRunAreEachRunAtMostOnce()
        {
            // Half the items are queued before Start and half while workers are already taking
            // items, so queueing races against dequeueing.
            const int count = 30000;
            var threads = new MultiThreads(2);
            var runs = new int[2 * count];
            var completed = new ManualResetEvent(false);
            threads.OnCompleted += (sender, e) => completed.Set();
            Action<object> work = state => Interlocked.Increment(ref runs[(int)state]);
            for (int i = 0; i < count; i++)
            {
                threads.QueueWorkItem(work, i);
            }

            threads.Start();
            for (int i = count; i < 2 * count; i++)
            {
                threads.QueueWorkItem(work, i);
            }

            Assert.True(completed.WaitOne(Wait));
            // A run count of 0 is accepted, so this only checks that no item ran twice.
            Assert.All(runs, n => Assert.InRange(n, 0, 1));
        }

        [Fact]
        public void StartWithNothingQueuedRaisesOnCompletedOnce()
        {
            var threads = new MultiThreads(2);
            int raised = 0;
            threads.OnCompleted += (sender, e) => Interlocked.Increment(ref raised);

            threads.Start();
            // The sleep gives a duplicate OnCompleted time to arrive before the count is checked.
            Thread.Sleep(500);

            Assert.Equal(1, raised);
        }
    }
}
