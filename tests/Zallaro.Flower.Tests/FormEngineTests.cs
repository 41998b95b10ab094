/*
 * Checks two parts of the form engine. The first test fills a FormApproveList with five approvals
 * in two phases and reads it through the serial lookups, insertion by serial and lookup by id. The
 * second registers two listeners on Observerable, notifies once and checks which listener receives
 * the event.
 */
using System.Collections.Generic;
using Xunit;
using Zallaro.Flower.FormEngine;
using Zallaro.Flower.FormEngine.CommonBase;
using Zallaro.Flower.FormEngine.DataAccess;

namespace Zallaro.Flower.Tests
{
    public class FormEngineTests
    {
        private static FormApprove Approve(string id, string phase, int serial, string status)
        {
            return new FormApprove { FormApproveId = id, PhaseId = phase, ApproveSerial = serial, ApproveStatus = status };
        }

        [Fact]
        public void SerialHelpersFollowPhaseAndPendingStatus()
        {
            FormApproveList list = new FormApproveList();
            list.Add(Approve("a1", "P1", 3, "A"));
            list.Add(Approve("a2", "P1", 2, "U"));
            list.Add(Approve("a3", "P1", 1, "A"));
            list.Add(Approve("a4", "P2", 4, "W"));
            list.Add(Approve("a5", "P2", 6, "A"));

            Assert.Equal(6, list.GetMaxSerial());
            // In P1 the entries with serials 1 and 3 have status A, so the expected minimum is 2,
            // from the U entry; in P2 the A entry with serial 6 is passed over in the same way,
            // which leaves 4.
            Assert.Equal(2, list.GetMinSerialByPhaseId("P1"));
            Assert.Equal(4, list.GetMaxSerialByPhaseId("P2"));
            // A phase with no entries is expected to give 6, the largest serial in the whole list.
            Assert.Equal(6, list.GetMinSerialByPhaseId("NONE"));

            // b1 has serial 4, the same as a4, and is expected at index 3, ahead of a4; a3 stays
            // at index 2.
            list.AddBySerial(Approve("b1", "P2", 4, "W"), false);
            Assert.Equal("b1", list[3].FormApproveId);
            Assert.Equal(2, list.GetCountBySerial(4));
            Assert.Equal(2, list.GetApproveBySerial(4).Count);
            Assert.Same(list[2], list.Get("a3"));
        }

        private class Listener : IObserver
        {
            /// <summary>
            /// Records each event id in the order it arrives.
            /// </summary>
            public readonly List<int> Events = new List<int>();

            public void Update(int p_intEvent, object p_objSource, object caller = null)
            {
                Events.Add(p_intEvent);
            }
        }

        [Fact]
        public void ObserverRegisteredAgainReplacesTheEarlierOne()
        {
            Observerable engine = new Observerable();
            Listener first = new Listener();
            Listener second = new Listener();
            engine.AddObserver(first);
            engine.AddObserver(second);

            engine.NotifyObserver(FormEngineEvent.EVENT_FM_APPROVE_ACTIVE, null);

            Assert.Empty(first.Events);
            Assert.Equal(new[] { FormEngineEvent.EVENT_FM_APPROVE_ACTIVE }, second.Events);
        }
    }
}
