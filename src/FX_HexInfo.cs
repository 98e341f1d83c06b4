/*
 * Colours its own hex red while hovered. On exit it turns white or blue, depending on the
 * IsSelected flag that the picking code sets.
 */
using System;
using UnityEngine;

[Serializable]
public class FX_HexInfo : MonoBehaviour
{
	private GameObject ThisHex;
	public Vector3 GridPosition;
	public Boolean IsSelected;

	public void Start()
	{
		ThisHex = gameObject;
	}

	public void OnMouseEnter()
	{
		ThisHex.renderer.material.color = Color.red;
	}

	public void OnMouseExit()
	{
		if (!IsSelected) ThisHex.renderer.material.color = Color.white;
		else ThisHex.renderer.material.color = Color.blue;
	}
}
