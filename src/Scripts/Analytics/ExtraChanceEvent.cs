/*
 * Records an "Extra Chance" analytics event. It adds no fields of its own, so the full payload is
 * whatever the AnalyticEvent base writes.
 */
using System.Collections.Generic;
using UnityShared.Analytics;


    public class ExtraChanceEvent : AnalyticEvent {
        public ExtraChanceEvent() {
            m_eventName = "Extra Chance";
        }
        public override void PushDataToDict(Dictionary<string, object> o_toFill) {
            base.PushDataToDict(o_toFill);
        }
        
        /// <summary>
        /// Fills the complete payload first, then passes RemoveUnwantedEntries the set of keys to
        /// keep. Here that set holds only "d" and "i".
        /// </summary>
        public override void PushDataToDict_Minimal(Dictionary<string, object> o_toFill) {
            PushDataToDict(o_toFill);
            HashSet<string> wantedList = new HashSet<string> {
                "d", "i"
            };
            RemoveUnwantedEntries(o_toFill, wantedList);
        }
    }
