/*
 * Builds a hex board from a prefab, scrolls the view when the pointer reaches a screen edge, and
 * reports the distance between the clicked hex and the hovered hex. Awake measures the prefab and
 * lays out the rows, and then Start places the cameras, because both steps need HexSize and
 * HexExt. With wrapping on, a second camera created at runtime stays one map width to one side of
 * Cam1, so the board is drawn twice side by side. Each Update caches the mouse position, then
 * picks a hex, measures, and scrolls, in that order.
 */
using System;
using UnityEngine;

[Serializable]
public class FX_Map_Manager : MonoBehaviour
{
	public Boolean EnableWrapping;
	public Boolean KeepSymmetrical;
	public Camera Cam1;
	public Single CameraHeight;
	public Single CameraAngle;
	public Single CameraSpeed;
	public GameObject HexGrid;
	public Vector2 MapSize;
	public Vector3 CurrentHex;
	public Vector3 GoToHex;
	public Int32 Distance;
	private Vector3 MoveVector;
	private Vector3 pos;
	private Vector2 HexExt;
	private Vector2 HexSize;
	private Vector3 HexInfo;
	private RaycastHit MouseHex;
	private Vector2 CamOffset;
	private Camera Cam2;
	private Transform Cam1T;
	private Transform Cam2T;
	private GameObject SelectedHex;
	private Vector2 MousePos;
	private Boolean Cam1Lead;

	public FX_Map_Manager()
	{
		CameraHeight = 3.0f;
		CameraAngle = 65.0f;
		CameraSpeed = 2.0f;
	}

	public void Awake()
	{
		// Wrapping and the symmetrical layout exclude each other, and wrapping wins.
		if (EnableWrapping)
			KeepSymmetrical = false;
		GetHexProperties();
		GenerateMap();
	}

	public void Start()
	{
		SetupCameras();
	}

	public void SetupCameras()
	{
		// CamOffset is one map's width and depth in world units.
		CamOffset = new Vector2(MapSize.x * HexSize.x, MapSize.y * HexSize.y);
		if (EnableWrapping)
		{
			Cam2 = (Camera)(new GameObject("Cam2").AddComponent(typeof(Camera)));
			Cam2.gameObject.AddComponent(typeof(GUILayer));
			Cam2.fieldOfView = Cam1.fieldOfView;
			// Cam2 clears only depth and has a higher depth than Cam1, so it draws after Cam1 and
			// layers its view over Cam1's image instead of replacing it.
			Cam2.clearFlags = CameraClearFlags.Depth;
			Cam2.depth = Cam1.depth + 1;
		}
		Cam1T = Cam1.transform;
		
		Vector3 localEulerAngles = Cam1T.localEulerAngles;
		localEulerAngles.x = CameraAngle;
		Cam1T.localEulerAngles = localEulerAngles;
		// Puts Cam1 halfway across the map on x, at CameraHeight, and at HexExt.y * MapSize.y *
		// 0.5 on z.
		Cam1T.position = new Vector3(CamOffset.x * 0.5f, CameraHeight, HexExt.y * MapSize.y * 0.5f);
		
		if (EnableWrapping) 
		{
			Cam2T = Cam2.transform;
			Cam2T.position = Cam1T.position;
			Cam2T.rotation = Cam1T.rotation;
		}
	}

	public void GetHexProperties()
	{
		GameObject MapHex = (GameObject)UnityEngine.Object.Instantiate(HexGrid,
		                                                               Vector3.zero,
		                                                               Quaternion.identity);
		
		// Extents are half sizes, so HexExt is half of HexSize on each axis. Both come from a
		// throwaway instance that is destroyed right after.
		HexExt = new Vector2(MapHex.collider.bounds.extents.x,
		                     MapHex.collider.bounds.extents.z);
		
		HexSize = new Vector2(MapHex.collider.bounds.size.x,
		                      MapHex.collider.bounds.size.z);
		
		UnityEngine.Object.Destroy(MapHex);
		// A symmetrical layout needs an odd row count, so the first and last rows are both full
		// even rows. For example, 6 becomes 7.
		if (KeepSymmetrical && MapSize.y % 2 == 0) MapSize.y =  MapSize.y + 1;
	}

