/*
 * Hosts the SQL Server profiler views and maps each profiler element type to one of the views
 * created once in the constructor. It labels history and tree nodes with summed durations, cost
 * percentages and table counts, using costs and statistics found among child elements. Live
 * results reach it through AddItem. Raw statistics go straight to a visible live diagram, while
 * live history elements are added or swapped in through ReplaceElement. Two flags carry state
 * between calls: _useCompareWork, set by GetViewForElements and read by GetShowPlans, and
 * _isLiveWork, which is true only while ReplaceElement refreshes history so that ShowCompareInfo
 * updates diagrams instead of laying them out again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using Devart.SytaTor.Common.SqlServer;
using Devart.SytaTor.QueryProfiler;
using Devart.SytaTor.SqlServer.Profiler;
using Devart.SytaTor.SqlServer.Profiler.Extensions;
using Devart.SytaTor.SqlServer.Profiler.Models;
using Devart.SytaTor.SqlServer.Profiler.Statistics;
using Devart.SytaTor.SqlServer.Profiler.Statistics.Physical;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Global;

namespace Devart.SytaTor.SqlServer.ProSytaTor.MSSQL
{
	internal class ProfilerControl : SqlProfilerControl
	{
		/// <summary>
		/// Selection changes in the property compare grid and in the summary statistics view both
		/// feed the SQL text viewer through their handlers.
		/// </summary>
		public ProfilerControl(IIocContainer container)
			: base(container)
		{
			_dataControl = new CompareDataView(this, new Dictionary<string, string>());
			_dataControl.SelectedResultChanged += DataControl_SelectedResultChanged;

			_statsControl = new SumStatsView(this, new Dictionary<string, string>());
			_statsControl.SelectedResultChanged += _statsControl_SelectedResultChanged;

			_planViewer = new ExecutionPlanView(this);

			_htmlViewer = new XmlTextBox();

			_diagramView = new ExecutionDiagramView(this);

			_executionDiagram = new ProfilerDiagramCompareView(this);

			_topOperationsView = new TopOperationsControl(this);

			_tableIOView = new TableIOControl(this);
		}

		/// <summary>
		/// True when the elements last accepted by GetViewForElements all share one history
		/// element.
		/// </summary>
		public bool UseCompareWork()
		{
			return _useCompareWork;
		}

		void SetUseCompareWork(bool value)
		{
			_useCompareWork = value;
		}

		public override int GetImageIndex(ProfilerElementType type, object data)
		{
			var e = data as ProfilerElementData;
			if (e == null)
				return -1;

			return ServiceManager.Images.GetImageIndex(e.ImageIndex, SkinColors.Color16);
		}

		public override string GetDescription(IQueryProfilerElement element, object data)
		{
			if (data == null || data is LiveData || data is ICostSupportedOperationData)
				return null;

			var result = data as ProfilerElementData;
			return result?.Description;
		}

		/// <summary>
		/// Prefixes the summed duration; for example, statements with elapsed times of 30 and 12
		/// give "[42ms] name". A negative sum falls back to the plain base name.
		/// </summary>
		public override string GetHistoryElementName(ProfilerHistoryElement element)
		{
			int duration = CalculateQueryDuration(element);

			if (duration < 0)
				return base.GetHistoryElementName(element);

			return string.Format("[{0}ms] {1}", duration, base.GetHistoryElementName(element));
		}

		/// <summary>
		/// For each statement it adds only the first StatisticsData child's ElapsedTime. Statements
		/// without children are skipped, and the result is 0 when nothing is found.
		/// </summary>
		int CalculateQueryDuration(ProfilerHistoryElement element)
		{
			int duration = 0;

			foreach(var s in element.Elements)
			{
				if (s.Elements == null)
					continue;

				foreach(var e in s.Elements)
				{
					StatisticsData statistics = e.Data as StatisticsData;
					if (statistics != null)
					{
						duration += statistics.ElapsedTime;
						break;
					}
				}
			}

			return duration;
		}

		/// <summary>
		/// Raw live statistics update whichever live diagram is currently shown and are dropped
		/// otherwise. Live history wrappers either add a new element or replace an earlier one.
		/// </summary>
		public override void AddItem(IQueryProfilerElement item)
		{
			LiveQueryProfilerElement liveStatistics = item as LiveQueryProfilerElement;
			if (liveStatistics != null)
			{
				if (CurrentElementView == _diagramView && _diagramView.IsLive)
				{
					_diagramView.UpdateLiveStatistics(liveStatistics);
					return;
				}

				ExecutionDiagramView diagramView;
				if (CurrentElementView == _executionDiagram && _executionDiagram.TryGetLiveDiagram(out diagramView))
					diagramView.UpdateLiveStatistics(liveStatistics);
			}
			else
			{
				ILiveQueryProfilerElement liveProfileElement = item as ILiveQueryProfilerElement;
				if (liveProfileElement != null)
				{
					// A missing NextElement means this is the first snapshot, so it is added
					// rather than replacing an existing one.
					if (liveProfileElement.NextElement == null)
						base.AddItem(liveProfileElement.LiveElement);
					else
						ReplaceElement(liveProfileElement.LiveElement, liveProfileElement.NextElement);
				}
				else
				{
					base.AddItem(item);
				}
			}
		}

		/// <summary>
		/// While the diagram shows a live plan, progress comes from its metrics instead of the base
		/// calculation.
		/// </summary>
		public override double? GetProgressOfPlanExecution()
		{
			return !_diagramView.IsLive ? base.GetProgressOfPlanExecution() : _diagramView.Metrics.Progress;
		}

		/// <summary>
		/// Returns the plans of all selected elements for the single diagram view, or for the
		/// compare view when the selection shares one history element. Otherwise the compare view
		/// yields only its selected step's plan, or nothing.
		/// </summary>
		public IEnumerable<ShowPlanXML> GetShowPlans()
		{
			if (_diagramView.ActiveControl != null || (_executionDiagram.ActiveControl != null && UseCompareWork()))
			{
				IList<IQueryProfilerElement> elements = GetSelectedElements(true, false);
				if (elements.Count == 0)
					return Enumerable.Empty<ShowPlanXML>();

				List<ShowPlanXML> plans = new List<ShowPlanXML>(elements.Count);
				foreach (var data in GetElementsData<PlanData>(elements))
					plans.Add(data.Plan);

				return plans;
			}
			else if (_executionDiagram.ActiveControl != null)
			{
				var diagramViewer = _executionDiagram.SelectedDiagram;
				if (diagramViewer != null && diagramViewer.SelectedStep != null)
					return new ShowPlanXML[] { diagramViewer.SelectedStep.Plan };
			}

			return Enumerable.Empty<ShowPlanXML>();

		}

		protected override ProfilerElementType DefaultProfileElementType
		{
			get { return ProfilerElementType.DiagramCompare; }
		}

		/// <summary>
		/// Read from the options on every access, so a changed setting applies without recreating
		/// the control.
		/// </summary>
		protected override float Delta
		{
			get { return Convert.ToSingle(ServiceManager.Options.GetValue("SqlProfiler", "ProfilerDifferenceDelta")); }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_dataControl.Dispose();
				_statsControl.Dispose();
				_planViewer.Dispose();
				_htmlViewer.Dispose();
				_diagramView.Dispose();
				_topOperationsView.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override string GetHintInfoText()
		{
			return base.GetHintInfoText() + "\r\n\r\n" + MsSqlProfilerSR.InfoPanelText;
		}
		
		/// <summary>
		/// Statistics uses the compare grid only when the extended properties view is enabled;
		/// unmapped types yield no view.
		/// </summary>
		protected override IProfilerElementView GetResultControl(ProfilerElementType type)
		{
			switch(type)
			{
				case ProfilerElementType.GraphicalShowPlan:
					return _planViewer;
				case ProfilerElementType.RawShowPlan:
					return _htmlViewer;
				case ProfilerElementType.TopOperations:
					return _topOperationsView;
				case ProfilerElementType.DiagramCompare:
					return _diagramView;
				case ProfilerElementType.TableIO:
					return _tableIOView;
				case ProfilerElementType.Statistics:
					return UseExtendedPropertiesView ? _dataControl : (IProfilerElementView) _statsControl;
				case ProfilerElementType.Profiler:
					return _statsControl;
				default:
					return null;
			}
		}

		protected override string GetElementOperation(ProfilerElementType type)
		{
			switch(type)
			{
				case ProfilerElementType.DiagramCompare:
				case ProfilerElementType.GraphicalShowPlan:
				case ProfilerElementType.RawShowPlan:
				default:
					return MsSqlProfilerSR.Explain;
			}
		}

		protected override int GetTreeElementImageId(ProfilerElementType type)
		{
			switch(type)
			{
				case ProfilerElementType.GraphicalShowPlan:
					return 2100;
				case ProfilerElementType.TopOperations:
					return 2110;
				case ProfilerElementType.RawShowPlan:
					return 2215;
				case ProfilerElementType.DiagramCompare:
					return 3525;
				case ProfilerElementType.TableIO:
					return 2111;
				default:
					return 2109;
			}
		}
		
		protected override int GetProfilerHistoryNodeImageId(ProfilerHistoryElement element)
		{
			return HasShowPlan(element) ? 2112 : 2113;
		}

		/// <summary>
		/// The tag is the total subtree cost of all children, and only when the first child is a
		/// Profiler element; GetElementNodeName uses it as the denominator for percentages.
		/// </summary>
		protected override object GetElementTag(IQueryProfilerElement element)
		{
			if (element.Elements == null || element.Elements.Count <= 0 || element.Elements[0].ElementType != ProfilerElementType.Profiler)
				return null;

			double totalSubtreeCost = 0;
			foreach (var child in element.Elements)
				totalSubtreeCost += GetSubtreeCost(child);

			return totalSubtreeCost;
		}

		protected override string GetElementNodeName(IQueryProfilerElement element, object tag)
		{
			switch (element.ElementType)
			{
				case ProfilerElementType.GraphicalShowPlan:
					return MsSqlProfilerSR.PlanTree;

				case ProfilerElementType.RawShowPlan:
					return MsSqlProfilerSR.PlanXml;
				
				case ProfilerElementType.DiagramCompare:
				{
					PlanData planData = (PlanData)element.Data;
					// A NaN root cost shows the plain label, with no cost suffix.
					return double.IsNaN(planData.RootOperation.ActualOrEstimatedSubtreeCost) ? 
						MsSqlProfilerSR.Diagram :
						string.Format("{0} : {1}", MsSqlProfilerSR.Diagram, planData.RootOperation.ActualOrEstimatedSubtreeCost);
				}

				case ProfilerElementType.TopOperations:
					return MsSqlProfilerSR.TopOperations;
				
				case ProfilerElementType.TableIO:
					{
						StatisticsData tioData = (StatisticsData)element.Data;
						return string.Format("{0} : {1}", MsSqlProfilerSR.TableIO, tioData.TableCount);
					}

				// Shows each statement's share of the batch cost. For example, a subtree cost of
				// 2.5 against a total of 10 gives "[25.00%] name", or "[25.00% : 120ms] name" when
				// statistics exist. A missing or non-positive total leaves the plain name.
				case ProfilerElementType.Profiler:
				{
					string nodeName = base.GetElementNodeName(element, tag);
					double totalCost = -1;
					if (tag != null)
					{
						totalCost = (double) tag;
						if (totalCost > 0)
						{
							QueryStatistics statistics = GetStatistics(element);
							if (statistics == null)
								return string.Format("[{0:F}%] {1}", GetSubtreeCost(element)*100/totalCost, nodeName);
							else
								return string.Format("[{0:F}% : {2}ms] {1}", GetSubtreeCost(element)*100/totalCost, nodeName, statistics.ExecutionTimeStatistic.ElapsedTime);
						}
					}

					return nodeName;
				}

				default:
					return base.GetQueryElementName(element.Name);
			}
		}

		/// <summary>
		/// If a selected child differs from its history element, the text comes from the plan
		/// attached to that child; otherwise the history element's own SQL is shown.
		/// </summary>
		protected override string GetSqlViewerText(ProfilerHistoryElement histroyElement, IQueryProfilerElement selectedElement)
		{
			if (histroyElement == null && selectedElement == null)
				return string.Empty;

			if (selectedElement != null && histroyElement != selectedElement)
				return GetTextForPlanWithName(selectedElement);

			return histroyElement.SqlText;
		}
		protected override void OnDefaultStyleChanged(IVisualStyleService sender)
		{
			base.OnDefaultStyleChanged(sender);

			// The batch cost is recomputed for the current selection after a style change so the
			// compare diagrams are redrawn consistently.
			IList<IQueryProfilerElement> elements = GetSelectedElements(false, false);
			_executionDiagram.SetBatchCost(elements);
		}

		protected override void ShowInfo(ProfilerHistoryElement histroyElement, IQueryProfilerElement element)
		{
			base.ShowInfo(histroyElement, element);

			if (element.ElementType == ProfilerElementType.Statistics && UseExtendedPropertiesView)
			{
				base.SetDescriptionVisible(false);
				return;
			}

			base.SetDescriptionVisible(true);
		}
		
		/// <summary>
		/// Two history elements can always be compared. Otherwise both must carry operational data
		/// that is not cost-supported, and their data types must be equal or related by
		/// inheritance.
		/// </summary>
		protected override bool CanCompare(IQueryProfilerElement leftElement, IQueryProfilerElement rightElement)
		{
			if (leftElement is ProfilerHistoryElement && rightElement is ProfilerHistoryElement)
				return true;

			if (leftElement.Data is ICostSupportedOperationData || !(leftElement.Data is IOperationalData))
				return false;

			if (rightElement.Data is ICostSupportedOperationData || !(rightElement.Data is IOperationalData))
				return false;

			var leftType = leftElement.Data.GetType();
			var rightType = rightElement.Data.GetType();

			return leftType == rightType || leftType.IsAssignableFrom(rightType) || rightType.IsAssignableFrom(leftType);
		}

		/// <summary>
		/// Returns the compare diagram view whenever it can lay out the elements. _useCompareWork
		/// is set true and then cleared as soon as an element's nearest history ancestor differs
		/// from the first one found.
		/// </summary>
		protected override IProfilerElementView GetViewForElements(IList<IQueryProfilerElement> elements)
		{	
			if (_executionDiagram.CanLayoutDiagrams(elements))
			{
				SetUseCompareWork(true);
				IQueryProfilerElement parentElement = null;
				foreach (var item in elements)
				{
					var queryData = item.Parent;
					while (queryData != null && !(queryData is ProfilerHistoryElement))
						queryData = queryData.Parent;

					if (parentElement == null)
						parentElement = queryData;
					else if (queryData != parentElement)
					{
						SetUseCompareWork(false);
						break;
					}
				}
			
				return _executionDiagram;
			}

			return null;
		}

		protected override void ShowCompareInfo(IList<IQueryProfilerElement> elements)
		{
			if (CurrentElementView == _executionDiagram)
			{
				// During a live replacement the existing diagrams are updated in place; any other
				// call rebuilds the layout.
				if (_isLiveWork)
					_executionDiagram.UpdateDiagrams(elements);
				else
					_executionDiagram.LayoutDiagrams(elements);
			}
			else
			{
				// Outside the diagram view, the compare grid is shown under a header that includes
				// the current Delta threshold.
				var headerText = string.Format(CultureInfo.CurrentCulture, SqlProfilerComparePropertiesHeader, Delta);
				SetHeaderText(headerText);
				PlaceViewOfElement(_dataControl, true);
				_dataControl.CompareElements(elements, headerText, this.Delta);
			}
		}

		protected override void SelectAll_Invoke(ICommand command, ref CommandStatus status, object argument)
		{
			// Select All applies to the XML text box only when it has focus.
			if (_htmlViewer.ContainsFocus)
			{
				_htmlViewer.SelectAll(command, argument);
			}
			else
			{
				base.SelectAll_Invoke(command, ref status, argument);
			}
		}
		
		/// <summary>
		/// Swaps the replacement into the history list at the old element's position. _isLiveWork
		/// is true during the refresh only when the old element was found and its child count is
		/// unchanged, so the diagrams can be updated rather than rebuilt. The finally block resets
		/// it even if the refresh throws.
		/// </summary>
		void ReplaceElement(IQueryProfilerElement element, IQueryProfilerElement replacement)
		{
			var history = this.ProfilerHistory;

			int index = history.IndexOf(element as ProfilerHistoryElement);
			if (index >= 0)
				history[index] = replacement as ProfilerHistoryElement;

			_isLiveWork = index >= 0 && element.Elements.Count == replacement.Elements.Count;
			try
			{
				var focusedElement = GetFocusedElement();
				// The refresh keeps the focused element's type, or falls back to the diagram
				// compare type.
				RefreshHistory(focusedElement != null ? focusedElement.ElementType : this.DefaultProfileElementType, true);
			}
			finally
			{
				_isLiveWork = false;
			}
		}
		/// <summary>
		/// Depth-first search for a graphical plan anywhere below the element.
		/// </summary>
		bool HasShowPlan(ProfilerElement element)
		{
			if (element.Elements == null || element.Elements.Count == 0)
				return false;

			foreach (ProfilerElement item in element.Elements)
			{
				if (item.ElementType == ProfilerElementType.GraphicalShowPlan || HasShowPlan(item))
					return true;
			}

			return false;
		}

		void DataControl_SelectedResultChanged(object sender, EventArgs e)
		{
			ProfilerElement element = _dataControl.GetSelectedElement();
			ProfilerHistoryElement histroyElement = GetParentHistoryElement(element);

			UpdateViewerText(histroyElement, element);
		}

		void _statsControl_SelectedResultChanged(object sender, EventArgs e)
		{
			ProfilerElement element = _statsControl.GetSelectedElement();
			ProfilerHistoryElement histroyElement = GetParentHistoryElement(element);

			UpdateViewerText(histroyElement, element);
		}

		/// <summary>
		/// For operational data, it uses the element's name, else the SQL of the first child
		/// carrying a plan. Otherwise it uses the element's own plan, or the first sibling with a
		/// plan, returning an empty string when none is found.
		/// </summary>
		static string GetTextForPlanWithName(IQueryProfilerElement element)
		{
			if (element.Data is IOperationalData)
			{
				if (!string.IsNullOrEmpty(element.Name))
					return element.Name;

				if (element.Elements != null)
				{
					for (int i = 0; i < element.Elements.Count; i++)
					{
						ShowPlanXML plan = element.Elements[i].Data as ShowPlanXML;

						if (plan != null)
							return plan.SqlQuery;
					}
				}
			}
			else
			{
				ShowPlanXML plan = element.Data as ShowPlanXML;
				if (plan != null)
					return plan.SqlQuery;

				if (element.Parent == null || element.Parent.Elements == null)
					return string.Empty;

				for (int i = 0; i < element.Parent.Elements.Count; i++)
				{
					plan = element.Parent.Elements[i].Data as ShowPlanXML;

					if (plan != null)
						return plan.SqlQuery;
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// Takes the execution time statistics of the first StatisticsData child, or null when
		/// there is none.
		/// </summary>
		QueryStatistics GetStatistics(IQueryProfilerElement element)
		{
			foreach(IQueryProfilerElement child in element.Elements)
			{
				var stats = child.Data as StatisticsData;
				if (stats != null)
					return stats.GetExecutionTimeStatistics();
			}

			return null;
		}

		/// <summary>
		/// Takes the first cost-supported child's subtree cost, or 0 when no child carries one.
		/// </summary>
		double GetSubtreeCost(IQueryProfilerElement element)
		{
			foreach(IQueryProfilerElement child in element.Elements)
			{
				var cost = child.Data as ICostSupportedOperationData;
				if (cost != null)
					return cost.ActualOrEstimatedSubtreeCost;
			}

			return 0;
		}

		bool _useCompareWork;
		/// <summary>
		/// Set only inside ReplaceElement and read by ShowCompareInfo.
		/// </summary>
		bool _isLiveWork;
		readonly ExecutionPlanView _planViewer;
		readonly ExecutionDiagramView _diagramView;
		readonly XmlTextBox _htmlViewer;
		readonly CompareDataView _dataControl;
		readonly SumStatsView _statsControl;
		readonly ProfilerDiagramCompareView _executionDiagram;
		readonly TopOperationsControl _topOperationsView;
		readonly TableIOControl _tableIOView;
	}
}
