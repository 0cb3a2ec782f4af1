/*
 * On every click of the required Button, logs a click event to Amplitude with this GameObject's
 * name as the button. Nothing is sent when Amplitude is absent.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class UIButtonStatistics : MonoBehaviour
{
    private void Awake()
	{
        Button b = GetComponent<Button>();
        b.onClick.AddListener(EventButtonClicked);
    }

    public void EventButtonClicked()
    {
		Amplitude a = Amplitude.Instance;
		if (a == null)
			return;
		a.logEvent("click", new System.Collections.Generic.Dictionary<string, object>
		{
			{ "button", name }
		});

	}
}
