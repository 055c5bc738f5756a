/*
 * Gives wall-clock seconds, and seconds elapsed since first class use.
 */
using UnityEngine;

public static class SystemTime {

	public static double time
	{
		get
		{			
			long ticks = System.DateTime.Now.Ticks;
			// Ticks are 100 ns units, so multiplying by 1e-7 yields seconds.
			double ret = ticks * 0.0000001;
			return ret;
		}
	}

	public static double timeSinceLaunch
	{
		get
		{
			return time - _timeAtLaunch;
		}
	}

	private static double _timeAtLaunch = SystemTime.time;

}
