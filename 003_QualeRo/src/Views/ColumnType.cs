/*
 * The import grid's columns, which the filter can be limited to.
 */
namespace QualeRo.Views
{
    internal enum ColumnType
    {
        ObjectName,
        ObjectType,
        Workspace,
        RemotePath,
        LastPublished
    }
}
