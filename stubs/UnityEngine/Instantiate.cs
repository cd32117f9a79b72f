// Stands in for the engine's Object.Instantiate: a deep copy of an object tree whose references
// into the copied tree point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// Copies the GameObject (or the component's GameObject) with its children; the copy root
        /// is named "name(Clone)" and gets Awake once complete and active.
        /// </summary>
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            GameObject copy;
            Engine.deferAwake++;
            try
            {
                copy = CopyTree(source, map, sources);
                foreach (Component component in sources)
                {
                    CopyFields(component, (Component)map[component], map);
                }
                copy.name = source.name + "(Clone)";
                if (parent != null)
                {
                    copy.transform.SetParent(parent, false);
                }
                else
                {
                    copy.transform.localPosition = source.transform.position;
                }
            }
            finally
            {
                Engine.deferAwake--;
            }
            if (Engine.deferAwake == 0 && copy.activeInHierarchy)
            {
                Engine.ActiveChanged(copy, true);
            }
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<Component> sources)
        {
            Transform from = source.transform;
            GameObject copy = new GameObject(source.name, from is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = source.tag;
            copy.active = source.active;
            Transform to = copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform rect)
            {
                ((RectTransform)to).sizeDelta = rect.sizeDelta;
            }
            map[source] = copy;
            map[from] = to;
            foreach (Component component in source.components)
            {
                if (component is Transform)
                {
                    continue;
                }
                Component made = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
                if (made is MonoBehaviour behaviour)
                {
                    Engine.behaviours.Add(behaviour);
                }
                map[component] = made;
                sources.Add(component);
            }
            foreach (Transform child in from.children)
            {
                Transform childCopy = CopyTree(child.gameObject, map, sources).transform;
                childCopy.parentTransform = to;
                to.children.Add(childCopy);
            }
            return copy;
        }

        /// <summary>
        /// The engine's own components: every field not marked NonSerialized. Scripts: public
        /// fields and [SerializeField] ones of serializable types, through the base types.
        /// </summary>
        private static void CopyFields(Component source, Component copy, Dictionary<object, object> map)
        {
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                bool engine = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute)))
                    {
                        continue;
                    }
                    if (!engine && (field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField))) || !Serializable(field.FieldType)))
                    {
                        continue;
                    }
                    field.SetValue(copy, CopyValue(field.GetValue(source), map));
                }
            }
        }

        private static bool Serializable(Type type)
        {
            if (type.IsArray)
            {
                // Arrays of arrays pass this check, since only the outer rank is tested, unlike
                // Unity, which does not serialize nested arrays.
                return type.GetArrayRank() == 1 && Serializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(type.GetGenericArguments()[0]);
            }
            // Any struct passes here, so its fields are copied even without [Serializable], unlike
            // Unity, which serializes a custom struct field only when its type has that attribute.
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
                || typeof(UnityEventBase).IsAssignableFrom(type) || PlainSerializable(type);
        }

        private static bool PlainSerializable(Type type)
        {
            return type.IsClass && !type.IsAbstract && type.Assembly != typeof(object).Assembly && type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (map.TryGetValue(value, out object mapped))
            {
                return mapped;
            }
            switch (value)
            {
                case Object _:
                    return value;
                case UnityEventBase unityEvent:
                    return unityEvent.CloneFor(map);
                case Array array:
                    Array arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    }
                    return arrayCopy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(CopyValue(item, map));
                    }
                    return listCopy;
            }
            // A plain serializable class is copied only one level deep here, so objects it refers
            // to stay shared with the original, unlike Unity, which serializes such classes by
            // value all the way down.
            return PlainSerializable(value.GetType()) ? memberwiseClone.Invoke(value, null) : value;
        }
    }
}
