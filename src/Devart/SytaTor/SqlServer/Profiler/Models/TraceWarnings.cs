using System;

namespace Devart.SytaTor.SqlServer.Profiler.Models
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/sqlserver/2004/07/showplan")]
	public class WaitWarningType
	{
		
		private WaitWarningTypeWaitType waitTypeField;
		
		private ulong waitTimeField;

		private bool waitTimeFieldSpecified;
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public WaitWarningTypeWaitType WaitType {
			get {
				return this.waitTypeField;
			}
			set {
				this.waitTypeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong WaitTime {
			get {
				return this.waitTimeField;
			}
			set {
				this.waitTimeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool WaitTimeSpecified {
			get {
				return this.waitTimeFieldSpecified;
			}
			set {
				this.waitTimeFieldSpecified = value;
			}
		}

		public override string ToString()
		{
			return $"{MsSqlProfilerSR.Wait}: {WaitType} {WaitTime}";
		}
	}
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/sqlserver/2004/07/showplan")]
	public class MemoryGrantType
	{
		
		private ulong serialRequiredMemoryField;
		
		private ulong serialDesiredMemoryField;
		
		private ulong requiredMemoryField;

		private bool requiredMemoryFieldSpecified;
		
		private ulong desiredMemoryField;

		private bool desiredMemoryFieldSpecified;
		
		private ulong requestedMemoryField;

		private bool requestedMemoryFieldSpecified;
		
		private ulong grantWaitTimeField;

		private bool grantWaitTimeFieldSpecified;
		
		private ulong grantedMemoryField;

		private bool grantedMemoryFieldSpecified;
		
		private ulong maxUsedMemoryField;

		private bool maxUsedMemoryFieldSpecified;
		
		private ulong maxQueryMemoryField;

		private bool maxQueryMemoryFieldSpecified;
		
		private ulong lastRequestedMemoryField;

		private bool lastRequestedMemoryFieldSpecified;
		
		private MemoryGrantFeedbackInfoType isMemoryGrantFeedbackAdjustedField;

		private bool isMemoryGrantFeedbackAdjustedFieldSpecified;
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong SerialRequiredMemory {
			get {
				return this.serialRequiredMemoryField;
			}
			set {
				this.serialRequiredMemoryField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong SerialDesiredMemory {
			get {
				return this.serialDesiredMemoryField;
			}
			set {
				this.serialDesiredMemoryField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong RequiredMemory {
			get {
				return this.requiredMemoryField;
			}
			set {
				this.requiredMemoryField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool RequiredMemorySpecified {
			get {
				return this.requiredMemoryFieldSpecified;
			}
			set {
				this.requiredMemoryFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong DesiredMemory {
			get {
				return this.desiredMemoryField;
			}
			set {
				this.desiredMemoryField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool DesiredMemorySpecified {
			get {
				return this.desiredMemoryFieldSpecified;
			}
			set {
				this.desiredMemoryFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong RequestedMemory {
			get {
				return this.requestedMemoryField;
			}
			set {
				this.requestedMemoryField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool RequestedMemorySpecified {
			get {
				return this.requestedMemoryFieldSpecified;
			}
			set {
				this.requestedMemoryFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong GrantWaitTime {
			get {
				return this.grantWaitTimeField;
			}
			set {
				this.grantWaitTimeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool GrantWaitTimeSpecified {
			get {
				return this.grantWaitTimeFieldSpecified;
			}
			set {
				this.grantWaitTimeFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong GrantedMemory {
			get {
				return this.grantedMemoryField;
			}
			set {
				this.grantedMemoryField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool GrantedMemorySpecified {
			get {
				return this.grantedMemoryFieldSpecified;
			}
			set {
				this.grantedMemoryFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong MaxUsedMemory {
			get {
				return this.maxUsedMemoryField;
			}
			set {
				this.maxUsedMemoryField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MaxUsedMemorySpecified {
			get {
				return this.maxUsedMemoryFieldSpecified;
			}
			set {
				this.maxUsedMemoryFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong MaxQueryMemory {
			get {
				return this.maxQueryMemoryField;
			}
			set {
				this.maxQueryMemoryField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MaxQueryMemorySpecified {
			get {
				return this.maxQueryMemoryFieldSpecified;
			}
			set {
				this.maxQueryMemoryFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong LastRequestedMemory {
			get {
				return this.lastRequestedMemoryField;
			}
			set {
				this.lastRequestedMemoryField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool LastRequestedMemorySpecified {
			get {
				return this.lastRequestedMemoryFieldSpecified;
			}
			set {
				this.lastRequestedMemoryFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public MemoryGrantFeedbackInfoType IsMemoryGrantFeedbackAdjusted {
			get {
				return this.isMemoryGrantFeedbackAdjustedField;
			}
			set {
				this.isMemoryGrantFeedbackAdjustedField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool IsMemoryGrantFeedbackAdjustedSpecified {
			get {
				return this.isMemoryGrantFeedbackAdjustedFieldSpecified;
			}
			set {
				this.isMemoryGrantFeedbackAdjustedFieldSpecified = value;
			}
		}
	}
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/sqlserver/2004/07/showplan")]
	public class OptimizerHardwareDependentPropertiesType
	{
		
		private ulong estimatedAvailableMemoryGrantField;
		
		private ulong estimatedPagesCachedField;
		
		private ulong estimatedAvailableDegreeOfParallelismField;

		private bool estimatedAvailableDegreeOfParallelismFieldSpecified;
		
		private ulong maxCompileMemoryField;

		private bool maxCompileMemoryFieldSpecified;
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong EstimatedAvailableMemoryGrant {
			get {
				return this.estimatedAvailableMemoryGrantField;
			}
			set {
				this.estimatedAvailableMemoryGrantField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong EstimatedPagesCached {
			get {
				return this.estimatedPagesCachedField;
			}
			set {
				this.estimatedPagesCachedField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong EstimatedAvailableDegreeOfParallelism {
			get {
				return this.estimatedAvailableDegreeOfParallelismField;
			}
			set {
				this.estimatedAvailableDegreeOfParallelismField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool EstimatedAvailableDegreeOfParallelismSpecified {
			get {
				return this.estimatedAvailableDegreeOfParallelismFieldSpecified;
			}
			set {
				this.estimatedAvailableDegreeOfParallelismFieldSpecified = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong MaxCompileMemory {
			get {
				return this.maxCompileMemoryField;
			}
			set {
				this.maxCompileMemoryField = value;
			}
		}
		
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool MaxCompileMemorySpecified {
			get {
				return this.maxCompileMemoryFieldSpecified;
			}
			set {
				this.maxCompileMemoryFieldSpecified = value;
			}
		}
	}
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/sqlserver/2004/07/showplan")]
	public class TraceFlagListType
	{
		
		private TraceFlagType[] traceFlagField;
		
		private bool isCompileTimeField;
		
		[System.Xml.Serialization.XmlElementAttribute("TraceFlag")]
		public TraceFlagType[] TraceFlag {
			get {
				return this.traceFlagField;
			}
			set {
				this.traceFlagField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public bool IsCompileTime {
			get {
				return this.isCompileTimeField;
			}
			set {
				this.isCompileTimeField = value;
			}
		}
	}
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/sqlserver/2004/07/showplan")]
	public class TraceFlagType
	{
		
		private ulong valueField;
		
		private TraceFlagScopeType scopeField;
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong Value {
			get {
				return this.valueField;
			}
			set {
				this.valueField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public TraceFlagScopeType Scope {
			get {
				return this.scopeField;
			}
			set {
				this.scopeField = value;
			}
		}
	}
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/sqlserver/2004/07/showplan")]
	public class WaitStatType
	{
		
		private string waitTypeField;
		
		private ulong waitTimeMsField;
		
		private ulong waitCountField;
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string WaitType {
			get {
				return this.waitTypeField;
			}
			set {
				this.waitTypeField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong WaitTimeMs {
			get {
				return this.waitTimeMsField;
			}
			set {
				this.waitTimeMsField = value;
			}
		}
		
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public ulong WaitCount {
			get {
				return this.waitCountField;
			}
			set {
				this.waitCountField = value;
			}
		}
	}
}
