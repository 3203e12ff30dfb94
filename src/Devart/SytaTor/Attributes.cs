using System;
using System.Reflection;
using System.Resources;

namespace Devart.SytaTor
{
	/// <summary>
	/// Marks an option that is stored with the user's settings.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class PersistentAttribute : Attribute
	{
	}

	/// <summary>
	/// Marks an option on which other options depend.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class HasDependentOptionsAttribute : Attribute
	{
	}

	/// <summary>
	/// Names the OptionValueEditor form that edits the option.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class ValueEditorAttribute : Attribute
	{
		private Type editorType;

		public ValueEditorAttribute(Type editorType)
		{
			this.editorType = editorType;
		}

		public Type EditorType
		{
			get { return editorType; }
		}
	}

	/// <summary>
	/// A string of a resource class (one with a static ResourceManager property), found by name.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class StringResourceAttribute : Attribute
	{
		private Type resourceClass;
		private string name;

		public StringResourceAttribute(Type resourceClass, string name)
		{
			this.resourceClass = resourceClass;
			this.name = name;
		}

		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// The string; throws MissingManifestResourceException when the class has no such string.
		/// </summary>
		public string GetValue()
		{
			PropertyInfo property = resourceClass.GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			string value = ((ResourceManager)property.GetValue(null, null)).GetString(name);
			if (value == null)
				throw new MissingManifestResourceException(name);
			return value;
		}
	}

	/// <summary>
	/// Places an option in a named group of the options page, at the given position.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class GroupAttribute : StringResourceAttribute
	{
		private int order;

		public GroupAttribute(Type resourceClass, string name, int order)
			: base(resourceClass, name)
		{
			this.order = order;
		}

		public int Order
		{
			get { return order; }
		}
	}

	/// <summary>
	/// Ties an option to another option (named by PropertyName) whose value it edits.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class MergablePropertyAttribute : Attribute
	{
		private string propertyName;

		public MergablePropertyAttribute(string propertyName)
		{
			this.propertyName = propertyName;
		}

		public string PropertyName
		{
			get { return propertyName; }
		}
	}
}
