namespace VelvoDor.Models
{
    /// <summary>
    /// Define the different types of log messages
    /// requires stored as numbers for ordering
    /// </summary>
    public enum LogTypes
    {
        /// <summary>
        /// Message information type, inconsequential to operation
        /// </summary>
        Message = 0,


        /// <summary>
        /// Error type, is a major
        /// </summary>
        Error = 3

    }
}
