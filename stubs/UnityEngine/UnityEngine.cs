// A stand-in for the Unity engine, which cannot run here: only the members that src/ and example/ call, each
// working on the values it is given. The scene is the list GameObject.Scene; there is no renderer, physics
// engine or player loop, and example/ plays the frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector2
	{
		public Single x;
		public Single y;

		public Vector2(Single x, Single y)
		{
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector2(Vector3 v)
		{
			return new Vector2(v.x, v.y);
		}

		public static implicit operator Vector3(Vector2 v)
		{
			return new Vector3(v.x, v.y, 0);
		}
	}

	public struct Vector3
	{
		public static readonly Vector3 zero = new Vector3(0, 0, 0);
		public Single x;
		public Single y;
		public Single z;

		public Vector3(Single x, Single y, Single z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator *(Vector3 v, Single d)
		{
			return new Vector3(v.x * d, v.y * d, v.z * d);
		}

		public override String ToString()
		{
			return String.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	// Holds the Euler angles that it was made from; nothing here turns one rotation by another.
	public struct Quaternion
	{
		public static readonly Quaternion identity = new Quaternion();
		internal Vector3 eulerAngles;
	}

	public struct Color
	{
		public static readonly Color white = new Color(1, 1, 1, 1);
		public static readonly Color red = new Color(1, 0, 0, 1);
		public static readonly Color blue = new Color(0, 0, 1, 1);
		public Single r;
		public Single g;
		public Single b;
		public Single a;

		public Color(Single r, Single g, Single b, Single a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public override String ToString()
		{
			return String.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public struct Rect
	{
		public Single x;
		public Single y;
		public Single width;
		public Single height;

		public Rect(Single x, Single y, Single width, Single height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 extents
		{
			get { return size * 0.5f; }
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction * (1 / (Single)Math.Sqrt(direction.x * direction.x + direction.y * direction.y + direction.z * direction.z));
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public enum Space
	{
		World
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		Depth = 3
	}

	public static class Mathf
	{
		public static Single Abs(Single f)
		{
			return Math.Abs(f);
		}

		public static Single Max(params Single[] values)
		{
			return values.Max();
		}

		public static Int32 Min(Int32 a, Int32 b)
		{
			return Math.Min(a, b);
		}

		public static Single Round(Single f)
		{
			return (Single)Math.Round(f);
		}
	}

	public class Object
	{
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name + "(Clone)");
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Component component in source.components)
			{
				if (component is Transform) continue;
				Component clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				// Each copy gets its own material, so that colouring one colours no other.
				Renderer renderer = clone as Renderer;
				if (renderer != null) renderer.material = new Material { color = renderer.material.color };
				copy.components.Add(clone);
			}
			return copy;
		}

		public static void Destroy(Object obj)
		{
			GameObject.Scene.Remove((GameObject)obj);
		}
	}

	public class GameObject : Object
	{
		// Every GameObject made and not destroyed; a prefab is taken out of it by whoever builds it.
		public static readonly List<GameObject> Scene = new List<GameObject>();
		public String name;
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(String name)
		{
			this.name = name;
			transform = (Transform)AddComponent(typeof(Transform));
			Scene.Add(this);
		}

		public Renderer renderer
		{
			get { return (Renderer)GetComponent(typeof(Renderer)); }
		}

		public Collider collider
		{
			get { return (Collider)GetComponent(typeof(Collider)); }
		}

		public Component AddComponent(Type componentType)
		{
			Component component = (Component)Activator.CreateInstance(componentType);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public Component GetComponent(Type type)
		{
			return components.Find(type.IsInstanceOfType);
		}

		// Calls the method of that name on each MonoBehaviour of the object that has one.
		public void SendMessage(String methodName)
		{
			foreach (Component component in components.ToArray())
			{
				MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (component is MonoBehaviour && method != null) method.Invoke(component, null);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class GUILayer : Behaviour
	{
	}

	// Positions are world positions: the parent is kept, and nothing here moves a parent.
	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
		public Transform parent;

		public Vector3 localEulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation.eulerAngles = value; }
		}

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position = new Vector3(position.x + translation.x, position.y + translation.y, position.z + translation.z);
		}
	}

	public class Material
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class Collider : Component
	{
		public Vector3 size;

		public Bounds bounds
		{
			get { return new Bounds(transform.position, size); }
		}
	}

	public class BoxCollider : Collider
	{
	}

	public class Camera : Behaviour
	{
		public Single fieldOfView = 60;
		public Single depth;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			// The pixel's direction in the camera's own space, then turned by z, x and y in that order, as Unity
			// turns: a positive x angle tilts the view down.
			Single tan = (Single)Math.Tan(fieldOfView * Math.PI / 360);
			Vector3 d = new Vector3((2 * position.x / Screen.width - 1) * tan * Screen.width / Screen.height, (2 * position.y / Screen.height - 1) * tan, 1);
			Vector3 angles = transform.localEulerAngles;
			Turn(ref d.x, ref d.y, angles.z);
			Turn(ref d.y, ref d.z, angles.x);
			Turn(ref d.z, ref d.x, angles.y);
			return new Ray(transform.position, d);
		}

		private static void Turn(ref Single a, ref Single b, Single degrees)
		{
			Single cos = (Single)Math.Cos(degrees * Math.PI / 180);
			Single sin = (Single)Math.Sin(degrees * Math.PI / 180);
			Single a0 = a;
			a = a0 * cos - b * sin;
			b = a0 * sin + b * cos;
		}
	}

	public static class Screen
	{
		public const Int32 width = 800;
		public const Int32 height = 600;
	}

	public static class Physics
	{
		// The nearest collider whose box the ray enters within maxDistance.
		public static Boolean Raycast(Ray ray, out RaycastHit hitInfo, Single maxDistance)
		{
			hitInfo = new RaycastHit();
			foreach (GameObject obj in GameObject.Scene)
			{
				Collider collider = obj.collider;
				if (collider == null) continue;
				Bounds box = collider.bounds;
				Single near = 0;
				Single far = maxDistance;
				Slab(ray.origin.x, ray.direction.x, box.center.x, box.extents.x, ref near, ref far);
				Slab(ray.origin.y, ray.direction.y, box.center.y, box.extents.y, ref near, ref far);
				Slab(ray.origin.z, ray.direction.z, box.center.z, box.extents.z, ref near, ref far);
				if (near <= far)
				{
					hitInfo.collider = collider;
					maxDistance = near;
				}
			}
			return hitInfo.collider != null;
		}

		private static void Slab(Single origin, Single direction, Single center, Single extent, ref Single near, ref Single far)
		{
			// A ray along the slab's faces enters it nowhere, or everywhere.
			if (direction == 0)
			{
				if (Math.Abs(origin - center) > extent) far = Single.NegativeInfinity;
				return;
			}
			Single t1 = (center - extent - origin) / direction;
			Single t2 = (center + extent - origin) / direction;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
		}
	}

	public static class Input
	{
		// Fed by whoever plays the frames.
		public static Vector3 mousePosition;
		public static Boolean leftButtonDown;

		public static Boolean GetMouseButtonDown(Int32 button)
		{
			return button == 0 && leftButtonDown;
		}
	}

	public static class Time
	{
		public const Single deltaTime = 0.02f;
	}

	public static class GUI
	{
		// The stand-in's screen is standard output: a label is one line.
		public static void Label(Rect position, String text)
		{
			Console.WriteLine(text);
		}
	}
}
