/*
 * Exposes the quantities of one room in an arrangement by symbol. GetQuantity asks SMExt for
 * symbols the project version knows as quantities. It falls back to the arrangement table row
 * named after the compartment when that call throws SoldemexNativeException or the symbol is not a
 * quantity. The named properties read through GetQuantity, while geometry queries go straight to
 * the room.
 */
using System;
using C5;
using GartaVia.Geometry;
using GartaVia.Project;
using Soldemex.Legacy.NativeAccess;
using Soldemex.TableProcessing.Legacy;

namespace GartaVia.Shipmodel.Legacy
{
    /// <summary>
    /// A compartment of an arrangement. Quantities are cached once read.
    /// </summary>
    public class NCompartment : ICompartment
    {
        private readonly IArrangement _arrangement;

        private readonly IRoom _room;

        private string _name;

        /// <summary>
        /// Maps symbols to values; null results are stored too, see GetQuantity.
        /// </summary>
        private readonly IDictionary<string, object> _quantities;

        public NCompartment(IArrangement arr, IRoom room)
        {
            // Both are checked here because the rest of the class dereferences them without
            // checking.
            if (arr == null)
                throw new ArgumentException("a compartment must belong to an arrangement. Arrangement must not be null");
            if (room == null)
                throw new ArgumentException("the room argument must not be null");
            _room = room;
            _arrangement = arr;
            _quantities = new HashDictionary<string, object>();
        }

        public virtual string Name
        {
            get
            {
                // The room name is read once and reused.
                if (_name == null)
                {
                    _name = _room.Name;
                }
                return _name;
            }
        }

        public virtual IRoom Room
        {
            get
            {
                return _room;
            }
        }

        public virtual IArrangement Arrangement
        {
            get
            {
                return _arrangement;
            }
        }

        public virtual string Purpose
        {
            get
            {
                return GetStringQuantity("PURP");
            }
        }

        public virtual double Area
        {
            get
            {
                return GetNumericQuantity("WAREA");
            }
        }

        public virtual double NetVolume
        {
            get
            {
                return GetNumericQuantity("VNET");
            }
        }

        public virtual double GrossVolume
        {
            get
            {
                return GetNumericQuantity("VOLM");
            }
        }

        public virtual double MaxLoadingCapacity
        {
            get
            {
                return GetNumericQuantity("CAP");
            }
        }

        public virtual string CompartmentType
        {
            get
            {
                throw new NotSupportedException("Not implemented yet");
            }
        }

        public virtual double SteelReduction
        {
            get
            {
                return GetNumericQuantity("RED");
            }
        }

        public virtual Point3D CenterOfGravity
        {
            get
            {
                double x = GetNumericQuantity("CGX");
                double y = GetNumericQuantity("CGY");
                double z = GetNumericQuantity("CGZ");
                return Point3D.GetInstance(x, y, z);
            }
        }

        private double GetNumericQuantity(string symbol)
        {
            object value = GetQuantity(symbol);
            if (value == null)
                throw new SoldemexRuntimeException("undefined quantity: " + symbol);
            // The cast unboxes, so the stored value must be a boxed double; a boxed int from the
            // table would throw InvalidCastException.
            return (double) value;
        }

        /// <summary>
        /// Returns null when the symbol has no value, unlike the numeric readers, which throw.
        /// </summary>
        private string GetStringQuantity(string symbol)
        {
            return (string) GetQuantity(symbol);
        }

        public virtual double GetDoubleQuantity(string id)
        {
            object value = GetQuantity(id);
            // Same check as GetNumericQuantity but throws SoldemexNativeException with its own
            // message.
            if (value == null)
                throw new SoldemexNativeException("Column/Quantity " + id + " is missing from arrangement");
            return (double) value;
        }

        public virtual object GetQuantity(string symbol)
        {
            object value = _quantities.Get(symbol);
            // A stored null looks the same as an absent entry, so symbols without a value are
            // fetched again on every call.
            if (value == null)
            {
                IProjectVersion version = _arrangement.ProjectVersion;
                if (version.IsQuantity(symbol))
                {
                    IQuantity quantity = version.GetQuantity(symbol);
                    try
                    {
                        value = SMExt.GetCompartmentParameter(this, quantity);
                    }
                    catch (SoldemexNativeException)
                    {
                        // The native failure is swallowed, and the table value, possibly null, is
                        // used instead.
                        value = GetTableValue(symbol);
                    }
                }
                else
                {
                    value = GetTableValue(symbol);
                }
                // The indexer replaces an existing null entry, where Add would reject the
                // duplicate key.
                _quantities[symbol] = value;
            }
            return value;
        }

        private object GetTableValue(string column)
        {
            IArrangement arrangement = Arrangement;
            NTable table = arrangement.Table;
            // The row is looked up by compartment name; a missing row or column gives null.
            IDictionary<string, object> row = table.GetRow(Name);
            if (row == null)
                return null;
            if (row.Contains(column))
                return row.Get(column);
            return null;
        }

        public virtual Point3D GetHighestPoint(double heel, double trim)
        {
            // The room takes trim before heel, the reverse of this method's parameter order.
            return _room.GetTopPoint(trim, heel);
        }

        public virtual Point3D GetLowestPoint(double heel, double trim)
        {
            return _room.GetLowestPoint(trim, heel);
        }

        public virtual double GetNetVolume(double z)
        {
            Box box = _room.BoundingBox;
            // The reference point takes x from the middle of the bounding box, with y and z at 0;
            // z is passed on to CPExt as given.
            Point3D point = Point3D.GetInstance(box.XMid, 0.0, 0.0);
            return CPExt.GetVolumeFromBaseLine(this, point, z);
        }

        public virtual IList<ISoundingDevice> SoundingDevices
        {
            get
            {
                throw new NotSupportedException("Not implemented yet");
            }
        }

        public virtual double Permeability
        {
            get
            {
                // This reader has no null check, so a missing PERM makes the unboxing cast throw
                // NullReferenceException.
                return (double) GetQuantity("PERM");
            }
        }

        /// <summary>
        /// Only the quantity cache is cleared; NArrangement.Reset calls this so that values are
        /// fetched anew.
        /// </summary>
        public void Reset()
        {
            _quantities.Clear();
        }
    }
}
