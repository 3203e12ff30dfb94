/*
 * Declares the contracts for operations that run in the background or at once, and for a service
 * that keeps them. Done and Failed report the outcome through the two event-argument classes.
 * StatusTextChanged lets an operation shown in the UI push new status text. OperationCollection
 * holds operations in insertion order and looks them up by name, and the service exposes the
 * ISynchronizeInvoke target used to marshal calls.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Devart.SytaTor
{
	public delegate void AsyncOperationEventHandler(object sender, AsyncOperationEventArgs e);
	public delegate void AsyncExceptionEventHandler(object sender, AsyncExceptionEventArgs e);
	/// <summary>
	/// Unlike the other two handlers, this one passes the operation itself as the sender, together
	/// with its new text.
	/// </summary>
	public delegate void StatusTextChangedEventHandler(IAsyncUIOperation operation, string newText);

	public class AsyncOperationEventArgs : EventArgs
	{
		private IAsyncOperation operation;

		public AsyncOperationEventArgs(IAsyncOperation operation)
		{
			this.operation = operation;
		}

		public IAsyncOperation Operation
		{
			get { return operation; }
		}
	}

	public class AsyncExceptionEventArgs : EventArgs
	{
		private Exception exception;

		public AsyncExceptionEventArgs(Exception exception)
		{
			this.exception = exception;
		}

		public Exception Exception
		{
			get { return exception; }
		}
	}

	/// <summary>
	/// An operation that runs in the background (Start) or at once (Invoke).
	/// </summary>
	public interface IAsyncOperation
	{
		string Name { get; set; }
		bool IsDone { get; }
		void Start();
		void Invoke();
		void Cancel();
		event AsyncOperationEventHandler Done;
		event AsyncExceptionEventHandler Failed;
	}

	/// <summary>
	/// An operation that shows its state in the status bar.
	/// </summary>
	public interface IAsyncUIOperation : IAsyncOperation
	{
		string StatusText { get; }
		Image Animation { get; }
		event StatusTextChangedEventHandler StatusTextChanged;
	}

	public class OperationCollection : CollectionBase
	{
		public IAsyncOperation this[int index]
		{
			get { return (IAsyncOperation)InnerList[index]; }
		}

		public int Add(IAsyncOperation operation)
		{
			return InnerList.Add(operation);
		}

		public void Remove(IAsyncOperation operation)
		{
			InnerList.Remove(operation);
		}

		public int IndexOf(IAsyncOperation operation)
		{
			return InnerList.IndexOf(operation);
		}

		/// <summary>
		/// Names are compared with ordinal string equality, and the first match in insertion order
		/// wins. When no name matches, the result is null.
		/// </summary>
		public IAsyncOperation Find(string name)
		{
			foreach (IAsyncOperation operation in InnerList)
				if (operation.Name == name)
					return operation;
			return null;
		}
	}

	/// <summary>
	/// The Guid attribute gives the service interface a fixed identity.
	/// </summary>
	[Guid("5E0C7D1A-2B64-4F0E-8C3A-7A9D4B2E6F18")]
	public interface IAsyncOperationService : IService
	{
		/// <summary>
		/// Callers can use this object's Invoke or BeginInvoke to run completion code on the thread
		/// that owns it.
		/// </summary>
		ISynchronizeInvoke Target { get; }
		void RegisterOperation(IAsyncOperation operation);
		void UnregisterOperation(IAsyncOperation operation);
	}
}
