// Stand-in for the ZBar binding (Net.Sourceforge.Zbar): the scanner's configuration, images and
// results with the binding's shapes; the decoding of the symbologies it enables is handed on to
// ZXing.Net.
using System;
using System.Collections.Generic;
using System.Linq;
using ZXing;

namespace Net.Sourceforge.Zbar
{
	public static class Config
	{
		public const int Enable = 0;
		public const int X_Density = 256;
		public const int Y_Density = 257;
	}

	/// <summary>
	/// A greyscale ("Y800") image: the first Width x Height bytes of its data, one a pixel, row
	/// by row. Only the crop is scanned.
	/// </summary>
	public class Image : Java.Lang.Object
	{
		public Image(int width, int height, string format)
		{
			Width = width;
			Height = height;
			CropWidth = width;
			CropHeight = height;
		}

		public int Width { get; }
		public int Height { get; }
		public byte[] Data { get; private set; }
		internal int CropX { get; private set; }
		internal int CropY { get; private set; }
		internal int CropWidth { get; private set; }
		internal int CropHeight { get; private set; }

		public void SetData(byte[] data) => Data = data;

		/// <summary>
		/// ZBar takes the numbers as unsigned (a negative one lies past the edge) and clips the
		/// rectangle to the image.
		/// </summary>
		public void SetCrop(int x, int y, int w, int h)
		{
			CropX = (int)Math.Min((uint)x, (uint)Width);
			CropWidth = (int)Math.Min((uint)w, (uint)(Width - CropX));
			CropY = (int)Math.Min((uint)y, (uint)Height);
			CropHeight = (int)Math.Min((uint)h, (uint)(Height - CropY));
		}

		public void Destroy() => Data = null;
	}

	public class Symbol : Java.Lang.Object
	{
		public string Data { get; internal set; }
	}

	public class SymbolSet : Java.Lang.Object
	{
		private sealed class SymbolIterator : Java.Lang.Object, Java.Util.IIterator
		{
			private readonly IEnumerator<Symbol> _symbols;
			private bool _hasNext;

			public SymbolIterator(IEnumerable<Symbol> symbols)
			{
				_symbols = symbols.GetEnumerator();
				_hasNext = _symbols.MoveNext();
			}

			public bool HasNext => _hasNext;

			/// <summary>
			/// Throws NoSuchElementException past the last symbol, as a Java iterator does.
			/// </summary>
			public Java.Lang.Object Next()
			{
				if (!_hasNext)
					throw new Java.Util.NoSuchElementException();
				Symbol symbol = _symbols.Current;
				_hasNext = _symbols.MoveNext();
				return symbol;
			}
		}

		private readonly List<Symbol> _symbols;

		internal SymbolSet(List<Symbol> symbols)
		{
			_symbols = symbols;
		}

		public Java.Util.IIterator Iterator() => new SymbolIterator(_symbols);
	}

	public class ImageScanner : Java.Lang.Object
	{
		/// <summary>
		/// The symbologies by their ZBar ids, with the ZXing.Net format that reads each (ISBN-10
		/// and ISBN-13 are EAN-13 symbols).
		/// </summary>
		private static readonly Dictionary<int, BarcodeFormat> Symbologies = new Dictionary<int, BarcodeFormat>
		{
			[8] = BarcodeFormat.EAN_8,
			[9] = BarcodeFormat.UPC_E,
			[10] = BarcodeFormat.EAN_13,
			[12] = BarcodeFormat.UPC_A,
			[13] = BarcodeFormat.EAN_13,
			[14] = BarcodeFormat.EAN_13,
			[25] = BarcodeFormat.ITF,
			[34] = BarcodeFormat.RSS_14,
			[35] = BarcodeFormat.RSS_EXPANDED,
			[38] = BarcodeFormat.CODABAR,
			[39] = BarcodeFormat.CODE_39,
			[57] = BarcodeFormat.PDF_417,
			[64] = BarcodeFormat.QR_CODE,
			[93] = BarcodeFormat.CODE_93,
			[128] = BarcodeFormat.CODE_128
		};

		/// <summary>
		/// ZBar's defaults: every symbology but ISBN-10, ISBN-13 and PDF417.
		/// </summary>
		private readonly HashSet<int> _enabled = new HashSet<int>(Symbologies.Keys.Except(new[] { 10, 14, 57 }));

		public SymbolSet Results { get; private set; } = new SymbolSet(new List<Symbol>());

		/// <summary>
		/// Symbology 0 stands for all of them. Only Enable changes what is read; the scan
		/// densities are left to ZXing's own scanning.
		/// </summary>
		public void SetConfig(int symbology, int config, int value)
		{
			if (config != Config.Enable)
				return;
			foreach (int id in symbology == 0 ? Symbologies.Keys : (IEnumerable<int>)new[] { symbology })
			{
				if (value != 0)
					_enabled.Add(id);
				else
					_enabled.Remove(id);
			}
		}

		/// <summary>
		/// Reads the image's crop for symbols of the enabled symbologies; they become Results.
		/// The number of symbols found.
		/// </summary>
		public int ScanImage(Image image)
		{
			List<Symbol> symbols = new List<Symbol>();
			List<BarcodeFormat> formats = _enabled.Where(Symbologies.ContainsKey).Select(id => Symbologies[id]).Distinct().ToList();
			if (formats.Count > 0 && image.CropWidth > 0 && image.CropHeight > 0)
			{
				BarcodeReaderGeneric reader = new BarcodeReaderGeneric();
				reader.Options.PossibleFormats = formats;
				reader.Options.TryHarder = true;
				Result[] results = reader.DecodeMultiple(new PlanarYUVLuminanceSource(image.Data, image.Width, image.Height, image.CropX, image.CropY, image.CropWidth, image.CropHeight, false));
				if (results != null)
					symbols.AddRange(results.Select(result => new Symbol { Data = result.Text }));
			}
			Results = new SymbolSet(symbols);
			return symbols.Count;
		}
	}
}
