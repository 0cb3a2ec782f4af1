/*
 * Forwards a serialized statistic name to Amplitude, either as an event or as an incremented user
 * property. Nothing is sent when Amplitude is absent or the name is empty.
 */
using UnityEngine;

public class ManualStatistics : MonoBehaviour
{
	[SerializeField] string statisticName;

	public void LogEvent()
	{
		Amplitude a = Amplitude.Instance;
		if (a == null || string.IsNullOrEmpty(statisticName))
			return;

		a.logEvent(statisticName);
	}

	public void IncProperty()
	{
		Amplitude a = Amplitude.Instance;
		if (a == null || string.IsNullOrEmpty(statisticName))
			return;

		a.addUserProperty(statisticName);
	}
}
