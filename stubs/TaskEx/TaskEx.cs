// Stand-in for TaskEx of the Microsoft.Bcl.Async package (not served here): the two members that
// the shared library calls, each handing on to Task.
using System.Threading;

namespace System.Threading.Tasks
{
    /// <summary>
    /// Task helpers that older frameworks lacked; here they hand on to Task.
    /// </summary>
    public static class TaskEx
    {
        public static Task Delay(TimeSpan delay)
        {
            return Task.Delay(delay);
        }

        public static Task Delay(TimeSpan delay, CancellationToken cancellationToken)
        {
            return Task.Delay(delay, cancellationToken);
        }

        public static Task Delay(int millisecondsDelay)
        {
            return Task.Delay(millisecondsDelay);
        }

        public static Task<TResult> FromResult<TResult>(TResult result)
        {
            return Task.FromResult(result);
        }
    }
}
