/*
 * On which mobile platform an item is shown: both, or Android only.
 */
public enum CCMobileEnum {
	BOTH,
	ANDROID
}
