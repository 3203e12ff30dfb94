using System;

namespace Devart.SytaTor
{
	/// <summary>
	/// Writes the trial days on the progress bar of the trial form.
	/// </summary>
	internal sealed class TrialFormatter : IFormatProvider, ICustomFormatter
	{
		private int daysLeft;
		private int days;

		public TrialFormatter(int daysLeft, int days)
		{
			this.daysLeft = daysLeft;
			this.days = days;
		}

		/// <summary>
		/// The resource class of the trial form's strings.
		/// </summary>
		public static Type ResourceClass
		{
			get { return typeof(CommonRes); }
		}

		public object GetFormat(Type formatType)
		{
			return formatType == typeof(ICustomFormatter) ? this : null;
		}

		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			return string.Format(SR.TrialDays, daysLeft, days);
		}
	}
}
