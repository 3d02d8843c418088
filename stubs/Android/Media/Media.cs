// Stand-in for Android.Media: MediaPlayer plays a raw resource silently, and ExifInterface reads
// and writes a JPEG photo's EXIF tags.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.Content;
using Android.StandIn;

namespace Android.Media
{
	public class MediaPlayer : Java.Lang.Object
	{
		private bool _released;

		private MediaPlayer()
		{
		}

		/// <summary>
		/// A player for a raw resource, or null when the resource has no file (as Android gives
		/// when it cannot open it).
		/// </summary>
		public static MediaPlayer Create(Context context, int resid)
		{
			return AppPackage.FindFile("raw", AppPackage.GetName(resid, "raw")) == null ? null : new MediaPlayer();
		}

		public bool Looping { get; set; }
		public bool IsPlaying { get; private set; }

		public event EventHandler Completion;

		/// <summary>
		/// Nothing is heard: the sound ends at once, and (unless looping) Completion is raised
		/// on the UI thread.
		/// </summary>
		public void Start()
		{
			if (_released)
				throw new Java.Lang.IllegalStateException("MediaPlayer used after Release");
			IsPlaying = true;
			if (Looping)
				return;
			UiThread.Post(() =>
			{
				if (_released || !IsPlaying)
					return;
				IsPlaying = false;
				Completion?.Invoke(this, EventArgs.Empty);
			});
		}

		public void Release()
		{
			_released = true;
			IsPlaying = false;
		}
	}

	/// <summary>
	/// The EXIF tags of a JPEG file, read from its APP1 "Exif" segment (the main, Exif and GPS
	/// IFDs) and written back there by SaveAttributes, in the file's byte order, with the other
	/// entries of those IFDs kept (the thumbnail IFD and the interoperability IFD are dropped).
	/// Values read and set as Android gives them: text, "n" or "n,n" for shorts, "n/d,n/d" for
	/// rationals and "hh:mm:ss" for the GPS time; a value that does not fit the tag's type is
	/// not set. A file without EXIF, or that is not a JPEG, has no tags.
	/// </summary>
	public class ExifInterface : Java.Lang.Object
	{
		public const string TagDatetime = "DateTime";
		public const string TagDatetimeDigitized = "DateTimeDigitized";
		public const string TagDatetimeOriginal = "DateTimeOriginal";
		public const string TagFlash = "Flash";
		public const string TagFocalLength = "FocalLength";
		public const string TagGpsDatestamp = "GPSDateStamp";
		public const string TagGpsLatitude = "GPSLatitude";
		public const string TagGpsLatitudeRef = "GPSLatitudeRef";
		public const string TagGpsLongitude = "GPSLongitude";
		public const string TagGpsLongitudeRef = "GPSLongitudeRef";
		public const string TagGpsProcessingMethod = "GPSProcessingMethod";
		public const string TagGpsTimestamp = "GPSTimeStamp";
		public const string TagMake = "Make";
		public const string TagModel = "Model";
		public const string TagOrientation = "Orientation";
		public const string TagWhiteBalance = "WhiteBalance";

