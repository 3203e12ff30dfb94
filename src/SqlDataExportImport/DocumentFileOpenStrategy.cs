/*
 * Opens a saved document for synchronization. It resolves the open-document provider from the
 * container of the connection's provider, then blocks until the asynchronous file open completes.
 */
using
Devart.SytaTor;
using
Devart.SytaTor.Compare;
using
Devart.Shell;
namespace
SqlDataExportImport
{
internal
class
DocumentFileOpenStrategy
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
IOpenDocumentProvider
openDocumentProvider = ServiceManager.GetContainer(connectionSupport.Provider).Resolve<
IOpenDocumentProvider
>();
return
openDocumentProvider.OpenDocumentFromFileAsync(fileName, connectionSupport.ConnectionString, connectionSupport.Provider, database).Result;
}
}
}
