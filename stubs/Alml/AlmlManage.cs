// Stand-in for the au Market licence check (Alml). The licence server always refuses: the check
// never reports itself initialized, so the au start menu waits behind it.
using UnityEngine;

public class AlmlManage
{
	public static void RequestStart() { Engine.Print("au licence: check refused, no licence"); }
	public static bool IsInitialized() { return false; }
}
