/*
 * Which maps a list or a path is about: the story maps, the player's own, versus maps and the
 * default maps (the last two live in the story folder).
 */
public enum CCMapType {
	STORY,
	CUSTOM,
	VERSUS,
	DEFAULT
}
