/*
 * Runs an action once after a delay on a started Task and returns to the caller at once.
 */
using System;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace TalreLio
{
	public static class DelayedAction
	{
        public static void Execute(Action action, int delayMS)
        {
            DelayedAction.Execute(action, TimeSpan.FromMilliseconds(delayMS));
        }

		public static void Execute(Action action, TimeSpan delaySpan) 
		{
			Task task = null;

			task = new Task(() => {

				// The task waits on itself, which cannot finish while it runs, so the wait ends
				// only when delaySpan elapses.
				task.Wait(delaySpan);
				action.Invoke();
                action = null;
                return;
			});
			
			task.Start();
		}
	}



}
