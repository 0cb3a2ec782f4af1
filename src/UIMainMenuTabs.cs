/*
 * Tab strip: the selected tab shows its body and hides its title button, every other tab the
 * reverse. Clicking a title selects that tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMainMenuTabs : MonoBehaviour
{
	[Range(0, 10)][SerializeField] private int tabIndexDefault;

	[System.Serializable]
	class Tab
	{
		[SerializeField] internal Button title;
		[SerializeField] internal RectTransform body;
	}
	[SerializeField] private Tab[] tabs;

	private int tabIndex;

	public int TabIndex
	{
		get { return tabIndex; }
		set
		{
			tabIndex = value;
			for (int i = 0; i < tabs.Length; i++)
			{
				Tab tab = tabs[i];
				bool isActiveTab = i == tabIndex;
				tab.title.gameObject.SetActive(!isActiveTab);
				tab.body.gameObject.SetActive(isActiveTab);
			}
		}
	}

	private void Start()
	{
		for (int i = 0; i < tabs.Length; i++)
		{
			Tab tab = tabs[i];
			// The for loop shares one variable across iterations, so each listener needs its own
			// copy of the index.
			int capturedI = i;
			tab.title.onClick.AddListener(() =>
			{
				TabIndex = capturedI;
			});
		}
		TabIndex = tabIndexDefault;
	}
}
