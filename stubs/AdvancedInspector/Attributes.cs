// Stand-in for the AdvancedInspector editor attributes: markers with no run-time effect.
using System;

namespace AdvancedInspector {
    [AttributeUsage(AttributeTargets.Class)]
    public class AdvancedInspectorAttribute : Attribute {
        public AdvancedInspectorAttribute(bool inspectDefaultItems) { }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property)]
    public class InspectAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class GroupAttribute : Attribute {
        public GroupAttribute(string name) { }
    }
}
