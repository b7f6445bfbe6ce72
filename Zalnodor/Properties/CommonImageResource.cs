/*
 * Gives typed access to the device bitmaps in the embedded Zalnodor.Properties.CommonImageResource
 * resources. Each property looks up a key equal to its own name through one ResourceManager that
 * is built on first use.
 */
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Zalnodor.Properties
{
	/// <summary>
	/// 共通の画像リソース（デバイスアイコンなど）
	/// </summary>
	internal static class CommonImageResource
	{
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					// Taking the assembly from this type finds the embedded resources whichever
					// assembly calls; a base name with no matching resource fails only at the
					// first lookup, with MissingManifestResourceException.
					resourceMan = new ResourceManager("Zalnodor.Properties.CommonImageResource", typeof(CommonImageResource).Assembly);
				}
				return resourceMan;
			}
		}

		/// <summary>
		/// When null, lookups use the thread's current UI culture; this is separate from
		/// Resources.Culture, so setting one leaves the other unchanged.
		/// </summary>
		internal static CultureInfo Culture { get; set; }

		/// <summary>
		/// GetObject returns null for a missing key, which the cast passes through as a null
		/// Bitmap; an entry of another type makes the cast throw InvalidCastException.
		/// </summary>
		internal static Bitmap usb_normal { get { return (Bitmap)ResourceManager.GetObject("usb_normal", Culture); } }
		internal static Bitmap usb2_01 { get { return (Bitmap)ResourceManager.GetObject("usb2_01", Culture); } }
		internal static Bitmap memory01 { get { return (Bitmap)ResourceManager.GetObject("memory01", Culture); } }
		internal static Bitmap memory2_01 { get { return (Bitmap)ResourceManager.GetObject("memory2_01", Culture); } }
		internal static Bitmap hdd_nomal { get { return (Bitmap)ResourceManager.GetObject("hdd_nomal", Culture); } }
		internal static Bitmap hddp01 { get { return (Bitmap)ResourceManager.GetObject("hddp01", Culture); } }
		internal static Bitmap pda01 { get { return (Bitmap)ResourceManager.GetObject("pda01", Culture); } }
		internal static Bitmap cd_nomal { get { return (Bitmap)ResourceManager.GetObject("cd_nomal", Culture); } }
		internal static Bitmap unknown_device { get { return (Bitmap)ResourceManager.GetObject("unknown_device", Culture); } }
		internal static Bitmap FlashUpdateDevice { get { return (Bitmap)ResourceManager.GetObject("FlashUpdateDevice", Culture); } }
	}
}
