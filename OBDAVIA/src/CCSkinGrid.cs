/*
 * When centering on a child finishes, the centered skin item applies its skin, so scrolling to a
 * skin selects it.
 */
using UnityEngine;

[RequireComponent(typeof(UICenterOnChild))]
public class CCSkinGrid : MonoBehaviour 
{
	void Start()
	{
		GetComponent<UICenterOnChild>().onFinished += CenterOnChild;
	}

	public void CenterOnChild()
	{
		GameObject currentChild = GetComponent<UICenterOnChild>().centeredObject;
		CCSkinItem script = currentChild.GetComponent<CCSkinItem>();
		if(script)
		{
			script.SelectSkin();
		}
	}
}
