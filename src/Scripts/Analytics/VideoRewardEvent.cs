using System.Collections.Generic;
using UnityShared.Analytics;


    /// <summary>
    /// Builds the analytics event for a watched reward video. It records the extra reward and the
    /// time left as text. The constructor formats the time once, so both payload forms send the
    /// same string.
    /// </summary>
    public class VideoRewardEvent : AnalyticEvent {
        private int m_iVideoReward;
        private string m_sTimeLeft;
        public VideoRewardEvent(int Reward, float secondsLeft) {
            m_iVideoReward = Reward;
            // Values under 2 keep one decimal so short times stay distinct, e.g. 1.34 becomes
            // "1.3". Other values are rounded to whole seconds, e.g. 5.6 becomes "6". Negative
            // values also take the one-decimal branch. ToString without a culture uses the current
            // culture's decimal separator.
            if (secondsLeft < 2) {
                m_sTimeLeft = secondsLeft.ToString("F1");
            } else {
                m_sTimeLeft = secondsLeft.ToString("F0");
            }
            m_eventName = "Video Reward";
        }
        public override void PushDataToDict(Dictionary<string, object> o_toFill) {
            base.PushDataToDict(o_toFill);
            o_toFill.Add("Extra Donuts", m_iVideoReward);
            o_toFill.Add("Seconds Left", m_sTimeLeft);
        }
        
        public override void PushDataToDict_Minimal(Dictionary<string, object> o_toFill) {
            PushDataToDict(o_toFill);
            HashSet<string> wantedList = new HashSet<string> {
                "d", "i", "Extra Donuts", "Seconds Left"
            };
            RemoveUnwantedEntries(o_toFill, wantedList);
        }
    }
