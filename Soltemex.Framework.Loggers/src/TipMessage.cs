/*
 * Immutable record of one user-facing message: its type, text and creation time, read from the
 * local clock when it is built. The constructor is internal, so code outside this assembly cannot
 * create messages directly.
 */
using System;

namespace Soltemex.Framework.Loggers
{
    /// <summary>
    /// The values are distinct powers of two, so they can be combined bitwise, although the enum
    /// has no Flags attribute.
    /// </summary>
    public enum TipMessageType
    {
        None = 0,
        Text = 1,
        Info = 2,
        Success = 4,
        Waring = 8,
        Error = 16
    }
    public class TipMessage
    {
        TipMessageType type;
        string message;
        DateTime createTime;

        internal TipMessage(TipMessageType type, string message)
        {
            this.type = type;
            this.message = message;
            this.createTime = DateTime.Now;
        }

        /// <summary>
        /// Shows only the hour and minute of the creation time, such as "14:30 Disk full"; the type
        /// is not included.
        /// </summary>
        public override string ToString()
        {
            return createTime.ToString("HH:mm") + " " + message;
        }

        public TipMessageType Type
        {
            get
            {
                return type;
            }
        }
        public string Message
        {
            get
            {
                return message;
            }
        }
        public DateTime CreateTime
        {
            get
            {
                return createTime;
            }
        }
    }
}
