/*
 * Keeps a bounded list of tip messages: before each new message is stored, the oldest entries are
 * dropped from the front until the list is below the maximum. Each drop raises the base
 * RemoveMessage event before the add raises AddMessage.
 */
namespace Soltemex.Framework.Loggers
{
    public class CountableMessageManager : MessageManager
    {
        private int maxMessageCount;
        public CountableMessageManager()
        {
            maxMessageCount = 20;
        }
        public CountableMessageManager(int maxMessageCount)
        {
            this.maxMessageCount = maxMessageCount;
        }
        protected override void Add(TipMessage tipMessage)
        {
            // Locked so that two adds cannot both pass the count and exceed the maximum.
            lock (this)
            {
                // With a maximum of 20 and 20 stored, one message is removed. If MaxMessageCount
                // is lowered to 5 while 20 are stored, the loop removes 16, leaving 4, and the add
                // brings the count back to 5.
                while (Count >= maxMessageCount)
                {
                    RemoveAt(0);
                }
                base.Add(tipMessage);
            }
        }

        public int MaxMessageCount
        {
            get
            {
                return maxMessageCount;
            }
            set
            {
                maxMessageCount = value;
            }
        }
    }
}
