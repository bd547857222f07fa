/*
 * Immutable results of one grain calculation: load height, volume, the moments Mx, Myi, Myr, Mzi
 * and Mzr, and Volw.
 */
namespace GartaVia.Grain.Legacy
{
	public class NCalculationResult
	{
		
		private double _loadHeight;
		private double _volume;
		
		private double _mx;
		private double _myi;
		private double _myr;
		private double _mzi;
		private double _mzr;
		private double _volw;
		
		/// <summary>
		/// Arguments are taken in this order: load height and volume first, then the five moments,
		/// then volw. Callers must match it.
		/// </summary>
		public NCalculationResult(double loadHeight, double volume, double mx, double myi, double myr, double mzi, double mzr, double volw)
		{
			_loadHeight = loadHeight;
			_volume = volume;
			_mx = mx;
			_myi = myi;
			_myr = myr;
			_mzi = mzi;
			_mzr = mzr;
			_volw = volw;
		}
		
		public double LoadHeight
		{
			get
			{
				return (_loadHeight);
			}
			
		}
		
		public double Mx
		{
			get
			{
				return (_mx);
			}
			
		}
		
		public double Myi
		{
			get
			{
				return (_myi);
			}
			
		}
		
		public double Myr
		{
			get
			{
				return (_myr);
			}
			
		}
		
		public double Mzi
		{
			get
			{
				return (_mzi);
			}
			
		}
		
		public double Mzr
		{
			get
			{
				return (_mzr);
			}
			
		}
		
		public double Volume
		{
			get
			{
				return (_volume);
			}
			
		}
		
		public double Volw
		{
			get
			{
				return (_volw);
			}
		}
	}
}
