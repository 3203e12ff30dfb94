/*
 * A QuickInfo subclass with no members of its own; CompletionHintWindow tests for this type to
 * choose range-based placement.
 */
using VelneNo.Editor;
using VelneNo.Syntax;

internal class QuickInfoProvider : QuickInfo
{
    public QuickInfoProvider()
    {
    }
}
