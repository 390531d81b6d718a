// Stand-in for 2D Toolkit (tk2d): sprites keep their sprite name, scale, colour and clip rect;
// text meshes keep their text (the host shows it when it changes); text inputs keep their text
// and focus; a scroll area moves its content with a drag. Nothing is drawn.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public string spriteName = string.Empty;
	public Vector3 scale { get; set; } = Vector3.one;
	public Color color { get; set; } = Color.white;

	public bool SetSprite(string name)
	{
		spriteName = name;
		return true;
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite { }

public class tk2dClippedSprite : tk2dBaseSprite
{
	public Rect ClipRect { get; set; }
}

/// <summary>A button that sends messageName to targetObject when pressed (the host's press command).</summary>
public class tk2dButton : MonoBehaviour
{
	public Camera viewCamera;
	public GameObject targetObject;
	public string messageName = string.Empty;
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text { get; set; } = string.Empty;
	public Color color { get; set; } = Color.white;
	public void Commit() { }
}

public class tk2dUIBaseItemControl : MonoBehaviour { }

public class tk2dUITextInput : tk2dUIBaseItemControl
{
	bool focus;
	public string Text { get; set; } = string.Empty;
	public bool IsFocus { get { return focus; } }

	public void SetFocus() { focus = true; }
}

/// <summary>
/// A drag that starts on the area's collider moves the content along x with the pointer, and each
/// frame that it moves, the scroll message goes to its target.
/// </summary>
public class tk2dUIScrollableArea : MonoBehaviour
{
	public GameObject contentContainer;
	public GameObject SendMessageTarget;
	public string SendMessageOnScrollMethodName = string.Empty;
	Camera dragCamera;
	float lastX;

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			dragCamera = null;
			foreach (Camera camera in Camera.allCameras)
			{
				Ray ray = camera.ScreenPointToRay(Input.mousePosition);
				float distance;
				if (collider.Usable && collider.Raycast(ray, out distance))
				{
					dragCamera = camera;
					lastX = ray.origin.x;
					break;
				}
			}
		}
		if (dragCamera == null)
			return;
		float x = dragCamera.ScreenPointToRay(Input.mousePosition).origin.x;
		if (x != lastX)
		{
			contentContainer.transform.position += new Vector3(x - lastX, 0, 0);
			lastX = x;
			SendMessageTarget.SendMessage(SendMessageOnScrollMethodName);
		}
		if (Input.GetMouseButtonUp(0))
			dragCamera = null;
	}
}

public static class tk2dSystem
{
	public static string CurrentPlatform { get; set; } = string.Empty;
}
