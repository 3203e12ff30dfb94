using System;

	/// <summary>
	/// Contains data for re-raise events.
	/// </summary>
  class QueuedEvent {
	#region Fields

	private object sender;
	private EventArgs e;
	private Delegate del;

	#endregion

	#region Constructors
  
	/// <summary>
	/// Initializes a new instance of QueuedEvent class.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="del">The delegate which the event has been handle.</param>
	/// <param name="args">An object that contains the event data.</param>
	public QueuedEvent(object sender, Delegate del, EventArgs args) {
	  // Both sender and data are required because they are passed back to the handler on replay; a
	  // null handler is allowed.
	  if(sender == null || args == null)
		throw new ArgumentException("Arguments is wrong");
	  this.sender = sender;
	  this.del = del;
	  this.e = args;
	}

	#endregion
   
	#region Public Methods
  
	/// <summary>
	/// Gets sender object.
	/// </summary>
	public object GetSender() {
	  return this.sender;
	}

	/// <summary>
	/// Gets event delegate.
	/// </summary>
	public Delegate GetHandler() {
	  return this.del;
	}

	/// <summary>
	/// Gets event EventArgs.
	/// </summary>
	public EventArgs GetArgs() {
	  return this.e;
	}
	#endregion
  }
