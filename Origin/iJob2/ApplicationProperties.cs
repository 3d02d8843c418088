/*
 * Reads the app's assembly name, and builds the screen title from the strAplName string resource
 * followed by the installed package's version name in brackets.
 */
using Android.App;
using System.Reflection;

namespace Origin.iJob2
{
	/// <summary>
	/// Name and title lookups that return "MideZo" on any failure instead of throwing.
	/// </summary>
	public class ApplicationProperties
	{
		public const string DefaultAppName = "MideZo";
		
		public static string GetApplicationName()
		{
			try
			{
				return (Assembly.GetExecutingAssembly().GetName().Name);
			}

			catch (System.Exception)
			{
				return (DefaultAppName);
			}
		}

		public static string GetActivityTitle()
		{
			try
			{
				// The resources, package manager and version name are all fetched inside one try,
				// so a failure at any step gives DefaultAppName, never a partial title.
				return (Application.Context.Resources.GetString(Resource.String.strAplName) +
					" (" + Application.Context.ApplicationContext.PackageManager.
						GetPackageInfo(Application.Context.ApplicationContext.PackageName, 0).VersionName + ")");
			}

			catch (System.Exception)
			{
				return (DefaultAppName);
			}
		}
	}
}
