/*
 * Runs every test action on one background thread against Game.Game.Instance, using a blocking
 * queue that the thread drains in order. Run starts the thread lazily under a lock, then queues
 * the action. It waits until the action has run and rethrows any exception it caught there, so all
 * calls into the game happen on that single thread. Frames queues several RunOneFrame calls as one
 * action.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the real game once, as Program does, on a thread of its own (its GL context lives
    /// there) and runs test code and frames on that thread. Needs DISPLAY (Xvfb).
    /// </summary>
    static class GameHost
    {
        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        private static bool started;

        private static void Start()
        {
            BlockingCollection<Action> queue = work;
            Thread thread = new Thread(() =>
            {
                foreach (Action action in queue.GetConsumingEnumerable())
                    action();
            });
            thread.IsBackground = true;
            thread.Start();
            started = true;
            // This runs one frame before any test action. Because started is already set, this Run
            // call does not go back into Start.
            Run(game => game.RunOneFrame());
        }

        public static void Run(Action<Game.Game> action)
        {
            lock (work)
            {
                if (!started)
                    Start();
            }
            Exception error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            work.Add(() =>
            {
                try { action((Game.Game)Game.Game.Instance); }
                catch (Exception e) { error = e; }
                done.Set();
            });
            done.Wait();
            if (error != null)
                throw new Exception("On the game thread: " + error.Message, error);
        }

        public static void Frames(int count)
        {
            Run(game =>
            {
                for (int i = 0; i < count; i++)
                    game.RunOneFrame();
            });
        }
    }
}
