/*
 * Tracks how often one analytic event has fired and when it last fired, and writes those values
 * into a dictionary under short measure ids. RecordTriggered bumps both counters and stamps the
 * current Unix time from HelperUtils. OnSessionStart clears only the session count, so the
 * lifetime count carries across sessions. PushDataToDict hands the three values on to the
 * MeasureSet machinery under the MeasureId constants.
 */
using System;
using System.Collections.Generic;

namespace UnityShared.Analytics
{
	[Serializable]
	public class AnalyticEventMetadata : MeasureSet
	{
		//-----------------------------------
		// Public Const Data
		//-----------------------------------
		public const string MeasureId_MEASURE_DATE							= "d";
		public const string MeasureId_EVENT_COUNT_THIS_SESSION				= "e";
		public const string MeasureId_EVENT_COUNT_FOR_ENTIRE_LIFETIME		= "e_cnt";

		//-----------------------------------
		// Private Data
		//-----------------------------------
		private double m_lastTriggered_unixTimestamp;
		private int m_numTriggeredThisSession;
		private int m_numTriggeredLifetime;

		//-----------------------------------
		// Public Functions
		//-----------------------------------
		public AnalyticEventMetadata() : 
			base("AnalyticEventMetaData_MeasureSet") 
		{
			// -1.0 marks an event that has never been triggered, until RecordTriggered stores the
			// current time.
			m_lastTriggered_unixTimestamp = -1.0;
			m_numTriggeredThisSession = 0;
			m_numTriggeredLifetime = 0;
		}

		public void OnSessionStart()
		{
			// This function is meant to be called at session start, only.
			m_numTriggeredThisSession = 0;
		}

		public double GetTimestampForLastTriggered()
		{
			return m_lastTriggered_unixTimestamp;
		}

		public int GetTriggeredThisSession()
		{
			return m_numTriggeredThisSession;
		}

		public int GetTriggeredLifetime()
		{
			return m_numTriggeredLifetime;
		}

		public void RecordTriggered()
		{
			// Increment this session
			IncrementNumTriggeredThisSession();

			// Increment lifetime
			IncrementNumTriggeredLifetime();

			// Set unix timestamp
			var unixTimestamp = HelperUtils.UnixTimeStamp();
			SetTimestampForLastTriggered(unixTimestamp);
		}

		//-----------------------------------
		// Private Functions
		//-----------------------------------
		private void SetTimestampForLastTriggered(double i_timestamp)
		{
			m_lastTriggered_unixTimestamp = i_timestamp;
		}

		private void IncrementNumTriggeredThisSession()
		{
			// Any negative count is treated as 0, so a stored -3 becomes 1 after one increment;
			// the lifetime counter follows the same rule.
			if (m_numTriggeredThisSession < 0)
			{
				m_numTriggeredThisSession = 0;
			}

			m_numTriggeredThisSession += 1;
		}

		private void IncrementNumTriggeredLifetime()
		{
			if (m_numTriggeredLifetime < 0)
			{
				m_numTriggeredLifetime = 0;
			}

			m_numTriggeredLifetime += 1;
		}

		public override void LoadData()
		{
			// Stub! 
		}

		public override void PushDataToDict(Dictionary<string, object> o_toFill)
		{
			// Dictionary.Add throws if a key is already present, so o_toFill must not already hold
			// d, e or e_cnt, and one dictionary can take only one set's values.
			o_toFill.Add(MeasureId_MEASURE_DATE, m_lastTriggered_unixTimestamp);
			o_toFill.Add(MeasureId_EVENT_COUNT_THIS_SESSION, m_numTriggeredThisSession);
			o_toFill.Add(MeasureId_EVENT_COUNT_FOR_ENTIRE_LIFETIME, m_numTriggeredLifetime);
		}
	}
}
