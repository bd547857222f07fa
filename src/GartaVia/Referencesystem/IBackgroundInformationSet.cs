/*
 * Read-only identification details of the ship, such as name, owner, flag, classification society,
 * ship type and yard number.
 */
namespace GartaVia.Referencesystem
{
    public interface IBackgroundInformationSet
    {
        string ShipName { get; }
        string Owner { get; }
        string Flag { get; }
        string ClassificationSociety { get; }
        string NavigationalArea { get; }
        string ShipType { get; }
        string PropulsionMachineryType { get; }
        string YardNumber { get; }
    }
}
