/*
 * Builds the analytics event sent when a first-play drift step fails. It carries how many seconds
 * were done and how many drift retries happened, both fixed at construction. PushDataToDict adds
 * them to the base entries, and the minimal form reuses that output before trimming it.
 */
using System.Collections.Generic;
using UnityShared.Analytics;


    public class FTUEFailDriftEvent : AnalyticEvent {
        private int m_iSecondsIn;
        private int m_iDriftRetries;
        public FTUEFailDriftEvent(int iSecondsIn, int iDriftsRestarted) {
            m_iSecondsIn = iSecondsIn;
            m_iDriftRetries = iDriftsRestarted;
            m_eventName = "FTUE Fail Drift";
        }
        public override void PushDataToDict(Dictionary<string, object> o_toFill) {
            base.PushDataToDict(o_toFill);
            // Dictionary.Add throws on a duplicate key, so o_toFill must not already hold "Seconds
            // Done" or "Drift Retries". Reusing one dictionary across two pushes would fail here.
            o_toFill.Add("Seconds Done", m_iSecondsIn);
            o_toFill.Add("Drift Retries", m_iDriftRetries);
        }
        
        /// <summary>
        /// The kept-key set names both custom keys, so the minimal payload keeps the same
        /// event-specific data as the full one.
        /// </summary>
        public override void PushDataToDict_Minimal(Dictionary<string, object> o_toFill) {
            PushDataToDict(o_toFill);
            HashSet<string> wantedList = new HashSet<string> {
                "d", "i", "Seconds Done", "Drift Retries"
            };
            RemoveUnwantedEntries(o_toFill, wantedList);
        }
    }
