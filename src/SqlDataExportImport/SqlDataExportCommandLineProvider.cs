/*
 * Supplies the help samples shown for the dataexport command line.
 */
namespace
SqlDataExportImport {
using
System;
using
Devart.SytaTor;
using
Devart.Shell;
[
CommandLineProvider(
"dataexport"
, Feature =
"DataExportCommandLine"
)]
internal
class
SqlDataExportCommandLineProvider
:
DataExportCommandLineProvider {
public
override
string
GetSamples(
string
command,
string
argument,
CommandLineOutputFormatType
format) {
// When an argument is given, the base class picks the samples.
if
(!
string
.IsNullOrEmpty(argument))
return
base
.GetSamples(command, argument, format);
// With no argument, the SQL-specific export examples are formatted only if the DataExport feature
// is available. Otherwise the base class's samples are used.
if
(command ==
"dataexport"
&&
ServiceManager
.Features.IsAvailable(
"DataExport"
))
return
base
.FormatSamples(
Devart
.SytaTor.
SqlServer
.
SqlDataExportImportSR
.CmdLineDataExportExamples, format);
return
base
.GetSamples(command, argument, format);
}
}
}
