// Stand-in for UnityEngine.Object: Unity's fake null, names, Instantiate, Destroy and the Find* scans.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		internal string m_Name = "";

		public string name
		{
			get { return this is Component c && (object)c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
			set
			{
				if (this is Component c && (object)c.m_GameObject != null)
				{
					c.m_GameObject.m_Name = value;
				}
				else
				{
					m_Name = value;
				}
			}
		}

		internal static bool IsAlive(Object in_Object)
		{
			return (object)in_Object != null && !in_Object.m_Destroyed;
		}

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object in_A, Object in_B)
		{
			bool aNull = !IsAlive(in_A);
			bool bNull = !IsAlive(in_B);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(in_A, in_B);
		}

		public static bool operator !=(Object in_A, Object in_B)
		{
			return !(in_A == in_B);
		}

		public static implicit operator bool(Object in_Object)
		{
			return IsAlive(in_Object);
		}

		public override bool Equals(object in_Other)
		{
			if (in_Other is Object other)
			{
				return this == other;
			}
			return in_Other == null && m_Destroyed;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			// The type part is the short class name here, such as "Player (GameObject)"; Unity
			// gives the namespace-qualified name, such as "Player (UnityEngine.GameObject)".
			return name + " (" + GetType().Name + ")";
		}

		public static T Instantiate<T>(T in_Original) where T : Object
		{
			return (T)Cloner.Clone(in_Original, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T in_Original, Vector3 in_Position, Quaternion in_Rotation) where T : Object
		{
			return (T)Cloner.Clone(in_Original, true, in_Position, in_Rotation);
		}

		public static Object Instantiate(Object in_Original)
		{
			return Cloner.Clone(in_Original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object in_Original, Vector3 in_Position, Quaternion in_Rotation)
		{
			return Cloner.Clone(in_Original, true, in_Position, in_Rotation);
		}

		// Takes effect at the end of the frame (or after in_Time seconds of scaled time).
		public static void Destroy(Object in_Object, float in_Time = 0f)
		{
			if (!IsAlive(in_Object))
			{
				return;
			}
			if (in_Time > 0f)
			{
				Host.g_DelayedDestroys.Add(new KeyValuePair<Object, double>(in_Object, Time.g_Time + in_Time));
			}
			else
			{
				Host.g_DestroyQueue.Add(in_Object);
			}
		}

		public static void DestroyImmediate(Object in_Object)
		{
			Lifecycle.DestroyNow(in_Object);
		}

		public static void DontDestroyOnLoad(Object in_Object)
		{
			GameObject go = in_Object as GameObject ?? (in_Object as Component)?.gameObject;
			if (IsAlive(go))
			{
				// For an object under a parent, this stub marks its hierarchy's root to survive
				// scene loads. Unity instead only logs a warning for a non-root object and keeps
				// nothing.
				go.transform.root.gameObject.m_DontDestroyOnLoad = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type in_Type)
		{
			List<Object> found = Find(in_Type, true);
			return found.Count > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return Find(typeof(T), false).ConvertAll(o => (T)o).ToArray();
		}

		public static Object[] FindObjectsOfType(Type in_Type)
		{
			return Find(in_Type, false).ToArray();
		}

		// Live scene objects only: active in the hierarchy, never assets (prefabs).
		private static List<Object> Find(Type in_Type, bool in_FirstOnly)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in Host.g_GameObjects)
			{
				if (!Lifecycle.IsLive(go))
				{
					continue;
				}
				if (in_Type.IsInstanceOfType(go))
				{
					result.Add(go);
				}
				foreach (Component c in go.m_Components)
				{
					if (in_Type.IsInstanceOfType(c) && !c.m_Destroyed)
					{
						result.Add(c);
					}
				}
				if (in_FirstOnly && result.Count > 0)
				{
					break;
				}
			}
			return result;
		}
	}

	// Instantiate: clones a hierarchy with its components, copies the fields Unity serializes and points
	// references inside the original hierarchy at their clones.
	internal static class Cloner
	{
		private const int c_MaxDepth = 10;

		internal static Object Clone(Object in_Original, bool in_Place, Vector3 in_Position, Quaternion in_Rotation)
		{
			if (!Object.IsAlive(in_Original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject source = in_Original as GameObject ?? (in_Original as Component)?.gameObject;
			if ((object)source == null)
			{
				Object copy = (Object)NewInstance(in_Original.GetType());
				map[in_Original] = copy;
				CopyFields(in_Original, copy, map, 0);
				copy.m_Name = in_Original.m_Name + "(Clone)";
				return copy;
			}
			GameObject root = CloneHierarchy(source, map);
			foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, map, 0);
				}
			}
			root.m_Name = source.m_Name + "(Clone)";
			root.m_Transform.m_LocalPosition = in_Place ? in_Position : source.m_Transform.position;
			root.m_Transform.m_LocalRotation = in_Place ? in_Rotation : source.m_Transform.rotation;
			Lifecycle.Activate(new[] { root });
			return map[in_Original];
		}

		private static GameObject CloneHierarchy(GameObject in_Source, Dictionary<Object, Object> in_Map)
		{
			GameObject go = new GameObject(in_Source.m_Name);
			go.layer = in_Source.layer;
			go.tag = in_Source.tag;
			go.m_ActiveSelf = in_Source.m_ActiveSelf;
			go.prefabSource = in_Source.prefabSource ?? in_Source;
			Transform sourceTransform = in_Source.m_Transform;
			if (sourceTransform is RectTransform sourceRect)
			{
				RectTransform rect = new RectTransform();
				go.m_Transform.ReplaceWith(rect);
				rect.m_SizeDelta = sourceRect.m_SizeDelta;
				rect.m_Pivot = sourceRect.m_Pivot;
			}
			go.m_Transform.m_LocalPosition = sourceTransform.m_LocalPosition;
			go.m_Transform.m_LocalRotation = sourceTransform.m_LocalRotation;
			go.m_Transform.m_LocalScale = sourceTransform.m_LocalScale;
			in_Map[in_Source] = go;
			in_Map[sourceTransform] = go.m_Transform;
			foreach (Component component in in_Source.m_Components)
			{
				if (component is Transform)
				{
					continue;
				}
				Component copy = (Component)NewInstance(component.GetType());
				go.Attach(copy);
				if (copy is Behaviour behaviour)
				{
					behaviour.m_Enabled = ((Behaviour)component).m_Enabled;
				}
				if (copy is MonoBehaviour monoBehaviour && !go.m_IsAsset)
				{
					Host.g_Behaviours.Add(monoBehaviour);
				}
				in_Map[component] = copy;
			}
			foreach (Transform child in sourceTransform.m_Children)
			{
				GameObject childCopy = CloneHierarchy(child.m_GameObject, in_Map);
				childCopy.m_Transform.m_Parent = go.m_Transform;
				go.m_Transform.m_Children.Add(childCopy.m_Transform);
			}
			return go;
		}

		// Constructs the object so that its field initialisers run.
		private static object NewInstance(Type in_Type)
		{
			if (in_Type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(in_Type, true);
			}
			return RuntimeHelpers.GetUninitializedObject(in_Type);
		}

		private static bool IsCoreType(Type in_Type)
		{
			return in_Type == typeof(object) || in_Type == typeof(Object) || in_Type == typeof(Component) || in_Type == typeof(Behaviour)
				|| in_Type == typeof(MonoBehaviour) || in_Type == typeof(ScriptableObject) || in_Type == typeof(Transform) || in_Type == typeof(RectTransform);
		}

		// Game classes: the fields Unity serializes. Stand-in engine classes: all their fields (their native
		// state), except delegates and collections Unity does not serialize.
		private static void CopyFields(object in_Source, object in_Target, Dictionary<Object, Object> in_Map, int in_Depth)
		{
			for (Type t = in_Source.GetType(); t != null && !IsCoreType(t); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly || !IsSerializableType(field.FieldType))
					{
						continue;
					}
					if (!engine && (field.IsDefined(typeof(NonSerializedAttribute), false) || !(field.IsPublic || HasSerializeField(field))))
					{
						continue;
					}
					field.SetValue(in_Target, CopyValue(field.GetValue(in_Source), in_Map, in_Depth));
				}
			}
		}

		private static bool HasSerializeField(FieldInfo in_Field)
		{
			foreach (object attribute in in_Field.GetCustomAttributes(true))
			{
				if (attribute.GetType().Name == "SerializeFieldAttribute")
				{
					return true;
				}
			}
			return false;
		}

		private static bool IsSerializableType(Type in_Type)
		{
			if (in_Type.IsPrimitive || in_Type.IsEnum || in_Type == typeof(string) || in_Type == typeof(decimal) || typeof(Object).IsAssignableFrom(in_Type))
			{
				return true;
			}
			if (typeof(Delegate).IsAssignableFrom(in_Type))
			{
				return false;
			}
			if (in_Type.IsArray)
			{
				return in_Type.GetArrayRank() == 1 && IsElementType(in_Type.GetElementType());
			}
			if (in_Type.IsGenericType && in_Type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsElementType(in_Type.GetGenericArguments()[0]);
			}
			if (in_Type.Assembly == typeof(Object).Assembly)
			{
				return true;
			}
			if (in_Type.IsInterface || in_Type.IsAbstract || (in_Type.Namespace ?? "").StartsWith("System"))
			{
				return false;
			}
			return in_Type.IsDefined(typeof(SerializableAttribute), false);
		}

		private static bool IsElementType(Type in_Type)
		{
			return !in_Type.IsArray && !(in_Type.IsGenericType && in_Type.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(in_Type);
		}

		private static object CopyValue(object in_Value, Dictionary<Object, Object> in_Map, int in_Depth)
		{
			if (in_Value == null)
			{
				return null;
			}
			if (in_Value is Object unityObject)
			{
				return in_Map.TryGetValue(unityObject, out Object clone) ? clone : unityObject;
			}
			Type type = in_Value.GetType();
			if (type.IsValueType || in_Value is string)
			{
				return in_Value;
			}
			if (in_Value is Array array)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), in_Map, in_Depth), i);
				}
				return copy;
			}
			if (in_Value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in list)
				{
					copy.Add(CopyValue(item, in_Map, in_Depth));
				}
				return copy;
			}
			if (in_Depth >= c_MaxDepth)
			{
				return null;
			}
			object instance = NewInstance(type);
			CopyFields(in_Value, instance, in_Map, in_Depth + 1);
			return instance;
		}
	}
}
