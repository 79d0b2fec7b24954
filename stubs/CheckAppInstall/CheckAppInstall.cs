// Stand-in for the native query that asks whether an app is installed. No LINE app is installed
// on this machine.
public class CheckAppInstall
{
	public static bool CheckLine() { return false; }
}
