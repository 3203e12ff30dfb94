using Devart.SytaTor.Controls;

namespace Devart.SytaTor {
  /// <summary>
  /// Represents the results control for cross-editor find operation.
  /// </summary>
  public class FindObjectResultsControl : ToolWindowControl {
	/// <summary>
	/// Adds nothing to ToolWindowControl; it exists as its own type for the find results window.
	/// </summary>
	public FindObjectResultsControl() {
	}
  }
}
