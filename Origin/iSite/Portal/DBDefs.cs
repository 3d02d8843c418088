/*
 * Stores DateTime values as long tick counts and turns them back, so dates round-trip exactly as
 * tick integers.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System;

namespace Origin.iSite.Portal {
    public class DBDefs {

        public static long DateTimeToLong(DateTime dt) {
            long longEquivalent = dt.Ticks;
            return longEquivalent;
        }
        /// <summary>
        /// DateTime(long) gives Kind Unspecified, so a UTC or local Kind on the original value is
        /// not carried through.
        /// </summary>
        public static DateTime LongToDateTime(long longNum) {
            return new DateTime(longNum);
        }
    }
}
