/*
 * Nickname input that strips each edit with UserInfo.StripNickname and saves the result to
 * UserController when editing ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DordeVel;

public class UIUserNicknameField : MonoBehaviour
{
	private InputField field;
	private string lastStrippedNickname;

	private void Start()
	{
		field = GetComponent<InputField>();

		field.text = Singleton<UserController>.Instance.Nickname;
		field.onValueChanged.AddListener(OnNicknameChanged);
		field.onEndEdit.AddListener(Sync);
	}

	public void OnNicknameChanged(string currentNickname)
	{
		// Setting field.text raises this event again with the stripped text, and this check stops
		// that second round.
		if (currentNickname == lastStrippedNickname)
		{
			return;
		}
		field.text = lastStrippedNickname = UserInfo.StripNickname(currentNickname);
	}

	public void Sync(string finalVariant)
	{
		var user = Singleton<UserController>.Instance;
		user.Nickname = finalVariant;
		// Reads the value back so the field shows whatever the controller actually stored.
		field.text = user.Nickname;
	}
}
