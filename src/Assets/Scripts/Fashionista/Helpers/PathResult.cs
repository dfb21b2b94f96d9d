namespace Fashionista.Helpers
{
    /// <summary>
    /// The result of a storage path check.
    /// </summary>
    public struct PathResult
    {
        public PathResult(PathStatus status)
        {
            Status = status;
        }

        /// <summary>
        /// The status of the checked path.
        /// </summary>
        public PathStatus Status { get; private set; }

        /// <summary>
        /// Whether the path can't be used.
        /// </summary>
        public bool HasError
        {
            get { return Status != PathStatus.OK; }
        }
    }
}
