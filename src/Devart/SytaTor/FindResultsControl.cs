using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Devart.SytaTor.Controls;

namespace Devart.SytaTor
{
	/// <summary>
	/// The Find Results window: the header of the last search and one line per match; a double
	/// click or Enter shows the match.
	/// </summary>
	public class FindResultsControl : ToolWindowControl
	{
		private ListBox lbResults = new ListBox();
		/// <summary>
		/// The targets the shown results came from, by document moniker.
		/// </summary>
		private Dictionary<string, ISearchable> targets = new Dictionary<string, ISearchable>();

		public FindResultsControl()
		{
			lbResults.Dock = DockStyle.Fill;
			lbResults.BackColor = System.Drawing.SystemColors.Window;
			lbResults.IntegralHeight = false;
			lbResults.HorizontalScrollbar = true;
			lbResults.DoubleClick += delegate { GotoSelectedResult(); };
			lbResults.KeyDown += delegate(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) GotoSelectedResult(); };
			Controls.Add(lbResults);
		}

		public void ShowResults(Dictionary<string, IList<ISearchResult>> results, string header)
		{
			// Opening the pane (null results) shows the last results as they are.
			if (results == null)
				return;
			lbResults.BeginUpdate();
			try
			{
				lbResults.Items.Clear();
				lbResults.Items.Add(header);
				int count = 0;
				if (results != null)
				{
					foreach (IList<ISearchResult> list in results.Values)
					{
						foreach (ISearchResult result in list)
						{
							lbResults.Items.Add(new ResultItem(result));
							count++;
						}
					}
				}
				lbResults.Items.Add(string.Format("Total found: {0}", count));
			}
			finally
			{
				lbResults.EndUpdate();
			}
		}

		/// <summary>
		/// Remembers (or with searchAll false forgets) the target whose results are shown.
		/// </summary>
		public void ShowTargetResults(ISearchable target, bool searchAll)
		{
			string moniker = target.DocumentMoniker ?? string.Empty;
			if (searchAll)
				targets[moniker] = target;
			else
				targets.Remove(moniker);
		}

		private void GotoSelectedResult()
		{
			ResultItem item = lbResults.SelectedItem as ResultItem;
			if (item == null)
				return;
			ISearchable target;
			if (!targets.TryGetValue(item.Result.Moniker ?? string.Empty, out target) || target is Control && ((Control)target).IsDisposed)
				target = FileSearchProvider.FindEditorTarget(item.Result.Moniker, true);
			if (target != null)
				target.GotoResult(item.Result);
		}

		private class ResultItem
		{
			public readonly ISearchResult Result;

			public ResultItem(ISearchResult result)
			{
				Result = result;
			}

			public override string ToString()
			{
				return Result.LocationInfo + ": " + (Result.MatchTextLine ?? string.Empty).Trim();
			}
		}
	}
}
