/*
 * Four fixed unit instances; the private constructor prevents any others, so units are compared by
 * reference.
 */
namespace Oracle.Determinations.Masquerade.Util.Concurrent
{
    public class TimeUnit
    {
        private TimeUnit()
        {
        }

        public static readonly TimeUnit NANOSECONDS = new TimeUnit();


        public static readonly TimeUnit MICROSECONDS = new TimeUnit();

        public static readonly TimeUnit MILLISECONDS = new TimeUnit();

        public static readonly TimeUnit SECONDS = new TimeUnit();
    }
}
