/*
 * Asset with rank names, icons and experience thresholds, names for other players, and the
 * nickname filter.
 */
using System.Text;
using UnityEngine;

[CreateAssetMenu(fileName = "UserInfo", menuName = "UserInfo")]
public class UserInfo : DordeVel.SingletonScriptableObject<UserInfo>
{
	private const int nicknameLengthMax = 16;

	public Sprite[] rankIcons;
	public string[] rankNames = { "Rookie", "Brawler", "Smasher", "Wrecker", "Crusher", "Titan" };
	// The experience that each rank needs, from the start.
	public int[] rankExperience = { 0, 100, 300, 700, 1500, 3000 };
	public string[] names = { "Rex", "Brick", "Gorgo", "Mauler", "Tonka", "Quake", "Rubble", "Kaiju", "Bulldozer", "Boulder" };

	public static string StripNickname(string nickname)
	{
		var stripped = new StringBuilder();
		foreach (char c in nickname)
		{
			// Keeps letters and digits of any script, spaces, underscores and hyphens, up to 16
			// kept characters: 'Big@Rex!!' becomes 'BigRex'. Spaces are not trimmed, so an
			// all-space name survives.
			if (stripped.Length < nicknameLengthMax && (char.IsLetterOrDigit(c) || c == ' ' || c == '_' || c == '-'))
			{
				stripped.Append(c);
			}
		}
		return stripped.ToString();
	}
}
