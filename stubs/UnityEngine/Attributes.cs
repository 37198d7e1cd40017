// Stand-in for Unity's editor and serialization attributes, written for this project: they only mark code.
using System;

namespace UnityEngine
{
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) {} }
	public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) {} }
	public sealed class ExecuteInEditMode : Attribute {}
	public sealed class HideInInspector : Attribute {}
	public sealed class SerializeField : Attribute {}
	/// <summary>
	/// min and max are dropped, unlike Unity's RangeAttribute, which keeps them in its min and max
	/// fields.
	/// </summary>
	public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) {} }
	public sealed class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type type) { m_Type0 = type; } }
}
