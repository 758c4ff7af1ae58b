/*
 * The kinds of local program the service tells apart by the path of the calling executable.
 */
namespace QualeRo.Utils
{
    internal enum ClientApplicationType
    {
        Unknown,
        Leapfrog,
        Geoslope,
        Oasismontaj
    }
}
