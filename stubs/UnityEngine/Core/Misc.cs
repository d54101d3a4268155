// Stand-in for the Unity engine (UnityEngine.LayerMask, SendMessageOptions, UnityException,
// ScriptableObject and the script attributes SerializeField, HideInInspector, AddComponentMenu,
// RequireComponent, ExecuteInEditMode). Layers have Unity's built-in numbers and then the game's,
// in a fixed table; another name a layout uses gets the next free number from 16 on.
using System;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public struct LayerMask
	{
		static readonly string[] s_names =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Static", "Decoy", "Trigger", "Corpse", "Player", "UI Front", "Enemy", "Creature",
			"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""
		};

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_names, layerName); }

		// For layouts: the layer of a name or number, giving an unknown name the next free number.
		internal static int Layer(string name)
		{
			int n;
			if(int.TryParse(name, out n)) return n;
			n = NameToLayer(name);
			if(n >= 0) return n;
			n = Array.IndexOf(s_names, "", 16);
			if(n < 0) throw new FormatException("no free layer for '" + name + "'");
			s_names[n] = name;
			return n;
		}
	}

	public class UnityException : Exception
	{
	}

	public class ScriptableObject : Object
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { componentMenu = menuName; }
		public string componentMenu { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
