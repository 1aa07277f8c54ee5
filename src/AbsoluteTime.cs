/*
 * Returns the current UTC time as whole milliseconds since the Unix epoch.
 */
using System;

public class AbsoluteTime {

	public static long GetMS() {
		var date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		return (long) (DateTime.UtcNow - date).TotalMilliseconds;
	}

}
