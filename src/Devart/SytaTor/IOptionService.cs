using System;
using System.Runtime.InteropServices;
using System.Xml;
using Microsoft.Win32;

namespace Devart.SytaTor
{
	public delegate void OptionsChangedEventHandler(string groupId);

	[Guid("6101E294-B8E3-4A7B-99F7-FE235799991D")]
	public interface IOptionService : IService
	{
		event OptionsChangedEventHandler OptionsChanged;
		void EditOptions();
		object GetValue(string groupId, string optionName);
		void SetValue(string groupId, string optionName, object value);
		IOptionGroup GetOptionGroup(string groupId);
		IOptionGroup StartEditGroup(string groupId);
		bool FinishEditGroup(string groupId, bool applyChanges);
	}

	/// <summary>
	/// A named set of options, kept in the registry and exported as XML.
	/// </summary>
	public interface IOptionGroup
	{
		object GetValue(string optionName);
		void SetValue(string optionName, object value);
		void SetDefaults();
		void Load(RegistryKey key);
		void Save(RegistryKey key);
		void Load(XmlReader reader);
		void Save(XmlWriter writer);
		void CopyTo(IOptionGroup group);
	}

	/// <summary>
	/// A page of the Options dialog.
	/// </summary>
	public interface IOptionPage
	{
		string HelpKeyword { get; }
		void ApplyChanges();
		void DiscardChanges();
		void ValidateControls();
	}

	/// <summary>
	/// A module that creates the option groups and pages registered for it.
	/// </summary>
	public interface IOptionProvider
	{
		IOptionGroup CreateOptionGroup(string id);
		IOptionPage CreateOptionPage(string id);
	}
}
