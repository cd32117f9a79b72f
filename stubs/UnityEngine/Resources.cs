// Stands in for the engine's Resources: data files from Engine.ResourcesFolder, prefabs the host
// registered, and blank placeholders for art that is not shipped.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>
        /// TextAsset: "path.json" or "path.txt" (null when absent). GameObject: the registered
        /// prefab. Sprite, AudioClip, RuntimeAnimatorController: a placeholder named after the last
        /// path segment, the same one for the same path.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (systemTypeInstance == typeof(TextAsset))
            {
                foreach (string extension in new[] { ".json", ".txt" })
                {
                    string file = Path.Combine(Engine.ResourcesFolder, path + extension);
                    if (File.Exists(file))
                    {
                        return new TextAsset(File.ReadAllText(file)) { name = name };
                    }
                }
                return null;
            }
            if (systemTypeInstance == typeof(GameObject))
            {
                return Engine.prefabs.TryGetValue(path, out GameObject prefab) ? prefab : null;
            }
            if (systemTypeInstance != typeof(Sprite) && systemTypeInstance != typeof(AudioClip) && systemTypeInstance != typeof(RuntimeAnimatorController))
            {
                return null;
            }
            string key = systemTypeInstance.Name + ":" + path;
            if (!placeholders.TryGetValue(key, out Object placeholder))
            {
                placeholder = (Object)Activator.CreateInstance(systemTypeInstance);
                placeholder.name = name;
                placeholders[key] = placeholder;
            }
            return placeholder;
        }
    }
}
