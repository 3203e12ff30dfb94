/*
 * Declares two persistent option groups whose fields carry their defaults both as initializers and
 * as DefaultValue attributes. DocumentOptionGroup holds document and SQL log flags.
 * DiagramOptionGroup holds grid, snap, shadow and background settings for diagrams, with category
 * and description attributes.
 */
using System.ComponentModel;
using System.Drawing;
using Devart.SytaTor;

namespace Devart.SytaTor
{
	internal sealed class DocumentOptionGroup : OptionGroup
	{
		/// <summary>
		/// TextDataViewMode and the three SqlLog fields are the ones that the environment output
		/// options page reads and writes.
		/// </summary>
		[DefaultValue(false)]
		[Persistent]
		public bool TextDataViewMode = false;

		[DefaultValue(true)]
		[Persistent]
		public bool PinDocumentByDefault = true;

        [DefaultValue(true)]
        [Persistent]
        public bool PinDocumentDbSourceObject = true;
        
        [DefaultValue(false)]
		[Persistent]
		public bool StopOnError = false;

		[DefaultValue(true)]
		[Persistent]
		public bool SqlLogSchemaObjectEditor = true;

		[DefaultValue(false)]
		[Persistent]
		public bool SqlLogSqlDocument = false;

		[DefaultValue(false)]
		[Persistent]
		public bool SqlLogInternalOperation = false;
	}

	internal sealed class DiagramOptionGroup : OptionGroup
	{
		[Persistent]
		[Category("General")]
		[DefaultValue(true)]
		[Description("DiagramOption_EnableGrid")]
		public bool EnableGrid = true;
        
        [Persistent]
		[Category("General")]
		[DefaultValue(8)]
		[Description("DiagramOption_GridSize")]
		public int GridSize = 8;

		/// <summary>
		/// The DefaultValue is the color name as a string, matching the SystemColors.Window
		/// initializer, and ColorDataConvertor is the type converter named for this field.
		/// </summary>
		[Persistent]
		[Category("General")]
		[TypeConverter(typeof(ColorDataConvertor))]
		[DefaultValue("Window")]
		[Description("DiagramOption_BackgroundColor")]
		public Color BackgroundColor = SystemColors.Window;

		[Persistent]
		[Category("General")]
		[DefaultValue(true)]
		[Description("DiagramOption_EnableShadows")]
		public bool EnableShadows = true;
        
        [Persistent]
		[Category("General")]
		[DefaultValue(true)]
		[Description("DiagramOption_EnableGridSnap")]
		public bool EnableGridSnap = true;

        [Persistent]
		[Category("General")]
		[DefaultValue(true)]
		[Description("DiagramOption_EnableBackground")]
		public bool EnableBackground = true;
	}
}
