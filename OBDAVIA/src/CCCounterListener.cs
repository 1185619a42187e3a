/*
 * Told by CCLabelCounter when it has counted up to its value.
 */
public interface CCCounterListener {
	void CounterReady();
}
