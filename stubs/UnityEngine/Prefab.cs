// Stand-in for Unity's prefab serialization: reads the stand-in's JSON prefab form and clones hierarchies for Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    internal static class Prefab
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

        /// <summary>{ "name", "active", "components": { "Full.Type.Name": { field: value } }, "children": [ ... ] }</summary>
        internal static GameObject Read(string json)
        {
            var fields = new List<(object, JsonElement)>();
            var root = Build(JsonDocument.Parse(json).RootElement, fields);
            foreach (var (target, values) in fields) Fill(target, values, root);
            return root;
        }

        private static GameObject Build(JsonElement e, List<(object, JsonElement)> fields)
        {
            var go = new GameObject(e.GetProperty("name").GetString(), true);
            if (e.TryGetProperty("active", out var active)) go.SetActive(active.GetBoolean());
            if (e.TryGetProperty("components", out var components))
            {
                foreach (var c in components.EnumerateObject())
                {
                    var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(c.Name)).First(t => t != null);
                    fields.Add((go.GetComponent(type) ?? go.AddComponent(type), c.Value));
                }
            }
            if (e.TryGetProperty("children", out var children))
            {
                foreach (var child in children.EnumerateArray()) Build(child, fields).transform.SetParent(go.transform, false);
            }
            return go;
        }

        private static void Fill(object target, JsonElement values, GameObject root)
        {
            foreach (var p in values.EnumerateObject())
            {
                var f = Fields(target.GetType()).First(x => x.Name == p.Name);
                f.SetValue(target, Convert(p.Value, f.FieldType, root));
            }
        }

        private static object Convert(JsonElement value, Type type, GameObject root)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                // References to Unity objects are stored as a path under the root and found with
                // Transform.Find, so they can only point inside this prefab. Unity stores object
                // IDs and can refer to assets outside it.
                var go = root.transform.Find(value.GetString()).gameObject;
                return type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            if (!IsData(type)) return JsonSerializer.Deserialize(value.GetRawText(), type, options);
            var data = Activator.CreateInstance(type);
            Fill(data, value, root);
            return data;
        }

        /// <summary>A [Serializable] class of the game's own, copied by value.</summary>
        private static bool IsData(Type type) => type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly;

        /// <summary>The fields Unity serializes: public or [SerializeField], not delegates.</summary>
        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) yield return f;
                }
            }
        }

        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, true) { tag = source.tag };
            go.SetActive(source.activeSelf);
            foreach (var c in source.components)
            {
                map[c] = c is Transform ? go.transform : go.AddComponent(c.GetType());
            }
            map[source] = go;
            foreach (var child in source.transform.children)
            {
                Clone(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(source.GetType()))
            {
                var value = f.GetValue(source);
                if (value is Object o && map.TryGetValue(o, out var clone)) value = clone;
                else if (value != null && IsData(value.GetType()) && !(value is Object))
                {
                    var copy = Activator.CreateInstance(value.GetType());
                    CopyFields(value, copy, map);
                    value = copy;
                }
                // Arrays, lists and other values that are not data classes are assigned as they
                // are, so the clone shares them with the source. Unity's Instantiate gives the
                // clone its own copies.
                f.SetValue(target, value);
            }
        }
    }
}
