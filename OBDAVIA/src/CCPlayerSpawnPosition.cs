/*
 * Marks a player spawn point from the map. It adds no behaviour beyond CCObject.
 */
using UnityEngine;

public class CCPlayerSpawnPosition : CCObject {
	public CCPlayerSpawnPosition() {
	}

	public override void CCStart () {
		base.CCStart ();
	}

}
