/*
 * Keeps an in-memory list of user-facing tip messages and raises AddMessage or RemoveMessage after
 * each change, while the list is still locked. Every Set method wraps its text in a TipMessage of
 * the matching type and passes it to the virtual Add. A subclass can therefore trim the list
 * before storing, as CountableMessageManager does. Handlers run inside the lock and see the list
 * already changed.
 */
using System;
using System.Collections.Generic;

namespace Soltemex.Framework.Loggers
{
    public class TipMessageEventArgs : EventArgs
    {
        public TipMessage message;
        public TipMessageEventArgs(TipMessage message)
        {
            this.message = message;
        }
    }

    public delegate void TipMessageHandle(MessageManager sender, TipMessageEventArgs e);

    public abstract class MessageManager
    {
        List<TipMessage> tipMessages;

        public event TipMessageHandle AddMessage;
        public event TipMessageHandle RemoveMessage;

        public MessageManager()
        {
            tipMessages = new List<TipMessage>();
        }


        public void SetMessage(TipMessageType type, string message)
        {
            Add(new TipMessage(type, message));
        }

        public void SetError(string message)
        {
            Add(new TipMessage(TipMessageType.Error, message));
        }
        public void SetSuccess(string message)
        {
            Add(new TipMessage(TipMessageType.Success, message));
        }
        public void SetWaring(string message)
        {
            Add(new TipMessage(TipMessageType.Waring, message));
        }

        public void SetInfo(string message)
        {
            Add(new TipMessage(TipMessageType.Info, message));
        }
        public void SetText(string message)
        {
            Add(new TipMessage(TipMessageType.Text, message));
        }

        /// <summary>
        /// Handlers run on the adding thread while the list lock is held. A handler that calls Add
        /// again on the same thread re-enters the lock, because C# locks are reentrant.
        /// </summary>
        protected virtual void Add(TipMessage tipMessage)
        {
            lock (tipMessages)
            {
                tipMessages.Add(tipMessage);
                if (AddMessage != null)
                {
                    AddMessage(this, new TipMessageEventArgs(tipMessage));
                }
            }
        }

        protected virtual void Remove(TipMessage tipMessage)
        {
            lock (tipMessages)
            {
                tipMessages.Remove(tipMessage);
                if (RemoveMessage != null)
                {
                    RemoveMessage(this, new TipMessageEventArgs(tipMessage));
                }
            }
        }
        /// <summary>
        /// Looks up the message by index, then removes it with List.Remove. TipMessage does not
        /// override Equals, so this removes that exact object. An out-of-range index throws from
        /// the indexer before anything is removed or raised.
        /// </summary>
        protected virtual void RemoveAt(int index)
        {
            lock (tipMessages)
            {
                TipMessage tipMessage = this[index];
                tipMessages.Remove(tipMessage);
                if (RemoveMessage != null)
                {
                    RemoveMessage(this, new TipMessageEventArgs(tipMessage));
                }
            }
        }

        public TipMessage this[int index]
        {
            get
            {
                return tipMessages[index];
            }
        }
        /// <summary>
        /// Protected, so only subclasses can read how many messages are held;
        /// CountableMessageManager uses it to decide how many to drop.
        /// </summary>
        protected int Count
        {
            get
            {
                return tipMessages.Count;
            }
        }
    }
}
