namespace GSTExtLib.GST
{
    /// <summary>
    /// Tells whether work was started by a service or by the software.
    /// </summary>
    public enum ExecutionSource
    {
        Service=1, Software=2,
        /// <summary>The scheduler service (011) imports as the service does.</summary>
        Scheduler = Service
    }
}
