// Stand-in for Android.Runtime: the JNI handle ownership flag of the binding constructors.
namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2
	}
}
