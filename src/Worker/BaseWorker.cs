/*
 * Runs a subclass's Exec on a thread-pool task and reports the outcome through one of three
 * events. Start raises startEvent, optionally replaces the input, creates a fresh cancellation
 * source and awaits the task. The task's result or exception is mapped to SUCCESS, ERROR or
 * CANCEL, and the matching event fires after IsRunning is cleared. Stop cancels the source of the
 * latest Start, which ends a run only if Exec observes its token or the task has not begun.
 */
using ElnoBex.Delegates;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ElnoBex.Worker
{
	public class BaseWorker
	{
		private string name;
		private CancellationTokenSource source;
		private TaskCreationOptions option;
		private Input input;

		public bool IsRunning { get; private set; }

		public virtual event EmptyDelegate startEvent;
		public virtual event EmptyDelegate cancelledEvent;
		public virtual event ObjectDelegate successEvent;
		public virtual event StringDelegate errorEvent;

		public BaseWorker(object obj = null)
		{
			this.input = new Input(obj);
			this.option = TaskCreationOptions.None;

			// The display name is the type name uppercased with every "WORKER" removed, so a class
			// named ReadWorker prints as READ.
			this.name = GetType().Name.ToUpper().Replace("WORKER", "");
		}

		public override string ToString()
		{
			return name;
		}

		/// <summary>
		/// Logs the message under the worker's name and returns an ERROR result carrying obj if
		/// given, else the log text; the two helpers below do the same for CANCEL and SUCCESS.
		/// </summary>
		protected Output ErrorString(string log, string backtrace = "", object obj = null)
		{
			if ( string.IsNullOrEmpty(backtrace) ) {
				Console.WriteLine($"{ToString().ToUpper()} {log}");
			} else {
				Console.WriteLine($"{ToString().ToUpper()} {log}, {backtrace}");
			}

			if ( obj == null ) return new Output(Output.Stats.ERROR, log);
			return new Output(Output.Stats.ERROR, obj);
		}
		protected Output CanceledString(string log, string backtrace = "", object obj = null)
		{
			if ( string.IsNullOrEmpty(backtrace) ) {
				Console.WriteLine($"{ToString().ToUpper()} {log}");
			} else {
				Console.WriteLine($"{ToString().ToUpper()} {log}, {backtrace}");
			}

			if ( obj == null ) return new Output(Output.Stats.CANCEL, log);
			return new Output(Output.Stats.CANCEL, obj);
		}
		protected Output SuccessString(string log = "", object obj = null)
		{
			if ( string.IsNullOrEmpty(log) == false ) {
				Console.WriteLine($"{ToString().ToUpper()} {log}");
			}

			if ( obj == null ) return new Output(Output.Stats.SUCCESS, log);
			return new Output(Output.Stats.SUCCESS, obj);
		}

		/// <summary>
		/// Being async void, Start returns to its caller at the first await and cannot be awaited;
		/// after the await, the events run on the synchronization context captured at the call, if
		/// there is one.
		/// </summary>
		public async void Start(object obj = null)
		{
			startEvent?.Invoke();

			if ( obj != null ) {
				this.input = new Input(obj);
			}

			// The task reads this run's own source and input, so a later Start cannot swap them.
			var run_source = source = new CancellationTokenSource();
			var run_input = input;

			this.IsRunning = true;

			var task = Task<Output>.Factory.StartNew(() => {
				try {
					// Exceptions from Exec become results here, so errorEvent receives the
					// exception text; the base Exec always throws NotSupportedException and so
					// always ends in ERROR.
					return Exec(run_source.Token, run_input);
				} catch ( OperationCanceledException e ) {
					return new Output(Output.Stats.CANCEL, e.ToString());
				} catch ( Exception e ) {
					return new Output(Output.Stats.ERROR, e.ToString());
				}
			}, run_source.Token, this.option, TaskScheduler.Default);
			Output ret;
			// A Stop before the task begins cancels it unstarted, and the await then throws.
			try {
				ret = await task;
			} catch ( OperationCanceledException e ) {
				ret = new Output(Output.Stats.CANCEL, e.ToString());
			}

			IsRunning = false;

			switch ( ret.GetStatus() ) {
			case Output.Stats.SUCCESS: successEvent?.Invoke(ret.GetObj()); break;
			// An error payload that is not a string is passed on as its text.
			case Output.Stats.ERROR:   errorEvent?.Invoke(ret.GetObj()?.ToString()); break;
			case Output.Stats.CANCEL:  cancelledEvent?.Invoke(); break;
			}
		}

		/// <summary>
		/// Only the source of the most recent Start is cancelled.
		/// </summary>
		public virtual void Stop()
		{
			if ( source != null ) {
				source.Cancel();
			}
		}

		protected virtual Output Exec(CancellationToken token, Input input)
		{
			throw new NotSupportedException();
		}

		protected class Input
		{
			private object obj;

			public Input(object obj = null)
			{
				this.obj = obj;
			}

			public object GetObject()
			{
				return obj;
			}
		}

		protected class Output
		{
			private Stats status;
			private object obj;

			/// <summary>
			/// A default Output is a SUCCESS with no payload.
			/// </summary>
			public Output(Stats status = Stats.SUCCESS, object obj = null)
			{
				this.status = status;
				this.obj = obj;
			}

			public Stats GetStatus()
			{
				return status;
			}

			public object GetObj()
			{
				return obj;
			}

			public enum Stats : short
			{
				SUCCESS,
				ERROR,
				CANCEL,
			}
		}
	}
}
