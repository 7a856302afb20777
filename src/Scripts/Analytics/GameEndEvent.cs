/*
 * Builds the analytics record sent when a game ends. The constructor sets the event name,
 * SetEndGameData or EventData supplies the counts and timings, and PushDataToDict turns them into
 * key-value pairs. The full payload adds the base fields, donut and caravan counts, the end
 * reason, a playtime range label and a touch flag. The minimal payload fills the same pairs and
 * then removes all but a short list of keys.
 */
using System.Collections.Generic;
using UnityShared.Analytics;


    public class GameEndEvent : AnalyticEvent {
        public GameEndEvent() {
            m_eventName = "Game End";
        }

        public GameEndEventData EventData { get; set; }
        public void SetEndGameData(GameEndEventData i_GameEndData) { EventData = i_GameEndData; }

        /// <summary>
        /// EventData must be set before this runs, since its fields are read directly.
        /// Dictionary.Add also throws if o_toFill already holds one of these keys.
        /// </summary>
        public override void PushDataToDict(Dictionary<string, object> o_toFill) {
            base.PushDataToDict(o_toFill);
            o_toFill.Add("DonutsCollected", EventData.m_iDonutsCollected);
            o_toFill.Add("CarvansSmashed", EventData.m_iCaravansSmashed);
            o_toFill.Add("GameOverType", EventData.m_sGameEndReason);
            string coreLoopPlaytimeBucket = null;
            // Maps seconds to a label. The over-10-minutes test comes before the lower bands so
            // that they can use plain upper bounds. For example, 45 s gives "Between 30 seconds
            // and 1 minute", 0.5 s gives the first label and exactly 600 s gives the
            // 5-to-10-minute label.
            if (EventData.m_fCoreLoopPlaytime < 1)
            {
                coreLoopPlaytimeBucket = "Less than 1 second";
            }
            else if(EventData.m_fCoreLoopPlaytime > 10 * 60) //10 minutes * 60 seconds
            {
                coreLoopPlaytimeBucket = "More than 10 minutes";
            }
            else if(EventData.m_fCoreLoopPlaytime < 10)
            {
                coreLoopPlaytimeBucket = "Between 1 second and 10 seconds";
            }
            else if(EventData.m_fCoreLoopPlaytime < 20)
            {
                coreLoopPlaytimeBucket = "Between 10 seconds and 20 seconds";
            }
            else if(EventData.m_fCoreLoopPlaytime < 30)
            {
                coreLoopPlaytimeBucket = "Between 20 seconds seconds and 30 seconds";
            }
            else if(EventData.m_fCoreLoopPlaytime < 60)
            {
                coreLoopPlaytimeBucket = "Between 30 seconds and 1 minute";
            }
            else if (EventData.m_fCoreLoopPlaytime < 2 * 60) //2 minutes
            {
                coreLoopPlaytimeBucket = "Between 1 minute and 2 minutes";
            }
            else if (EventData.m_fCoreLoopPlaytime < 5 * 60) //5 minutes
            {
                coreLoopPlaytimeBucket = "Between 2 minutes and 5 minutes";
            }
            else if (EventData.m_fCoreLoopPlaytime <= 10 * 60) //10 minutes
            {
                coreLoopPlaytimeBucket = "Between 5 minutes and 10 minutes";
            }
            o_toFill.Add("CoreLoopPlayTime", coreLoopPlaytimeBucket);

            // The touch duration is an int compared against 2, so 1 reports "False" and 2 or more
            // reports "True". The flag is sent as a string.
            int screenTouchedDuringGameplayTimeLength = 2; //so at least 2 seconds worth of user touches
            o_toFill.Add("ScreenTouchedDuringGameplay", EventData.m_iUserTouchDurationDuringCoreLoop >= screenTouchedDuringGameplayTimeLength ? "True" : "False");
        }

        /// <summary>
        /// Keys outside the list, including any the base class added, are removed after the full
        /// payload is built.
        /// </summary>
        public override void PushDataToDict_Minimal(Dictionary<string, object> o_toFill) {
            PushDataToDict(o_toFill);
            HashSet<string> wantedList = new HashSet<string> {
                "d", "i", "DonutsCollected", "CarvansSmashed", "GameOverType", "CoreLoopPlayTime", "ScreenTouchedDuringGameplay"
            };
            RemoveUnwantedEntries(o_toFill, wantedList);
        }
    }
