using C5;

namespace GartaVia.Steel.Fem
{
  /// <summary> FEM IMesh.  </summary>
  public interface IMesh {
      /// <summary> Gets the IMesh's name.  </summary>
      string Name { get; }

      /// <summary>  Gets the IMesh's nodes (arraylist <INode>)</summary>
      ArrayList < INode> Nodes { get; }

      /// <summary>  Gets the IMesh's elements (arraylist <IElement>)</summary>
      IList<IElement> Elements { get; }
  }
}
