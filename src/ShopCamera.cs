/*
 * Moves the attached camera between its resting pose and the pose of one of the cameraArray
 * cameras, easing position, rotation and field of view over a given number of seconds. Awake
 * records the resting pose. SetZoomIn and SetZoomOut only store a target and flip m_Zoom; Update
 * picks this up on the next frame, takes the current pose as the start, and interpolates in the
 * Move state until the countdown ends. Zoom-in is accepted only from Wait and zoom-out only from
 * Zoom.
 */
using UnityEngine;

// ショップカメラ制御クラス.
public class ShopCamera : MonoBehaviour {
	private enum eState
	{
		Wait = 0,	//動いていない状態.
		Zoom,		//アップの状態.
		Move,		//移動中.
	}

	//ビューワーズームアップ用.
	public Camera[]	cameraArray;
	public int		safariViewerIdx;
	public float	safariViewerSec = 30.0f;

	//----

	private Transform	m_Trans;
	private Transform	m_TransTgt;

	//----

	private Quaternion	m_RotBase;
	private Quaternion	m_RotTgt;
	/// <summary>
	/// Resting pose captured in Awake, used as the zoom-out target.
	/// </summary>
	private Quaternion	m_RotSet;
	private Vector3		m_PosBase;
	private Vector3		m_PosTgt;
	private Vector3		m_PosSet;
	private float		m_FovBase;
	private float		m_FovTgt;
	private float		m_FovSet;

	//----

	private float	m_ZoomSec;
	/// <summary>
	/// Seconds left in the current move, counted down from m_ZoomSec.
	/// </summary>
	private float	m_Cnt;
	private bool	m_Zoom;
	private eState	m_State;
	
	//--------------------------------

	//カメラズーム.
	public void SetZoomIn( int idx, float zoomSec )
	{
		// Indices at or past the array length are ignored.
		if( idx >= cameraArray.Length )
		{
			return;
		}
		if( m_State != eState.Wait )
		{
			return;
		}
		m_TransTgt	= cameraArray[idx].transform;
		m_ZoomSec	= zoomSec;
		m_Zoom		= true;

		m_FovTgt	= cameraArray[idx].fieldOfView;
		// The target position is not stored here; Update reads it when the move starts.
		m_RotTgt	= m_TransTgt.rotation;
	}
	//カメラズーム.
	public void SetZoomOut( float zoomSec )
	{
		if( m_State != eState.Zoom )
		{
			return;
		}
		m_ZoomSec	= zoomSec;
		m_Zoom		= false;
	}
	//カメラズームイン中か.
	public bool IsZoom()
	{
		if( m_State != eState.Zoom )
		{
			return false;
		}
		return true;
	}

	//--------------------------------

	void Awake()
	{
		m_Trans		= transform;
		m_PosSet	= m_Trans.position;
		m_RotSet	= m_Trans.rotation;
		m_FovSet	= GetComponent<Camera>().fieldOfView;
	}

	void Update()
	{
		switch( m_State )
		{
		case eState.Wait:	//動いていない状態.
			//カメラズームイン.
			if( m_Zoom )
			{
				m_Cnt		= m_ZoomSec;
				// The current pose, not the resting one, is the start point of the move.
				m_PosBase	= m_Trans.position;
				m_PosTgt	= m_TransTgt.position;

				m_RotBase	= m_Trans.rotation;

				m_FovBase	= GetComponent<Camera>().fieldOfView;

				m_State	= eState.Move;
			}
			break;
		case eState.Zoom:	//アップの状態.
			//カメラズームアウト.
			if( !m_Zoom )
			{
				m_Cnt		= m_ZoomSec;
				m_PosBase	= m_Trans.position;
				m_PosTgt	= m_PosSet;

				m_RotBase	= m_Trans.rotation;
				m_RotTgt	= m_RotSet;

				m_FovBase	= GetComponent<Camera>().fieldOfView;
				m_FovTgt	= m_FovSet;

				m_State	= eState.Move;
			}
			break;
		case eState.Move:	//移動中.
			// Elapsed time is m_ZoomSec - m_Cnt: with zoomSec 2 and m_Cnt 0.5, elapsed is 1.5 and
			// the blend factor is 0.75.
			if( m_Cnt > 0.0f )
			{
				//カメラが写している被写体にズーム時のイーズを当てる.
				if( m_Zoom )
				{
					m_Trans.position	= CameraMove_Lerp( m_PosBase, m_PosTgt, m_ZoomSec - m_Cnt, m_ZoomSec );
					m_Trans.rotation	= CameraRotate_Lerp( m_RotBase, m_RotTgt, m_ZoomSec - m_Cnt, m_ZoomSec );
					GetComponent<Camera>().fieldOfView	= CameraFov_Lerp( m_FovBase, m_FovTgt, m_ZoomSec - m_Cnt, m_ZoomSec );
				}
				else
				{
					m_Trans.position	= CameraMove_Lerp( m_PosBase, m_PosTgt, m_ZoomSec - m_Cnt, m_ZoomSec );
					m_Trans.rotation	= CameraRotate_Lerp( m_RotBase, m_RotTgt, m_ZoomSec - m_Cnt, m_ZoomSec );
					GetComponent<Camera>().fieldOfView	= CameraFov_Lerp( m_FovBase, m_FovTgt, m_ZoomSec - m_Cnt, m_ZoomSec );
				}
				m_Cnt -= Time.deltaTime;
			}
			//かかる時間を越えたら、終点に値をあてはめて、Moveステートを終了する.
			else
			{
				// Snaps to the exact target, since the last interpolated frame stops short of it.
				m_Trans.position	= m_PosTgt;
				m_Trans.rotation	= m_RotTgt;
				GetComponent<Camera>().fieldOfView	= m_FovTgt;

				if( m_Zoom )
				{
					m_State	= eState.Zoom;
				}
				else
				{
					m_State = eState.Wait;
				}
			}
			break;
		}
	}

	//	二点間を移動.
	private Vector3 CameraMove_Lerp( Vector3 startPos, Vector3 tgtPos, float nowSec, float allSec )
	{
		// Past the duration the end value is returned; otherwise the blend is linear in time.
		if( nowSec > allSec )	return tgtPos;
		return Vector3.Lerp( startPos, tgtPos, nowSec / allSec );
	}
	//	二点間を回転.
	private Quaternion CameraRotate_Lerp( Quaternion startRot, Quaternion tgtRot, float nowSec, float allSec )
	{
		if( nowSec > allSec )	return tgtRot;
		return Quaternion.Lerp( startRot, tgtRot, nowSec / allSec );
	}
	//	二点間を拡大.
	private float CameraFov_Lerp( float startFov, float tgtFov, float nowSec, float allSec )
	{
		if( nowSec > allSec )	return tgtFov;
		return Mathf.Lerp( startFov, tgtFov, nowSec / allSec );
	}
}
