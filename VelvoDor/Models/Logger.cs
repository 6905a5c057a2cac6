/*
 * One entry of the shared install log, made of a LogTypes value, the text and the brush the entry
 * is drawn with. ToString produces the line that saveLog writes to the file, such as [Message]
 * Created Install folder, C:\Tools\.
 */
using System;

namespace VelvoDor.Models
{
    /// <summary>
    /// Defines a template the the Logger should follow
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// Used to indentify the Logger type
        /// </summary>
        public LogTypes Type { get; set; }


        /// <summary>
        /// Used for the message description
        /// </summary>
        public string message { get; set; }


        /// <summary>
        /// Used to identify the color of the message
        /// </summary>
        public System.Windows.Media.Brush BrushColor { get; set; }


        /// <summary>
        /// Returns the message with (short) details
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return $"[{Type}] {message}";
        }
    }

}
