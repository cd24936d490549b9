/*
 * Region object type with no behavior beyond its RegionObject base.
 */
using BeastBreaker.Expedition;

namespace BeastBreaker.RegionObjects
{
    public class Obstacle : RegionObject
    {
    }
}
