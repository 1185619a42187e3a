/*
 * Builds the matching mission from a type name and its numeric text, so missions can be created
 * from stored data.
 */
using System;
using System.Collections.Generic;

public static class CCMissionFactory {

	public static CCMission CreateMission(string type, string value){
		// The text is parsed before the type is checked, so non-numeric text throws a format error
		// even for an unknown type.
		int intValue = Convert.ToInt32(value);
		switch(type){
		    case "timeMax":
			return new CCMissionTimeMax(intValue);
		    case "coinMin":
			return new CCMissionCoinMin(intValue);
		    case "damageMax":
			return new CCMissionDamageMax(intValue);
		    case "dieMax":
			return new CCMissionDieMax(intValue);
		    default:
			throw new InvalideMissionTypeException("No mission exists with the type: "+type);
		}
	}
	private static Dictionary<string, int> classToSymbolDict;
}
