/*
 * Subclass of WrappedSample that adds only a public parameterless constructor.
 */
using Soldemex.Debugging.DM;

namespace Soldemex.Legacy.Fortranapi {
public class DerivedClass : WrappedSample {

  public DerivedClass() {
  }

}

}
