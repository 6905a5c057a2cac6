/*
 * Holds a log entry's type, display brush and message; ToString joins type and message with a
 * pipe.
 */
using System;
using System.Windows.Media;

namespace ZenlaZa.Models
{
    public class Logger
    {
        public LogTypes Type { get; set; }
        public SolidColorBrush BrushColor { get; set; }
        public string message { get; set; }
        public override string ToString()
        {
            return Type.ToString() + "|" + message;
        }
    }
}
