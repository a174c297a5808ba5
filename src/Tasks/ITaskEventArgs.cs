namespace WindowsStartupUtility.Tasks {
    using System;

    /// <summary>
    /// Interface to a Task message arguments
    /// </summary>
    public interface ITaskEventArgs {
        /// <summary>
        /// Message
        /// </summary>
        String Message { get;}
        /// <summary>
        /// Executed on another thread?
        /// </summary>
        bool Threaded {get;set;}
    }
}
