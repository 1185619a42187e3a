/*
 * What the touch action button does: shoot, or use the switch the player stands at.
 */
public enum ActionType {
	SHOOT,
	SWITCH
}
