using Android.Content;
using Android.OS;
using Application = Android.App.Application;

using System;
using Origin.iJob2.Model;

namespace Origin.iJob2
{
	/// <summary>
	/// Process-wide holder of GlobalData; null means not yet initialised or a previous
	/// initialisation failed.
	/// </summary>
	public class Glob
	{
		public static GlobalData GData = null;

		public static bool GInitialised
		{
			get
			{
				if (GData == null)
					return false;

				return true;
			}
		}

		public static BusLogic BusLogic
		{
			get
			{
				// Throws NullReferenceException if called before GInit succeeds.
				return GData.BusLogic;
			}
		}

		public static void GInit(Context appContext)
		{
			GInit(appContext, null);
		}

		/// <summary>
		/// Creates GlobalData once, then makes CurrentJob match jobCode, loading only when the held
		/// job differs.
		/// </summary>
		public static void GInit(Context appContext, string jobCode)
		{
			try
			{
				if (GData == null)
				{
					AppLog.LogMessage(AppLog.LogMT.Debug, "InitialiseBusLogic taking place");

					GData = new GlobalData();
					if (!GData.InitialiseBusLogic(appContext))
					{
						string err = GData.GetLastError();
						GData = null;
						throw new Exception(err);
					}
				}

				// If we haven't been asked to load a Job, we need to exit now
				if (jobCode == null)
				{
					// A null job code clears any job held from an earlier screen.
					GData.CurrentJob = null;
				}
				else
				{
					// If the global job isn't null, we have a job - but is it the right one?
					if ((GData.CurrentJob == null) || (jobCode != GData.CurrentJob.GetJobHeader().GetCode()))
					{
						if (!GData.BusLogic.LoadJob(jobCode, ref GData.CurrentJob))
						{
							throw new Exception(GData.BusLogic.GetLastError());
						}
					}
				}
			}

			catch (Exception ev)
			{
				// Any failure drops all global state so the next GInit starts from scratch.
				GData = null;
				throw new Exception("GInit(): Exception: " + ev.ToString());
			}
		}
	}
}
