/*
 * Initializes the tap controller once, then steps it every frame.
 */
using UnityEngine;

public class MainLoop_FreeMove : MonoBehaviour
{
	public	Ctrl_Tap	tapCtrl;
		
	private void Awake()
	{
		if (tapCtrl)
		{
			tapCtrl.Init();
		}
	}
	
	private void Update()
	{
		if (tapCtrl)
		{
			tapCtrl.Exec();
		}
	}
}
