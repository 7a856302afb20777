/*
 * Builds the "Game Start" analytics event. The only field it adds is the current car's name, and
 * it reads that name at push time rather than at construction.
 */
using System.Collections.Generic;
using UnityShared.Analytics;


    public class GameStartEvent : AnalyticEvent {
        public GameStartEvent() {
            m_eventName = "Game Start";
        }
        public override void PushDataToDict(Dictionary<string, object> o_toFill) {
            base.PushDataToDict(o_toFill);
            // TheLogic.Instance and its CurrentCarController must both be set when the event is
            // pushed. The name recorded is the car current at that moment, even if a different car
            // was current when the event was made.
            o_toFill.Add("Car", TheLogic.Instance.CurrentCarController.m_sName);
        }
        
        public override void PushDataToDict_Minimal(Dictionary<string, object> o_toFill) {
            PushDataToDict(o_toFill);
            HashSet<string> wantedList = new HashSet<string> {
                "d", "i", "Car"
            };
            RemoveUnwantedEntries(o_toFill, wantedList);
        }
    }