	public void GenerateMap()
	{
		GameObject HexMap = new GameObject("HexMap");
		HexMap.transform.position = Vector3.zero;
		
		Boolean EvenRow;
		
		for (Int32 y = 0; y < MapSize.y; y++)
		{
			// Even rows start at x = 0, and the other rows move right by half a hex.
			EvenRow = y % 2 == 0;
			if (EvenRow) 
			{
				for (Int32 x = 0; x < MapSize.x; x++)
				{
					GameObject MapHex = (GameObject)UnityEngine.Object.Instantiate(HexGrid,
					                                                               Vector3.zero,
					                                                               Quaternion.identity);
					MapHex.transform.position = new Vector3(x * HexSize.x,
					                                        0,
					                                        y * HexExt.y * 1.5f);							
					// The three GridPosition values always sum to zero. x is shifted left by y/2,
					// which is integer division, so adding 0.1 before rounding leaves it
					// unchanged. For example, x 3 and y 4 give (1, 4, -5).
					if (y > 1) 
						((FX_HexInfo)MapHex.GetComponent(typeof(FX_HexInfo))).GridPosition = new Vector3(x - Mathf.Round((y/2) + 0.1f),
						                                                            y, 
						                                                            -((x - Mathf.Round((y/2) + 0.1f)) + y));					
					
					else 
						((FX_HexInfo)MapHex.GetComponent(typeof(FX_HexInfo))).GridPosition = new Vector3(x, 
						                                                            y,
						                                                            -x);
					MapHex.transform.parent = HexMap.transform;
				}
			}
			
			else if (KeepSymmetrical) 
			{
				// Symmetrical odd rows get one hex fewer. With MapSize.x 5 they hold 4 hexes
				// starting at HexExt.x, which sits half a hex in from each side of the even rows.
				for (Int32 x = 0; x < MapSize.x - 1; x++)
				{
					GameObject MapHex = (GameObject)UnityEngine.Object.Instantiate(HexGrid,
					                                                               Vector3.zero,
					                                                               Quaternion.identity);
					MapHex.transform.position = new Vector3((x * HexSize.x) + HexExt.x,
					                                        0,
					                                        y * HexExt.y * 1.5f);						
					
					// Row 1 uses the unshifted form, so x 0 gives (0, 1, -1). From row 3 on, x is
					// shifted by y/2.
					if (y > 2) 
						((FX_HexInfo)MapHex.GetComponent(typeof(FX_HexInfo))).GridPosition = new Vector3(x - Mathf.Round((y/2) + 0.1f), 
						                                                            y, 
						                                                            -((x - Mathf.Round((y/2) + 0.1f)) + y));						
					
					else ((FX_HexInfo)MapHex.GetComponent(typeof(FX_HexInfo))).GridPosition = new Vector3(x,
					                                                                                y, 
					                                                                                -(x+y));
					MapHex.transform.parent = HexMap.transform;
				}
			}
			
			else 
			{
				for (Int32 x = 0; x < MapSize.x; x++)
				{
					GameObject MapHex = (GameObject)UnityEngine.Object.Instantiate(HexGrid,
					                                                               Vector3.zero,
					                                                               Quaternion.identity);
					MapHex.transform.position = new Vector3((x * HexSize.x) + HexExt.x,
					                                        0,
					                                        y * HexExt.y * 1.5f);						
					
					if (y > 2) 
						((FX_HexInfo)MapHex.GetComponent(typeof(FX_HexInfo))).GridPosition = new Vector3(x - Mathf.Round((y/2) + 0.1f),
						                                                            y, 
						                                                            -((x - Mathf.Round((y/2) + 0.1f)) + y));						
					
					else ((FX_HexInfo)MapHex.GetComponent(typeof(FX_HexInfo))).GridPosition = new Vector3(x,
					                                                                                y, 
					                                                                                -(x+y));
					MapHex.transform.parent = HexMap.transform;
				}
			}
		}
	}

