/*
 * Turns progress values into native events. The params overload accepts a double or a boxed int
 * and forwards it to the double overload. That overload drops small steps and sends MN_PROGRESS or
 * MN_READY through MN.Genevent. _previousValue holds the last value actually sent.
 */
using System;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Legacy.NativeAccess.Events;
using Soldemex.Util.Observer;

namespace GartaVia.Misc.Legacy
{
    /// <summary>
    /// Reports the progress of an operation to the native side as events.
    /// </summary>
    public class NProgressListener : IProgressListener, IGenericListener
    {
        /// <summary>
        /// Minimum increase over the last sent value before a progress event goes out.
        /// </summary>
        private const double SAME_VALUE_TOLERANCE = 1.0;

        /// <summary>
        /// How close to 100 a value must be to count as complete.
        /// </summary>
        private const double TOLERANCE = 0.1;

        private double _previousValue;

        public NProgressListener()
        {
            // Sends nothing: _previousValue is still 0, so the step is 0, below
            // SAME_VALUE_TOLERANCE, and 0 is not near 100.
            Update(0.0);
        }

        public virtual bool Update(params object[] parameters)
        {
            if (parameters.Length < 1)
                throw new ArgumentException("Wrong number of arguments.");
            object first = parameters[0];
            if (first is double)
            {
                Update((double) first);
                return false;
            }
            // A boxed int matches int?, so whole percentages are accepted as well and widened to
            // double.
            if (first is int?)
            {
                int? percent = (int?) first;
                Update(percent.Value);
                return false;
            }
            throw new ArgumentException("First argument should be a double");
        }

        public virtual void Update(double percentComplete)
        {
            // Only forward progress of at least 1 is reported, except the first arrival at 100;
            // a decrease is never sent.
            if (percentComplete - _previousValue < SAME_VALUE_TOLERANCE && (Math.Abs(100.0 - percentComplete) >= TOLERANCE || Math.Abs(100.0 - _previousValue) < TOLERANCE))
                return;
            // Example: after 99.5, the value 99.95 is within 0.1 of 100, so MN_READY goes out
            // although the step is under 1; a later 100 is then filtered.
            if (Math.Abs(100.0 - percentComplete) < TOLERANCE)
            {
                MN.Genevent(SoldemexNativeEventArgs.MN_READY, new object[0]);
            }
            else
            {
                MN.Genevent(SoldemexNativeEventArgs.MN_PROGRESS, new object[] { percentComplete });
            }
            // Set only when an event was sent, so filtered values never move the baseline.
            _previousValue = percentComplete;
        }
    }
}
