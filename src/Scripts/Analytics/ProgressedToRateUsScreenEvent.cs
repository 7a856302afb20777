/*
 * Builds the analytics event sent when the player reaches the rate-us screen. It carries the star
 * rating given to the constructor under the key "Star Rating". The minimal form keeps that key
 * plus "d" and "i".
 */
using System.Collections.Generic;
using UnityShared.Analytics;

        
    public class ProgressedToRateUsScreenEvent : AnalyticEvent {
        private int m_iStarRating;
        public ProgressedToRateUsScreenEvent(int iStarRating) {
            m_iStarRating = iStarRating;
            m_eventName = "CRM Progressed To Rate Us Screen Event";
        }
        public override void PushDataToDict(Dictionary<string, object> o_toFill) {
            base.PushDataToDict(o_toFill);
            // The rating is sent as the raw int passed in. No range is enforced here, so any value
            // the caller chose goes out unchanged.
            o_toFill.Add("Star Rating", m_iStarRating);
        }
        
        public override void PushDataToDict_Minimal(Dictionary<string, object> o_toFill) {
            PushDataToDict(o_toFill);
            HashSet<string> wantedList = new HashSet<string> {
                "d", "i", "Star Rating"
            };
            RemoveUnwantedEntries(o_toFill, wantedList);
        }
    }
