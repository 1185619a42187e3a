/*
 * Unity component holding only a public integer field, mapIndex.
 */
using UnityEngine;

public class CCMapSelect : MonoBehaviour
{
	public int mapIndex;
}
