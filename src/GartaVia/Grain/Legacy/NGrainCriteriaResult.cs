/*
 * Immutable result of one native stability check. It tests the results against fixed limits and
 * turns native sentinel values into NaN or null when they are read.
 */
using GartaVia.Grain;
using System;
namespace GartaVia.Grain.Legacy
{
    /// <summary>
    /// Holds one set of criteria values. Passed requires all three limits: static heel of 12 or
    /// less, GM0 0.3 or more and residual area 0.075 or more.
    /// </summary>
    public class NGrainCriteriaResult : IGrainCriteriaResult
    {
        /// <summary>
        /// Sentinel for no flooding angle: any stored value within 0.1 of it, such as 99.85, reads
        /// back as NaN.
        /// </summary>
        private const double NO_FLOODING_ANGLE_OBTAINED = 99.9;
        private const double STATIC_HEEL_LIMIT = 12;
        private const double INITIAL_METACENTRIC_HEIGHT_LIMIT = 0.3;
        private const double RESIDUAL_AREA_LIMIT = 0.075;
        private readonly double _heelAngle;
        private readonly double _angleOfMaxDifference;
        private readonly double _floodingAngle;
        private readonly double _residualArea;
        private readonly double _heelingArm;
        private readonly double _deckImmersionAngle;
        private readonly double _gm0;
        private readonly string _relevantOpening;

        public NGrainCriteriaResult(
            double heelAngle, double deckImmersionAngle, double floodingAngle,
            double angleOfMaxDifference, double residualArea, double heelingArm, double gm0, string relevantOpening)
        {
            _heelAngle = heelAngle;
            _deckImmersionAngle = deckImmersionAngle;
            _floodingAngle = floodingAngle;
            _angleOfMaxDifference = angleOfMaxDifference;
            _residualArea = residualArea;
            _heelingArm = heelingArm;
            _gm0 = gm0;
            _relevantOpening = relevantOpening;
        }

        public virtual double AngleOfMaxDifference
        {
            get { return this._angleOfMaxDifference; }
        }

        public virtual double DeckEdgeImmersionAngle
        {
            // Values of -9999 and below mean there is no deck immersion angle and read as NaN.
            get { return (_deckImmersionAngle > -9999) ? _deckImmersionAngle : Double.NaN; }
        }

        /// <summary>
        /// Returns the flooding angle, if included, otherwise NaN.
        /// </summary>
        public virtual double FloodingAngle
        {
            get
            {
                if (Math.Abs(_floodingAngle - NO_FLOODING_ANGLE_OBTAINED) < 0.1) return double.NaN;
                return _floodingAngle;
            }
        }

        public virtual double HeelingArm
        {
            get { return _heelingArm; }
        }

        public virtual double ResidualArea
        {
            get { return _residualArea; }
        }

        public virtual double ResultingHeelAngle
        {
            get { return _heelAngle; }
        }

        public virtual double GM0
        {
            get { return _gm0; }
        }

        /// <summary>
        /// Each limit includes its boundary, so a heel of exactly 12 passes. A NaN value fails,
        /// because every comparison with NaN is false.
        /// </summary>
        public virtual bool Passed
        {
            get { return HeelCriteriaPassed && ResidualAreaCriteriaPassed && MetacentricHeightCriteriaPassed; }
        }

        public virtual bool HeelCriteriaPassed
        {
            get { return ResultingHeelAngle <= STATIC_HEEL_LIMIT; }
        }

        public virtual bool MetacentricHeightCriteriaPassed
        {
            get { return GM0 >= INITIAL_METACENTRIC_HEIGHT_LIMIT; }
        }

        public virtual bool ResidualAreaCriteriaPassed
        {
            get { return ResidualArea >= RESIDUAL_AREA_LIMIT; }
        }

        public virtual string RelevantOpening
        {
            // A stored "-" means no opening and reads as null.
            get { return _relevantOpening.Equals("-") ? null : _relevantOpening; }
        }

        /// <summary>
        /// Prints the raw stored values, so sentinels appear as stored, not as NaN or null.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder b = new System.Text.StringBuilder();
            b.Append("Grain criteria result:\n");
            b.Append("GM:            " + _gm0 + "\n");
            b.Append("Residual area: " + _residualArea + "\n");
            b.Append("Heel angle:    " + _heelAngle + "\n\n");
            b.Append("Deck immersion angle:        " + _deckImmersionAngle + "\n");
            b.Append("Angle of max righting lever: " + _angleOfMaxDifference + "\n");
            b.Append("Flooding angle:              " + _floodingAngle + "\n");
            b.Append("Relevant opening:            " + _relevantOpening + "\n");
            b.Append("Heeling arm:                 " + _heelingArm + "\n");
            return b.ToString();
        }
    }
}
