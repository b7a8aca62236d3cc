// Stand-in for the Unity engine (UnityEngine): not Unity's code. It holds only the members that the
// game's scripts call, written from those calls, and what the host in example/ needs to run a scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => ReferenceEquals(this, other);
		public override int GetHashCode() => base.GetHashCode();

		// The copy gets its own object with copies of the original's components, and wakes.
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
			foreach (Component part in source.components.Skip(1))
			{
				var clone = (Component)part.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			foreach (MonoBehaviour behaviour in copy.components.OfType<MonoBehaviour>())
			{
				behaviour.Run("Awake");
			}
			return original is GameObject ? copy as T : copy.GetComponent(original.GetType()) as T;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Instantiate(original);

		public static void Destroy(Object obj)
		{
			var gameObject = (GameObject)obj;
			foreach (Transform child in gameObject.transform.children.ToList())
			{
				Destroy(child.gameObject);
			}
			gameObject.destroyed = true;
			gameObject.components.ForEach(c => c.destroyed = true);
			SceneManager.objects.Remove(gameObject);
		}

		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		bool active = true;
		internal bool kept;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			AddComponent(typeof(Transform));
			SceneManager.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => active = value;

		// For the host, which puts the scene's parts together.
		public Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		internal Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>() =>
			components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

		public static GameObject FindGameObjectWithTag(string tag) =>
			SceneManager.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
	}

	public class Transform : Component
	{
		public Transform parent { get; private set; }
		internal readonly List<Transform> children = new List<Transform>();

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			parent?.children.Remove(this);
			parent = newParent;
			newParent?.children.Add(this);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public bool started;

		// A coroutine runs to its end at once, the ones it yields included.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			while (routine.MoveNext())
			{
				if (routine.Current is IEnumerator inner)
				{
					StartCoroutine(inner);
				}
			}
			return new Coroutine();
		}

		// Coroutines end as they start, so none is left to stop.
		public void StopAllCoroutines()
		{
		}

		// For the host: calls Awake, Start or Update where the script has it. As in Unity, an
		// exception is logged and the frame goes on.
		public void Run(string message)
		{
			MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				method?.Invoke(this, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log("Exception in " + GetType().Name + "." + message + ": " + e.InnerException);
			}
		}
	}

	public class Coroutine
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}
}
