/*
 * Enumerations shared across the library for file sorting, open mode, field types, field read
 * results, cropping and CSV handling; several members are aliases that share another member's
 * value.
 */
using System;

namespace Origin.GenLib
{
	public enum enuFileSortOrder
	{
		FileNameAsc,
		FileNameDesc,
		CreationTimeAsc,
		CreationTimeDesc,
		LastWriteAsc,
		LastWriteDesc,
		iSiteNameAsc,
		iSiteNameDesc
	}

	public enum OpenMode
	{
		Read,
		Write
	};

	public enum FieldType
	{
		I = 0,
		N = 1,
		S = 2,
		D = 3,
		T = 4,
		B = 5,
		/// <summary>
		/// Aliases reuse the codes above, so Drawing and Characters both equal B (5) and cannot be
		/// told apart at run time.
		/// </summary>
		Number = I,
		Text = S,
		Date = D,
		Time = T,
		Drawing = B,
		Characters = B
	};

	public enum FieldReadResult
	{
		FieldReadOkay,
		EndOfStream,
		FieldReadError,
		Read = FieldReadOkay
	};

    public enum CropMethod
    {
        LatestXDays,
        DateTimeCutOff
    };

    public enum CSVTextType
    {
        TextQualified = 0,
        SemiTextQualified = 1,
        NoTextQualification = 2,
        SingleQuotes = SemiTextQualified
    };

    public enum CSVInputType
    {
        None = 0,
        TextFile = 1,
        Memory = 2,
        Binary = 3
    };

}
