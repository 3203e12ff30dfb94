using System;

namespace Devart.SytaTor.SqlServer.Profiler.Models
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.microsoft.com/sqlserver/2004/07/showplan")]
	public class ReceivePlanTypeOperation
	{
		
		private QueryPlanType queryPlanField;
		
		private ReceivePlanTypeOperationOperationType operationTypeField;

		private bool operationTypeFieldSpecified;
		
		public QueryPlanType QueryPlan {
			get {
				return this.queryPlanField;
			}
			set {
				this.queryPlanField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ReceivePlanTypeOperationOperationType OperationType {
			get {
				return this.operationTypeField;
			}
			set {
				this.operationTypeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool OperationTypeSpecified {
			get {
				return this.operationTypeFieldSpecified;
			}
			set {
				this.operationTypeFieldSpecified = value;
			}
		}
	}
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.microsoft.com/sqlserver/2004/07/showplan")]
	public class StmtCondTypeCondition
	{
		
		private QueryPlanType queryPlanField;
		
		private FunctionType[] uDFField;
		
		public QueryPlanType QueryPlan {
			get {
				return this.queryPlanField;
			}
			set {
				this.queryPlanField = value;
			}
		}
		
		[System.Xml.Serialization.XmlElementAttribute("UDF")]
		public FunctionType[] UDF {
			get {
				return this.uDFField;
			}
			set {
				this.uDFField = value;
			}
		}
	}
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.microsoft.com/sqlserver/2004/07/showplan")]
	public class StmtCondTypeThen
	{
		
		private StmtBlockType statementsField;
		
		public StmtBlockType Statements {
			get {
				return this.statementsField;
			}
			set {
				this.statementsField = value;
			}
		}
	}
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://schemas.microsoft.com/sqlserver/2004/07/showplan")]
	public class StmtCondTypeElse
	{
		
		private StmtBlockType statementsField;
		
		public StmtBlockType Statements {
			get {
				return this.statementsField;
			}
			set {
				this.statementsField = value;
			}
		}
	}
}
