using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityShared.Analytics
{
	// The base of every analytics event: its name, the measure sets sent with it (the universal measures,
	// the event metadata and the game-agnostic measures), the fields each event adds, and a minimal form
	// of them for the services.
	public class AnalyticEvent
	{
		protected string m_eventName;
		private List<MeasureSet> m_measureSets;

		public AnalyticEvent()
		{
			m_eventName = GetType().Name;
			m_measureSets = new List<MeasureSet>();
		}

		public string GetName()
		{
			return m_eventName;
		}

		public void BuildEvent()
		{
			UniversalMeasureSet universalMeasures = new UniversalMeasureSet();
			universalMeasures.m_eventName = m_eventName;
			m_measureSets.Clear();
			m_measureSets.Add(universalMeasures);
			m_measureSets.Add(AnalyticsManager.Get().m_analyticsData.GetAnalyticEventMetadata());
			m_measureSets.Add(new GameAgnosticMeasureSet());
		}

		public void LoadAllData()
		{
			foreach (MeasureSet measureSet in m_measureSets)
			{
				measureSet.LoadData();
			}
		}

		// Fields of an event that gives them as one payload rather than through PushDataToDict
		public virtual Dictionary<string, object> GetAnalyticsPayload()
		{
			return null;
		}

		public virtual void PushDataToDict(Dictionary<string, object> o_toFill)
		{
			foreach (MeasureSet measureSet in m_measureSets)
			{
				measureSet.PushDataToDict(o_toFill);
			}
			Dictionary<string, object> payload = GetAnalyticsPayload();
			if (payload != null)
			{
				foreach (KeyValuePair<string, object> entry in payload)
				{
					o_toFill[entry.Key] = entry.Value;
				}
			}
		}

		public virtual void PushDataToDict_Minimal(Dictionary<string, object> o_toFill)
		{
			PushDataToDict(o_toFill);
			HashSet<string> wantedList = new HashSet<string> { AnalyticEventMetadata.MeasureId_MEASURE_DATE, UniversalMeasureSet.MeasureId_DEVICE_ID };
			Dictionary<string, object> payload = GetAnalyticsPayload();
			if (payload != null)
			{
				wantedList.UnionWith(payload.Keys);
			}
			RemoveUnwantedEntries(o_toFill, wantedList);
		}

		public void PushDataToDict_Minimal(Dictionary<string, string> o_toFill)
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			PushDataToDict_Minimal(data);
			foreach (KeyValuePair<string, object> entry in data)
			{
				o_toFill[entry.Key] = entry.Value == null ? null : Convert.ToString(entry.Value, CultureInfo.InvariantCulture);
			}
		}

		// Last pass before sending: drops the fields that have no value
		public void PushDataPostProcess<T>(Dictionary<string, T> o_toFill)
		{
			foreach (string key in new List<string>(o_toFill.Keys))
			{
				if (o_toFill[key] == null)
				{
					o_toFill.Remove(key);
				}
			}
		}

		protected void RemoveUnwantedEntries(Dictionary<string, object> o_toFill, HashSet<string> i_wantedKeys)
		{
			foreach (string key in new List<string>(o_toFill.Keys))
			{
				if (!i_wantedKeys.Contains(key))
				{
					o_toFill.Remove(key);
				}
			}
		}
	}
}
