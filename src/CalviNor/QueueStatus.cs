namespace CalviNor
{
    /// <summary>
    /// The state a QueueObject's subclass gives itself; src names no state yet.
    /// </summary>
    public enum QueueStatus
    {
    }
}
