namespace Soldemex.Legacy
{
   /// <summary>An enum to define which objects to delete with a single command.</summary>
   /// <seealso cref="NRecord.Delete(NRecordDeleteOptions)"/>
   public enum NRecordDeleteOptions{
     /// <summary>Only the specified record should be deleted.</summary>
     OnlyGiven=0,
     /// <summary>All objects in all parents to the specified one should be deleted. </summary>
     FromOwnerToGiven=1,
     ///<summary>Like FromOwnerToGiven but the specified record should NOT be deleted.</summary>
     FromOwnerBeforeGiven=2
    }
}
