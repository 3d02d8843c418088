using System.Globalization;
using System.Runtime.CompilerServices;

namespace App.Tests
{
	// The app reads and writes dates as en-GB (dd/MM/yyyy); the tests run under it as the device does.
	internal static class Culture
	{
		[ModuleInitializer]
		internal static void SetEnGb()
		{
			CultureInfo enGb = CultureInfo.GetCultureInfo("en-GB");
			CultureInfo.DefaultThreadCurrentCulture = enGb;
			CultureInfo.DefaultThreadCurrentUICulture = enGb;
			CultureInfo.CurrentCulture = enGb;
			CultureInfo.CurrentUICulture = enGb;
		}
	}
}