	public void Update()
	{
		// Cached once, so picking and the camera update read the same pointer position within a
		// frame.
		MousePos = Input.mousePosition;
		MousePosition();
		CalculateDistance();
		if (EnableWrapping) UpdateCameraW();
		else UpdateCamera();
	}

	public void UpdateCamera()
	{
		// Viewport coordinates run from 0 to 1, so a pointer at or past a screen edge sets the
		// move direction. Screen height maps to world z.
		pos = Cam1.ScreenToViewportPoint(MousePos);
		
		if (pos.x >= 1) 
		{
			pos.x = 1;
			MoveVector.x = 1;
		}
		
		else if (pos.x <= 0) 
		{
			pos.x = 0;
			MoveVector.x = -1;
		}
		
		else MoveVector.x = 0;
		
		if (pos.y >= 1) 
		{
			pos.y = 1;
			MoveVector.z = 1;
		}
		
		else if (pos.y <= 0) 
		{
			pos.y = 0;
			MoveVector.z = -1;
		}
		
		else MoveVector.z = 0;
		
		// Moving in world space keeps the motion level whatever pitch CameraAngle gives the
		// camera.
		Cam1T.Translate(MoveVector * CameraSpeed * Time.deltaTime, Space.World);
	}

	public void UpdateCameraW()
	{		
		pos = Cam1.ScreenToViewportPoint(MousePos);
		
		if (pos.x >= 1)
		{
			pos.x = 1;
			MoveVector.x = 1;
			// Cam1Lead records whether Cam1 is the camera further along the scroll direction. It
			// decides on which side of Cam1 Cam2 is placed below.
			if (Cam1T.position.x > Cam2T.position.x) Cam1Lead = true;
			else Cam1Lead = false;
			
			// A camera past this x jumps one map width behind its partner. For example, MapSize.x
			// 10 and HexExt.x 0.5 put the limit at 14.9.
			if (Cam1T.position.x >= MapSize.x * HexExt.x * 2.98f)
			{
				Vector3 position = Cam1T.position;
				position.x = Cam2T.position.x - CamOffset.x;
				Cam1T.position = position;
				Cam1Lead = false;
			}
			if (Cam2T.position.x >= MapSize.x * HexExt.x * 2.98f)
			{
				Vector3 position = Cam2T.position;
				position.x = Cam1T.position.x - CamOffset.x;
				Cam2T.position = position;
				Cam1Lead = true;
			}
			// The jump checks run first, so Cam1Lead already reflects any jump when Cam2 is placed
			// here.
			if (Cam1Lead)
			{
				Vector3 position = Cam2T.position;
				position.x = Cam1T.position.x - (CamOffset.x - ((1-HexSize.x)*0.5f));
				Cam2T.position = position;
			}
			else
			{ 
				Vector3 position = Cam2T.position;
				position.x = Cam1T.position.x + CamOffset.x;
				Cam2T.position = position;
			}
		}
		else if (pos.x <= 0)
		{
			pos.x = 0;
			MoveVector.x = -1;
			if (Cam1T.position.x > Cam2T.position.x) Cam1Lead = false;
			else Cam1Lead = true;
			
			// The left-side limit mirrors the right one with a smaller factor. With the same
			// numbers it is -4.9.
			if (Cam1T.position.x <= -(MapSize.x * HexExt.x * 0.98f))
			{
				Vector3 position = Cam1T.position;
				position.x = Cam2T.position.x + CamOffset.x;
				Cam1T.position = position;
				Cam1Lead = false;
			}
			if (Cam2T.position.x <= -(MapSize.x * HexExt.x * 0.98f))
			{
				Vector3 position = Cam2T.position;
				position.x = Cam1T.position.x + CamOffset.x;
				Cam2T.position = position;
				Cam1Lead = true;
			}
			if (Cam1Lead) 
			{
				Vector3 position = Cam2T.position;
				position.x = Cam1T.position.x + (CamOffset.x - ((1-HexSize.x)*0.5f));
				Cam2T.position = position;
			}		
			else
			{ 
				Vector3 position = Cam2T.position;
				position.x = Cam1T.position.x - CamOffset.x;
				Cam2T.position = position;
			}
		}
		else MoveVector.x = 0;
		
		// Vertical scrolling has no wrap handling: only Cam1 moves, and Cam2 copies its y and z
		// below.
		if (pos.y >= 1) 
		{
			pos.y = 1;
			MoveVector.z = 1;
		}
		else if (pos.y <= 0) 
		{
			pos.y = 0;
			MoveVector.z = -1;
		}
		else MoveVector.z = 0;
		
		Cam1T.Translate(MoveVector * CameraSpeed * Time.deltaTime, Space.World);
		
		{
			// Cam2 differs from Cam1 only on x, so the two views stay level in height and depth.
			Vector3 position = Cam2T.position;
			position.y = Cam1T.position.y;
			position.z = Cam1T.position.z;
			Cam2T.position = position;
		}
	}

