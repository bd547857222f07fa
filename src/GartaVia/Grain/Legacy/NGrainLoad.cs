/*
 * Describes one grain load in a cargo space. It is either filled, with a trimming mode, or
 * partial, with an amount whose meaning is set by a LoadHeightDefinition. Quantities that the
 * inputs do not state come from a single native calculation, which runs on first access and is
 * cached for the life of the object. The cargo space creates these objects through its load
 * properties and methods.
 */
using System;
using GartaVia.Grain;
using GartaVia.Geometry;
using Soldemex.Util.Measure;
using GartaVia.Geometry.Legacy;
using Soldemex.Legacy.NativeAccess;

namespace GartaVia.Grain.Legacy
{
    public class NGrainLoad : IGrainLoad
    {
        private bool _isFilled;
        private TrimmingMode _trimming;
        private double _amount;
        private IGrainCargoSpace _cargoSpace;
        private NCalculationResult _result;
        private LoadHeightDefinition _loadHeightDef;

        internal NGrainLoad(TrimmingMode trim, IGrainCargoSpace hold)
        {
            _cargoSpace = hold;
            _trimming = trim;
            _isFilled = true;
        }

        /// <summary>
        /// Partial loads are always TRIMMED.
        /// </summary>
        internal NGrainLoad(IGrainCargoSpace hold, double amount, LoadHeightDefinition definedBy)
        {
            _cargoSpace = hold;
            _trimming = TrimmingMode.TRIMMED;
            _isFilled = false;
            _amount = amount;
            _loadHeightDef = definedBy;

        }

        public virtual bool Filled
        {
            get { return _isFilled; }
        }

        public virtual bool PartialLoad
        {
            get { return !_isFilled; }
        }

        public virtual TrimmingMode Trimming
        {
            get { return _trimming; }
        }

        /// <summary>
        /// For a height from baseline, the input amount is returned without calculating. Every
        /// other case triggers the native calculation.
        /// </summary>
        public virtual double LoadHeight
        {
            get
            {
                if (_loadHeightDef == LoadHeightDefinition.HEIGHT_FROM_BASELINE)
                    return _amount;
                return CalculationResult.LoadHeight;
            }
        }

        public virtual ICurve GetGrainSurface(ICalculationSection section)
        {
            throw new NotSupportedException("Not implemented yet");
        }

        /// <summary>
        /// Only a partial load given by volume returns its amount directly; every other case uses
        /// the calculation.
        /// </summary>
        public virtual double Volume
        {
            get
            {
                if (!_isFilled && _loadHeightDef.Equals(LoadHeightDefinition.BY_VOLUME))
                    return _amount;
                return CalculationResult.Volume;
            }
        }

        /// <summary>
        /// Computed once by GSExt on first access and reused afterwards. Later changes to the cargo
        /// space do not refresh it.
        /// </summary>
        private NCalculationResult CalculationResult
        {
            get
            {
                if (_result == null) _result = GSExt.GetCalculationResult(_cargoSpace, this);
                return _result;
            }
        }

        /// <summary>
        /// Net transverse moment of the shifted grain: resulting minus initial Y moment, for
        /// example 120 - 100 = 20.
        /// </summary>
        public virtual IMeasurable TransverseVolumetricMoment
        {
            get { return new Measure(ResultingMomentY - InitialMomentY, Unit.SQUARE_METRE); }
        }

        public virtual double InitialMomentY
        {
            get { return CalculationResult.Myi; }
        }

        public virtual double InitialMomentZ
        {
            get { return CalculationResult.Mzi; }
        }

        public virtual double MomentX
        {
            get { return CalculationResult.Mx; }
        }

        public virtual double ResultingMomentY
        {
            get { return CalculationResult.Myr; }
        }

        public virtual double ResultingMomentZ
        {
            get { return CalculationResult.Mzr; }
        }

        public virtual double VolumeForWeightCalculation
        {
            get { return CalculationResult.Volw; }
        }

        public virtual LoadHeightDefinition LoadHeightDefinition
        {
            get
            {
                return this._loadHeightDef;
            }
        }

        public double Amount
        {
            get
            {
                return this._amount;
            }
        }


    }
}
