/*
 * Panel cut from a plate by seams, with thickness, material, sub-plate and stiffener-bound panel.
 */
namespace GartaVia.Steel
{
    public interface ISeamBoundPanel : IPanel
    {
        IPlate Plate { get; }
        double Thickness { get; }
        IMaterial Material { get; }
        IStiffenerBoundPanel GetStiffenerBoundPanel();

        string ToString();

        ISubPlate Subplate { get; }
    }

}
