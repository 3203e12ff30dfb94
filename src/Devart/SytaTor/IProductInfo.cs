using System;
using System.Drawing;

namespace Devart.SytaTor
{
	public enum LanguageType
	{
		English = 1033,
		Russian = 1049
	}

	public enum BuildType
	{
		Release,
		Alpha,
		Beta
	}

	public enum ProductInfoString
	{
		ProductName,
		Copyright,
		OrderUrl,
		FeedbackUrl
	}

	public enum ProductImage
	{
		LogoLarge
	}

	/// <summary>
	/// The thresholds of the trial reminder: it shows when no more days than this are left.
	/// </summary>
	public static class DialogWindowKind
	{
		public const int Days = 7;
	}

	/// <summary>
	/// Names, addresses, version and trial state of the product.
	/// </summary>
	public interface IProductInfo
	{
		string ProductName { get; }
		string ApplicationName { get; }
		string CompanyName { get; }
		string ProductFolderName { get; }
		string Edition { get; }
		LanguageType Language { get; }
		Version Version { get; }
		BuildType BuildType { get; }
		string WebAddress { get; }
		string CompanyWebSite { get; }
		string Feedback { get; }
		string Forum { get; }
		string Email { get; }
		string EmailName { get; }
		Icon Icon { get; }

		/// <summary>
		/// The trial state: the days left in the low 16 bits, the trial's days in the high bits;
		/// 0 when the product is not a trial.
		/// </summary>
		int Trial { get; }

		/// <summary>
		/// Shows the trial form when no more than showThreshold days are left, and always when
		/// the trial has ended; then the application ends.
		/// </summary>
		void CheckTrial(int showThreshold);

		string GetString(ProductInfoString id);
		Image GetImage(ProductImage id);
	}
}
