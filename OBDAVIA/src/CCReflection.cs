/*
 * Base MonoBehaviour that forwards Unity's Start, Update and FixedUpdate into virtual CC hooks,
 * skipping updates while the game manager is paused unless ignorePause is set. Reflect copies
 * string map properties into fields. Keys starting with "target" fill the targets dictionaries;
 * the others are parsed by field type into fields marked with one CCMapProperty. SetupCompleted
 * runs after injection, even with no properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using UnityEngine;

public class CCReflection : MonoBehaviour {
	[HideInInspector]
	public CCStatsManager statsManager;
	[HideInInspector]
	public bool ignorePause;

	[HideInInspector]
	public CCGameManager gameManager {
		get {
			return CCGameManager.GetInstance();
		}
	}

	/// <summary>
	/// statsManager is assigned before CCStart so overrides can use it.
	/// </summary>
	public void Start() {
		statsManager = gameManager.GetStatsManager();
		CCStart();
	}

	public void Reflect(Hashtable properties) {
		if (properties != null) {
			foreach (DictionaryEntry de in properties) {
				string key = de.Key.ToString();
				string value = de.Value.ToString();
				// For example, "targetDoor" goes to targets["Door"] and "targetDoorDelay" goes to
				// targetDelays["Door"].
				if(key.StartsWith("target")) {
					InjectTarget(key, value);
				} else {
					InjectField(key, value);
				}
			}
		}
		SetupCompleted();
	}
	
	void InjectTarget(string key, string value) {
		key = key.Remove(0, "target".Length);
		
		if(key.EndsWith("Delay")) {
			key = key.Remove(key.IndexOf("Delay"), "Delay".Length);
			var field = GetFieldInfo("targetDelays");
			if (field != null) {
				if (key == String.Empty){
					key = "Default";
				} 
				var dict = (Dictionary<string,int>) field.GetValue(this);
				// Dictionary.Add throws on a repeated key. int.Parse throws on non-numeric text.
				dict.Add(key, int.Parse(value));
			}
		} else {			
			var field = GetFieldInfo("targets");
			if (field != null) {
				if (key == String.Empty){
					key = "Default";
				} 
				var dict = (Dictionary<string,string>) field.GetValue(this);
				dict.Add(key, value);
			}
		}
	}
	
	void InjectField(string key, string value) {
		var field = GetFieldInfo(key);
		if (field != null) {
			// Fields without exactly one CCMapProperty attribute are only logged, never set.
			var customAttributes = (CCMapProperty[]) field.GetCustomAttributes(typeof(CCMapProperty), true);
			if (customAttributes.Length == 1) {
				switch(field.FieldType.ToString()) {
					case "System.Boolean":
						// Only the exact lowercase text "true" gives true; "True" becomes false.
						field.SetValue(this, value == "true");
						break;
					case "System.Single":
						// en-US parsing makes the decimal point a dot on every machine locale.
						field.SetValue(this, float.Parse(value, new System.Globalization.CultureInfo("en-US", false)));
						break;
					case "System.Int32":
						field.SetValue(this, int.Parse(value));
						break;
				case "UnityEngine.Vector2":
					// Expects "x,y". For example, "1.5,2" gives (1.5,2). Text without a comma
					// throws.
					var values = value.Split(new char[1] {','});									
					float x = float.Parse(values[0], new System.Globalization.CultureInfo("en-US", false));
					float y = float.Parse(values[1], new System.Globalization.CultureInfo("en-US", false));
					field.SetValue(this, new Vector2(x,y));
					break;
					case "System.String":
						field.SetValue(this, value);
						break;
					// Nested type names use '+'. Unknown values fall back to TOP.
					case "CCShootingTrap+Orientation":
						CCShootingTrap.Orientation o;
						if(Enum.IsDefined(typeof(CCShootingTrap.Orientation), value)) {
							o = (CCShootingTrap.Orientation) Enum.Parse(typeof(CCShootingTrap.Orientation), value);
						} else {
							o = CCShootingTrap.Orientation.TOP;
						}
						field.SetValue(this, o);
						break;
					default:
						Debug.Log("WARNING! Unknown Type:"+GetType().Name + ":"+field.Name + " "+ field.FieldType +" :" + value);
						break;
				}
			} else {
				string message = String.Format("!WARNING field \"{0}\" in class \"{1}\" is not marked as CCMapProperty", key, GetType().Name);
				Debug.Log(message);
			}
		} else if (!IgnoreMapPropertyWarnings(key)){
			string message = String.Format("!WARNING cannot find field \"{0}\" in class \"{1}\"", key, GetType().Name);
			Debug.Log(message);
		}
	}

	/// <summary>
	/// Tries the exact name first, then the fully lower-cased name. So "Interval" finds interval,
	/// but "SpawnDelay" becomes "spawndelay" and misses spawnDelay.
	/// </summary>
	FieldInfo GetFieldInfo(string key) {
		// Private fields too: a map property may be backed by one, such as the boss's lives.
		BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
		FieldInfo fi = this.GetType().GetField(key, flags);
		if (fi == null) {
			var s = key.ToLower();
			fi = this.GetType().GetField(s, flags);
		}
		return fi;
	}

	/// <summary>
	/// Subclasses return true to silence the missing-field log for a key.
	/// </summary>
	public virtual bool IgnoreMapPropertyWarnings(string field) {
		return false;
	}

	public void FixedUpdate() {
		if (!gameManager.paused || ignorePause) {
			CCFixedUpdate();
		}
	}
	
	public void Update() {
		if (!gameManager.paused || ignorePause) {
			CCUpdate();
		}
	}



	public virtual void CCStart() {
	}

	public virtual void CCUpdate() {
	}

	public virtual void CCFixedUpdate() {
	}

	public virtual void OnPause() {
	}

	public virtual void OnResume() {
	}

	public virtual void SetupCompleted() {
		
	}
	
	public virtual void Reset() {
	}
}
