using System;

namespace Devart.SytaTor.SqlServer.Profiler.Models
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/sqlserver/2004/07/showplan")]
	public class SetOptionsType
	{
		
		private bool aNSI_NULLSField;
		
		private bool aNSI_NULLSFieldSpecified;
		
		private bool aNSI_PADDINGField;
		
		private bool aNSI_PADDINGFieldSpecified;
		
		private bool aNSI_WARNINGSField;
		
		private bool aNSI_WARNINGSFieldSpecified;
		
		private bool aRITHABORTField;
		
		private bool aRITHABORTFieldSpecified;
		
		private bool cONCAT_NULL_YIELDS_NULLField;
		
		private bool cONCAT_NULL_YIELDS_NULLFieldSpecified;
		
		private bool nUMERIC_ROUNDABORTField;
		
		private bool nUMERIC_ROUNDABORTFieldSpecified;
		
		private bool qUOTED_IDENTIFIERField;
		
		private bool qUOTED_IDENTIFIERFieldSpecified;
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool ANSI_NULLS {
			get {
				return this.aNSI_NULLSField;
			}
			set {
				this.aNSI_NULLSField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ANSI_NULLSSpecified {
			get {
				return this.aNSI_NULLSFieldSpecified;
			}
			set {
				this.aNSI_NULLSFieldSpecified = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool ANSI_PADDING {
			get {
				return this.aNSI_PADDINGField;
			}
			set {
				this.aNSI_PADDINGField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ANSI_PADDINGSpecified {
			get {
				return this.aNSI_PADDINGFieldSpecified;
			}
			set {
				this.aNSI_PADDINGFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool ANSI_WARNINGS {
			get {
				return this.aNSI_WARNINGSField;
			}
			set {
				this.aNSI_WARNINGSField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ANSI_WARNINGSSpecified {
			get {
				return this.aNSI_WARNINGSFieldSpecified;
			}
			set {
				this.aNSI_WARNINGSFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool ARITHABORT {
			get {
				return this.aRITHABORTField;
			}
			set {
				this.aRITHABORTField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ARITHABORTSpecified {
			get {
				return this.aRITHABORTFieldSpecified;
			}
			set {
				this.aRITHABORTFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool CONCAT_NULL_YIELDS_NULL {
			get {
				return this.cONCAT_NULL_YIELDS_NULLField;
			}
			set {
				this.cONCAT_NULL_YIELDS_NULLField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool CONCAT_NULL_YIELDS_NULLSpecified {
			get {
				return this.cONCAT_NULL_YIELDS_NULLFieldSpecified;
			}
			set {
				this.cONCAT_NULL_YIELDS_NULLFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool NUMERIC_ROUNDABORT {
			get {
				return this.nUMERIC_ROUNDABORTField;
			}
			set {
				this.nUMERIC_ROUNDABORTField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool NUMERIC_ROUNDABORTSpecified {
			get {
				return this.nUMERIC_ROUNDABORTFieldSpecified;
			}
			set {
				this.nUMERIC_ROUNDABORTFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool QUOTED_IDENTIFIER {
			get {
				return this.qUOTED_IDENTIFIERField;
			}
			set {
				this.qUOTED_IDENTIFIERField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool QUOTED_IDENTIFIERSpecified {
			get {
				return this.qUOTED_IDENTIFIERFieldSpecified;
			}
			set {
				this.qUOTED_IDENTIFIERFieldSpecified = value;
			}
		}
	}
}
