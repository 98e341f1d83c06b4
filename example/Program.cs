// Does the engine's part for the scripts in src/: builds the scene that the editor would hold, calls Awake and
// Start, then plays one frame for each line of standard input, "X Y" or "X Y click" (the mouse in pixels, y up).
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
	private static GameObject Hovered;

	public static void Main(String[] args)
	{
		Build(args);
		String line;
		while ((line = Console.ReadLine()) != null)
		{
			String[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length >= 2) Frame(Single.Parse(words[0]), Single.Parse(words[1]), words.Contains("click"));
		}
	}

	// Arguments: the map's width and height in hexes, then any of wrap, symmetric and distance.
	public static FX_Map_Manager Build(String[] args)
	{
		GameObject.Scene.Clear();
		Hovered = null;
		Camera cam1 = (Camera)new GameObject("Main Camera").AddComponent(typeof(Camera));
		// The HexGrid prefab, a blank placeholder hex. A prefab is an asset, not part of the scene.
		GameObject hexGrid = new GameObject("HexGrid");
		((BoxCollider)hexGrid.AddComponent(typeof(BoxCollider))).size = new Vector3(0.866f, 0.1f, 1);
		hexGrid.AddComponent(typeof(Renderer));
		hexGrid.AddComponent(typeof(FX_HexInfo));
		GameObject.Scene.Remove(hexGrid);
		FX_Map_Manager map = (FX_Map_Manager)new GameObject("Map").AddComponent(typeof(FX_Map_Manager));
		map.Cam1 = cam1;
		map.HexGrid = hexGrid;
		map.MapSize = new Vector2(Single.Parse(args[0]), Single.Parse(args[1]));
		map.EnableWrapping = args.Contains("wrap");
		map.KeepSymmetrical = args.Contains("symmetric");
		if (args.Contains("distance"))
		{
			FX_HexDistance distance = (FX_HexDistance)map.gameObject.AddComponent(typeof(FX_HexDistance));
			distance.Cam1 = cam1;
			distance.Cam2 = (Camera)new GameObject("Camera 2").AddComponent(typeof(Camera));
			distance.Cam2.clearFlags = CameraClearFlags.Depth;
			distance.Cam2.depth = 1;
			distance.Cam2.transform.position = new Vector3(0, map.CameraHeight, map.MapSize.y * 0.25f);
			distance.Cam2.transform.localEulerAngles = new Vector3(map.CameraAngle, 0, 0);
			distance.MapWidth = (Int32)map.MapSize.x;
		}
		map.Awake();
		Send("Start");
		return map;
	}

	// One frame; returns the hex under the mouse, or null.
	public static GameObject Frame(Single x, Single y, Boolean click)
	{
		Input.mousePosition = new Vector3(x, y, 0);
		Input.leftButtonDown = click;
		Send("Update");
		Camera[] cameras = GameObject.Scene.Select(o => (Camera)o.GetComponent(typeof(Camera))).Where(c => c != null).ToArray();
		GameObject over = null;
		foreach (Camera camera in cameras.OrderByDescending(c => c.depth))
		{
			RaycastHit hit;
			if (over == null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, 100)) over = hit.collider.gameObject;
		}
		if (over != Hovered)
		{
			if (Hovered != null) Hovered.SendMessage("OnMouseExit");
			if (over != null) over.SendMessage("OnMouseEnter");
			Hovered = over;
		}
		Send("OnGUI");
		String hex = over == null ? "no hex" : "hex " + ((FX_HexInfo)over.GetComponent(typeof(FX_HexInfo))).GridPosition + " " + over.renderer.material.color;
		Console.WriteLine(String.Join(" ", cameras.Select(c => c.gameObject.name + " " + c.transform.position)) + " | " + hex);
		return over;
	}

	private static void Send(String message)
	{
		foreach (GameObject obj in GameObject.Scene.ToArray()) obj.SendMessage(message);
	}
}
