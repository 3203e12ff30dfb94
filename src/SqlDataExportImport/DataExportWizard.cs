/*
 * Sets up the export wizard with a callback that reports how many rows an export source holds.
 */
using
Devart.SytaTor;
using
Devart.SytaTor.
Utils
;
using
Devart.Shell;
using
System
;
using
System.Collections
;
using
System.Data
;
using
System.Text
;
using
Devart.SytaTor.Wizards;
namespace
SqlDataExportImport
{
internal class
SqlDataExportWizard
:
DataExportWizard
{
public
SqlDataExportWizard(
IIocContainer
container
)
:
base
(
container
)
{
base
.Export.GetTotalRowsCountFunction = delegate(
object
obj
)
{
// An in-memory DataTable reports its own row count, and no query is sent to the server.
DataTable
dataTable = obj
as
DataTable
;
if
(dataTable !=
null
)
return
dataTable.Rows.Count;
IDbTable
dbTable = obj
as
IDbTable
;
// Any object that is neither a DataTable nor an IDbTable yields null, which means the total is
// unknown.
if
(dbTable ==
null
)
return
null
;
IDataConnectionSupport
connectionSupport = dbTable.ConnectionSupport;
// Servers with a version number below 9000000 are queried through sysindexes, and the others
// through sys.partitions. The query filters on the table's object id.
StringBuilder
stringBuilder =
new
StringBuilder
().Append(
(connectionSupport.ServerInformation.ServerVersionNumber < 9000000)
?
"SELECT\r\n  rowcnt\r\nFROM\r\n  sysindexes AS si WITH(NOLOCK)\r\nWHERE\r\n  indid < 2\r\n  and si.id = "
:
"SELECT\r\n  spa.rows\r\nFROM\r\n  sys.partitions AS spa WITH(NOLOCK)\r\nWHERE\r\n  spa.index_id < 2\r\n  AND spa.object_id = "
).Append(dbTable.ObjectId);
long
? count =
null
;
global
::
Devart
.
SytaTor
.
Utils
.
ReaderReadDelegate
readCallback = (IDataReader
reader
) =>
{
while
(
reader
.Read())
if
(!
reader
.IsDBNull(0))
{
// Row counts from several partitions are summed, so 100 and 50 give 150. The count stays null if
// no row or only NULL values come back.
count =
(
count
??
0
) +
reader
.GetInt64(0);
}
}
;
QueryHelper
.ExecuteReader(
connectionSupport,
stringBuilder.ToString(),
(Hashtable)
null
,
readCallback,
dbTable.Owner);
return
count;
}
;
}
}
}
