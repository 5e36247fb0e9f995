// Stands in for the Amplitude analytics SDK: init and logEvent, each event logged with its properties.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Amplitude
{
    public static Amplitude Instance { get; private set; } = new();

    private string apiKey;

    private Amplitude() { }

    public void init(string apiKey)
    {
        this.apiKey = apiKey;
        Debug.Log($"Amplitude init: api key '{apiKey}'");
    }

    public void logEvent(string eventName) => logEvent(eventName, null);

    public void logEvent(string eventName, IDictionary<string, object> eventProperties)
    {
        if (string.IsNullOrEmpty(apiKey))
        {
            Debug.LogWarning($"Amplitude event '{eventName}' dropped: not initialised");
            return;
        }
        string properties = eventProperties == null ? "" : string.Join(", ", eventProperties.Select(p => p.Key + "=" + p.Value));
        Debug.Log($"Amplitude event: {eventName} {{{properties}}}");
    }
}
