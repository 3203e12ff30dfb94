using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Xml;
using Microsoft.Win32;

namespace Devart.SytaTor
{
	/// <summary>
	/// An option group whose options are its public fields marked [Persistent]; a field's
	/// DefaultValue gives its default and its TypeConverter the text form.
	/// </summary>
	public class OptionGroup : IOptionGroup, ICloneable
	{
		#region Helpers
		private IEnumerable GetOptionFields()
		{
			foreach (OptionInfo option in OptionGroupInfo.FromType(GetType()).Options)
				yield return (FieldInfo)option.MemberInfo;
		}

		private FieldInfo GetField(string optionName)
		{
			FieldInfo field = GetType().GetField(optionName, BindingFlags.Public | BindingFlags.Instance);
			if (field == null)
				throw new ArgumentException(string.Format("Unknown option \"{0}\".", optionName), "optionName");
			return field;
		}

		private static TypeConverter GetConverter(FieldInfo field)
		{
			TypeConverterAttribute attribute = (TypeConverterAttribute)Attribute.GetCustomAttribute(field, typeof(TypeConverterAttribute));
			if (attribute != null)
				return (TypeConverter)Activator.CreateInstance(Type.GetType(attribute.ConverterTypeName, true));
			return TypeDescriptor.GetConverter(field.FieldType);
		}

		private void SetText(FieldInfo field, string text)
		{
			field.SetValue(this, field.FieldType == typeof(string) ? text : GetConverter(field).ConvertFromInvariantString(text));
		}

		private string GetText(FieldInfo field)
		{
			object value = field.GetValue(this);
			return value is string ? (string)value : GetConverter(field).ConvertToInvariantString(value);
		}
		#endregion

		#region IOptionGroup Members
		public virtual object GetValue(string optionName)
		{
			return GetField(optionName).GetValue(this);
		}

		/// <summary>
		/// A string given for an option of another type is converted.
		/// </summary>
		public virtual void SetValue(string optionName, object value)
		{
			FieldInfo field = GetField(optionName);
			if (value is string && field.FieldType != typeof(string))
				SetText(field, (string)value);
			else
				field.SetValue(this, value);
		}

		public virtual void SetDefaults()
		{
			foreach (FieldInfo field in GetOptionFields())
			{
				DefaultValueAttribute attribute = (DefaultValueAttribute)Attribute.GetCustomAttribute(field, typeof(DefaultValueAttribute));
				if (attribute == null)
					continue;
				if (attribute.Value is string && field.FieldType != typeof(string))
					SetText(field, (string)attribute.Value);
				else
					field.SetValue(this, attribute.Value);
			}
		}

		/// <summary>
		/// Values missing from the key or unreadable keep what the field holds.
		/// </summary>
		public virtual void Load(RegistryKey key)
		{
			foreach (FieldInfo field in GetOptionFields())
			{
				object value = key.GetValue(field.Name);
				if (value == null)
					continue;
				try
				{
					SetText(field, value.ToString());
				}
				catch (Exception)
				{
				}
			}
		}

		public virtual void Save(RegistryKey key)
		{
			foreach (FieldInfo field in GetOptionFields())
			{
				string text = GetText(field);
				if (text != null)
					key.SetValue(field.Name, text);
			}
		}

		/// <summary>
		/// Reads option elements until the end of the enclosing element.
		/// </summary>
		public virtual void Load(XmlReader reader)
		{
			reader.MoveToContent();
			while (reader.IsStartElement())
			{
				OptionInfo option = (OptionInfo)OptionGroupInfo.FromType(GetType()).MemberInfoTable[reader.Name];
				string text = reader.ReadElementString();
				if (option != null)
				{
					FieldInfo field = (FieldInfo)option.MemberInfo;
					try
					{
						SetText(field, text);
					}
					catch (Exception)
					{
					}
				}
				reader.MoveToContent();
			}
		}

		public virtual void Save(XmlWriter writer)
		{
			foreach (FieldInfo field in GetOptionFields())
				writer.WriteElementString(field.Name, GetText(field) ?? string.Empty);
		}

		public virtual void CopyTo(IOptionGroup group)
		{
			foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				field.SetValue(group, field.GetValue(this));
		}
		#endregion

		/// <summary>
		/// Whether the option can be changed now; groups whose options depend on others override
		/// it.
		/// </summary>
		public virtual bool IsOptionEnabled(string optionName)
		{
			return true;
		}

		public virtual object Clone()
		{
			return MemberwiseClone();
		}
	}

	/// <summary>
	/// The options of an option group type: its public fields marked [Persistent], in declaration
	/// order and by name.
	/// </summary>
	public sealed class OptionGroupInfo
	{
		private static Hashtable infos = new Hashtable();
		private ArrayList options = new ArrayList();
		private Hashtable memberInfoTable = new Hashtable();

		private OptionGroupInfo(Type type)
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!field.IsDefined(typeof(PersistentAttribute), true))
					continue;
				OptionInfo option = new OptionInfo(field);
				options.Add(option);
				memberInfoTable[field.Name] = option;
			}
		}

		public static OptionGroupInfo FromType(Type type)
		{
			lock (infos)
			{
				OptionGroupInfo info = (OptionGroupInfo)infos[type];
				if (info == null)
					infos[type] = info = new OptionGroupInfo(type);
				return info;
			}
		}

		public IList Options
		{
			get { return options; }
		}

		public Hashtable MemberInfoTable
		{
			get { return memberInfoTable; }
		}
	}

	public sealed class OptionInfo
	{
		private MemberInfo memberInfo;

		public OptionInfo(MemberInfo memberInfo)
		{
			this.memberInfo = memberInfo;
		}

		public MemberInfo MemberInfo
		{
			get { return memberInfo; }
		}
	}

	/// <summary>
	/// The base of the SQL formatting option groups of the providers.
	/// </summary>
	public class FormattingOptionGroup : OptionGroup
	{
	}

	/// <summary>
	/// Converts colours to and from text: names of known and system colours, or "R, G, B".
	/// </summary>
	public class ColorDataConvertor : ColorConverter
	{
	}
}
