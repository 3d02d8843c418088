using System;
using System.Text.RegularExpressions;

namespace Origin.iJob2
{
    // BarcodeInfo class
	public class BarcodeInfo
    {
		/// <summary>
		/// Numeric values are fixed; GetStateString emits the underlying number, so renumbering
		/// changes the stored strings.
		/// </summary>
		public enum BarcodeJobDetailState
		{
			NoScan = 0,
			ScanFailed = 1,
			ManualEntry = 2,
			Scanned = 3,
			Nothing = NoScan,
			ManualRbOff = ScanFailed,
			ManualRbOn = ManualEntry
		}

		public string barcode;
		public BarcodeJobDetailState state;

		public BarcodeInfo()
        {
			barcode = string.Empty;
			state = BarcodeJobDetailState.NoScan;
		} // BarcodeInfo()

		public BarcodeInfo(string barcode)
		{
			this.barcode = barcode;
			this.state = BarcodeJobDetailState.NoScan;
		} // BarcodeInfo(barcode)

		public BarcodeInfo(string barcode, BarcodeJobDetailState state)
		{
			this.barcode = barcode;
			this.state = state;
		} // BarcodeInfo(barcode, state)

		public string StateString
		{
			get
			{
				return GetStateString(state);
			}
		}

		public static string GetStateString(BarcodeJobDetailState stateValue)
		{
			// Returns the underlying integer as text, e.g. Scanned gives "3", not the member name.
			return Convert.ChangeType(stateValue, Enum.GetUnderlyingType(typeof(BarcodeJobDetailState))).ToString();
		} // GetStateString(stateValue)

		public static string DefaultBarcodeValidityExpression
		{
			get 
			{
				// The pattern is unanchored; IsDefaultBarcodeValid makes it match the whole barcode.
				return "[A-Za-z0-9\\.\\-\\/\\:\\ ]*";
			}
		}

		public enum ZBarFormat
		{
			NONE = 0,
			PARTIAL = 1,
			EAN8 = 8,  /**< EAN-8 (partial) */
			UPCE = 9,  /**< UPC-E (partial) */
			ISBN10 = 10, /**< ISBN-10 (from EAN-13) (partial) */
			UPCA = 12, /**< UPC-A (partial) */
			EAN13 = 13, /**< EAN-13 */
			ISBN13 = 14, /**< ISBN-13 (from EAN-13) */
			I25 = 25, /**< Interleaved 2 of 5 */
			DATABAR = 34,   /**< GS1 Databar (RSS) */
			DATABAR_EXP = 35,   /**< GS1 Databar Expanded */
			CODABAR = 38,    /**< Codabar */
			CODE39 = 39, /**< Code 39 */
			PDF417 = 57,  /**< PDF417 */
			QRCODE = 64,  /**< QR Code */
			CODE93 = 93,  /**< Code 93 */
			CODE128 = 128, /**< Code 128 */
		} // ZBarFormat

		/// <summary>
		/// A failed scan or manual entry state counts as entered even when the barcode text is
		/// empty.
		/// </summary>
		public bool InfoEntered()
		{
			return (!string.IsNullOrEmpty(barcode) || state != BarcodeJobDetailState.NoScan);
		} // InfoEntered()

		public bool BarcodeSupplied()
		{
			return (!string.IsNullOrEmpty(barcode));
		} // BarcodeSupplied()

		public string GetDataAsString()
		{
			return barcode;
		}
		public static bool IsDefaultBarcodeValid(string barcode)
		{
			// The expression is anchored here so the whole string must match; a null barcode makes
			// Regex.Match throw.
			Match m = Regex.Match(barcode, "\\A(?:" + DefaultBarcodeValidityExpression + ")\\z");
			return m.Success;
		} // IsDefaultBarcodeValid()

		public string GetEnteredDataAsString()
		{
			// Returns null, not an empty string, when nothing was entered, so callers can tell "no
			// entry" from an empty value.
			string returnValue = null;

			if (this.InfoEntered())
			{
				returnValue = GetDataAsString();
			}

			return returnValue;
		} // GetEnteredDataAsString()
	} // BarcodeInfo
} // Origin.iJob2
