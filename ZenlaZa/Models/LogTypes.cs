namespace ZenlaZa.Models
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
        /// Success type, highlights successfully completed milestone
        /// </summary>
        Success = 1,


        /// <summary>
        /// Warning type, indicates a non catastrophically condition may arise but may not lead to end result, or error
        /// </summary>
        Warning = 2,


        /// <summary>
        /// Error type, is a major
        /// </summary>
        Error = 3

    }
}
