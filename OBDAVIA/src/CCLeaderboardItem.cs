/*
 * Shows one leaderboard entry by writing its rank, shortened name, formatted score and optional
 * avatar into its display components.
 */
using TMPro;
using UnityEngine;

public class CCLeaderboardItem : MonoBehaviour {
	public TextMeshPro	rankLabel;
	public TextMeshPro nameLabel;
	public TextMeshPro scoreLabel;
	public UITexture avatarTexture;

	private CCLeaderboardInfo leaderboardInfo;

	public void SetLeaderboardInfo(CCLeaderboardInfo newLeaderboardInfo) {
		leaderboardInfo = newLeaderboardInfo;
		// Names of 12 or more characters become their first 10 plus "..."; the change is written
		// back into the passed record, since both references point to the same object.
		if (newLeaderboardInfo.name.Length > 11) {
			leaderboardInfo.name = newLeaderboardInfo.name.Substring(0, 10) + "...";
		} else {
			leaderboardInfo.name = newLeaderboardInfo.name;
		}

		rankLabel.text = string.Format("#{0}", leaderboardInfo.rank);
		nameLabel.text = leaderboardInfo.name;
		scoreLabel.text = string.Format("{0:###:###} s", leaderboardInfo.score);
		if (leaderboardInfo.avatar != null) {
			avatarTexture.mainTexture = leaderboardInfo.avatar;
		}
	}
}
