// The client was written against an older Noda Time whose names (IClock.Now, Instant.From...SinceUnixEpoch)
// the served Noda Time 3 calls differently: these members give the old names to the new calls.
namespace NodaTime
{
    public static class NodaTimeCompatibilityExtensions
    {
        extension(Instant)
        {
            public static Instant FromMillisecondsSinceUnixEpoch(long milliseconds) => Instant.FromUnixTimeMilliseconds(milliseconds);

            public static Instant FromSecondsSinceUnixEpoch(long seconds) => Instant.FromUnixTimeSeconds(seconds);

            public static Instant FromTicksSinceUnixEpoch(long ticks) => Instant.FromUnixTimeTicks(ticks);
        }

        extension(IClock clock)
        {
            public Instant Now => clock.GetCurrentInstant();
        }
    }
}
