using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Devart.SytaTor
{
	/// <summary>
	/// A document of SQL text that runs against a connection.
	/// </summary>
	public interface ISqlDocument : IDocument
	{
	}

	/// <summary>
	/// An SQL file: the Text view edits the SQL with the language source of the connection's
	/// provider, the Data view shows the results. Execute runs the text, ExecuteCurrent the
	/// statement at the caret; a failure goes to the Error List.
	/// </summary>
	internal class SqlDocument : TextDocument, ISqlDocument, IConnectable, ICommandTarget, IErrorProvider
	{
		private DataViewControl dataView;
		private SqlOutlineControl outline;
		private CommandTargetHelper commands = new CommandTargetHelper();
		// The text of the last run and where its SQL starts in it, for the places of its errors.
		private string runText;
		private int runStart;

		public SqlDocument(string fileName, IHierarchy hierarchy, INode item)
			: base(fileName, hierarchy, item)
		{
			views["Text"].CommandBarContext = "Sql";
			dataView = (DataViewControl)ServiceManager.DataView.CreateDataView();
			dataView.CurrentDocument = this;
			DocumentView data = new DocumentView("Data", GlossaryRes.Data, "Data", string.Empty, -1, -1);
			data.Control = (Control)dataView;
			data.Visible = true;
			views.Add(data);
			commands.RegisterCommandHandlers("Execute", "Document", new CommandHandler(OnExecute), new CommandHandler(OnExecuteUpdate));
			commands.RegisterCommandHandlers("ExecuteCurrent", "Document", new CommandHandler(OnExecute), new CommandHandler(OnExecuteUpdate));
			commands.RegisterCommandHandlers("StopExecution", "Document", new CommandHandler(OnStop), new CommandHandler(OnStopUpdate));
			if (ServiceManager.Connections.CurrentConnection != null)
				ConnectionSupport = ServiceManager.Connections.CurrentConnection.ConnectionSupport;
		}

		protected override string EditorType
		{
			get { return "SqlEditor"; }
		}

		public override int ImageId
		{
			get { return 509; }
		}

		/// <summary>
		/// SQL comes first and is the format of the document; plain text follows.
		/// </summary>
		public override void GetFormatList(System.Collections.IList formatList, ref int currentFormatIndex)
		{
			base.GetFormatList(formatList, ref currentFormatIndex);
			formatList.Insert(0, GlossaryRes.SqlFileFilter);
			currentFormatIndex = 0;
		}

		/// <summary>
		/// The statements of the text, the same control on each request.
		/// </summary>
		public override Control GetOutline()
		{
			if (outline == null)
				outline = new SqlOutlineControl(Editor);
			return outline;
		}

		private ITextEditor Editor
		{
			get { return (ITextEditor)views["Text"].Control; }
		}

		#region IConnectable Members
		/// <summary>
		/// The results grid runs on this connection; the editor gets a source of the provider's
		/// language service, when it has one.
		/// </summary>
		public IDataConnectionSupport ConnectionSupport
		{
			get { return dataView.ConnectionSupport; }
			set
			{
				dataView.ConnectionSupport = value;
				ILanguageService language = null;
				try
				{
					if (value != null)
						language = value.Factory.CreateObject("LanguageService") as ILanguageService;
				}
				catch (NotSupportedException)
				{
				}
				Editor.Source = language == null ? null : language.CreateSource();
			}
		}

		public Guid Provider
		{
			get { return ConnectionSupport == null ? Guid.Empty : ConnectionSupport.Provider; }
		}

		public bool AllowChangeConnection
		{
			get { return !dataView.IsRefreshing; }
		}

		public void OnConnectionChanging(bool deleting)
		{
			dataView.OnConnectionChanging(deleting);
		}

		public void OnClosing()
		{
			dataView.OnClosing();
		}
		#endregion

		#region ICommandTarget Members
		public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
		{
			commands.RegisterCommandHandlers(commandName, commandGroup, invoke, update);
		}

		public CommandStatus UpdateCommand(ICommand command, object instance)
		{
			return commands.UpdateCommand(command, instance);
		}

		public CommandStatus InvokeCommand(ICommand command, object instance)
		{
			return commands.InvokeCommand(command, instance);
		}
		#endregion

		#region Execution
		private void OnExecuteUpdate(ICommand command, ref CommandStatus status, object instance)
		{
			command.Enabled = ConnectionSupport != null && !dataView.IsRefreshing && !Editor.IsEmpty;
		}

		private void OnStopUpdate(ICommand command, ref CommandStatus status, object instance)
		{
			command.Enabled = dataView.IsRefreshing;
		}

		private void OnStop(ICommand command, ref CommandStatus status, object instance)
		{
			dataView.CancelRefresh();
		}

		private void OnExecute(ICommand command, ref CommandStatus status, object instance)
		{
			runText = Editor.Text;
			runStart = 0;
			string sql = command.Name == "ExecuteCurrent" ? GetCurrentStatement() : runText;
			if (sql.Trim().Length == 0)
				return;
			ServiceManager.ErrorList.RemoveErrors(this);
			IAsyncSqlOperation executor = dataView.SqlExecutor;
			executor.Moniker = Moniker;
			executor.Failed -= new AsyncExceptionEventHandler(OnExecutionFailed);
			executor.Failed += new AsyncExceptionEventHandler(OnExecutionFailed);
			if (Window != null)
				Window.ActiveView = views["Data"];
			dataView.RunSql(sql, false);
		}

		/// <summary>
		/// The text between the semicolons around the caret; its start is kept in runStart.
		/// </summary>
		private string GetCurrentStatement()
		{
			Point caret = Editor.CaretPosition;
			int offset = 0;
			for (int line = 0; line < caret.Y; line++)
				offset += Editor.GetLine(line).Length + Environment.NewLine.Length;
			string text = Editor.Text;
			offset = Math.Min(offset + caret.X, text.Length);
			int start = offset > 0 ? text.LastIndexOf(';', offset - 1) + 1 : 0;
			int end = text.IndexOf(';', offset);
			runStart = start;
			return text.Substring(start, (end < 0 ? text.Length : end) - start);
		}

		private void OnExecutionFailed(object sender, AsyncExceptionEventArgs e)
		{
			if (e.Exception is OperationAbortedException)
				return;
			// The executor gives the failing statement's offset in the SQL it ran.
			object offset = e.Exception.Data["Offset"];
			ServiceManager.ErrorList.Add(new SqlError(this, e.Exception.Message, offset == null ? null : runText.Substring(0, runStart + (int)offset)));
			ServiceManager.ErrorList.Window.ShowNoActivate();
		}
		#endregion

		#region IErrorProvider Members
		public void NavigateToError(IError error)
		{
			if (Window == null)
				return;
			Window.Activate();
			Window.ActiveView = views["Text"];
			if (error.Line > 0)
				Editor.CaretPosition = new Point(error.Column - 1, error.Line - 1);
			((Control)Editor).Focus();
		}

		public void OnRemoveError(IError error)
		{
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && ServiceManager.IsServiceLoaded(typeof(IErrorListService)))
				ServiceManager.ErrorList.RemoveErrors(this);
			base.Dispose(disposing);
		}

		/// <summary>
		/// An error of a run of the document's SQL.
		/// </summary>
		private sealed class SqlError : IError
		{
			private string description;
			private string moniker;
			private IErrorProvider provider;
			private int line;
			private int column;

			/// <summary>
			/// The error is placed (line and column from 1) at the end of textBefore, the document's
			/// text before the failing statement; null leaves it without a place.
			/// </summary>
			public SqlError(SqlDocument document, string description, string textBefore)
			{
				this.description = description;
				moniker = document.Moniker;
				provider = document;
				if (textBefore == null)
					return;
				line = textBefore.Split('\n').Length;
				column = textBefore.Length - textBefore.LastIndexOf('\n');
			}

			public ErrorCategory Category { get { return ErrorCategory.Error; } }
			public string Description { get { return description; } }
			public int Line { get { return line; } }
			public int Column { get { return column; } }
			public Guid Provider { get { return Guid.Empty; } }

			public string Moniker
			{
				get { return moniker; }
				set { moniker = value; }
			}

			public IErrorProvider ErrorProvider
			{
				get { return provider; }
				set { provider = value; }
			}
		}
	}

	/// <summary>
	/// Creates the SQL documents (files of the extensions the registry gives this factory).
	/// </summary>
	[Guid("C0330B7D-64F6-40B5-AED8-9C23F0413CE4")]
	internal sealed class SqlDocumentFactory : IDocumentFactory
	{
		public IDocument CreateDocument(string moniker, ref string view, bool createNew, IHierarchy hierarchy, INode item)
		{
			if (!createNew && !File.Exists(moniker))
				return null;
			if (view != "Data")
				view = "Text";
			SqlDocument document = new SqlDocument(moniker, hierarchy, item);
			if (!createNew)
			{
				try
				{
					document.Load(moniker);
				}
				catch
				{
					document.Dispose();
					throw;
				}
			}
			return document;
		}
	}
}
