using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Контейнер для информации о параметрах командной строки, переданных в приложение.
/// </summary>
internal sealed class CommandLineParser
{
    /// <summary>
    /// Исходная командная строка.
    /// </summary>
    private string fullCmdLine;

    /// <summary>
    /// Путь к исполняемому файлу программы.
    /// </summary>
    private string programPath;

    /// <summary>
    /// Список параметров командной строки.
    /// </summary>
    private List<CommandLineArgument> switchs = new List<CommandLineArgument>();

    /// <summary>
    /// Символ, обозначающий начало ключа.
    /// </summary>
    private char switchChar = '/';

    /// <summary>
    /// Конструктор.
    /// </summary>
    public CommandLineParser(char switchChar)
    {
        this.switchChar = switchChar;
    }

    /// <summary>
    /// Конструктор.
    /// </summary>
    public CommandLineParser()
    {
        Parse(Environment.CommandLine);
    }

    public void Parse(string commandLine)
    {
        switchs.Clear();
        // Values given before any switch go to this unnamed entry; it is removed at the end when
        // it got no values.
        switchs.Add(new CommandLineArgument(String.Empty));

        fullCmdLine = commandLine;
        // A quoted program path ends at its closing quote and an unquoted one at the first space;
        // adding 1 turns "not found" (-1) into 0.
        int index = (commandLine.StartsWith("\"", StringComparison.OrdinalIgnoreCase)
                         ? commandLine.IndexOf('"', 1)
                         : commandLine.IndexOf(' ')) + 1;
        // Zero means there is no separator, so the whole line is the program path and no arguments
        // follow.
        bool endOfLine = index > 0;
        if (!endOfLine) index = commandLine.Length;
        programPath = commandLine.Substring(0, index).Trim('"').TrimEnd(' ');
        if (endOfLine)
        {
            while (index < commandLine.Length)
            {
                // пропуск пробелов
                while ((index < commandLine.Length) && (commandLine[index] == ' '))
                    index++;

                if (index >= commandLine.Length)
                    break;

                // ищем первый пробел или конец строки
                int nextIndex = (commandLine[index] == '"' ? commandLine.IndexOf('"', index + 1) : 
                    commandLine.IndexOf(' ', index));
                if (nextIndex < 0) nextIndex = commandLine.Length;

                string str = commandLine.Substring(index, nextIndex - index).Trim('"');
                // Only a switch character in first place starts a new switch; every other token
                // becomes a value of the last switch added.
                // A token with another switch character in it is a Unix path such as /tmp/a.sql.
                if (str.Length > 0 && str[0] == switchChar && str.IndexOf(switchChar, 1) < 0) switchs.Add(new CommandLineArgument(str.TrimStart(switchChar)));
                else switchs[switchs.Count - 1].AddValue(str);

                // Skips the separator: for a quoted token this is the closing quote, and the space
                // after it is skipped on the next pass.
                index = nextIndex + 1;
            }
        }

        // When the unnamed entry is kept it stays at index 0, so callers cannot assume that every
        // entry is a named switch.
        if (switchs[0].GetValueCount() == 0) switchs.RemoveAt(0);
    }

    /// <summary>
    /// Возвращает исходную командную строку.
    /// </summary>
    public string GetCommandLine()
    {
        return fullCmdLine;
    }

    /// <summary>
    /// Возвращает полный путь к программному модулю.
    /// </summary>
    public string GetProgramName()
    {
        return programPath;
    }

    /// <summary>
    /// Возвращает командную строку, содержащую только параметры, без пути к программному модулю.
    /// </summary>
    public string FormatArguments()
    {
        var sb = new StringBuilder();
        foreach (CommandLineArgument swh in switchs)
        {
            // The unnamed entry has an empty name and writes only its values. Every token gets a
            // trailing space, so the result ends with one.
            if (swh.name.Length > 0 && switchChar != 0)
            {
                sb.Append(switchChar);
                sb.Append(swh.name);
                sb.Append(' ');
            }
            for (int j = 0; j < swh.GetValueCount(); j++)
            {
                sb.Append(swh.values[j]);
                sb.Append(' ');
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Возвращает список аргументов.
    /// </summary>
    public IList<CommandLineArgument> GetArguments()
    {
        return switchs;
    }

    public bool HasOption(string switchToCompare)
    {
        foreach (CommandLineArgument sw in switchs)
        {
            if (String.Compare(sw.name, switchToCompare, StringComparison.OrdinalIgnoreCase) == 0) return true;
        }
        return false;
    }

    /// <summary>
    /// Returns null when the switch is absent, and also when it is present without values, because
    /// values is only created on the first AddValue.
    /// </summary>
    public IList<string> GetOptionValues(string switchToCompare)
    {
        foreach (CommandLineArgument sw in switchs)
        {
            if (String.Compare(sw.name, switchToCompare, StringComparison.OrdinalIgnoreCase) == 0)
                return sw.values;
        }
        return null;
    }
}
