/*
 * Carries the level to play from the menus into the Game scene: a plain object, not a component,
 * so it outlives every scene load.
 */
public class CCStateMachine {
	private static CCStateMachine instance;

	public CCLevelData map;

	public static CCStateMachine getInstance() {
		if (instance == null) {
			instance = new CCStateMachine();
		}
		return instance;
	}
}
