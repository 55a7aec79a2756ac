// A stand-in for the Unity engine (not the engine): Resources and TextAsset. Text assets are read from
// Resources/<path>.txt beside the program; GameObjects are the prefabs the host registered
// (Engine.Prefab); other assets are blank placeholders named after the path (the art is not here).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		// Untyped loads of art: the asset type by the folder the path starts in.
		static readonly Dictionary<string, Type> folders = new Dictionary<string, Type>
		{
			{ "Sounds", typeof(AudioClip) }, { "Textures", typeof(Texture2D) }, { "Sprites", typeof(Sprite) }, { "Materials", typeof(Material) },
		};
		// The engine gives the same asset for a path each time: one placeholder per path and type.
		static readonly Dictionary<(string, Type), Object> placeholders = new Dictionary<(string, Type), Object>();

		public static Object Load(string path)
		{
			if (Engine.FindPrefab(path) != null || File.Exists(TextPath(path))) return Load(path, typeof(Object));
			return folders.TryGetValue(path.Split('/')[0], out Type type) ? Load(path, type) : null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			GameObject prefab = Engine.FindPrefab(path);
			if (prefab != null && systemTypeInstance.IsAssignableFrom(typeof(GameObject))) return prefab;
			if (File.Exists(TextPath(path)) && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(TextPath(path)) };
			if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(TextAsset)) return null;
			if (!placeholders.TryGetValue((path, systemTypeInstance), out Object placeholder))
			{
				placeholders[(path, systemTypeInstance)] = placeholder = (Object)Activator.CreateInstance(systemTypeInstance);
				placeholder.name = path;
			}
			return placeholder;
		}

		static string TextPath(string path) { return Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt"); }
	}
}
