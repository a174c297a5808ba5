namespace WindowsStartupUtility.Tasks {
    using System.Collections.Generic;

    /// <summary>
    /// List of aviable tasks
    /// </summary>
    public enum TaskListEnum {
        /// <summary>
        /// Values follow declaration order: CookiesClean 0, InternetCacheClean 1, RecentClean 2.
        /// </summary>
        CookiesClean,
        InternetCacheClean,
        RecentClean,
    }
}
