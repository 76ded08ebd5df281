using Android.Graphics;
using System.Collections.Generic;
using System;


namespace air.com.taldevio.cytometry
{
	using System.Linq;

	/// <summary>
	/// Used to get the RGB color codes for different protocol panels from a letter
	/// </summary>
	class DotColor
	{
		static Dictionary<string, Android.Graphics.Color> RGBDict = new Dictionary<string, Android.Graphics.Color>();
		/// <summary>
		/// This is the display order for the colour dots. Letters not in this list are dropped when
		/// sorting.
		/// </summary>
		public static List<char> defaultPositions = new List<char>(new char[]{'B', 'G', 'O', 'R', 'F'});
		
		public DotColor ()
		{
		}
		
		public static Android.Graphics.Color GetColor(string clr)
		{
			// Keys are stored uppercase, so lookups ignore case. Unknown letters, and every letter
			// before Initialize has run, give black.
			if (RGBDict.ContainsKey (clr.ToUpper()))
				return RGBDict [clr.ToUpper()];
			else
				return Android.Graphics.Color.Rgb (0, 0, 0);
		}
		
		/// <summary>
		/// Sorts the colors in the list of characters 
		/// </summary>
		/// <returns>The colors.</returns>
		/// <param name="cList">C list.</param>
		public static List<char> SortColors(IList<char> cList)
		{
			// The result follows defaultPositions order and holds no duplicates, whatever the
			// input holds.
			List<char> retchars = new List<char>();
			
			foreach(char c in defaultPositions)
			{
				if (cList.Contains(c))
					retchars.Add(c);
			}
			
			return retchars;
		}

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		public static void Initialize()
		{
			// Each call overwrites the same keys, so calling it twice does no harm.
			RGBDict["O"] = Android.Graphics.Color.Rgb (255, 161, 38);
			RGBDict["F"] = Android.Graphics.Color.Rgb (183, 99, 255);
			RGBDict["R"] = Android.Graphics.Color.Rgb (228, 51, 51);
			RGBDict["G"] = Android.Graphics.Color.Rgb (117, 195, 59);
			RGBDict["B"] = Android.Graphics.Color.Rgb (55, 123, 218);
		}
	}
}
