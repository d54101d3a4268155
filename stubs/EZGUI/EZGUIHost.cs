// Stand-in for the EZ GUI package, host side (not EZ GUI API): the controls on screen and the
// host's tap on a control on screen by name, for the example host and the tests.
using System.Collections.Generic;
using UnityEngine;

internal static class EZGUIHost
{
	// The controls of active objects whose behaviour is enabled, disabled controls included.
	internal static IEnumerable<AutoSpriteControlBase> ActiveControls()
	{
		foreach(AutoSpriteControlBase c in Object.FindObjectsOfType(typeof(AutoSpriteControlBase)))
			if(c.enabled && c.gameObject.activeInHierarchy) yield return c;
	}

	// "Root/Child/Control": the names from the root to the object.
	internal static string PathOf(GameObject go)
	{
		string path = go.name;
		for(Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}

	// Whether an enabled camera that draws the object's layer has it in view (dialogs wait
	// off-screen); an object scaled to nothing in x or y is drawn at no size.
	internal static bool OnScreen(GameObject go)
	{
		if(!go.activeInHierarchy || go.transform.lossyScale.x == 0f || go.transform.lossyScale.y == 0f) return false;
		foreach(Camera camera in Object.FindObjectsOfType(typeof(Camera)))
		{
			Vector3 view = camera.WorldToViewportPoint(go.transform.position);
			if(camera.enabled && (camera.cullingMask & (1 << go.layer)) != 0 && view.x >= -0.01f && view.x <= 1.01f && view.y >= -0.01f && view.y <= 1.01f) return true;
		}
		return false;
	}

	// Presses the first control on screen that takes a press whose object is named so, or whose
	// path is or ends with "/" + it; false when there is none.
	internal static bool Tap(string nameOrPathEnd)
	{
		foreach(AutoSpriteControlBase c in new List<AutoSpriteControlBase>(ActiveControls()))
		{
			string path = PathOf(c.gameObject);
			if(path != nameOrPathEnd && !path.EndsWith("/" + nameOrPathEnd) || !OnScreen(c.gameObject)) continue;
			if(c.Press()) return true;
		}
		return false;
	}
}
