using System;

namespace Devart.SytaTor
{
	/// <summary>
	/// A step-by-step dialog: its pages, navigation and the run of its work.
	/// </summary>
	public interface IWizard : IPropertyProvider
	{
		string Caption { get; }
		IWizardPage CurrentPage { get; }
		WizardResult Execute();
		void SetButtonsState(WizardButtons buttons, bool enabled);
		void NextPage();
		void PrevPage();
		bool PrepareToExecute();
		void Abort();
		UISequenceStep GetUISequenceStep();
		event WizardButtonsChangeEventHandler ButtonsChange;
		event WizardProgressEventHandler Progress;
	}

	public interface IWizardPage
	{
		string Caption { get; }
		string Description { get; }
		string HelpKeyword { get; }
		string Id { get; }
		void LoadState();
		void SaveState();
	}

	public interface IWizardFactory
	{
		IWizard CreateWizard(string wizardType, IDataConnectionSupport dataConnectionSupport);
	}

	public enum WizardResult
	{
		Success,
		Error,
		Cancel,
		CancelBeforeStart
	}

	/// <summary>
	/// Buttons of the wizard form. Execute is the action button, the same as Finish (BtnActive:
	/// a page turns the action on once it has what it needs); the other upper-case and Btn names
	/// are aliases that pages use.
	/// </summary>
	[Flags]
	public enum WizardButtons
	{
		Previous = 1,
		Next = 2,
		Finish = 4,
		Cancel = 8,
		Advanced = 16,
		Execute = Finish,
		Back = Previous,
		BACK = Previous,
		BtnNext = Next,
		BtnFinish = Finish,
		BtnActive = Finish,
		AllButCancel = Previous | Next | Finish | Advanced,
		ALL = AllButCancel | Cancel
	}

	/// <summary>
	/// What the wizard form does on the current step.
	/// </summary>
	/// <remarks>
	/// The last page (PageWithVerySynchronousWork) closes on Finish. A page marked Executing runs
	/// the work when it is left; the progress pages show it, and then either go on to the next
	/// page (ProgressPage) or close the form (a page left with GoNextPageAfterAction).
	/// </remarks>
	[Flags]
	public enum UISequenceStep
	{
		Unknown = -1,
		Default = 0,
		PageWithWork = 1,
		PageWithLongSynchronousWork = 2,
		GoLastPageOnNext = 16,
		PageWithVerySynchronousWork = 4 | GoLastPageOnNext,
		Executing = 8,
		GoNextPageAfterAction = 32,
		GoNextOnActionError = 64,
		RestartAfterAction = 128,
		AbortOnCancel = 256,
		CurrentPage = Executing,
		ExportRangePage = Executing,
		ProgressPage = PageWithLongSynchronousWork | GoNextOnActionError | RestartAfterAction | AbortOnCancel,
		ReadyOrDataSource = Executing | GoNextPageAfterAction,
		Progress = PageWithLongSynchronousWork | GoLastPageOnNext | AbortOnCancel
	}

	/// <summary>
	/// Pages of the DDL options; a flag set.
	/// </summary>
	[Flags]
	public enum DdlCategory
	{
		General = 1,
		Tables = 2,
		Partitions = 4,
		Users = 8,
		Global = 16,
		Data = 32,
		Views = 64,
		Procedures = 128,
		All = General | Tables | Partitions | Users | Global | Data | Views | Procedures
	}

	/// <summary>
	/// Which objects a hierarchy shows: the schema objects or the security objects.
	/// </summary>
	public enum ObjectsHierarchyType
	{
		Objects,
		Security
	}

	public delegate void WizardButtonsChangeEventHandler(object sender, WizardButtonsChangeEventArgs e);

	public class WizardButtonsChangeEventArgs : EventArgs
	{
		private WizardButtons buttons;
		private bool enabled;

		public WizardButtonsChangeEventArgs(WizardButtons buttons, bool enabled)
		{
			this.buttons = buttons;
			this.enabled = enabled;
		}

		public WizardButtons Buttons
		{
			get { return buttons; }
		}

		public bool Enabled
		{
			get { return enabled; }
		}
	}

	public delegate void WizardProgressEventHandler(object sender, WizardProgressEventArgs e);

	/// <summary>
	/// Progress of the work in percent with its text; the sub-operation is optional.
	/// </summary>
	public class WizardProgressEventArgs : EventArgs
	{
		private int mainPosition;
		private string mainMessage;

		public WizardProgressEventArgs(int mainPosition, string mainMessage)
		{
			this.mainPosition = mainPosition;
			this.mainMessage = mainMessage;
			SubMessage = string.Empty;
		}

		public int MainPosition
		{
			get { return mainPosition; }
		}

		public string MainMessage
		{
			get { return mainMessage; }
		}

		public int SubPosition { get; set; }

		public string SubMessage { get; set; }
	}
}
