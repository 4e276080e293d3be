/*
 * Tests CountableMessageManager only through its AddMessage and RemoveMessage events and its
 * indexer. The tests cover how each Set method maps to a TipMessageType, the order of events when
 * the cap is hit, and what remains after the cap is lowered. Each handler copies what it sees into
 * a list, so the tests check both order and content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Soltemex.Framework.Loggers.Tests
{
    public class MessageManagerTests
    {
        [Fact]
        public void EachSetMethodRaisesAddMessageWithItsTypeAndText()
        {
            CountableMessageManager manager = new CountableMessageManager();
            List<TipMessage> added = new List<TipMessage>();
            manager.AddMessage += (sender, e) => added.Add(e.message);

            manager.SetText("t");
            manager.SetInfo("i");
            manager.SetSuccess("s");
            manager.SetWaring("w");
            manager.SetError("e");
            // SetMessage takes the type explicitly, so it must raise Success here just as
            // SetSuccess does.
            manager.SetMessage(TipMessageType.Success, "m");

            Assert.Equal(new[] { TipMessageType.Text, TipMessageType.Info, TipMessageType.Success, TipMessageType.Waring, TipMessageType.Error, TipMessageType.Success },
                added.Select(m => m.Type));
            Assert.Equal(new[] { "t", "i", "s", "w", "e", "m" }, added.Select(m => m.Message));
        }

        [Fact]
        public void AtTheCapTheOldestIsRemovedBeforeTheAdd()
        {
            CountableMessageManager manager = new CountableMessageManager(2);
            List<string> events = new List<string>();
            manager.AddMessage += (sender, e) => events.Add("+" + e.message.Message);
            manager.RemoveMessage += (sender, e) => events.Add("-" + e.message.Message);

            manager.SetText("a");
            manager.SetText("b");
            manager.SetText("c");

            // With cap 2, the third add first raises RemoveMessage for the oldest message "a" and
            // only then AddMessage for "c", so a listener never sees three messages held at once.
            Assert.Equal(new[] { "+a", "+b", "-a", "+c" }, events);
        }

        [Fact]
        public void AfterMaxMessageCountIsLoweredTheNextAddLeavesExactlyThatMany()
        {
            CountableMessageManager manager = new CountableMessageManager(4);
            foreach (string message in new[] { "a", "b", "c", "d" })
            {
                manager.SetText(message);
            }
            // Four messages are held when the cap drops to 2, and the test only checks the state
            // after the next add; it then expects the oldest three to be gone.
            manager.MaxMessageCount = 2;
            manager.SetText("e");

            // The indexer is zero-based from the oldest kept message: a,b,c,d plus e under cap 2
            // leaves d at 0 and e at 1.
            Assert.Equal("d", manager[0].Message);
            Assert.Equal("e", manager[1].Message);
            // An index past the kept count throws ArgumentOutOfRangeException rather than
            // returning null.
            Assert.Throws<ArgumentOutOfRangeException>(() => manager[2]);
        }
    }
}
