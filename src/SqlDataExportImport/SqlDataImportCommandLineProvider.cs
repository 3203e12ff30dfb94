/*
 * Supplies the help samples shown for the dataimport command line.
 */
namespace
SqlDataExportImport {
using
System;
using
Devart.SytaTor.
DataImport
;
using
Devart
;
using
Devart.SytaTor;
using
Devart.Shell;
[
CommandLineProvider(
"dataimport"
, Feature =
"DataImportCommandLine"
)]
internal
class
SqlDataImportCommandLineProvider
:
DataImportCommandLineProvider {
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
// When an argument is given, the base class decides which samples apply.
if
(!
string
.IsNullOrEmpty(argument))
return
base
.GetSamples(command, argument, format);
// With no argument, the SQL-specific import examples are formatted in the requested output format,
// but only if the DataImport feature is available. Otherwise the samples fall back to the base
// class.
if
(command ==
"dataimport"
&&
ServiceManager
.Features.IsAvailable(
"DataImport"
))
return
base
.FormatSamples(
Devart
.SytaTor.
SqlServer
.
SqlDataExportImportSR
.CmdLineDataImportExamples, format);
return
base
.GetSamples(command, argument, format);
}
}
}
