/*
 * Builds the analytics event for finishing the first-play sequence. It reports the drift and smash
 * retry counts as taken at construction. The key strings "Drift Retries" and "Smash Retries" match
 * the ones the fail events use for the same counts, so a report can line them up across events.
 */
using System.Collections.Generic;
using UnityShared.Analytics;


    public class FTUEFinishedEvent : AnalyticEvent {
        private int m_iDriftRetries;
        private int m_iSmashRetries;
        public FTUEFinishedEvent(int iDriftRetries, int iSmashRetries) {
            m_iDriftRetries = iDriftRetries;
            m_iSmashRetries = iSmashRetries;
            m_eventName = "FTUE Finished";
        }
        public override void PushDataToDict(Dictionary<string, object> o_toFill) {
            base.PushDataToDict(o_toFill);
            // Add throws if the key is already present, so the dictionary passed in must be free
            // of these keys before the call.
            o_toFill.Add("Drift Retries", m_iDriftRetries);
            o_toFill.Add("Smash Retries", m_iSmashRetries);
        }
        
        /// <summary>
        /// The minimal form calls the full push and then keeps only the four keys listed.
        /// </summary>
        public override void PushDataToDict_Minimal(Dictionary<string, object> o_toFill) {
            PushDataToDict(o_toFill);
            HashSet<string> wantedList = new HashSet<string> {
                "d", "i", "Drift Retries", "Smash Retries"
            };
            RemoveUnwantedEntries(o_toFill, wantedList);
        }
    }
