// The resource designer that the Android build generates from Resources/, written out: one id
// per resource name. The Android stand-in maps an id back to its name through these classes.
namespace _Microsoft.Android.Resource.Designer
{
	public class Resource
	{
	}
}
