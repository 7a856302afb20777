/*
 * Builds the analytics event sent when a first-play caravan smash step fails. It records the
 * caravans smashed and the smash retries passed to the constructor. The full payload adds these
 * two counts to the base entries. The minimal payload is that same dictionary handed to
 * RemoveUnwantedEntries with a short keep-list.
 */
using System.Collections.Generic;
using UnityShared.Analytics;


    public class FTUEFailSmashEvent : AnalyticEvent {
        private int m_iCarvansSmashed;
        private int m_iSmashRetries;
        public FTUEFailSmashEvent(int iCaravansSmashed, int iSmashRestarted) {
            m_iCarvansSmashed = iCaravansSmashed;
            m_iSmashRetries = iSmashRestarted;
            m_eventName = "FTUE Fail Caravan Smash";
        }
        public override void PushDataToDict(Dictionary<string, object> o_toFill) {
            base.PushDataToDict(o_toFill);
            // The key spells "Caravans" in full, while the field name drops a letter. Only the key
            // string reaches the dictionary.
            o_toFill.Add("Caravans Smashed", m_iCarvansSmashed);
            o_toFill.Add("Smash Retries", m_iSmashRetries);
        }
        
        public override void PushDataToDict_Minimal(Dictionary<string, object> o_toFill) {
            PushDataToDict(o_toFill);
            HashSet<string> wantedList = new HashSet<string> {
                "d", "i", "Caravans Smashed", "Smash Retries"
            };
            // The keep-list repeats both custom keys exactly, so any rename above has to be
            // mirrored here.
            RemoveUnwantedEntries(o_toFill, wantedList);
        }
    }
