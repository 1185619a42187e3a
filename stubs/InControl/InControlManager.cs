// Replacement for InControl's InControlManager, the component on the scene's "InControl" object. When enabled it
// attaches a device for each custom profile named in customProfiles (as set in the editor, e.g. "KeyboardProfile").
// InputManager brings itself up to date each frame, so there is nothing to do in Update.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public class InControlManager : MonoBehaviour
	{
		public List<string> customProfiles = new List<string>();

		void OnEnable() { InputManager.SetupCustomProfiles(customProfiles); }
	}
}
