// Stand-in for Unity's standard-assets image effect Antialiasing: a camera behaviour that can be turned
// on and off; no image is filtered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class Antialiasing : MonoBehaviour
	{
	}
}
