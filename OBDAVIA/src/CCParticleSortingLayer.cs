/*
 * Sets the root particle renderer's sortingOrder to 99 and its direct particle children to 100,
 * 101 and so on in transform order.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CCParticleSortingLayer : MonoBehaviour {

	int sortingOrder = 99;
	
	// Use this for initialization
	void Start () {
		GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = sortingOrder;
		foreach (Transform childTransform in transform)
		{
			// The counter advances for every child, even one without a ParticleSystem, which
			// leaves a gap in the order.
			sortingOrder++;
			ParticleSystem ps = childTransform.GetComponent<ParticleSystem>();
			if(ps)
			{
				ps.GetComponent<Renderer>().sortingOrder = sortingOrder;
			}
		}
	}
}
