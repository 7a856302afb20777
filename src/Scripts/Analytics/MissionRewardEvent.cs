using System.Collections.Generic;
using UnityShared.Analytics;


    /// <summary>
    /// Builds the analytics event for a mission reward. It stores the mission string, its target
    /// and the reward given. The payload uses short keys "Mssn", "Trgt" and "Rwrd". The minimal
    /// form keeps those three keys plus "d" and "i" once the full payload has been built.
    /// </summary>
    public class MissionRewardEvent : AnalyticEvent {
        private string m_sMission;
        private int m_iMissionTarget;
        private int m_iMissionReward;
        /// <summary>
        /// Values are stored as passed; the constructor does no checks on ranges or nulls. A null
        /// mission string is added to the dictionary as a null value.
        /// </summary>
        public MissionRewardEvent(string sMission, int iTarget, int Reward) {
            m_sMission = sMission;
            m_iMissionTarget = iTarget;
            m_iMissionReward = Reward;
            m_eventName = "Mission Reward";
        }
        public override void PushDataToDict(Dictionary<string, object> o_toFill) {
            base.PushDataToDict(o_toFill);
            o_toFill.Add("Mssn", m_sMission);
            o_toFill.Add("Trgt", m_iMissionTarget);
            o_toFill.Add("Rwrd", m_iMissionReward);
        }
        
        public override void PushDataToDict_Minimal(Dictionary<string, object> o_toFill) {
            PushDataToDict(o_toFill);
            // These five strings must match the keys added in PushDataToDict exactly, or the
            // matching entries are not in the keep-set.
            HashSet<string> wantedList = new HashSet<string> {
                "d", "i", "Mssn", "Trgt", "Rwrd"
            };
            RemoveUnwantedEntries(o_toFill, wantedList);
        }
    }
