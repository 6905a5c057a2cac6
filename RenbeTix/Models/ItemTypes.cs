namespace RenbeTix.Models
{
    /// <summary>
    /// Define the types of items that are synced
    /// </summary>
    public enum ItemTypes
    {
        /// <summary>
        /// A file
        /// </summary>
        File,


        /// <summary>
        /// A folder
        /// </summary>
        Folder
    }
}