		private const int MainIfd = 0, ExifIfd = 1, GpsIfd = 2;
		private const ushort Ascii = 2, Short = 3, Long = 4, Rational = 5, Undefined = 7;
		private const ushort ExifPointer = 0x8769, GpsPointer = 0x8825, InteropPointer = 0xA005;
		private static readonly byte[] ExifHeader = { (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0 };
		private static readonly int[] TypeSizes = { 0, 1, 1, 2, 4, 8, 1, 1, 2, 4, 8, 4, 8 };

		// Each tag: its IFD, its number and its type.
		private static readonly Dictionary<string, (int Ifd, ushort Number, ushort Type)> Tags = new Dictionary<string, (int, ushort, ushort)>
		{
			[TagMake] = (MainIfd, 0x010F, Ascii),
			[TagModel] = (MainIfd, 0x0110, Ascii),
			[TagOrientation] = (MainIfd, 0x0112, Short),
			[TagDatetime] = (MainIfd, 0x0132, Ascii),
			[TagDatetimeOriginal] = (ExifIfd, 0x9003, Ascii),
			[TagDatetimeDigitized] = (ExifIfd, 0x9004, Ascii),
			[TagFlash] = (ExifIfd, 0x9209, Short),
			[TagFocalLength] = (ExifIfd, 0x920A, Rational),
			[TagWhiteBalance] = (ExifIfd, 0xA403, Short),
			[TagGpsLatitudeRef] = (GpsIfd, 0x0001, Ascii),
			[TagGpsLatitude] = (GpsIfd, 0x0002, Rational),
			[TagGpsLongitudeRef] = (GpsIfd, 0x0003, Ascii),
			[TagGpsLongitude] = (GpsIfd, 0x0004, Rational),
			[TagGpsTimestamp] = (GpsIfd, 0x0007, Rational),
			[TagGpsProcessingMethod] = (GpsIfd, 0x001B, Undefined),
			[TagGpsDatestamp] = (GpsIfd, 0x001D, Ascii)
		};

		private readonly string _filename;
		private bool _bigEndian = true;
		// The entries of the main, Exif and GPS IFDs by number: type, count and value bytes.
		private readonly SortedDictionary<ushort, (ushort Type, int Count, byte[] Value)>[] _ifds =
			{ new SortedDictionary<ushort, (ushort, int, byte[])>(), new SortedDictionary<ushort, (ushort, int, byte[])>(), new SortedDictionary<ushort, (ushort, int, byte[])>() };

		/// <summary>
		/// Throws Java.IO.FileNotFoundException when there is no such file.
		/// </summary>
		public ExifInterface(string filename)
		{
			if (!System.IO.File.Exists(filename))
				throw new Java.IO.FileNotFoundException(filename + ": open failed: ENOENT (No such file or directory)");
			_filename = filename;
			byte[] jpeg = System.IO.File.ReadAllBytes(filename);
			int app1 = FindExifSegment(jpeg, out _);
			if (app1 < 0)
				return;
			try
			{
				byte[] tiff = jpeg.AsSpan(app1 + 10, (int)ReadUInt(jpeg, app1 + 2, 2, true) - 8).ToArray();
				_bigEndian = ReadUInt(tiff, 0, 1, true) == 'M';
				ReadIfd(tiff, (int)ReadUInt(tiff, 4, 4, _bigEndian), MainIfd);
			}
			catch (ArgumentException)
			{
				// A damaged segment: the entries read before the damage are kept.
			}
		}

		public string GetAttribute(string tag)
		{
			(ushort Type, int Count, byte[] Value) entry;
			if (!TryGetEntry(tag, out entry))
				return null;
			string[] parts = new string[entry.Count];
			switch (entry.Type)
			{
				case Ascii:
				case Undefined:
					int start = entry.Count >= 8 && Encoding.ASCII.GetString(entry.Value, 0, 8) == "ASCII\0\0\0" ? 8 : 0;
					StringBuilder text = new StringBuilder();
					for (int i = start; i < entry.Count && entry.Value[i] != 0; i++)
						text.Append(entry.Value[i] >= 32 ? (char)entry.Value[i] : '?');
					return text.ToString();
				case Rational:
					for (int i = 0; i < entry.Count; i++)
						parts[i] = ReadUInt(entry.Value, 8 * i, 4, _bigEndian) + "/" + ReadUInt(entry.Value, 8 * i + 4, 4, _bigEndian);
					if (tag == TagGpsTimestamp)
						return entry.Count != 3 ? null : string.Join(":", parts.Select(p => ((int)Evaluate(p)).ToString("00")));
					return string.Join(",", parts);
				default:
					int size = TypeSizes[entry.Type];
					for (int i = 0; i < entry.Count; i++)
						parts[i] = ReadUInt(entry.Value, size * i, size, _bigEndian).ToString();
					return string.Join(",", parts);
			}
		}

		public int GetAttributeInt(string tag, int defaultValue)
		{
			int value;
			return int.TryParse(GetAttribute(tag), out value) ? value : defaultValue;
		}

		public double GetAttributeDouble(string tag, double defaultValue)
		{
			string text = GetAttribute(tag);
			if (text == null || text.Contains(','))
				return defaultValue;
			if (text.Contains('/'))
				return Evaluate(text);
			double value;
			return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
		}

		/// <summary>
		/// Sets the tag (null removes it); a value that does not fit the tag's type is left out.
		/// </summary>
		public void SetAttribute(string tag, string value)
		{
			(int Ifd, ushort Number, ushort Type) info;
			if (!Tags.TryGetValue(tag, out info))
				return;
			if (value == null)
			{
				_ifds[info.Ifd].Remove(info.Number);
				return;
			}
			if (tag == TagGpsTimestamp)
			{
				string[] time = value.Split(':');
				if (time.Length != 3 || !time.All(t => int.TryParse(t, out _)))
					return;
				value = string.Join(",", time.Select(t => int.Parse(t) + "/1"));
			}

			if (info.Type == Ascii || info.Type == Undefined)
			{
				byte[] text = Encoding.ASCII.GetBytes(value + "\0");
				_ifds[info.Ifd][info.Number] = (Ascii, text.Length, text);
				return;
			}
			string[] parts = value.Split(',');
			int size = TypeSizes[info.Type];
			byte[] bytes = new byte[parts.Length * size];
			for (int i = 0; i < parts.Length; i++)
			{
				string[] fraction = parts[i].Split('/');
				ushort number;
				uint numerator, denominator;
				if (info.Type == Short && fraction.Length == 1 && ushort.TryParse(fraction[0], out number))
					WriteUInt(bytes, size * i, size, number);
				else if (info.Type == Rational && fraction.Length == 2 && uint.TryParse(fraction[0], out numerator) && uint.TryParse(fraction[1], out denominator))
				{
					WriteUInt(bytes, size * i, 4, numerator);
					WriteUInt(bytes, size * i + 4, 4, denominator);
				}
				else
					return;
			}
			_ifds[info.Ifd][info.Number] = (info.Type, parts.Length, bytes);
		}

		/// <summary>
		/// Rewrites the file with the tags in an APP1 segment after its start marker, in place of
		/// the one it had. Throws Java.IO.IOException for a file that is not a JPEG.
		/// </summary>
		public void SaveAttributes()
		{
			byte[] jpeg = System.IO.File.ReadAllBytes(_filename);
			int oldLength;
			int oldApp1 = FindExifSegment(jpeg, out oldLength);
			if (oldApp1 == -2)
				throw new Java.IO.IOException("ExifInterface only supports saving attributes on JPEG formats.");

			List<byte> tiff = new List<byte>(_bigEndian ? new byte[] { (byte)'M', (byte)'M', 0, 42, 0, 0, 0, 8 } : new byte[] { (byte)'I', (byte)'I', 42, 0, 8, 0, 0, 0 });
			var main = new SortedDictionary<ushort, (ushort Type, int Count, byte[] Value)>(_ifds[MainIfd]);
			int next = 8 + IfdSize(main) + (_ifds[ExifIfd].Count > 0 ? 12 : 0) + (_ifds[GpsIfd].Count > 0 ? 12 : 0);
			if (_ifds[ExifIfd].Count > 0)
			{
				main[ExifPointer] = Pointer(next);
				next += IfdSize(_ifds[ExifIfd]);
			}
			if (_ifds[GpsIfd].Count > 0)
				main[GpsPointer] = Pointer(next);
			WriteIfd(tiff, main);
			WriteIfd(tiff, _ifds[ExifIfd]);
			WriteIfd(tiff, _ifds[GpsIfd]);

			List<byte> file = new List<byte>(jpeg.Length + tiff.Count + 10) { 0xFF, 0xD8 };
			if (_ifds.Any(ifd => ifd.Count > 0))
			{
				file.AddRange(new byte[] { 0xFF, 0xE1, (byte)((tiff.Count + 8) >> 8), (byte)(tiff.Count + 8) });
				file.AddRange(ExifHeader);
				file.AddRange(tiff);
			}
			for (int i = 2; i < jpeg.Length; i++)
			{
				if (i == oldApp1)
					i += oldLength - 1;
				else
					file.Add(jpeg[i]);
			}
			System.IO.File.WriteAllBytes(_filename, file.ToArray());
		}

		private bool TryGetEntry(string tag, out (ushort Type, int Count, byte[] Value) entry)
		{
			entry = default;
			return Tags.TryGetValue(tag, out var info) && _ifds[info.Ifd].TryGetValue(info.Number, out entry);
		}

		/// <summary>
		/// The offset of the APP1 "Exif" segment before the image data (its whole length out), -1
		/// when there is none, -2 when the data is not a JPEG.
		/// </summary>
		private static int FindExifSegment(byte[] jpeg, out int length)
		{
			length = 0;
			if (jpeg.Length < 4 || jpeg[0] != 0xFF || jpeg[1] != 0xD8)
				return -2;
			for (int at = 2; at + 4 <= jpeg.Length && jpeg[at] == 0xFF && jpeg[at + 1] != 0xDA && jpeg[at + 1] != 0xD9; at += length)
			{
				length = 2 + (int)ReadUInt(jpeg, at + 2, 2, true);
				if (jpeg[at + 1] == 0xE1 && at + 10 <= jpeg.Length && jpeg.AsSpan(at + 4, 6).SequenceEqual(ExifHeader))
					return at;
			}
			return -1;
		}

		private void ReadIfd(byte[] tiff, int offset, int ifd)
		{
			int count = (int)ReadUInt(tiff, offset, 2, _bigEndian);
			for (int i = 0; i < count; i++)
			{
				int at = offset + 2 + 12 * i;
				ushort number = (ushort)ReadUInt(tiff, at, 2, _bigEndian);
				ushort type = (ushort)ReadUInt(tiff, at + 2, 2, _bigEndian);
				int components = (int)ReadUInt(tiff, at + 4, 4, _bigEndian);
				if (type == 0 || type >= TypeSizes.Length)
					continue;
				int size = components * TypeSizes[type];
				int valueAt = size <= 4 ? at + 8 : (int)ReadUInt(tiff, at + 8, 4, _bigEndian);
				if (ifd == MainIfd && (number == ExifPointer || number == GpsPointer))
					ReadIfd(tiff, (int)ReadUInt(tiff, at + 8, 4, _bigEndian), number == ExifPointer ? ExifIfd : GpsIfd);
				else if (number != InteropPointer)
					_ifds[ifd][number] = (type, components, tiff.AsSpan(valueAt, size).ToArray());
			}
		}

		/// <summary>
		/// The count, the entries, the next-IFD link and the values longer than 4 bytes (each
		/// padded to an even length).
		/// </summary>
		private static int IfdSize(IDictionary<ushort, (ushort Type, int Count, byte[] Value)> entries)
		{
			return entries.Count == 0 ? 0 : 6 + 12 * entries.Count + entries.Values.Where(e => e.Value.Length > 4).Sum(e => (e.Value.Length + 1) & ~1);
		}

		private (ushort, int, byte[]) Pointer(int offset)
		{
			byte[] value = new byte[4];
			WriteUInt(value, 0, 4, (uint)offset);
			return (Long, 1, value);
		}

		private void WriteIfd(List<byte> tiff, IDictionary<ushort, (ushort Type, int Count, byte[] Value)> entries)
		{
			if (entries.Count == 0)
				return;
			int dataAt = tiff.Count + 6 + 12 * entries.Count;
			List<byte> data = new List<byte>();
			byte[] word = new byte[4];
			WriteUInt(word, 0, 2, (uint)entries.Count);
			tiff.AddRange(word.Take(2));
			foreach (KeyValuePair<ushort, (ushort Type, int Count, byte[] Value)> entry in entries)
			{
				byte[] head = new byte[12];
				WriteUInt(head, 0, 2, entry.Key);
				WriteUInt(head, 2, 2, entry.Value.Type);
				WriteUInt(head, 4, 4, (uint)entry.Value.Count);
				if (entry.Value.Value.Length <= 4)
					entry.Value.Value.CopyTo(head, 8);
				else
				{
					WriteUInt(head, 8, 4, (uint)(dataAt + data.Count));
					data.AddRange(entry.Value.Value);
					if (data.Count % 2 == 1)
						data.Add(0);
				}
				tiff.AddRange(head);
			}
			tiff.AddRange(new byte[4]);
			tiff.AddRange(data);
		}

		private static double Evaluate(string fraction)
		{
			string[] parts = fraction.Split('/');
			return double.Parse(parts[0], CultureInfo.InvariantCulture) / double.Parse(parts[1], CultureInfo.InvariantCulture);
		}

		private static uint ReadUInt(byte[] data, int at, int size, bool bigEndian)
		{
			if (at < 0 || at + size > data.Length)
				throw new ArgumentException("EXIF data ends early");
			uint value = 0;
			for (int i = 0; i < size; i++)
				value |= (uint)data[at + i] << (8 * (bigEndian ? size - 1 - i : i));
			return value;
		}

		private void WriteUInt(byte[] data, int at, int size, uint value)
		{
			for (int i = 0; i < size; i++)
				data[at + i] = (byte)(value >> (8 * (_bigEndian ? size - 1 - i : i)));
		}
	}
}
