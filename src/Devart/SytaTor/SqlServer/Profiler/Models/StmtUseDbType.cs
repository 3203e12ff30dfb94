using System;

namespace Devart.SytaTor.SqlServer.Profiler.Models
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/sqlserver/2004/07/showplan")]
	public class StmtUseDbType : BaseStmtInfoType
	{
		
		private string databaseField;
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Database {
			get {
				return this.databaseField;
			}
			set {
				this.databaseField = value;
			}
		}
	}
}
