namespace Devart.SytaTor
{
	/// <summary>
	/// Finds a byte sequence in binary data, one match after another from StartPosition in the
	/// search direction, wrapping once around the data; the byte counterpart of FindReplaceUtils.
	/// </summary>
	public class BinarySearcher
	{
		private readonly byte[] data;
		private readonly byte[] what;
		private readonly bool reverse;
		private int startPosition;
		private int position;
		private bool boundPassed;
		private SearchResult searchResult;

		public BinarySearcher(byte[] data, byte[] what, TextSearchOptions options)
		{
			this.data = data ?? new byte[0];
			this.what = what ?? new byte[0];
			reverse = (options & TextSearchOptions.SearchReverse) != 0;
			StartPosition = reverse ? this.data.Length : 0;
		}

		public int StartPosition
		{
			get { return startPosition; }
			set
			{
				startPosition = System.Math.Max(0, System.Math.Min(value, data.Length));
				position = startPosition;
				boundPassed = false;
				searchResult = null;
			}
		}

		/// <summary>
		/// True once the search has wrapped past the end of the data.
		/// </summary>
		public bool BoundPassed
		{
			get { return boundPassed; }
		}

		public ITextAddress SearchResult
		{
			get { return searchResult; }
		}

		/// <summary>
		/// Returns the next match, or null once the search has come back to StartPosition.
		/// </summary>
		public ITextAddress GetFirst()
		{
			int index = NextMatch();
			if (index < 0 && !boundPassed)
			{
				boundPassed = true;
				position = reverse ? data.Length : 0;
				index = NextMatch();
			}
			if (index >= 0 && boundPassed && (reverse ? index < startPosition : index + what.Length > startPosition))
				index = -1;
			if (index < 0)
			{
				searchResult = null;
				return null;
			}
			position = reverse ? index : index + what.Length;
			searchResult = new SearchResult(index, index + what.Length);
			return searchResult;
		}

		private int NextMatch()
		{
			if (what.Length == 0)
				return -1;
			if (reverse)
			{
				for (int i = position - what.Length; i >= 0; i--)
					if (MatchesAt(i))
						return i;
			}
			else
			{
				for (int i = position; i + what.Length <= data.Length; i++)
					if (MatchesAt(i))
						return i;
			}
			return -1;
		}

		private bool MatchesAt(int index)
		{
			for (int i = 0; i < what.Length; i++)
				if (data[index + i] != what[i])
					return false;
			return true;
		}
	}
}
