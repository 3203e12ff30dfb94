using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

using Microsoft.Win32;

using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	/// <summary>
	/// The base of the product descriptions. The product is a trial of TrialDays days, counted
	/// from the first start, which is recorded in the user's registry.
	/// </summary>
	public class ProductInfo : IProductInfo
	{
		#region Fields
		private const int TrialDays = 30;
		private const string FirstStartValue = "InstallDate";

		protected string productName;
		protected string productFullName;
		protected string applicationName;
		protected string helpNamespace;
		protected string webAddressName;
		protected string webAddress;
		protected string feedback;
		protected string orderName;
		protected string order;
		protected string emailName;
		protected string email;
		protected string forum;

		private TargetIDE targetIde;
		private TargetDBProvider targetProvider;
		#endregion

		public ProductInfo()
		{
		}

		protected void SetProductID(TargetIDE ide, TargetDBProvider provider)
		{
			targetIde = ide;
			targetProvider = provider;
		}

		#region Properties
		public string ProductName { get { return productName; } }
		public string ApplicationName { get { return applicationName; } }
		public string CompanyName { get { return "sytaTor"; } }
		public string ProductFolderName { get { return targetIde + " for " + targetProvider; } }
		public virtual string ProductNameWithSpecific { get { return productName; } }
		public string Edition { get { return Trial != 0 ? "Trial" : string.Empty; } }
		public string WebAddress { get { return webAddress; } }
		public string CompanyWebSite { get { return "http://www.vendor.example"; } }
		public string Feedback { get { return feedback; } }
		public string Forum { get { return forum; } }
		public string Email { get { return email; } }
		public string EmailName { get { return emailName; } }

		public LanguageType Language
		{
			get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? LanguageType.Russian : LanguageType.English; }
		}

		public Version Version
		{
			get { return GetType().Assembly.GetName().Version; }
		}

		/// <summary>
		/// Alpha or beta builds carry the word in their informational version.
		/// </summary>
		public BuildType BuildType
		{
			get
			{
				AssemblyInformationalVersionAttribute[] attributes = (AssemblyInformationalVersionAttribute[])GetType().Assembly.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false);
				string version = attributes.Length > 0 ? attributes[0].InformationalVersion.ToLowerInvariant() : string.Empty;
				if (version.Contains("alpha"))
					return BuildType.Alpha;
				if (version.Contains("beta"))
					return BuildType.Beta;
				return BuildType.Release;
			}
		}

		public Icon Icon
		{
			get { return new Icon(typeof(ProductInfo).Assembly.GetManifestResourceStream("App.ico")); }
		}
		#endregion

		#region Trial
		/// <summary>
		/// Days left in the low 16 bits, TrialDays in the high bits. The first start is recorded
		/// on the first call; a clock set before it ends the trial.
		/// </summary>
		public int Trial
		{
			get
			{
				DateTime today = DateTime.Today;
				DateTime firstStart = today;
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(string.Format(@"Software\{0}\{1}", CompanyName, ProductFolderName)))
				{
					object value = key.GetValue(FirstStartValue);
					if (value == null)
						key.SetValue(FirstStartValue, today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
					else if (!DateTime.TryParseExact(value as string, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out firstStart))
						firstStart = DateTime.MinValue;
				}
				int used = (today - firstStart).Days;
				int left = used < 0 || used >= TrialDays ? 0 : TrialDays - used;
				return (TrialDays << 16) | left;
			}
		}

		public void CheckTrial(int showThreshold)
		{
			int trial = Trial;
			if (trial == 0)
				return;
			bool ended = (trial & 0xFFFF) == 0;
			TrialForm.Show(this, ended ? 0 : showThreshold, trial);
			if (ended)
			{
				Application.Exit();
				// Ends at once: the caller's further steps and any dialog's modal loop would run on.
				Environment.Exit(0);
			}
		}
		#endregion

		#region Methods
		public string GetString(ProductInfoString id)
		{
			switch (id)
			{
				case ProductInfoString.ProductName:
					return ProductNameWithSpecific;
				case ProductInfoString.OrderUrl:
					return order;
				case ProductInfoString.FeedbackUrl:
					return feedback;
				default:
					AssemblyCopyrightAttribute[] attributes = (AssemblyCopyrightAttribute[])GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
					return attributes.Length > 0 ? attributes[0].Copyright : null;
			}
		}

		public Image GetImage(ProductImage id)
		{
			return MiscUtils.GetBitmap(typeof(ProductInfo).Assembly, "logo.png");
		}

		/// <summary>
		/// The word of the build type for names; with a leading space when withSpace is true.
		/// </summary>
		protected static string GetBuildTypeString(BuildType buildType, bool withSpace)
		{
			if (buildType == BuildType.Release)
				return string.Empty;
			return (withSpace ? " " : string.Empty) + buildType.ToString();
		}

		/// <summary>
		/// The language part of web addresses ("ru"), empty for English; withSlash adds "/".
		/// </summary>
		protected static string GetLocalizationSuffix(LanguageType language, bool withSlash)
		{
			if (language == LanguageType.English)
				return string.Empty;
			return "ru" + (withSlash ? "/" : string.Empty);
		}
		#endregion
	}
}
