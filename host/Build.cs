using UnityEngine;

/// <summary>Small helpers for the scene builders: plain objects with the components a scene file would hold.</summary>
public static class Build
{
	public static GameObject Obj(string name, GameObject parent = null, bool active = true, string tag = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		if (tag != null)
			go.tag = tag;
		if (!active)
			go.SetActive(false);
		return go;
	}

	public static GameObject At(this GameObject go, float x, float y, float z)
	{
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component, new()
	{
		return go.AddComponent<T>();
	}

	public static tk2dTextMesh Text(string name, GameObject parent, bool active = true)
	{
		return Add<tk2dTextMesh>(Obj(name, parent, active));
	}

	public static tk2dSprite Sprite(string name, GameObject parent, bool active = true)
	{
		return Add<tk2dSprite>(Obj(name, parent, active));
	}

	public static tk2dUITextInput TextInput(string name, GameObject parent)
	{
		return Add<tk2dUITextInput>(Obj(name, parent));
	}

	/// <summary>An object drawn with a material, such as a flag, a tab or the table.</summary>
	public static GameObject Shown(string name, GameObject parent, bool active = true, string tag = null)
	{
		GameObject go = Obj(name, parent, active, tag);
		Add<Renderer>(go);
		return go;
	}

	/// <summary>A tk2d button on its own object that sends message to target.</summary>
	public static tk2dButton Button(string name, GameObject parent, GameObject target, string message, bool active = true)
	{
		return Obj(name, parent, active).Sends(target, message);
	}

	/// <summary>Makes an object, such as a flag or a tab, a tk2d button that sends message to target.</summary>
	public static tk2dButton Sends(this GameObject go, GameObject target, string message)
	{
		tk2dButton button = Add<tk2dButton>(go);
		button.targetObject = target;
		button.messageName = message;
		return button;
	}

	public static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	public static Texture2D Texture(string path)
	{
		return (Texture2D)Resources.Load(path, typeof(Texture2D));
	}
}
