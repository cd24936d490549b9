/*
 * Keys under which tracking stats are registered and counted.
 */
namespace BeastBreaker.Expedition
{
    public enum TrackingStatId
    {
        CompanionsUsed,
        BeastTraitsDiscovered,
        ResourcesCollected
    }
}
