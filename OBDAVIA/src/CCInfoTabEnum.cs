/*
 * Where a tab or grid item is shown: everywhere (tabs test ALL, grid items ALWAYS), on mobile
 * devices only or on the others only.
 */
public enum CCInfoTabEnum {
	ALL,
	ALWAYS,
	MOBILE,
	CONSOLE
}