	public void MousePosition() 
	{
		Ray ray = Cam1.ScreenPointToRay(MousePos);		
		// Cam2 is raycast only when wrapping is on, since only then does it exist. A hit through
		// Cam2 overwrites GoToHex from the Cam1 raycast.
		if (Physics.Raycast(ray, out MouseHex, 100)) 
		{
			GoToHex = ((FX_HexInfo)MouseHex.collider.GetComponent(typeof(FX_HexInfo))).GridPosition;
			// A click moves the single selection: the old hex is reset to white and unflagged, and
			// the new one turns blue and becomes the distance origin.
			if (Input.GetMouseButtonDown(0))
			{
				if (SelectedHex != null) 
				{
					SelectedHex.renderer.material.color = Color.white;
					((FX_HexInfo)SelectedHex.GetComponent(typeof(FX_HexInfo))).IsSelected = false;
				}
				SelectedHex = MouseHex.collider.gameObject;
				SelectedHex.renderer.material.color = Color.blue;
				((FX_HexInfo)SelectedHex.GetComponent(typeof(FX_HexInfo))).IsSelected = true;
				CurrentHex = GoToHex;
			}
		}
		
		if (EnableWrapping) 
		{
			ray = Cam2.ScreenPointToRay(MousePos);
			if (Physics.Raycast(ray, out MouseHex, 100)) 
			{
				GoToHex = ((FX_HexInfo)MouseHex.collider.GetComponent(typeof(FX_HexInfo))).GridPosition;
				if (Input.GetMouseButtonDown(0)) 
				{
					if (SelectedHex != null) 
					{
						SelectedHex.renderer.material.color = Color.white;
						((FX_HexInfo)SelectedHex.GetComponent(typeof(FX_HexInfo))).IsSelected = false;
					}
					SelectedHex = MouseHex.collider.gameObject;
					SelectedHex.renderer.material.color = Color.blue;
					((FX_HexInfo)SelectedHex.GetComponent(typeof(FX_HexInfo))).IsSelected = true; 
					CurrentHex = GoToHex;
				}
			}
		}
	}

	public void CalculateDistance() 
	{
		Single dx = Mathf.Abs(GoToHex.x - CurrentHex.x);
		Single dy = Mathf.Abs(GoToHex.y - CurrentHex.y);
		Single dz = Mathf.Abs(GoToHex.z - CurrentHex.z);
		
		// The largest axis difference between the two GridPositions, truncated to an integer.
		Int32 distNoWrap = (Int32)Mathf.Max(dx,dy,dz);
		// For example, CurrentHex (0,0,0), GoToHex (2,1,-3) and MapSize.x 10 give distNoWrap 3,
		// distToWrap |3 - 11| = 8, and Distance 3.
		Int32 distToWrap = (Int32)Mathf.Abs(distNoWrap - Mathf.Abs(MapSize.x + dy));
		
		// Without wrapping, the direct distance is always used.
		if (distNoWrap == distToWrap || !EnableWrapping) Distance = distNoWrap;
		else Distance = Mathf.Min(distNoWrap, distToWrap);
	}

	public void OnGUI()
	{
		GUI.Label(new Rect(20,0,100,20), GoToHex.ToString());
		// The custom format prints the literal text before the digit, so 3 becomes "Distance: 3".
		GUI.Label(new Rect(20,30,100,20), Distance.ToString("Distance: 0"));
	}
}
