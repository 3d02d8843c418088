#pragma warning disable 1591

namespace Origin.iJob.ModelAndroid {
	/// <summary>
	///  Application data returned from the resource system.
	///  Could not find data for symbol 'Lcom/evvatra/iJobSharedBPLCAndroid/Resources;'.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource : global::_Microsoft.Android.Resource.Designer.Resource {
	}
}
#pragma warning restore 1591
