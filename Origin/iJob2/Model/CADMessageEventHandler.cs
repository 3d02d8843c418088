using System;

namespace Origin.iJob2.Model
{
	/// <summary>
	/// Possible failure reasons for when InstantiateCADebug() fails
	/// </summary>
	public enum CADFailureReason
	{
		/// <summary>
		/// Zero is the default, so a CADFailureReason that was never set reads as
		/// UndefinedConnectDeviceWSReturnValue.
		/// </summary>
		UndefinedConnectDeviceWSReturnValue = 0,
		ConnectDeviceWSFailed = 1,
		ConnectDeviceWSTimeout = 2,
		ConnectDeviceWSConnectionFailure = 3,
		ConnectDeviceWSGeneralWebException = 4,
		XMLDeserializeFailed = 5,
		SetPortalMessageIDFailed = 6,
		SaveSettingsFailed = 7,
		StartIMSFailed = 8,
		IMSEnableMessageProcessingFailed = 9,
		DoRefreshFailed = 10,
		/// <summary>
		/// Exception is the last value, at 11.
		/// </summary>
		Exception = 11
	}

	/// <summary>
	/// Handler for CAD message events
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	public delegate void CADMessageEventHandler(object sender, CADMessageEventArgs e);
}
