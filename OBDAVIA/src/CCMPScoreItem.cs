/*
 * Fills one score row from a player: placing as "#n", kill and death counts, the skin's HUD
 * avatar, and a name from the zero-based number, so player 0 shows as "Player 1".
 */
#pragma warning disable 414
using TMPro;
using UnityEngine;


public class CCMPScoreItem : MonoBehaviour {
    public TextMeshPro placing;
    public TextMeshPro playerName;
    public TextMeshPro kills;
    public TextMeshPro deaths;
    public UI2DSprite avatar;

    public void SetPlayer(CCPlayer player, int placing) {
        this.placing.text = string.Format("#{0}", placing);
        kills.text = string.Format("{0} Kills", player.kills);
        deaths.text = string.Format("{0} Deaths", player.deaths);
        playerName.text = string.Format("Player {0}", player.number + 1);
        avatar.sprite2D = player.playerSpine.skinData._HudAvatar;
    }
}
