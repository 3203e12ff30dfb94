using System.Collections.Generic;

/// <summary>
/// Параметр командной строки.
/// </summary>
internal sealed class CommandLineArgument
{
	/// <summary>
	/// Имя ключа без начального символа.
	/// </summary>
	public string name;

	/// <summary>
	/// Значения параметра.
	/// </summary>
	public List<string> values;

	public CommandLineArgument(string swtch)
	{
		name = swtch;
	}

	public int GetValueCount()
	{
		// Values is null until the first AddValue, so this reports 0 rather than throwing.
		return values == null ? 0 : values.Count;
	}

	public void AddValue(string value)
	{
		if (values == null)
			values = new List<string>();
		values.Add(value);
	}

}
