/*
 * Checks and rounds up to powers of two; 1 is not counted as a power.
 */
namespace MideZo.Android.Core.Helpers
{
    public static class PowerOfTwoHelper
    {
        public static bool IsPowerOfTwo(int x)
        {
            return x >= 2 && (x & (x - 1)) == 0;
        }

        public static int GetNextPowerOfTwo(int x)
        {
            int result = 1;
            // The result is strictly greater than x: 5 gives 8, 8 gives 16, and 0 or less gives 1.
            while (result <= x)
            {
                result *= 2;
            }

            return result;
        }
    }
}
