namespace WindowsStartupUtility.Tasks {
    /// <summary>
    /// Interface that must be implemented by all tasks
    /// </summary>
    public interface ITask {
        /// <summary>
        /// Task Name
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Executes on other thread?
        /// </summary>
        bool Threaded { get; }

        /// <summary>
        /// Execution Status
        /// </summary>
        bool StillExecute { get; }

        /// <summary>
        /// Executed when a step is done
        /// </summary>
        event TaskEventHandler TaskStep;
        /// <summary>
        /// Executed when the task is completed
        /// </summary>
        event TaskEventHandler TaskEnd;
        /// <summary>
        /// Executed when an error occurred
        /// </summary>
        event TaskEventHandler TaskError;
        /// <summary>
        /// Executed when a task is aborted by user
        /// </summary>
        event TaskEventHandler TaskAbort;

        /// <summary>
        /// Execute the task
        /// </summary>
        void Execute();
    }
}
