/*
 * Each frame moves this object to appendTransPos's position, keeping as world y the local y it had
 * at Awake.
 */
using UnityEngine;

public class ShadowBase : MonoBehaviour {

	public	Transform	appendTransPos;
	
	Transform	mTrans;
	float		mHeight;
	void	Awake() {
		mTrans	= transform;
		mHeight	= mTrans.localPosition.y;
	}
	
	void	Update() {
		if( appendTransPos ) {
			Vector3	vec	=	appendTransPos.position;
			vec.y		=	mHeight;
			mTrans.position	=	vec;
		}
	}
}
