// Stand-in for Unity's engine API (UnityEngine): what Instantiate copies. Like Unity, only
// serialized fields (public or [SerializeField], not static, readonly, [NonSerialized] or delegates)
// are copied; references to objects inside the cloned hierarchy point at the clones; arrays,
// List<T> and [Serializable] classes are deep-copied; other fields keep their initializer values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> serializedFields = new Dictionary<Type, FieldInfo[]>();

		public static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component) source = ((Component)original).gameObject;
			if (source == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject root = CopyTree(source, null, map, sources);
			root.name = source.name + "(Clone)";
			foreach (Component c in sources) CopyFields(c, map[c], map);
			if (place)
			{
				root.transform.localPosition = position;
				root.transform.localRotation = rotation;
			}
			root.RefreshTree();
			return map[original];
		}

		static GameObject CopyTree(GameObject source, GameObject parent, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject go = new GameObject(source.name);
			go.m_Active = source.m_Active;
			go.tag = source.tag;
			go.layer = source.layer;
			Transform st = source.transform, t = go.transform;
			t.m_LocalPosition = st.m_LocalPosition;
			t.m_LocalRotation = st.m_LocalRotation;
			t.m_LocalScale = st.m_LocalScale;
			if (parent != null) t.Link(parent.transform);
			map[source] = go;
			map[st] = t;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				copy.CopyEngineState(c);
				map[c] = copy;
				sources.Add(c);
			}
			foreach (Transform child in st.children) CopyTree(child.gameObject, go, map, sources);
			return go;
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (FieldInfo f in FieldsOf(source.GetType()))
			{
				object value;
				if (TryCopy(f.GetValue(source), f.FieldType, map, depth, out value)) f.SetValue(target, value);
			}
		}

		/// <summary>
		/// Serialized fields of the type and its bases, stopping at the engine's own object classes,
		/// whose state CopyEngineState carries.
		/// </summary>
		static FieldInfo[] FieldsOf(Type type)
		{
			FieldInfo[] fields;
			if (serializedFields.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && !(t.Namespace == "UnityEngine" && typeof(Object).IsAssignableFrom(t)); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
				}
			}
			fields = list.ToArray();
			serializedFields[type] = fields;
			return fields;
		}

		static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = value;
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object o = value as Object, clone;
				if ((object)o != null && map.TryGetValue(o, out clone)) result = clone;
				return true;
			}
			if (type.IsValueType || type == typeof(string)) return true;
			if (depth > 7) return false;
			// Arrays of arrays and lists of lists are deep-copied here through the recursion;
			// Unity does not serialize nested containers, so such fields keep their initializer
			// values.
			if (type.IsArray && type.GetArrayRank() == 1)
			{
				if (value == null) return true;
				Type elementType = type.GetElementType();
				Array src = (Array)value;
				Array arr = Array.CreateInstance(elementType, src.Length);
				for (int i = 0; i < src.Length; i++)
				{
					object e;
					if (TryCopy(src.GetValue(i), elementType, map, depth + 1, out e)) arr.SetValue(e, i);
				}
				result = arr;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				if (value == null) return true;
				Type elementType = type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					object e;
					list.Add(TryCopy(item, elementType, map, depth + 1, out e) ? e : null);
				}
				result = list;
				return true;
			}
			// A null value stays null here, and the copy takes the value's runtime type. Unity's
			// serializer has no null for such classes: it gives a fresh instance of the declared
			// field type and drops the fields a subclass adds.
			if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false))
			{
				if (value == null) return true;
				Type runtimeType = value.GetType();
				object copy = runtimeType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(runtimeType, true)
					: RuntimeHelpers.GetUninitializedObject(runtimeType);
				CopyFields(value, copy, map, depth + 1);
				result = copy;
				return true;
			}
			return false;
		}
	}
}
