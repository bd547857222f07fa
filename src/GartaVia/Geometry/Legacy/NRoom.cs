/*
 * Represents a room volume in the native engine, looked up by RefNr through INExt and GMExt for
 * sections, volumes, extreme points and partial integrals. The bounding box is read once and
 * cached. GetSectionArea and GetSubSpace use it to return early without a native call. Parts
 * extracts the room's description into a temporary record container, reads the names after ADD and
 * LIM entries, and resolves them through the geometry manager. Several native failures are
 * rewrapped as SoldemexRuntimeException carrying the room name.
 */
using System;

using Soldemex.Legacy.NativeAccess;
using C5;
using Soldemex.Legacy;
using GartaVia.Loadingconditions;
using Soldemex;


namespace GartaVia.Geometry.Legacy
{

	using IRoom=GartaVia.Geometry.IRoom;
	using NDescription = Soldemex.Legacy.NDescription;
	using NStringRecord = Soldemex.Legacy.NStringRecord;
	using INExt= Soldemex.Legacy.NativeAccess.INExt;
	
	
	public class NRoom : NGeometricObject, IRoom
	{
		
		
		/// <summary>
		/// Number of the record in the extracted description that holds the index map Parts scans.
		/// </summary>
		private const int GMT_INDEX_RECORD = 1;
		
		/// <summary>
		/// Passed as the draught argument to the partial volume and partial integral calls in
		/// GetVolume(Box) and GetSubSpace.
		/// </summary>
		private const double VERY_DEEP_DRAUGHT = 9999;
		
		
		public virtual IList<IRoom> Parts
		{
			get
			{
				
				IGeometryManager geometryMgr = GeometryManager;
				
				NDescription transport = NDescription.Create();
				try
				{
					// Fills the temporary description with this room's data, keyed by Name; it
					// must be freed in the finally block below.
					GMT.Extract(Name, transport.SoldemexPointer);
					NStringRecord indexmap = (NStringRecord) transport.GetRecordByNumber(NRoom.GMT_INDEX_RECORD);
					IList<string> strvalues = CollectionConvertor.ToC5(indexmap.GetValues());
					
					IList<IRoom> parts = new ArrayList<IRoom>();
					
					for (int t = 0; t < strvalues.Count; t++)
					{
						string str = strvalues[t];
						// For each ADD or LIM keyword at zero-based index t, the record asked for
						// is Next(t + 1). For example, with values ["ADD", "A", "LIM"], t = 0 and
						// t = 2 give Next(1) and Next(3).
						if (str.Equals("ADD") || str.Equals("LIM"))
						{
							
							NRecord nr = indexmap.Next(t + 1);
							
							if (nr is NStringRecord)
							{
								NStringRecord namerec = (NStringRecord) nr;
								
								// Only a string record holding exactly one value counts as a part
								// name; anything else is skipped silently.
								if (namerec.Size == 1)
								{
									string name = namerec.Get(1);
									parts.Add(geometryMgr.GetRoom(name));
								}
							}
						}
					}
					
					return parts;
				}
				finally
				{
					// Frees the description even when extraction or the cast to NStringRecord
					// throws.
					transport.Remove();
				}
			}
			
		}
		
		
		/// <summary>
		/// Filled on the first BoundingBox read and never reset afterwards.
		/// </summary>
		private Box _boundingBox;
		
		internal NRoom(long refnr, string name, NGeometryManager mgr):base(refnr, mgr, name)
		{
		}
		
		public virtual ICurve GetSection(Plane p)
		{
			return (GMExt.GetSectionByPlane(RefNr, p));
		}
		
		public virtual  ICurve GetSection(ISurface s)
		{
			throw new NotSupportedException("Not implemented yet");
		}
		
		public virtual double GetSectionArea(double x, double draught)
		{
			// A position outside the room's X limits gives 0 without a native call. For example,
			// with X limits 10..20, x = 25 returns 0.
			if (!BoundingBox.XLimits.IsIncluding(x))
				return (0);
			return (INExt.GetSectionArea(RefNr, x, draught, 0, 0));
		}
		
		public virtual  IList<ICurve> CalculationSections
		{
			get
			{
				throw new NotSupportedException("Not implemented yet");
			}
			
		}
		
		public virtual double Volume
		{
			get
			{
				throw new NotSupportedException("Not implemented yet");
			}
			
		}
		
		/// <summary> Calculates partial volume of this room on the given limits.
		/// If part of this room is within the limits but not within
		/// this room, then that volume is also calculated. This kind of behavior
		/// is useful if the limits adjoint this room on one side.
		/// </summary>
		/// <param name="limits"></param>
		/// <returns></returns>
		public virtual double GetVolume(Box limits)
		{
			// Native failures are rethrown as SoldemexRuntimeException naming the room.
			try
			{
				return INExt.GetPartialVolume(RefNr, VERY_DEEP_DRAUGHT, 0, 0, limits);
			}
			catch(SoldemexNativeException e)
			{
				throw new SoldemexRuntimeException("no volume obtained for room " + Name, e);
			}
		}
		
		
		
		public virtual double GetVolume(FloatingPosition floatingPosition)
		{
			return INExt.GetVolume(RefNr, floatingPosition);
		}
		
		public virtual double Area
		{
			get
			{
				throw new NotSupportedException("Not implemented yet");
			}
			
		}
		
		public virtual bool Combined
		{
			get
			{
				throw new NotSupportedException("Not implemented yet");
			}
			
		}
		
		public virtual IList<ISurface> Boundaries
		{
			get
			{
				throw new NotSupportedException("Not implemented yet");
			}
			
		}
		
		public virtual Box BoundingBox
		{
			get
			{
				if (_boundingBox == null)
				{
					_boundingBox = GMExt.GetBoundingBox(RefNr);
				}
				return _boundingBox;
			}
			
		}

		public virtual Point3D GetTopPoint(double trim, double heel)
		{
			try
			{
				// Any exception is wrapped with the room name, whereas GetLowestPoint lets native
				// exceptions pass through unchanged.
				return INExt.GetTopPoint(RefNr, trim, heel);
			}
			catch(Exception e)
			{
				throw new SoldemexRuntimeException("top point cannot be derived for " + Name, e);
			}
		}
		
		
		
		public virtual Point3D GetLowestPoint(double trim, double heel)
		{
			return INExt.GetLowestPoint(RefNr, trim, heel);
		}
		
		public virtual Space GetSubSpace(Box box)
		{
			// A box that misses the bounding box yields null rather than an empty Space.
			if (!BoundingBox.IsOverlapping(box))
				return (null);
			
			try
			{
				IntegralResultTransporter irt = INExt.GetPartialIntegral(RefNr, VERY_DEEP_DRAUGHT, 0, 0, box);
				// The volume and centre of gravity of the native partial integral are copied into
				// a new Space.
				return new Space(irt.Volume, irt.CenterOfGravity);
			}
			catch(Exception e)
			{
				throw new SoldemexRuntimeException("Getting subspace failed for room " + Name, e);
			}
		}
		
		public virtual double GetVolume(ICurve curve)
		{
			// The curve must be an NCurve, since its native handle is what is passed on.
			return INExt.GetPartialVolume(RefNr, ((NCurve) curve).Handle, 0, 0);
		}
	}
}
