// Stand-in for the Unity engine's script attributes (serialization and editor hints; only ExecuteInEditMode acts).
using System;

namespace UnityEngine {
  [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute {}
  public abstract class PropertyAttribute : Attribute {}
  [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : PropertyAttribute {
    public readonly string header;
    public HeaderAttribute(string header) { this.header = header; }
  }
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute {
    public Type m_Type0;
    public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
  }
  [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute {}
}

namespace UnityEngine.Serialization {
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class FormerlySerializedAsAttribute : Attribute {
    public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
    public string oldName { get; }
  }
}
