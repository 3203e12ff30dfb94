/*
 * Reads a script file's text and opens it as an SQL document bound to the given connection and
 * database, blocking until that finishes.
 */
using
Devart.SytaTor;
using
Devart.SytaTor.Compare;
using
Devart.Shell;
using
System.IO;
namespace
SqlDataExportImport
{
internal
class
ScriptFileOpenStrategy
:
ISynchronizationFileOpenStrategy
{
public
IDocument
Open(
string
documentName,
string
fileName,
IDataConnectionSupport
connectionSupport,
string
database)
{
string
text = File.ReadAllText(fileName);
IDocument
document = ServiceManager.GetContainer(connectionSupport.Provider).Resolve<
IOpenDocumentProvider
>().OpenSqlDocumentAsync(text, connectionSupport.ConnectionString, connectionSupport.Provider, database).Result;
// After the text has been read, the file's whole containing directory is deleted recursively.
Directory.Delete(Path.GetDirectoryName(fileName),
recursive
:
true
);
return
document;
}
}
}
