using System;

namespace Soldemex.Legacy
{
  /// <summary>Describes how to create a new description. </summary>
  /// <seealso cref="Soldemex.Legacy.NDescription"></seealso>

  [System.Flags]
  public enum NDescriptionCreateOptions{
     /// <summary>
     /// Flags, so Overwrite|Permanent = 3; Overwrite and KeepExisting, taken together, contradict
     /// each other.
     /// </summary>
     None = 0, Overwrite = 1, Permanent = 2, KeepExisting = 4
  }
}
