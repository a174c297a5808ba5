namespace WindowsStartupUtility.Tasks {
    using System;

    /// <summary>
    /// Task Event Handler
    /// </summary>
    /// <param name="sender">Object generate the event</param>
    /// <param name="e">Event arguments</param>
    public delegate void TaskEventHandler(object sender, ITaskEventArgs e);
}
