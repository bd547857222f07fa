using Soldemex.Debugging.DM;
using Soldemex.Legacy.DD.Notes;
using Soldemex.Legacy.ShowValue;
using Soldemex.NumericalCore;
using Soldemex.VirtualMachine.LibraryData.Number;
using GartaVia.Debugging.Data.TraceData;

namespace Soldemex.Legacy.Fortranapi {
/// <summary>
/// Adds no members and only gives WrappedSample a public parameterless constructor.
/// </summary>
public class DerivedClass : WrappedSample {

  public DerivedClass() {
  }

}

}
