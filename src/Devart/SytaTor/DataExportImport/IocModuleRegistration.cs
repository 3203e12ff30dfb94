/*
 * Registers the SQL data export wizard under the key "DataExportWizard". The synchronization
 * file-open factory is registered as well, but only when the shell runs inside Visual Studio.
 */
namespace
Devart.SytaTor.
DataExportImport
.
SqlServer
{
using
SqlDataExportImport;
using
Devart.Shell;
using
Devart
;
[
IocRegistration(Feature =
"DataExportImportModule"
)]
public
class
IocModuleRegistration
:
IIocModuleRegistration {
public
void
Register(
IIocContainerBuilder
builder) {
builder.
Register
<
SqlDataExportWizard
,
IWizard
>(
"DataExportWizard"
);
if
(
ServiceManager
.Shell.IdeType == IdeType.VisualStudio)
builder.
Register
<
SynchronizationFileOpenFactory
,
Devart
.SytaTor.Compare.
ISynchronizationFileOpenFactory
>();
}
}
}
