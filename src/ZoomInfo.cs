/*
 * Framing values set in the inspector, with no logic: target height, camera height and
 * camera-to-target distance for a default and a side zoom-in view, plus five-slot arrays of each
 * for special cases.
 */
using UnityEngine;

public class ZoomInfo : MonoBehaviour {
	
	//ズームインでの基本カメラ位置
	public	float	targetHeight	=	2;
	public	float	cameraHeight	=	1.5f;
	public	float	cameraToTargetLen	=	5;
	
	//ズームインでの横からのカメラ位置
	public	float	targetHeight_Side	=	2;
	public	float	cameraHeight_Side	=	1;
	public	float	cameraToTargetLen_Side	=	10;
	
	//スペシャル分
	public	float[]	tgtHeight_SP = new float[5];
	public	float[]	camHeight_SP = new float[5];
	public	float[]	camToTgtLen_SP = new float[5];
	
	public	float[]	tgtHeight_SP_Side = new float[5];
	public	float[]	camHeight_SP_Side = new float[5];
	public	float[]	camToTgtLen_SP_Side = new float[5];
}
