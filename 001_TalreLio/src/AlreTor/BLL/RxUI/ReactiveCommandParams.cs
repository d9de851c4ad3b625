/*
 * Bundles one input value with two callbacks that take a TOutput, one for completion and one for
 * failure. The private setters leave all three fixed after construction.
 */
using System;
using ReactiveUI;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive;
using Newtonsoft.Json;

namespace AlreTor.BLL.RxUI
{
  	public class ReactiveCommandParams <TInput ,TOutput>
	{
		public TInput InputData { get; private set; }

		public Action <TOutput> CompleteAction { get; private set; }

		public Action<TOutput> FailureAction { get; private set; }

        public ReactiveCommandParams(TInput input, Action<TOutput> complete, Action<TOutput> failure)
		{
            InputData = input;
			this.CompleteAction = complete;
			this.FailureAction = failure;
		}
	}
}
