/*
 * Event data carrying a title, a message and a MessageType, which is Info unless the
 * three-argument constructor sets it. Both constructors throw ArgumentNullException for a null
 * title or message. BoolResponse is the only writable member, so it is the one value a handler can
 * set.
 */
using System;
using Mitero.WPF.Services;

namespace Mitero.WPF.Helpers.EventArguments
{
    public class MessageArgs : EventArgs
    {
        public MessageArgs(string title, string message)
        {
            this.Title = title ?? throw new ArgumentNullException(nameof(title));
            this.Message = message ?? throw new ArgumentNullException(nameof(message));
        }
        public MessageArgs(string title, string message, MessageType messagetype)
        {
            this.Title = title ?? throw new ArgumentNullException(nameof(title));
            this.Message = message ?? throw new ArgumentNullException(nameof(message));
            MessageType = messagetype;
        }

        public bool BoolResponse { get; set; }
        public string Message { get; }
        public MessageType MessageType { get; } = MessageType.Info;
        public string Title { get; }
    }
}
