/*
 * Reasons a region visit can end; None is the zero default.
 */
namespace BeastBreaker.Expedition
{
public enum RegionEndCondition
{
    None = 0, Quit,
    SettlementDestroyed, 
    FightInitiatedByPlayer, FightInitiatedByBeast
}
}
