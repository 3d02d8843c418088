/*
 * Extension methods that treat the date returned by MiscFunc.GetNullDate as missing, turning it
 * into an empty string or a null DateTime? and leaving other dates as they are.
 */
using System;

namespace Origin.GenLib
{
    public static class CustomExtensions
    {
        public static string ToStringNullDate(this DateTime datey)
        {
            if (datey == Origin.GenLib.MiscFunc.GetNullDate())
            {
                return "";
            }
            else
            {
                return datey.ToString();
            }
        }


        /// <summary>
        /// Any other date comes back wrapped in the nullable unchanged.
        /// </summary>
        public static DateTime? IsNullDate(this DateTime datey)
        {
            if (datey == Origin.GenLib.MiscFunc.GetNullDate())
            {
                return null;
            }
            else
            {
                return datey;
            }
        }    
    }
}
