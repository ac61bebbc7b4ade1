/*
 * Return modified copies of a Unity Color: the setters replace one channel, Hex and HexRGBA format
 * through ColorUtility, and ChangeSaturation scales each channel's distance from a weighted gray.
 */
using UnityEngine;

namespace Alvario.Extensions
{
	public static class ColorExtensions
	{
		
		public static Color ChangeSaturation(this Color color, float change)
		{
			// Gray is the square root of the weighted squared channels; change 0 gives pure gray,
			// 1 the original colour and values above 1 more saturation. The result's alpha is 1,
			// because the three-argument constructor is used.
			var gray = Mathf.Sqrt
				(color.r * color.r * 0.299f
				 + color.g * color.g * 0.587f
				 + color.b * color.b * 0.114f
				);

			float r = gray + (color.r - gray) * change;
			float g = gray + (color.g - gray) * change;
			float b = gray + (color.b - gray) * change;

			return new Color(r,g,b);
		}
		
		public static Color SetR(this Color color, float val)
		{
			return new Color(val, color.g, color.b, color.a);
		}
		
		public static Color SetG(this Color color, float val)
		{
			return new Color(color.r, val, color.b, color.a);
		}
		
		public static Color SetB(this Color color, float val)
		{
			return new Color(color.r, color.g, val, color.a);
		}
		
		public static Color SetA(this Color color, float val)
		{
			return new Color(color.r, color.g, color.b, val);
		}

		public static string Hex(this Color c)
		{
			return ColorUtility.ToHtmlStringRGB(c);
		}
		
		public static string HexRGBA(this Color c)
		{
			return ColorUtility.ToHtmlStringRGBA(c);
		}
	}
}
