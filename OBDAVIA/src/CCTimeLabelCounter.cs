/*
 * Counts up like CCLabelCounter but writes the value as minutes, seconds and hundredths.
 */
using UnityEngine;

public class CCTimeLabelCounter : CCLabelCounter {
	public override void SetDefault() {
		label.text = prefix + " 0:00.00 " + suffixPlural;
	}

	protected override void UpdateLabel() {
		label.text = prefix + FinishTimeFormate(countIs) + " " + (countIs == 1 ? suffixSingular : suffixPlural);
	}

	private string FinishTimeFormate(int timeWithMilliseconds) {
		// The count is in hundredths of a second: 12345 gives 123 seconds, so 2 minutes, 3 seconds
		// and 45 hundredths, written 2:03.45.
		int timeInSeconds = timeWithMilliseconds / 100;
		int minutes = (timeInSeconds / 60);
		int seconds = timeInSeconds % 60;
		
		
		string secondsString = "";
		if(seconds < 10) {
			secondsString += "0" + seconds;
		} else {
			secondsString += seconds;
		}
		
		string millisString = "";
		int millisecond = (timeWithMilliseconds % 100);
		if(millisecond < 10) {
			millisString += "0" + millisecond;
		} else {
			millisString += millisecond;
		}
		
		return minutes + ":" + secondsString + "." + millisString;
	}

}
