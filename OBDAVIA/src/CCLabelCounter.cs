/*
 * Animates a TextMesh Pro label counting up from 0 to a target, advancing by a fixed step once
 * every skipFrames frames. It plays a tick sound on each step and a done sound at the end, and
 * tells registered listeners when the target is reached. Subclasses change only how the number is
 * written.
 */
using UnityEngine;
using System.Collections.Generic;

public class CCLabelCounter : MonoBehaviour {
	public string prefix = string.Empty;
	public string suffixSingular = "kill";
	public string suffixPlural = "kills";

	public TMPro.TextMeshPro label;

	private int updateSkipper = 0;
	private int skipFrames = 3;

	private int step;
	private int stepCount = 30;
	protected int countIs = 0;
	private int countWill = 0;
	private bool countUp = false;

	private List<CCCounterListener> counterListenerList = new List<CCCounterListener>();

	public string countUpProgressSFX;
	public string countUpDoneSFX;

	void Update() {
		if(countUp) {
			CountUpLoop();
		}
	}

	public void RegisterListener(CCCounterListener listener) {
		counterListenerList.Add(listener);
	}

	public void UnregisterListener(CCCounterListener listener) {
		counterListenerList.Remove(listener);
	}
	
	public void CountUpLabel(int count) {
		countIs = 0;
		countWill = count;
		int bigStep = countWill / stepCount;
		// Step spreads the target over at most stepCount ticks, rounded up: 95 gives 95/30 = 3
		// with remainder 5, so step 4 and 24 ticks; 60 gives exactly 2; a target of 0 or 1 uses
		// itself.
		step = countWill > 1 ? countWill % stepCount == 0 ? bigStep : bigStep + 1 : countWill; 
		countUp = true;
	}

	private void CountUpLoop() {
		updateSkipper = (updateSkipper + 1) % skipFrames;
		if(updateSkipper == 0) {
			if(countIs < countWill) {
				countIs += step;
				if(countIs >= countWill) {
					countIs = countWill;
					CountUpReady();
				} else {
					SoundManager.PlaySFX(countUpProgressSFX);
				}
				UpdateLabel();
			} else {
				CountUpReady();
			}
		}
	}

	private void CountUpReady() {
		countUp = false;
		foreach(CCCounterListener listener in counterListenerList) {
			listener.CounterReady();
		}
		SoundManager.PlaySFX(countUpDoneSFX);
	}

	public virtual void SetDefault() {
		label.text = prefix + " 0 " + suffixPlural;
	}

	protected virtual void UpdateLabel() {
		label.text = prefix + " " + countIs + " " + (countIs == 1 ? suffixSingular : suffixPlural);
	}

}
