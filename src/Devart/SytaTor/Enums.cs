/*
 * Identifies the host environment and the database provider; QueryBuilderProductInfo selects
 * QueryBuilder and MySQL.
 */
namespace Devart.SytaTor
{
    public enum TargetIDE
    {
        Studio,
        VS8,
        VS9,
        BDS5,
        BDS6,
        QueryBuilder
    }

    public enum TargetDBProvider
    {
        None,
        MySQL,
        Oracle,
        MSSQL
    }
}
