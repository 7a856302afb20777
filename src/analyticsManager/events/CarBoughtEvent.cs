/*
 * Records a car purchase as an analytics event and turns it into a key-value payload. The
 * constructor stores the car id, a fixed currency label and the collection size, and
 * GetAnalyticsPayload reads them back along with the current remote config version.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityShared.Analytics;

public class CarBoughtEvent : AnalyticEvent
{
    public string m_eventId;
    public string m_currencyType;
    public int m_collectionSize;

    public CarBoughtEvent(string i_carId, int i_collectionSize)
    {
        // On a null or empty id no field is set, yet the object is still built, so its payload
        // carries null car_id and currency_type and a collection_size of 0.
        if (!string.IsNullOrEmpty(i_carId))
        {
            m_eventId     = i_carId;
            m_currencyType = "Real Money";
            m_collectionSize = i_collectionSize;
        }
        else
        {
            Debug.LogWarning("CarBoughtEvent: Car Id is null or empty");
        }
    }

    public override Dictionary<string, object> GetAnalyticsPayload()
    {
        Dictionary<string, object> payload = new Dictionary<string, object>();

        payload["car_id"] = this.m_eventId;
        payload["currency_type"] = this.m_currencyType;
        // The version is read when the payload is built, not when the event is constructed.
        payload["config_version"] = GameController.Instance.RemoteConfigVersion;
        payload["collection_size"] = this.m_collectionSize;

        return payload;
    }
}
