// Stand-in for the ZBar binding (Net.Sourceforge.Zbar): the scanner's configuration, images and
// results with the binding's shapes. Nothing is decoded yet: a scan finds no symbol.
using System.Collections.Generic;

namespace Net.Sourceforge.Zbar
{
	public static class Config
	{
		public const int Enable = 0;
		public const int X_Density = 256;
		public const int Y_Density = 257;
	}

	public class Image : Java.Lang.Object
	{
		public Image(int width, int height, string format)
		{
			Width = width;
			Height = height;
			Format = format;
		}

		public int Width { get; }
		public int Height { get; }
		public string Format { get; }
		public byte[] Data { get; private set; }

		public void SetData(byte[] data) => Data = data;

		public void SetCrop(int x, int y, int w, int h)
		{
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

		private readonly List<Symbol> _symbols = new List<Symbol>();

		public int Size() => _symbols.Count;

		public Java.Util.IIterator Iterator() => new SymbolIterator(_symbols);
	}

	public class ImageScanner : Java.Lang.Object
	{
		public SymbolSet Results { get; } = new SymbolSet();

		public void SetConfig(int symbology, int config, int value)
		{
		}

		/// <summary>
		/// The number of symbols found: none yet.
		/// </summary>
		public int ScanImage(Image image) => 0;
	}
}
