/*
 * An immutable height value paired with the MeasuredFrom reference it is measured from.
 */
namespace GartaVia.Grain
{
	public class HeightMeasure
	{
		
		private readonly double _value;
		private readonly MeasuredFrom _from;
		
		public HeightMeasure(double value, MeasuredFrom from)
		{
			_value = value;
			_from = from;
		}
		
		public double Value
		{
			get
			{
				return (_value);
			}
			
		}
		
		public MeasuredFrom MeasuredFrom
		{
			get
			{
				return (_from);
			}
		}
	}
}
