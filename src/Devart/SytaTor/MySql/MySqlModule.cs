/*
 * Plugs the MySQL provider into the host. CreateObject maps a fixed set of object-type strings to
 * provider objects, returns the module itself for "Factory", and throws NotSupportedException for
 * any other string, so callers must ask only for the listed names. CreateOptionGroup maps its two
 * option ids to new option groups in the same way, returning null for any other id.
 * MySqlNameConverter turns a name into a quoted identifier for SQL text.
 */
using System;
using Devart.SytaTor.Wizards;

namespace Devart.SytaTor.MySql
{
	/// <summary>
	/// The MySQL database provider module; it is its own object factory.
	/// </summary>
	public class MySqlModule : IModule, IDatabaseProviderObjectFactory, IOptionProvider
	{
		public static readonly Guid ModuleId = new Guid("6E4B7A1C-3F2D-4C8E-9B5A-2D7F1E0C4A93");
		public static readonly Guid ProviderId = new Guid("A1D3E5F7-2B4C-4D6E-8F0A-1C3E5A7B9D2F");

		#region IModule
		public void Attach()
		{
		}

		public void Detach()
		{
		}

		public void SetupUI()
		{
		}

		public IToolWindowControl CreateToolWindowControl(Guid windowId)
		{
			return null;
		}
		#endregion

		#region IOptionProvider
		public IOptionGroup CreateOptionGroup(string id)
		{
			if (id == "MySql")
				return new MySqlOptionGroup();
			if (id == "MySqlFormatting")
				return new MySqlFormattingOptionGroup();
			return null;
		}

		public IOptionPage CreateOptionPage(string id)
		{
			return null;
		}
		#endregion

		public object CreateObject(string objectType)
		{
			switch (objectType)
			{
				case "DataConnectionEditor":
					return new MySqlConnectionEditor();
				case "DataConnectionSupport":
					// Unlike the other cases, this one passes the module itself to the new object.
					return new MySqlConnectionSupport(this);
				case "Factory":
					return this;
				case "ProductInfo":
					// Not a new object: it reads ServiceManager.Shell, so it depends on SetShell
					// having run first.
					return ServiceManager.Shell.ProductInfo;
				case "SqlExecutor":
					return new MySqlSqlExecutor();
				case "WizardFactory":
					return new MySqlWizardFactory();
				case "SchemaObjectNameConverter":
					return new MySqlNameConverter();
				case "LanguageService":
					return new SqlLanguageService();
				default:
					throw new NotSupportedException(objectType);
			}
		}
	}

	/// <summary>
	/// Creates the wizards of the MySQL provider.
	/// </summary>
	public class MySqlWizardFactory : WizardFactory
	{
	}

	/// <summary>
	/// Quotes MySQL identifiers for SQL text.
	/// </summary>
	public class MySqlNameConverter : ISchemaObjectNameConverter
	{
		public string Validate(string name, ValidateOptions options)
		{
			// Doubles each backtick inside the name before wrapping it, e.g. a`b becomes `a``b`,
			// so the quote cannot end the identifier early.
			return "`" + name.Replace("`", "``") + "`";
		}
	}
}
