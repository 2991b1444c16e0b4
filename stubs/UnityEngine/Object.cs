// Stand-in for Unity 3's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform); not the engine. Only what the game's scripts and the example call, with the
// engine's activation, Awake and Instantiate semantics. Parenting is translation only.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string mName = "";

		public virtual string name
		{
			get { return mName; }
			set { mName = value; }
		}

		public static Object Instantiate(Object original)
		{
			return Instantiate(original, ((GameObject)original).transform.position, Quaternion.identity);
		}

		/// <summary>
		/// Copies a GameObject (a prefab asset or a live one) into the current scene: each component's
		/// public fields are copied, and the copy wakes at once when active.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name + "(Clone)");
			copy.tag = source.tag;
			copy.transform.position = position;
			foreach (Component component in source.mComponents)
			{
				Component clone = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
				foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					field.SetValue(clone, field.GetValue(component));
				}
				if (component is Behaviour)
				{
					((Behaviour)clone).mEnabled = ((Behaviour)component).mEnabled;
				}
			}
			copy.mActive = source.mActive;
			if (copy.mActive && !Engine.mBuilding)
			{
				copy.Wake();
			}
			return copy;
		}

		/// <summary>
		/// The scripts destroy components only; a destroyed one gets no more callbacks.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Component component = (Component)obj;
			component.mDestroyed = true;
			component.gameObject.mComponents.Remove(component);
		}
	}

	public class GameObject : Object
	{
		internal List<Component> mComponents = new List<Component>();
		internal bool mActive = true;
		internal bool mIsAsset;
		private Transform mTransform = new Transform();

		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			mTransform.mGameObject = this;
			Engine.mObjects.Add(this);
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return mTransform; }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public bool active
		{
			get { return mActive; }
			set { SetActive(value); }
		}

		public void SetActiveRecursively(bool state)
		{
			SetActive(state);
			foreach (Transform child in mTransform.mChildren.ToArray())
			{
				child.gameObject.SetActiveRecursively(state);
			}
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in mComponents)
			{
				if (component is T)
				{
					return (T)component;
				}
			}
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			T component = (T)Attach(Activator.CreateInstance<T>());
			if (mActive && !mIsAsset && !Engine.mBuilding)
			{
				Wake();
			}
			return component;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.mObjects.FindAll(delegate(GameObject go) { return go.mActive && go.tag == tag; }).ToArray();
		}

		internal Component Attach(Component component)
		{
			component.mGameObject = this;
			mComponents.Add(component);
			return component;
		}

		/// <summary>
		/// Activation: Awake on each component that never had it, then OnEnable on enabled scripts.
		/// </summary>
		internal void Wake()
		{
			foreach (Component component in mComponents.ToArray())
			{
				if (!component.mAwoken)
				{
					component.mAwoken = true;
					Engine.Call(component, "Awake");
				}
				if (mActive && component is Behaviour && ((Behaviour)component).mEnabled)
				{
					Engine.Call(component, "OnEnable");
				}
			}
		}

		private void SetActive(bool state)
		{
			if (mActive == state)
			{
				return;
			}
			mActive = state;
			if (mIsAsset || Engine.mBuilding)
			{
				return;
			}
			if (state)
			{
				Wake();
				return;
			}
			foreach (Component component in mComponents.ToArray())
			{
				if (component.mAwoken && component is Behaviour && ((Behaviour)component).mEnabled)
				{
					Engine.Call(component, "OnDisable");
				}
			}
		}
	}

	public class Component : Object
	{
		internal GameObject mGameObject;
		internal bool mAwoken;
		internal bool mDestroyed;

		public GameObject gameObject
		{
			get { return mGameObject; }
		}

		public Transform transform
		{
			get { return mGameObject.transform; }
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public override string name
		{
			get { return mGameObject.name; }
			set { mGameObject.name = value; }
		}

		public T GetComponent<T>() where T : Component
		{
			return mGameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value)
				{
					return;
				}
				mEnabled = value;
				if (mAwoken && gameObject.mActive && !gameObject.mIsAsset)
				{
					Engine.Call(this, value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mStarted;
	}

	public class Transform : Component
	{
		private Vector3 mLocalPosition;
		private Transform mParent;
		internal List<Transform> mChildren = new List<Transform>();

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.position + mLocalPosition; }
			set { mLocalPosition = mParent == null ? value : value - mParent.position; }
		}

		/// <summary>
		/// Setting the parent keeps the world position; children follow the parent's moves and
		/// SetActiveRecursively.
		/// </summary>
		public Transform parent
		{
			get { return mParent; }
			set
			{
				Vector3 world = position;
				if (mParent != null)
				{
					mParent.mChildren.Remove(this);
				}
				mParent = value;
				if (mParent != null)
				{
					mParent.mChildren.Add(this);
				}
				position = world;
			}
		}

		public void Translate(Vector3 translation)
		{
			position += translation;
		}

		/// <summary>
		/// Rotations are not kept, so a direction stays as it is.
		/// </summary>
		public Vector3 TransformDirection(Vector3 direction)
		{
			return direction;
		}
	}
}
