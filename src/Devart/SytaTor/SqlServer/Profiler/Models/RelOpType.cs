namespace Devart.SytaTor.SqlServer.Profiler.Models
{
    using System;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/sqlserver/2004/07/showplan")]
    [HiddenProperty("LogicalOp")]
    [PropertyConverter("AvgRowSize", typeof(DataSizeTypeConverter))]
    [HiddenProperty("PhysicalOp")]
    public class RelOpType 
    {
        private ColumnReferenceType[] outputListField;
        
        private WarningsType warningsField;
        
        private MemoryFractionsType memoryFractionsField;
        
        private RunTimeInformationTypeRunTimeCountersPerThread[] runTimeInformationField;
        
        private RunTimePartitionSummaryType runTimePartitionSummaryField;
        
        private InternalInfoType internalInfoField;

        private RelOpBaseType itemField;
        
        private ItemChoiceType itemElementNameField;
        
        private double avgRowSizeField;
        
        private double estimateCPUField;
        
        private double estimateIOField;
        
        private double estimateRebindsField;
        
        private double estimateRewindsField;
        
        private ExecutionModeType estimatedExecutionModeField;

        private bool estimatedExecutionModeFieldSpecified;
        
        private bool groupExecutedField;
        
        private bool groupExecutedFieldSpecified;
        
        private double estimateRowsField;
        
        private double estimateRowsWithoutRowGoalField;
        
        private bool estimateRowsWithoutRowGoalFieldSpecified;
        
        private double estimatedRowsReadField;
        
        private bool estimatedRowsReadFieldSpecified;
        
        private LogicalOpType logicalOpField;
        
        private int nodeIdField;
        
        private bool nodeIdFieldSpecified;
        
        private bool parallelField;
        
        private bool remoteDataAccessField;
        
        private bool remoteDataAccessFieldSpecified;
        
        private bool partitionedField;
        
        private bool partitionedFieldSpecified;
        
        private PhysicalOpType physicalOpField;
        
        private bool isAdaptiveField;
        
        private bool isAdaptiveFieldSpecified;
        
        private double adaptiveThresholdRowsField;
        
        private bool adaptiveThresholdRowsFieldSpecified;
        
        private double estimatedTotalSubtreeCostField;
        
        private double tableCardinalityField;
        
        private bool tableCardinalityFieldSpecified;
        
        private ulong statsCollectionIdField;
        
        private bool statsCollectionIdFieldSpecified;
        
        private PhysicalOpType estimatedJoinTypeField;
        
        private bool estimatedJoinTypeFieldSpecified;

        private string hyperScaleOptimizedQueryProcessingField;
        
        private string hyperScaleOptimizedQueryProcessingUnusedReasonField;
        
        private double pDWAccumulativeCostField;
        
        private bool pDWAccumulativeCostFieldSpecified;
        
        private TimeSpan? activeTimeField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ColumnReference", IsNullable=false)]
        public ColumnReferenceType[] OutputList {
            get {
                return this.outputListField;
            }
            set {
                this.outputListField = value;
            }
        }
        
        public WarningsType Warnings {
            get {
                return this.warningsField;
            }
            set {
                this.warningsField = value;
            }
        }
        
        public MemoryFractionsType MemoryFractions {
            get {
                return this.memoryFractionsField;
            }
            set {
                this.memoryFractionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("RunTimeCountersPerThread", IsNullable=false)]
        public RunTimeInformationTypeRunTimeCountersPerThread[] RunTimeInformation {
            get {
                return this.runTimeInformationField;
            }
            set {
                this.runTimeInformationField = value;
            }
        }
        
        public RunTimePartitionSummaryType RunTimePartitionSummary {
            get {
                return this.runTimePartitionSummaryField;
            }
            set {
                this.runTimePartitionSummaryField = value;
            }
        }
        
        public InternalInfoType InternalInfo {
            get {
                return this.internalInfoField;
            }
            set {
                this.internalInfoField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ConstTableGet", typeof(GetType))]
        [System.Xml.Serialization.XmlElementAttribute("Delete", typeof(DMLOpType))]
        [System.Xml.Serialization.XmlElementAttribute("CreateIndex", typeof(CreateIndexType))]
        [System.Xml.Serialization.XmlElementAttribute("ScalarInsert", typeof(ScalarInsertType))]
        [System.Xml.Serialization.XmlElementAttribute("DeletedScan", typeof(RowsetType))]
        [System.Xml.Serialization.XmlElementAttribute("Concat", typeof(ConcatType))]
        [System.Xml.Serialization.XmlElementAttribute("ComputeScalar", typeof(ComputeScalarType))]
        [System.Xml.Serialization.XmlElementAttribute("ConstantScan", typeof(ConstantScanType))]
        [System.Xml.Serialization.XmlElementAttribute("SimpleUpdate", typeof(SimpleUpdateType))]
        [System.Xml.Serialization.XmlElementAttribute("RemoteScan", typeof(RemoteType))]
        [System.Xml.Serialization.XmlElementAttribute("Get", typeof(GetType))]
        [System.Xml.Serialization.XmlElementAttribute("OnlineIndex", typeof(CreateIndexType))]
        [System.Xml.Serialization.XmlElementAttribute("LocalCube", typeof(LocalCubeType))]
        [System.Xml.Serialization.XmlElementAttribute("Join", typeof(JoinType))]
        [System.Xml.Serialization.XmlElementAttribute("Merge", typeof(MergeType))]
        [System.Xml.Serialization.XmlElementAttribute("LogRowScan", typeof(RelOpBaseType))]
        [System.Xml.Serialization.XmlElementAttribute("IndexScan", typeof(IndexScanType))]
        [System.Xml.Serialization.XmlElementAttribute("Hash", typeof(HashType))]
        [System.Xml.Serialization.XmlElementAttribute("InsertedScan", typeof(RowsetType))]
        [System.Xml.Serialization.XmlElementAttribute("Insert", typeof(DMLOpType))]
        [System.Xml.Serialization.XmlElementAttribute("PrintDataflow", typeof(RelOpBaseType))]
        [System.Xml.Serialization.XmlElementAttribute("ParameterTableScan", typeof(RelOpBaseType))]
        [System.Xml.Serialization.XmlElementAttribute("Put", typeof(PutType))]
        [System.Xml.Serialization.XmlElementAttribute("Project", typeof(ProjectType))]
        [System.Xml.Serialization.XmlElementAttribute("Parallelism", typeof(ParallelismType))]
        [System.Xml.Serialization.XmlElementAttribute("Move", typeof(MoveType))]
        [System.Xml.Serialization.XmlElementAttribute("MergeInterval", typeof(SimpleIteratorOneChildType))]
        [System.Xml.Serialization.XmlElementAttribute("NestedLoops", typeof(NestedLoopsType))]
        [System.Xml.Serialization.XmlElementAttribute("GbAgg", typeof(GbAggType))]
        [System.Xml.Serialization.XmlElementAttribute("Collapse", typeof(CollapseType))]
        [System.Xml.Serialization.XmlElementAttribute("Generic", typeof(GenericType))]
        [System.Xml.Serialization.XmlElementAttribute("Union", typeof(ConcatType))]
        [System.Xml.Serialization.XmlElementAttribute("TopSort", typeof(TopSortType))]
        [System.Xml.Serialization.XmlElementAttribute("Update", typeof(UpdateType))]
        [System.Xml.Serialization.XmlElementAttribute("UnionAll", typeof(ConcatType))]
        [System.Xml.Serialization.XmlElementAttribute("Sequence", typeof(SequenceType))]
        [System.Xml.Serialization.XmlElementAttribute("RemoteRange", typeof(RemoteRangeType))]
        [System.Xml.Serialization.XmlElementAttribute("Apply", typeof(JoinType))]
        [System.Xml.Serialization.XmlElementAttribute("Assert", typeof(FilterType))]
        [System.Xml.Serialization.XmlElementAttribute("RemoteModify", typeof(RemoteModifyType))]
        [System.Xml.Serialization.XmlElementAttribute("AdaptiveJoin", typeof(AdaptiveJoinType))]
        [System.Xml.Serialization.XmlElementAttribute("RemoteQuery", typeof(RemoteQueryType))]
        [System.Xml.Serialization.XmlElementAttribute("ForeignKeyReferencesCheck", typeof(ForeignKeyReferencesCheckType))]
        [System.Xml.Serialization.XmlElementAttribute("Bitmap", typeof(BitmapType))]
        [System.Xml.Serialization.XmlElementAttribute("Segment", typeof(SegmentType))]
        [System.Xml.Serialization.XmlElementAttribute("RowCountSpool", typeof(SpoolType))]
        [System.Xml.Serialization.XmlElementAttribute("XcsScan", typeof(XcsScanType))]
        [System.Xml.Serialization.XmlElementAttribute("BatchHashTableBuild", typeof(BatchHashTableBuildType))]
        [System.Xml.Serialization.XmlElementAttribute("WindowSpool", typeof(WindowType))]
        [System.Xml.Serialization.XmlElementAttribute("GbApply", typeof(GbApplyType))]
        [System.Xml.Serialization.XmlElementAttribute("Extension", typeof(UDXType))]
        [System.Xml.Serialization.XmlElementAttribute("ExtExtractScan", typeof(RemoteType))]
        [System.Xml.Serialization.XmlElementAttribute("Filter", typeof(FilterType))]
        [System.Xml.Serialization.XmlElementAttribute("WindowAggregate", typeof(WindowAggregateType))]
        [System.Xml.Serialization.XmlElementAttribute("RemoteFetch", typeof(RemoteFetchType))]
        [System.Xml.Serialization.XmlElementAttribute("Switch", typeof(SwitchType))]
        [System.Xml.Serialization.XmlElementAttribute("ExternalSelect", typeof(ExternalSelectType))]
        [System.Xml.Serialization.XmlElementAttribute("TableValuedFunction", typeof(TableValuedFunctionType))]
        [System.Xml.Serialization.XmlElementAttribute("TableScan", typeof(TableScanType))]
        [System.Xml.Serialization.XmlElementAttribute("Sort", typeof(SortType))]
        [System.Xml.Serialization.XmlElementAttribute("SequenceProject", typeof(ComputeScalarType))]
        [System.Xml.Serialization.XmlElementAttribute("Spool", typeof(SpoolType))]
        [System.Xml.Serialization.XmlElementAttribute("Split", typeof(SplitType))]
        [System.Xml.Serialization.XmlElementAttribute("Top", typeof(TopType))]
        [System.Xml.Serialization.XmlElementAttribute("StreamAggregate", typeof(StreamAggregateType))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public RelOpBaseType Item {
            get {
                return this.itemField;
            }
            set {
                this.itemField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType ItemElementName {
            get {
                return this.itemElementNameField;
            }
            set {
                this.itemElementNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double AvgRowSize {
            get {
                return this.avgRowSizeField;
            }
            set {
                this.avgRowSizeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double EstimateCPU {
            get {
                return this.estimateCPUField;
            }
            set {
                this.estimateCPUField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double EstimateIO {
            get {
                return this.estimateIOField;
            }
            set {
                this.estimateIOField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double EstimateRebinds {
            get {
                return this.estimateRebindsField;
            }
            set {
                this.estimateRebindsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double EstimateRewinds {
            get {
                return this.estimateRewindsField;
            }
            set {
                this.estimateRewindsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ExecutionModeType EstimatedExecutionMode {
            get {
                return this.estimatedExecutionModeField;
            }
            set {
                this.estimatedExecutionModeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EstimatedExecutionModeSpecified {
            get {
                return this.estimatedExecutionModeFieldSpecified;
            }
            set {
                this.estimatedExecutionModeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool GroupExecuted {
            get {
                return this.groupExecutedField;
            }
            set {
                this.groupExecutedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GroupExecutedSpecified {
            get {
                return this.groupExecutedFieldSpecified;
            }
            set {
                this.groupExecutedFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double EstimateRows {
            get {
                return this.estimateRowsField;
            }
            set {
                this.estimateRowsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double EstimateRowsWithoutRowGoal {
            get {
                return this.estimateRowsWithoutRowGoalField;
            }
            set {
                this.estimateRowsWithoutRowGoalField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EstimateRowsWithoutRowGoalSpecified {
            get {
                return this.estimateRowsWithoutRowGoalFieldSpecified;
            }
            set {
                this.estimateRowsWithoutRowGoalFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double EstimatedRowsRead {
            get {
                return this.estimatedRowsReadField;
            }
            set {
                this.estimatedRowsReadField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EstimatedRowsReadSpecified {
            get {
                return this.estimatedRowsReadFieldSpecified;
            }
            set {
                this.estimatedRowsReadFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public LogicalOpType LogicalOp {
            get {
                return this.logicalOpField;
            }
            set {
                this.logicalOpField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int NodeId {
            get {
                return this.nodeIdField;
            }
            set {
                this.nodeIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NodeIdSpecified {
            get {
                return this.nodeIdFieldSpecified;
            }
            set {
                this.nodeIdFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Parallel {
            get {
                return this.parallelField;
            }
            set {
                this.parallelField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool RemoteDataAccess {
            get {
                return this.remoteDataAccessField;
            }
            set {
                this.remoteDataAccessField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RemoteDataAccessSpecified {
            get {
                return this.remoteDataAccessFieldSpecified;
            }
            set {
                this.remoteDataAccessFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Partitioned {
            get {
                return this.partitionedField;
            }
            set {
                this.partitionedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PartitionedSpecified {
            get {
                return this.partitionedFieldSpecified;
            }
            set {
                this.partitionedFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public PhysicalOpType PhysicalOp {
            get {
                return this.physicalOpField;
            }
            set {
                this.physicalOpField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool IsAdaptive {
            get {
                return this.isAdaptiveField;
            }
            set {
                this.isAdaptiveField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IsAdaptiveSpecified {
            get {
                return this.isAdaptiveFieldSpecified;
            }
            set {
                this.isAdaptiveFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double AdaptiveThresholdRows {
            get {
                return this.adaptiveThresholdRowsField;
            }
            set {
                this.adaptiveThresholdRowsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool AdaptiveThresholdRowsSpecified {
            get {
                return this.adaptiveThresholdRowsFieldSpecified;
            }
            set {
                this.adaptiveThresholdRowsFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double EstimatedTotalSubtreeCost {
            get {
                return this.estimatedTotalSubtreeCostField;
            }
            set {
                this.estimatedTotalSubtreeCostField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double TableCardinality {
            get {
                return this.tableCardinalityField;
            }
            set {
                this.tableCardinalityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TableCardinalitySpecified {
            get {
                return this.tableCardinalityFieldSpecified;
            }
            set {
                this.tableCardinalityFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ulong StatsCollectionId {
            get {
                return this.statsCollectionIdField;
            }
            set {
                this.statsCollectionIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool StatsCollectionIdSpecified {
            get {
                return this.statsCollectionIdFieldSpecified;
            }
            set {
                this.statsCollectionIdFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public PhysicalOpType EstimatedJoinType {
            get {
                return this.estimatedJoinTypeField;
            }
            set {
                this.estimatedJoinTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool EstimatedJoinTypeSpecified {
            get {
                return this.estimatedJoinTypeFieldSpecified;
            }
            set {
                this.estimatedJoinTypeFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string HyperScaleOptimizedQueryProcessing {
            get {
                return this.hyperScaleOptimizedQueryProcessingField;
            }
            set {
                this.hyperScaleOptimizedQueryProcessingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string HyperScaleOptimizedQueryProcessingUnusedReason {
            get {
                return this.hyperScaleOptimizedQueryProcessingUnusedReasonField;
            }
            set {
                this.hyperScaleOptimizedQueryProcessingUnusedReasonField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public double PDWAccumulativeCost {
            get {
                return this.pDWAccumulativeCostField;
            }
            set {
                this.pDWAccumulativeCostField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PDWAccumulativeCostSpecified {
            get {
                return this.pDWAccumulativeCostFieldSpecified;
            }
            set {
                this.pDWAccumulativeCostFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElement("Progress")]
        public double? ExecutionProgress { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute("ActiveTime")]
        public string ActiveTimeString
        {
            get
            {
                if (this.activeTimeField.HasValue)
                {
                    return this.activeTimeField.Value.ToString("c");
                }

                return null;
            }
            set
            {
                TimeSpan result;
                if (TimeSpan.TryParse(value, out result))
                {
                    this.activeTimeField = result;
                }
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public TimeSpan? ActiveTime
        {
            get
            {
                return this.activeTimeField;
            }
            set
            {
                this.activeTimeField = value;
            }
        }
        public ulong ActualRows {
            get { 
                if (!ActualRowsSpecified) {
                    return 0;
                }
                ulong actualRows = 0;
                for (int i = 0; i < RunTimeInformation.Length; i++) {
                    actualRows += RunTimeInformation[i].ActualRows;
                }
                return actualRows;
            }
        }
        
        public ulong ActualRebinds {
            get { 
                if (!ActualRebindsSpecified) {
                    return 0;
                }
                ulong actualRows = 0;
                for (int i = 0; i < RunTimeInformation.Length; i++) {
                    actualRows += RunTimeInformation[i].ActualRebinds;
                }
                return actualRows;
            }
        }
        
        public ulong ActualRewinds {
            get { 
                if (!ActualRewindsSpecified) {
                    return 0;
                }
                ulong actualRows = 0;
                for (int i = 0; i < RunTimeInformation.Length; i++) {
                    actualRows += RunTimeInformation[i].ActualRewinds;
                }
                return actualRows;
            }
        }
        [System.Xml.Serialization.XmlAttributeAttribute("LogicalOp")]
        public string LogicalOperation {
            get { 
                if (string.IsNullOrEmpty(Item.CustomName))
                {
                    return NameFormatter.FormatOperatorName(LogicalOp.ToString(), false);
                }
                return NameFormatter.FormatOperatorName(Item.CustomName, false);
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("PhysicalOp")]
        public string PhysicalOperation {
            get { 
                if (string.IsNullOrEmpty(Item.CustomName))
                {
                    return NameFormatter.FormatOperatorName(PhysicalOp.ToString(), false);
                }
                return NameFormatter.FormatOperatorName(Item.CustomName, false);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public ulong ActualExecutions
        {
            get
            {
                if (!ActualExecutionsSpecified)
                {
                    return 0;
                }

                ulong actualExecutions = 0;

                for (int i = 0; i < RunTimeInformation.Length; i++)
                {
                    actualExecutions += RunTimeInformation[i].ActualExecutions;
                }

                return actualExecutions;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public bool ActualExecutionsSpecified
        {
            get
            {
                return (this.ActualRowsSpecified);
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public ulong? ActualRowsRead
        {
            get
            {
                if (this.RunTimeInformation == null || this.RunTimeInformation.Length == 0) {
                    return null;
                }

                bool exists = false;
                ulong actualRowsRead = 0;
                foreach (RunTimeInformationTypeRunTimeCountersPerThread item in this.RunTimeInformation) {
                    if (item.ActualRowsReadSpecified) {
                        actualRowsRead += item.ActualRowsRead;
                        exists = true;
                    }
                }

                return (exists ? new ulong?(actualRowsRead) : null);
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string PhysicalOpName {
            get {
                if (string.IsNullOrEmpty(this.Item.CustomName))
                {
                    return this.PhysicalOp.ToString();
                }
                return this.Item.CustomName;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ActualRowsSpecified
        {
            get
            {
                return this.RunTimeInformation != null && this.RunTimeInformation.Length != 0;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ActualRebindsSpecified
        {
            get
            {
                return this.ActualRowsSpecified;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ActualRewindsSpecified
        {
            get
            {
                return this.ActualRowsSpecified;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.Browsable(true)]
        public double EstimatedExecutions
        {
            get
            {
                return Math.Round(this.EstimateRewinds + this.EstimateRebinds + 1);
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        [System.ComponentModel.Browsable(true)]
        public string EstimatedOperatorCost
        {
            get;
            internal set;
        }

        internal DataSizeUnit AvgRowSizeInUnitByte => this.AvgRowSize.BytePresentation();

        internal string[] OutputLists
        {
            get
            {
                if (OutputList == null || OutputList.Length == 0)
                {
                    return new string[0];
                }

                ManyObjectsState manyObjectsState = OperationsUtils.Many(OutputList);
                RowsetType rowsetType = Item as RowsetType;
                if (rowsetType == null)
                {
                    manyObjectsState = ManyObjectsState.HasManyDatabases;
                }
                else
                {
                    if (rowsetType.Tables == null || rowsetType.Tables.Length == 0)
                    {
                        manyObjectsState = ManyObjectsState.HasManyTables;
                    }

                    if (rowsetType.Objects == null || rowsetType.Objects.Length == 0)
                    {
                        manyObjectsState = ManyObjectsState.HasManyDatabases;
                    }
                }

                var columns = new string[OutputList.Length];
                var sb = new System.Text.StringBuilder();
                for (int i = 0; i < OutputList.Length; i++)
                {
                    ColumnReferenceType columnReferenceType = OutputList[i];

                    if ((manyObjectsState & ManyObjectsState.HasManyDatabases) == ManyObjectsState.HasManyDatabases && !string.IsNullOrEmpty(columnReferenceType.Database))
                    {
                        sb.Append(columnReferenceType.Database).Append('.');
                    }
                    if ((manyObjectsState & ManyObjectsState.hasManySchemas) == ManyObjectsState.hasManySchemas && !string.IsNullOrEmpty(columnReferenceType.Schema))
                    {
                        sb.Append(columnReferenceType.Schema).Append('.');
                    }
                    if ((manyObjectsState & ManyObjectsState.HasManyTables) == ManyObjectsState.HasManyTables && !string.IsNullOrEmpty(columnReferenceType.Table))
                    {
                        sb.Append(columnReferenceType.Table).Append('.');
                    }
                    sb.Append(columnReferenceType.Column);
                    columns[i] = sb.ToString();
                    sb.Length = 0;
                }

                return columns;
            }
        }

    }
}
