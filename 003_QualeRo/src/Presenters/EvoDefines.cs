/*
 * Holds "/" as the shared root folder path string.
 */
namespace QualeRo.Presenters
{
    internal static class EvoDefines
    {
        public static readonly string RootFolder = "/";
    }
}
