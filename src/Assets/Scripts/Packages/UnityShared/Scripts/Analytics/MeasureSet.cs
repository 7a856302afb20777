using System.Collections.Generic;
using System;

namespace UnityShared.Analytics
{
  // Either a whole set of Universal measures, or an individual value - a data structure used to store up and transmit a self-contained piece of analytical data 

  [Serializable]
  public abstract class MeasureSet
  {
    private String m_measureSetName;
    protected bool m_hasLoadedLocalFileData;

    /// <summary>
    /// Subclasses write their entries into the caller-supplied dictionary instead of returning a
    /// new one.
    /// </summary>
    public abstract void PushDataToDict(Dictionary<String, object> o_toFill);

    public MeasureSet(string i_measureSetName)
    {
      m_measureSetName = i_measureSetName;
      m_hasLoadedLocalFileData = false;
    }

    public string GetMeasureSetName()
    {
      return m_measureSetName;
    }

    // overriden for measure sets that just need to retrieve up-to-the-second readings from the device eg. game agnostic measure set
    public virtual void LoadData()
    {
    }

    /// <summary>
    /// One-way switch: nothing in this class ever resets the flag back to false.
    /// </summary>
    public void MarkAsLoadedDataFromFile()
    {
     m_hasLoadedLocalFileData = true;
    }
  };
}
