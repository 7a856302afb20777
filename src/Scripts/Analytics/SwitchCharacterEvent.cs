using System.Collections.Generic;
using UnityShared.Analytics;


    /// <summary>
    /// Builds the analytics event for switching cars. It records how many cars are owned and the
    /// previous and newly selected car names, all captured when the event is constructed. Both
    /// payload forms carry the three values. The minimal form also keeps "d" and "i".
    /// </summary>
    public class SwitchCharacterEvent : AnalyticEvent {
        private int m_iCarsOwned;
        private string m_sPrevious;
        private string m_sSelected;

        public SwitchCharacterEvent(int iCarsOwned, string sPrevious, string sSelected) {
            m_iCarsOwned = iCarsOwned;
            m_sPrevious = sPrevious;
            m_sSelected = sSelected;
            m_eventName = "Switch Car";
        }
        public override void PushDataToDict(Dictionary<string, object> o_toFill) {
            base.PushDataToDict(o_toFill);
            o_toFill.Add("Cars Owned", m_iCarsOwned);
            // The previous and selected names go out under separate keys. A switch to the same car
            // still produces two entries, both holding the same name.
            o_toFill.Add("Previous Car", m_sPrevious);
            o_toFill.Add("Selected Car", m_sSelected);
        }
        
        public override void PushDataToDict_Minimal(Dictionary<string, object> o_toFill) {
            PushDataToDict(o_toFill);
            HashSet<string> wantedList = new HashSet<string> {
                "d", "i", "Cars Owned", "Previous Car", "Selected Car"
            };
            // The keep-set lists all three custom keys, so trimming drops nothing this class
            // added.
            RemoveUnwantedEntries(o_toFill, wantedList);
        }
    }
