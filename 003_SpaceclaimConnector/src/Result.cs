/*
 * Gives names to the int status codes: zero for success, minus one for failure.
 */
namespace Melmedex.MaterialDesigner.Connector
{
    internal static class Result
    {
        public const int Success = 0;
        public const int Failure = -1;
    }
}
