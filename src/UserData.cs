/*
 * Holds Facebook user records in a dictionary keyed by string.
 */
using System.Collections.Generic;

public class UserData {
	public Dictionary<string,FacebookData> DicUserData;
}
