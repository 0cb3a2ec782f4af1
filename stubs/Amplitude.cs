// Stand-in for the Amplitude analytics SDK: sends nothing; it keeps the user properties and prints each event.
using System;
using System.Collections.Generic;
using System.Linq;

public class Amplitude
{
    private static Amplitude instance;

    public static Amplitude Instance => instance ?? (instance = new Amplitude());

    // The user properties as set and added (not the SDK's API).
    public Dictionary<string, object> UserProperties { get; } = new Dictionary<string, object>();

    public void logEvent(string eventName) => logEvent(eventName, new Dictionary<string, object>());

    public void logEvent(string eventName, IDictionary<string, object> properties) =>
        Console.WriteLine($"Amplitude event: {eventName} {{{string.Join(", ", properties.Select(p => $"{p.Key}: {p.Value}"))}}}");

    public void setUserProperty(string property, object value) => UserProperties[property] = value;

    public void addUserProperty(string property, double amount = 1) =>
        UserProperties[property] = (UserProperties.TryGetValue(property, out var value) ? Convert.ToDouble(value) : 0) + amount;
}
