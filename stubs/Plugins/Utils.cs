// Stand-in for the phone plugin's Utils device facts: this device is a phone, not a tablet.
public static class Utils
{
	public static bool isTablet { get { return false; } }
}
