/*
 * Sets the Show all box from the wizard's schema type. It is checked unless the type is DbSchema,
 * and also when the property is unsupported. The schema handler is detached while the box is set,
 * and OnSchemaTypeChanged is then called directly, so that it runs exactly once.
 */
using System;
using Devart.SytaTor.DbObjects;

namespace Devart.SytaTor.Wizards
{
	public partial class ObjectSelectPage
	{
		void CheckShowAll()
		{
			bool showAll = true;
			if (Wizard.IsPropertySupported("WizardPropertySchemaType"))
				showAll = (SchemaType)Wizard.GetProperty("WizardPropertySchemaType") != SchemaType.DbSchema;
			chkShowAll.CheckedChanged -= schemaTypeChangedHandler;
			chkShowAll.Checked = showAll;
			if (schemaTypeChangedHandler != null)
				chkShowAll.CheckedChanged += schemaTypeChangedHandler;
			OnSchemaTypeChanged(this, null);
		}
	}
}
