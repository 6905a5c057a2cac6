namespace RenbeTix.Models
{
    /// <summary>
    /// Define how an item changed between the previous and the current metadata
    /// </summary>
    public enum ChangeTypes
    {
        /// <summary>
        /// Item is new
        /// </summary>
        Added,


        /// <summary>
        /// Item no longer exists
        /// </summary>
        Removed,


        /// <summary>
        /// Item still exists but was modified
        /// </summary>
        Changed
    }
}
