using UnityEngine;

/// <summary>Small builders shared by the example's levels and prefabs: objects, colliders and blank placeholder art.</summary>
public static class Make
{
	/// <summary>A new object under parent (or at the root) at the local position.</summary>
	public static GameObject obj(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>An object with a box collider of the given size, solid or a trigger.</summary>
	public static GameObject box(string name, Transform parent, Vector3 localPosition, Vector3 size, bool trigger)
	{
		GameObject go = obj(name, parent, localPosition);
		BoxCollider c = go.AddComponent<BoxCollider>();
		c.size = size;
		c.isTrigger = trigger;
		return go;
	}

	/// <summary>A blank placeholder texture.</summary>
	public static Texture2D tex(string name, int width = 64, int height = 64)
	{
		Texture2D t = new Texture2D(width, height);
		t.name = name;
		return t;
	}

	/// <summary>A blank placeholder material.</summary>
	public static Material material(string name)
	{
		Material m = new Material();
		m.name = name;
		return m;
	}

	/// <summary>A blank placeholder sound.</summary>
	public static AudioClip clip(string name)
	{
		AudioClip c = new AudioClip();
		c.name = name;
		return c;
	}

	/// <summary>A MultiResSkin component with plain low and high resolution skins.</summary>
	public static MultiResSkin skin(GameObject holder, string name)
	{
		MultiResSkin s = holder.AddComponent<MultiResSkin>();
		s.lowResSkin = new GUISkin();
		s.lowResSkin.name = name + "_low";
		s.hiResSkin = new GUISkin();
		s.hiResSkin.name = name + "_hi";
		return s;
	}
}
