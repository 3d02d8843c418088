namespace Origin.iJob2.Model
{
		/// <summary>
		/// Lists the possible return values for the DeviceService's ConnectDevice() web method.
		/// </summary>
		public enum ConnectDeviceReturnValue
		{
			/// <summary>
			/// No Problems.
			/// </summary>
			Success = 0,
			/// <summary>
			/// An Exception was thrown inside the method.
			/// </summary>
			Exception = -1,
			/// <summary>
			/// The username passed is null or empty.
			/// </summary>
			UsernameNullOrEmpty = -2,
			/// <summary>
			/// The password passed is null or empty.
			/// </summary>
			PasswordNullOrEmpty = -3,
			/// <summary>
			/// The company passed is null or empty.
			/// </summary>
			CompanyNullOrEmpty = -4,
			/// <summary>
			/// The username passed does not exist.
			/// </summary>
			UsernameDoesNotExist = -5,
			/// <summary>
			/// The password passed does not match the username.
			/// </summary>
			PasswordIncorrect = -6,
			/// <summary>
			/// The company passed does not exist.
			/// </summary>
			CompanyDoesNotExist = -7,
			/// <summary>
			/// Username is disabled.
			/// </summary>
			UserIsDisabled = -8,
			/// <summary>
			/// Something went wrong when getting the login info.
			/// </summary>
			GatewayWSReturnedFailure = -9,
			/// <summary>
			/// Something went wrong when getting the settings.
			/// </summary>
			iJobBPLCWSReturnedFailure = -10,
			/// <summary>
			/// The device ID passed does not match the devices settings record.
			/// </summary>
			DeviceIDMismatch = -11,
			/// <summary>
			/// The device account is disabled.
			/// </summary>
			DeviceAccountDisabled = -12,
			/// <summary>
			/// The device account is disconnected.
			/// </summary>
			DeviceAccountIsDisconnected = -13
		}
}
