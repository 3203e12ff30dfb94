using System.Xml;

namespace Devart.SytaTor
{
	/// <summary>
	/// A service that keeps its own part of a project's options file.
	/// </summary>
	public interface IPersistProjectOptions
	{
		bool LoadProjectOptions(XmlTextReader reader);
		/// <summary>
		/// Returns false when there was nothing to write.
		/// </summary>
		bool SaveProjectOptions(XmlTextWriter writer);
	}
}
