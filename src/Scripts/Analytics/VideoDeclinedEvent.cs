using System.Collections.Generic;
using UnityShared.Analytics;


    /// <summary>
    /// Builds the analytics event for declining a reward video. It records the reward the player
    /// would have received under the key "Donuts Missed". The minimal payload keeps that key plus
    /// "d" and "i".
    /// </summary>
    public class VideoDeclinedEvent : AnalyticEvent {
        private int m_iVideoReward;
        /// <summary>
        /// The reward is stored unchanged. A zero or negative value is reported as it is.
        /// </summary>
        public VideoDeclinedEvent(int Reward) {
            m_iVideoReward = Reward;
            m_eventName = "Video Declined";
        }
        public override void PushDataToDict(Dictionary<string, object> o_toFill) {
            base.PushDataToDict(o_toFill);
            o_toFill.Add("Donuts Missed", m_iVideoReward);
        }
        
        public override void PushDataToDict_Minimal(Dictionary<string, object> o_toFill) {
            PushDataToDict(o_toFill);
            HashSet<string> wantedList = new HashSet<string> {
                "d", "i", "Donuts Missed"
            };
            RemoveUnwantedEntries(o_toFill, wantedList);
        }
    }
