/*
 * Measures the hex distance between the last clicked hex and the hex under the pointer, using two
 * cameras that show the board side by side. Each frame, Update keeps Cam2 one map width left of
 * Cam1, then raycasts from Cam1 and then Cam2, so a hit through Cam2 overwrites GoTo, and finally
 * computes Distance. A click recolours the hex and sets the FX_HexInfo.IsSelected flag that
 * FX_HexInfo reads when the pointer leaves.
 */
using System;
using UnityEngine;

[Serializable]
public class FX_HexDistance : MonoBehaviour
{
	public Camera Cam1;
	public Camera Cam2;
	public Vector3 CurPos;
	public Vector3 GoTo;
	public Int32 Distance;
	public Single HexSize;
	private RaycastHit MouseGrid;
	private Vector3 HexInfo;
	private GameObject SelectedHex;
	public Int32 MapWidth;

	public FX_HexDistance()
	{
		HexSize = 0.866f;
	}

	public void Start()
	{
		// Puts Cam2 one map width to the left of Cam1.
		Single xPos = Cam1.transform.position.x - MapWidth * HexSize;
		Vector3 pos = Cam2.transform.position;
		pos.x = xPos;
		Cam2.transform.position = pos;
	}

	public void Update()
	{
		Single xPos = Cam1.transform.position.x - MapWidth * HexSize;
		Vector3 pos = Cam2.transform.position;
		pos.x = xPos;
		Cam2.transform.position = pos;

		MousePosition1();
		MousePosition2();
		HexDistance();
	}

	public void MousePosition1()
	{
		Ray ray = Cam1.ScreenPointToRay(Input.mousePosition);	
		if (Physics.Raycast(ray, out MouseGrid, 100))
		{
			// The hit collider must carry FX_HexInfo, because the cast result is used without a
			// check.
			GoTo = ((FX_HexInfo)MouseGrid.collider.GetComponent(typeof(FX_HexInfo))).GridPosition;
			if (Input.GetMouseButtonDown(0))
			{
				// Only one hex stays selected: the old one goes back to white and loses its flag
				// before the new one is marked.
				if (SelectedHex != null)
				{
					SelectedHex.renderer.material.color = Color.white;
					((FX_HexInfo)SelectedHex.GetComponent(typeof(FX_HexInfo))).IsSelected = false;
				}
				SelectedHex = MouseGrid.collider.gameObject;
				SelectedHex.renderer.material.color = Color.blue;
				((FX_HexInfo)SelectedHex.GetComponent(typeof(FX_HexInfo))).IsSelected = true;
				CurPos = GoTo;
			}
		}
	}

	public void MousePosition2()
	{
		Ray ray = Cam2.ScreenPointToRay(Input.mousePosition);	
		if (Physics.Raycast(ray, out MouseGrid, 100))
		{
			GoTo = ((FX_HexInfo)MouseGrid.collider.GetComponent(typeof(FX_HexInfo))).GridPosition;
			if (Input.GetMouseButtonDown(0))
			{
				if (SelectedHex != null)
				{
					SelectedHex.renderer.material.color = Color.white;
					((FX_HexInfo)SelectedHex.GetComponent(typeof(FX_HexInfo))).IsSelected = false;
				}
				SelectedHex = MouseGrid.collider.gameObject;
				SelectedHex.renderer.material.color = Color.blue;
				((FX_HexInfo)SelectedHex.GetComponent(typeof(FX_HexInfo))).IsSelected = true;
				CurPos = GoTo;
			}
		}
	}

	public void HexDistance() 
	{
		// Distance is the largest of the three axis differences. For example, (0,0,0) to (2,1,-3)
		// gives max(2,1,3) = 3.
		Single dx = Mathf.Abs(GoTo.x - CurPos.x);
		Single dy = Mathf.Abs(GoTo.y - CurPos.y);
		Single dz = Mathf.Abs(GoTo.z - CurPos.z);
		
		Int32 distNoWrap = (Int32)Mathf.Max(dx,dy,dz);
		// distToWrap measures the other way round a map that wraps left to right: it is the
		// straight distance subtracted from MapWidth plus dy, as a positive number.
		Int32 distToWrap = (Int32)Mathf.Abs(distNoWrap - Mathf.Abs(MapWidth + dy));
		
		// With MapWidth 10, the example above gives distToWrap = |3 - 11| = 8, so Distance is
		// min(3, 8) = 3. A MapWidth of 0 skips the wrapped distance.
		if (distNoWrap == distToWrap || MapWidth == 0) Distance = distNoWrap;
		else Distance = Mathf.Min(distNoWrap, distToWrap);
	}

	public void OnGUI()
	{
		if (MouseGrid.collider != null)
		{
			GUI.Label(new Rect(20,0,100,20), GoTo.ToString());
			GUI.Label(new Rect(20,30,100,20), Distance.ToString("Distance: 0"));
		}
	}
}
