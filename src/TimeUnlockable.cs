/*
 * Tracks a countdown kept in milliseconds from AbsoluteTime and reports it in seconds as remaining
 * time, elapsed time and progress; it is saved and restored through GS_TimeUnlockable. Reading
 * RemainingTime or IsLocked after the end clears the active flag, so these getters also change
 * state.
 */
using UnityEngine;

public class TimeUnlockable {

	bool active;
	long startTime;
	long duration;

	public TimeUnlockable() {
		active = false;
	}

	public double Progress {
		get {
			var r = RemainingTime;
			if (r <= 0) {
				return 1.0;
			}

			// For example, a duration of 10000 ms with 2.5 s remaining gives 1 - 2.5/10 = 0.75.
			return 1.0 - (r / ((double)duration / 1000.0));
		}
	}

	public double ElapsedTime {
		get {
			double remaining = RemainingTime;
			// When inactive, RemainingTime is 0, so this returns the full stored duration in
			// seconds.
			return ((double)duration / 1000.0) - remaining;
		}
	}

	public double RemainingTime {
		get {
			if (active) {
				var end = startTime + duration;
				var now = AbsoluteTime.GetMS();
				var remaining = end - now;
				if (remaining > 0) {
					return (double)remaining / 1000.0;
				} else {
					active = false;
					return 0;
				}
			}
			return 0;
		}
		set {
			if (value > 0) {
				active = true;
				startTime = AbsoluteTime.GetMS();
				// Seconds become whole milliseconds; for example, 1.5 gives 1500.
				duration = (int)(1000.0 * value);
			} else {
				active = false;
			}
		}
	}

	public bool IsLocked {
		get {
			if (active) {
				var ret = AbsoluteTime.GetMS() < startTime + duration;
				active = ret;
				return ret;
			}
			return false;
		}
	}

	public long StartTimeMS {
		get {
			return startTime;
		}
	}

	public long EndTimeMS {
		get {
			return startTime + duration;
		}
	}

	public void Unlock() {
		if (active) {
			active = false;
		}
	}

	public void ApplyState(GS_TimeUnlockable state) {
		active = state.active;
		startTime = state.startTime;
		duration = state.duration;
	}

	public GS_TimeUnlockable GetState() {
		var ret = new GS_TimeUnlockable();
		ret.active = active;
		ret.startTime = startTime;
		ret.duration = duration;
		// savingTime records when the snapshot was taken.
		ret.savingTime = AbsoluteTime.GetMS();
		return ret;
	}
}

[System.Serializable]
public class GS_TimeUnlockable {
	public bool active;
	public long startTime;
	public long duration;
	public long savingTime;
}
