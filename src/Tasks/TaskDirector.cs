using System.Threading;
using System.Collections;

namespace WindowsStartupUtility.Tasks {
	/// <summary>
	/// TaskEventArgs class.
	/// </summary>
	public class TaskEventArgs : ITaskEventArgs {
		/// <summary>
		/// Message text; may be empty but is never set to null by the parameterless constructors.
		/// </summary>
		private string message;
		/// <summary>
		/// True while the event is still on a worker thread; the form's handlers clear it after
		/// marshalling to the UI thread, so it is mutable.
		/// </summary>
		private bool threaded;

		/// <summary>Create a new TaskEventArgs class with a message.</summary>
		/// <param name="message">Message that should be displayed</param>
		public TaskEventArgs ( string message ) : this ( message, false ) { }
		/// <summary>Create a new TaskEventArgs class with a message, and threaded flag.</summary>
		/// <param name="message">Message that should be displayed</param>
		/// <param name="threaded">true for threaded call</param>
		public TaskEventArgs ( string message, bool threaded ) {
			this.message = message;
			this.threaded = threaded;
		}

		/// <summary>Create a new TaskEventArgs class with a threaded flag.</summary>
		/// <param name="threaded">true for threaded call</param>
		public TaskEventArgs ( bool threaded ) : this ( "", threaded ) { }

		/// <summary>Create a new TaskEventArgs class with nothing.</summary>
		public TaskEventArgs ( ) : this ( "", false ) { }

		/// <summary>Get message</summary>
		public string Message {
			get { return message; }
		}

		/// <summary>Set or get message threaded flag</summary>
		public bool Threaded {
			get { return threaded; }
			set { threaded = value; }
		}
	}

	/// <summary>
	/// Task Director class, for executing multiple task at one go.
	/// </summary>
	public class TaskDirector : ITask {
		/// <summary>
		/// Tasks run in insertion order, one at a time, on the director's worker thread.
		/// </summary>
		private ArrayList tasks = new ArrayList();
		private Thread t;
		/// <summary>
		/// Set by Execute before the worker thread starts, so a second concurrent run is refused.
		/// </summary>
		private bool ThreadExecuting;

		/// <summary>Task execute finish event.</summary>
		public event TaskEventHandler Finish;
		/// <summary>Task begin execute event.</summary>
		public event TaskEventHandler TaskBeginExecute;

		/// <summary>
		/// Add Task to Task Director.
		/// </summary>
		/// <param name="task">Task to be added</param>
		public void AddTask ( ITask task ) {
			tasks.Add ( task );
		}

		protected void OnFinish ( ) {
			if ( Finish != null ) {
				Finish ( this, new TaskEventArgs ( true ) );
			}
		}

		protected void OnTaskBeginExecute ( string taskname ) {
			if ( TaskBeginExecute != null ) {
				TaskBeginExecute ( this, new TaskEventArgs ( taskname, true ) );
			}
		}

		/// <summary>
		/// Runs on the worker thread, so every event raised here and forwarded from tasks arrives
		/// off the UI thread.
		/// </summary>
		private void ThreadLoop ( ) {
			foreach ( ITask task in tasks ) {
				// Removing before adding keeps a task that is run again from getting a second
				// subscription and firing each event twice.
				task.TaskAbort -= new TaskEventHandler ( this.task_TaskAbort );
				task.TaskEnd -= new TaskEventHandler ( this.task_TaskEnd );
				task.TaskError -= new TaskEventHandler ( this.task_TaskError );
				task.TaskStep -= new TaskEventHandler ( this.task_TaskStep );

				task.TaskAbort += new TaskEventHandler ( this.task_TaskAbort );
				task.TaskEnd += new TaskEventHandler ( this.task_TaskEnd );
				task.TaskError += new TaskEventHandler ( this.task_TaskError );
				task.TaskStep += new TaskEventHandler ( this.task_TaskStep );

				// Raised before Execute so the form shows the task name before any step messages.
				OnTaskBeginExecute ( task.Name );
				task.Execute ( );
				// A short pause after each start; a task sets its executing flag in Execute, before its
				// own thread starts, so polling never sees false too early.
				Thread.Sleep ( 500 ); // we need some delay here
				// Polls every 100 ms until the task reports it is done, so tasks never overlap.
				while ( task.StillExecute ) {
					Thread.Sleep ( 100 );
				}
			}
			// Finish is raised before the flag is cleared, so a handler that calls Execute again
			// is ignored.
			OnFinish ( );
			// Not reached if a task throws on this thread, which leaves the director looking busy.
			ThreadExecuting = false;
		}

		private void task_TaskStep ( object sender, ITaskEventArgs e ) {
			OnStep ( sender, e );
		}

		private void task_TaskError ( object sender, ITaskEventArgs e ) {
			OnError ( sender, e );
		}

		private void task_TaskEnd ( object sender, ITaskEventArgs e ) {
			OnEnd ( sender, e );
		}

		private void task_TaskAbort ( object sender, ITaskEventArgs e ) {
			OnAbort ( sender, e );
		}

		#region ITask Members

		/// <summary>
		/// Name of Task
		/// </summary>
		public string Name {
			get {
				return "TaskDirector";
			}
		}

		/// <summary>
		/// State of Task should be inside / outside thread.
		/// </summary>
		public bool Threaded {
			get { return true; }
		}

		/// <summary>
		/// Task thread executing state.
		/// </summary>
		public bool StillExecute {
			get { return ThreadExecuting; }
		}

		/// <summary>Task step execute event.</summary>
		public event TaskEventHandler TaskStep;
		/// <summary>Task end execute event.</summary>
		public event TaskEventHandler TaskEnd;
		/// <summary>Task error execute event.</summary>
		public event TaskEventHandler TaskError;
		/// <summary>Task abort execute event.</summary>
		public event TaskEventHandler TaskAbort;

		/// <summary>
		/// Begin execute task, if task Threaded = true, the method will return immediately, else if Threaded = false, the method will wait until task finished.
		/// </summary>
		public void Execute ( ) {
			// A call while a run is in progress does nothing; it is not queued.
			if ( ! ThreadExecuting ) {
				ThreadExecuting = true;
				t = new Thread ( new ThreadStart ( ThreadLoop ) );
				t.Start ();
			}
		}

		/// <summary>
		/// The original task is passed on as sender rather than the director.
		/// </summary>
		protected void OnStep ( object sender, ITaskEventArgs e ) {
			if ( TaskStep != null )
				TaskStep ( sender, e );
		}

		protected void OnError ( object sender, ITaskEventArgs e ) {
			if ( TaskError != null )
				TaskError ( sender, e );
		}

		protected void OnEnd ( object sender, ITaskEventArgs e ) {
			if ( TaskEnd != null )
				TaskEnd ( sender, e );
		}

		protected void OnAbort ( object sender, ITaskEventArgs e ) {
			if ( TaskAbort != null )
				TaskAbort ( sender, e );
		}

		#endregion

		/// <summary>
		/// Only safe between runs; the worker thread enumerates this list while executing.
		/// </summary>
		internal void Clear ( ) {
			tasks.Clear ();
		}

		/// <summary>Get Tasks count</summary>
		public int Count {
			get {
				return tasks.Count;
			}
		}
	}
}
