/*
 * Runs a callback once, on a background task, after a delay. Abort only sets a flag, which Execute
 * checks after the delay. Aborting after the callback has run has no effect.
 */
using System;
using System.Threading.Tasks;

namespace SyteRo.Utilities
{
    public class DelayedCall
    {
        private Action callback;
        private readonly int delayMS;
        private bool aborted;

        public bool IsAborted { get => aborted; }

        public DelayedCall(int delayMS, Action callback)
        {
            this.delayMS = delayMS;
            this.callback = callback;
        }

        public void Execute_()
        {
            Task t = null;
            t = new Task(() =>
            {
                // The task waits on itself, which cannot finish while this body runs, so Wait
                // returns after the delayMS timeout.
                t.Wait(delayMS);
                callback();
                callback = null;
            });
            t.Start();
        }

        public void Execute()
        {
            Task t = null;
            t = new Task(() =>
            {
                t.Wait(delayMS);

                if (!aborted)
                {
                    callback();
                }

                // Cleared after one run, so a second Execute on the same instance has no callback
                // to call.
                callback = null;
            });
            t.Start();
        }

        public void Abort()
        {
            aborted = true;
        }
    }
}
