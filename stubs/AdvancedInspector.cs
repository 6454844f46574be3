// Stand-in for AdvancedInspector, a paid inspector extension: only its attributes and Description, as
// data. The inspector itself is not rebuilt.
using System;

namespace AdvancedInspector
{
	/// <summary>Shows a member; with a predicate name, only while that method of the owner returns true.</summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class InspectAttribute : Attribute
	{
		public readonly string MethodName;

		public InspectAttribute() { }
		public InspectAttribute(string methodName) { MethodName = methodName; }
	}

	/// <summary>Names the method of the owner that gives the member's Description.</summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class DescriptorAttribute : Attribute
	{
		public readonly string MethodName;

		public DescriptorAttribute(string methodName) { MethodName = methodName; }
	}

	/// <summary>Names the method of the owner that lists the values the member may take.</summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class RestrictAttribute : Attribute
	{
		public readonly string MethodName;

		public RestrictAttribute(string methodName) { MethodName = methodName; }
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class CollectionAttribute : Attribute { }

	public class Description
	{
		public readonly string Name;

		public Description(string name) { Name = name; }
	}
}
