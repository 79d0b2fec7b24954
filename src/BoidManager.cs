/*
 * Steers flocks of same-kind animals. Start derives each kind's timer interval from its prefab's
 * run speed, so AnimalPrefabManager and every prefab's AnimalBehaviour must exist by then. Each
 * fixed step advances the timers and calls Update_Boid, which works on every seventh call. It
 * finds the controlled animal, spreads run or walk modes between same-kind pairs in range, and
 * turns them to separate and align. It then turns unslowed runners toward a point ahead of the
 * first camera. State is shared through AnimalBehaviour's static lists and the per-animal mVoidVel
 * and mRunToWalkTimer.
 */
using UnityEngine;
using System.Collections;

public class BoidManager : MonoBehaviour {

	//ワールド
	float[]				INTERVAL;		//伝染へ出す間隔
	public	bool		m_IsSafariViewer;
	/// <summary>
	/// Once set positive, a kind's timer counts down and lets that kind flock in safari mode. On
	/// dropping below zero it restarts its runners' run-to-walk timers. It starts at zero, so this
	/// happens once on the first step.
	/// </summary>
	public	float[]		m_SafariBoidTimer;	//少しのあいだ伝染させるタイマー
	/// <summary>
	/// Each wait timer runs from INTERVAL down to minus INTERVAL and then jumps back, so it is
	/// non-negative for half of every cycle. Outside safari mode, camera steering needs it
	/// non-negative.
	/// </summary>
	private	float[]		m_WaitTimer;	//間隔を開けるまでのタイマー
	
	private	float		RANGE	= 5.0f;	//補正をかける距離
	private	float		RANGE_DEC_RATIO		= 0.1f;
	private	float		RANGE_LERP_RATIO	= 0.3f;
	/// <summary>
	/// Shrinks to a tenth whenever a pair changes mode and eases back by 30% of the gap to RANGE
	/// each pass, so 0.5 becomes 1.85 on the next pass.
	/// </summary>
	private	float		m_Range;
	
	private	int 		m_CalcCnt;			//一定以上間隔をあける
	/// <summary>
	/// With 6, one pass runs and then six calls are skipped, so flocking updates on every seventh
	/// fixed step.
	/// </summary>
	private	int			m_CalcMax			= 6;//何個おきに更新するか
	
	void Awake() {
		m_Range	=	RANGE;
	}
	
	void Start () {
		INTERVAL	=	new float[(int)AnimalDefine.eKind.eAnimal_Max];
		m_WaitTimer		=	new float[(int)AnimalDefine.eKind.eAnimal_Max];
		m_SafariBoidTimer	=	new float[(int)AnimalDefine.eKind.eAnimal_Max];
		
		AnimalPrefabManager manager	=	AnimalUtil.GetPrefabManager();
		for( int i=0; i<(int)AnimalDefine.eKind.eAnimal_Max; i++ ) {
			GameObject		obj	=	manager.GetPrefab( (AnimalDefine.eKind)i );
			AnimalBehaviour	ab	=	obj.GetComponent( "AnimalBehaviour" ) as AnimalBehaviour;
			// Slower kinds get longer intervals: runSpd 4 gives about 9.98 seconds, and the 0.01
			// keeps a zero speed from dividing by zero.
			INTERVAL[i]	=	40.0f/(ab.runSpd+0.01f);
			m_WaitTimer[i]	=	0;
			m_SafariBoidTimer[i]	=	0;
		}
	}
	
	void FixedUpdate () {
		//間隔をタイマーで作る
		for( int i=0; i<(int)AnimalDefine.eKind.eAnimal_Max; i++ ) {
			m_WaitTimer[i]	-=	Time.deltaTime;
			if( m_WaitTimer[i] < -INTERVAL[i] ) {
				m_WaitTimer[i]	=	INTERVAL[i];
			}
			
			//少しの間伝染させる
			if( 0 <= m_SafariBoidTimer[i] ) {
				m_SafariBoidTimer[i]	-=	Time.deltaTime;
				if( m_SafariBoidTimer[i] < 0 )
				{
					const	float	BASE	=	2;
					const	float	MARGIN	=	1;
					ArrayList	listRun	=	AnimalBehaviour.sListRun;
					if( listRun != null )
					{
						ArrayList	list	=	listRun[i] as ArrayList;
						for( int j=0; j<list.Count; ++j )
						{
							AnimalBehaviour	ab	=	list[j] as AnimalBehaviour;
							// Each runner gets 2 to 3 seconds scaled by its current run ratio, so
							// the timers within a kind are staggered.
							ab.mRunToWalkTimer	=	( BASE + MARGIN*Random.value )*ab.GetRunRatio();
						}
					}
				}
			}
		}
		
		Update_Boid();
		

	}
	
	void	Update_Boid() {
		//ボイドによる計算を計算する
		if( 0 < m_CalcCnt ) {
			m_CalcCnt--;
			return;
		}
		m_CalcCnt	=	m_CalcMax;
		m_Range		=	Mathf.Lerp(
			m_Range,
			RANGE,RANGE_LERP_RATIO
			);
		ArrayList	list	=	AnimalBehaviour.sList;
		int			cnt		=	list.Count;
		
		bool		IsWalker	=	false;	//歩き操作かどうか
		bool		IsOperated	=	false;	//操作しているかどうか
		float		ctrlAngle	=	0;		//操作中の向き
		Vector3		ctrlPos		=	Vector3.zero;
		int			ctrlKind	=	0;
		// Takes the heading, position and kind of the controlled animal, using the last one found,
		// and drops control from everyone once sIsControl is off. IsWalker means that animal moves
		// without running, and IsOperated means it runs.
		for( int i=0; i<cnt; ++i )
		{
			AnimalBehaviour	ab	=	list[i] as AnimalBehaviour;
			if( ab.IsControl() )
			{
				if( AnimalBehaviour.sIsControl )
				{
					AnimalDefine.eActMode	thisMode	= ab.GetMode();
					
					if( thisMode != AnimalDefine.eActMode.eAct_Run )
					{
						if( thisMode == AnimalDefine.eActMode.eAct_Wait ) {
							IsWalker	=	false;
						}else {
							IsWalker	=	true;
						}
					}else {
						IsOperated	=	true;
					}
					
					Transform	op			=	ab.transform;
					ctrlAngle			=	op.localEulerAngles.y;
					ctrlPos				=	op.position;
					ctrlKind			= (int)ab.kind;
				}else
				{
					ab.SetControl( false );
				}
			}
			// Run ratios reset each pass, so the slowdowns below do not compound across passes.
			ab.SetRunRatio( 1 );
		}

		
		for( int i=0; i<cnt; ++i )
		{
			AnimalBehaviour	ab	=	list[i] as AnimalBehaviour;
			AnimalDefine.eActMode	thisMode	= ab.GetMode();
			int						thisKind	= (int)ab.kind;
			Transform	thisO			= ab.transform;
			Vector3		thisPos			= thisO.position;
			float		thisAngle		= thisO.localEulerAngles.y;
			
			float		thisRadius	=	Mathf.Max( ab.createRadius, 1 );
			
			// Each unordered pair is visited once, and both animals are updated from it.
			for( int j=i+1; j<cnt; ++j )
			{
				AnimalBehaviour	bb	=	list[j] as AnimalBehaviour;
				AnimalDefine.eActMode	targetMode	= bb.GetMode();
				int						targetKind	= (int)bb.kind;
				
				Transform	targetO			= bb.transform;
				Vector3		targetPos		= targetO.position;
				float		targetAngle		= targetO.localEulerAngles.y;
				
				//同一じゃない場合
				if( thisKind != targetKind )
					continue;
				
				if( m_IsSafariViewer )
				{
					if( m_SafariBoidTimer[thisKind] < 0 )
					{
						continue;
					}
				}
				
				//自身の周囲のみ計算する
				Vector3 targetDir = targetPos - thisPos;
				float sqrDis      = targetDir.sqrMagnitude;
				// Squared distances avoid a square root. With m_Range 5 and createRadius 2, pairs
				// more than 10 apart are skipped, and radii under 1 count as 1.
				if( m_Range*thisRadius*m_Range*thisRadius < sqrDis )
				{
					continue;
				}
				
				bool isChange	=	false;
				// Without a walking controller, Run spreads in either direction. With one, walking
				// or following spreads and turns the other animal to Walk.
				if( !IsWalker )
				{
					if(
						thisMode == AnimalDefine.eActMode.eAct_Run &&
						targetMode != AnimalDefine.eActMode.eAct_Run
						)
					{
						targetMode	=	AnimalDefine.eActMode.eAct_Run;
						bb.ChangeMode( targetMode );
						isChange	=	true;
					}
					
					if(
						thisMode != AnimalDefine.eActMode.eAct_Run &&
						targetMode == AnimalDefine.eActMode.eAct_Run
						)
					{
						thisMode	=	AnimalDefine.eActMode.eAct_Run;
						ab.ChangeMode( thisMode );
						isChange	=	true;
					}
				}else {
					if( thisMode == AnimalDefine.eActMode.eAct_Walk ||
						thisMode == AnimalDefine.eActMode.eAct_Follow )
					{
						if( targetMode != AnimalDefine.eActMode.eAct_Walk &&
						    targetMode != AnimalDefine.eActMode.eAct_Follow )
						{
							targetMode	=	AnimalDefine.eActMode.eAct_Walk;
							bb.ChangeMode( targetMode );
							isChange	=	true;
						}
					}
					
					if( targetMode == AnimalDefine.eActMode.eAct_Walk ||
						targetMode == AnimalDefine.eActMode.eAct_Follow )
					{
						if( thisMode != AnimalDefine.eActMode.eAct_Walk &&
						    thisMode != AnimalDefine.eActMode.eAct_Follow )
						{
							thisMode	=	AnimalDefine.eActMode.eAct_Walk;
							ab.ChangeMode( thisMode );
							isChange	=	true;
						}
					}
					
				}
				
				if( isChange )
				{
					m_Range	*=	RANGE_DEC_RATIO;
				}
				
				if( !IsWalker )
				{
					if( thisMode != targetMode )
					{
						continue;
					}
					if( thisMode != AnimalDefine.eActMode.eAct_Run && thisMode != AnimalDefine.eActMode.eAct_Walk )
						continue;
				}
				
				// dotForward and dotRight place the target in this animal's frame. dotBack and
				// dotLeft place this animal in the target's frame, and they are positive when it
				// is ahead of or right of the target.
				float	dotForward	= Vector3.Dot( thisO.forward,  targetDir );
				float	dotRight	= Vector3.Dot( thisO.right,    targetDir );
				float	dotBack		=-Vector3.Dot( targetO.forward, targetDir );
				float	dotLeft		=-Vector3.Dot( targetO.right,   targetDir );
				
				// The pair lies within m_Range times radius, and m_Range never exceeds RANGE, so r
				// stays between 0 and 1 and peaks when the animals are level.
				float	r	=	1-Mathf.Abs( dotForward )/(RANGE*thisRadius);
				if( thisMode == AnimalDefine.eActMode.eAct_Walk ) {
					r *=0.125f;	//歩き始めは分散に時間がかかるように補正
				}
				float	val		=	2;
				float	margin	=	-0.7f;
				float	offset	=	2*thisRadius;
				// Near neighbours push away and far side ones pull in. With radius 1 and the other
				// 0.5 to the right, the term is 2*(1-0.5/2.5)-0.7 = 0.9, so the animal turns left.
				// Beyond about 3.7 radii the term turns negative and the animal turns toward the
				// other.
				if( 0 < dotRight ) {
					thisAngle	-=	r*(val*(1-dotRight/(Mathf.Abs( dotRight )+offset))+margin );
				}else {
					thisAngle	+=	r*(val*(1+dotRight/(Mathf.Abs( dotRight )+offset))+margin );
				}
				ab.SetRot( thisAngle );
				if( 0 < dotLeft ) {
					targetAngle	-=	r*(val*(1-dotLeft/(Mathf.Abs( dotLeft )+offset))+margin );
				}else {
					targetAngle	+=	r*(val*(1+dotLeft/(Mathf.Abs( dotLeft )+offset))+margin );
				}
				bb.SetRot( targetAngle );
				
				// Wraps into -180 to 180, so this at 350 and target at 10 gives 20 rather than
				// -340.
				float	dotRight2	= targetAngle - thisAngle;
				float	dotLeft2	= thisAngle   - targetAngle;
				
				if( dotRight2 > 180 ) {
					dotRight2	-=	360;
				}
				if( dotRight2 < -180 ) {
					dotRight2	+=	360;
				}
				if( dotLeft2 > 180 ) {
					dotLeft2	-=	360;
				}
				if( dotLeft2 < -180 ) {
					dotLeft2	+=	360;
				}
				
				
				//コントロール中なら補正減
				if( IsWalker )
				{
					float	ctrlRatio	= 1.5f;
					
					float	OpAngle	= ctrlAngle - thisAngle;
					if( OpAngle > 180 )
						OpAngle	-= 360;
					if( OpAngle < -180 )
						OpAngle += 360;
					
					if( ctrlKind == thisKind )
					{
						//operator
						float	ctrlDis	=	Vector3.Distance( thisPos, ctrlPos );
						// Near the controller, a same-kind animal follows the controller's
						// heading. The weight d/(d+1.5) gives an even blend at distance 1.5 and
						// pure controller heading at zero.
						dotRight2	=	Mathf.Lerp( OpAngle, dotRight2, ctrlDis/(ctrlDis+ctrlRatio) );
					}
					
					
					
					float	OpAngle2	= ctrlAngle - targetAngle;
					if( OpAngle2 > 180 )
						OpAngle2	-= 360;
					if( OpAngle2 < -180 )
						OpAngle2 += 360;
						
					if( ctrlKind == targetKind )
					{
						//operator
						float	ctrlDis	=	Vector3.Distance( targetPos, ctrlPos );
						dotLeft2	=	Mathf.Lerp( OpAngle2, dotLeft2, ctrlDis/(ctrlDis+ctrlRatio) );
					}
					
				}
				
				
				
				
				
				// The gain is 0.01 by default and 0.05 when a walking controller is present and
				// either animal follows. It is halved for runners with a walking partner and
				// multiplied by ten next to the running controller.
				float	CalcRatio	=	0.01f;
				if( IsWalker ) {
					if( thisMode == AnimalDefine.eActMode.eAct_Follow || targetMode == AnimalDefine.eActMode.eAct_Follow )
						CalcRatio	=	0.05f;
					else
						CalcRatio	=	0.01f;
				}else {
					if( thisMode == AnimalDefine.eActMode.eAct_Walk || targetMode == AnimalDefine.eActMode.eAct_Walk )
						CalcRatio			*=	0.5f;
				}
				
				//ボイドとの補正
				//自身が正面にいたら補正を受ける
				float	changeRatio = 0.98f;
				bool	change		= false;

				if( !change )
				{
					//コントロール時は最大に戻る
					if( IsOperated && bb.IsControl() )
					{
						change	=	true;
						CalcRatio	*=	10;
					}
				}
				
				//追従と通常判定が違う
				if( !change )
				{
					if( IsWalker )
					{
						change	=	( thisMode != AnimalDefine.eActMode.eAct_Follow );
					}else
					{
						change	=	( 0 < dotForward );
					}
				}
				
				if( change
				)
				{
					// mVoidVel moves halfway toward the scaled gap each pass, so a 20 degree gap
					// at 0.01 moves it from 0 to 0.1, which is then added to the heading.
					ab.mVoidVel	=	Mathf.Lerp( ab.mVoidVel, dotRight2*CalcRatio, 0.5f );
					float	ta	=	thisAngle+ab.mVoidVel;
					if( 360 < ta ) {
						ta		-=	360;
					}
					if( ta < 0 ) {
						ta		+=	360;
					}
					ab.SetRot( ta );
				}
				// A neighbour ahead and within two radii sideways costs 2% of run ratio, and each
				// such neighbour compounds the loss.
				if( 0 < dotForward && Mathf.Abs( dotRight ) < 2*thisRadius )
				{
					//横にいるなら歩く
					ab.SetRunRatio( ab.GetRunRatio()*changeRatio );
				}
				
				//自身が正面にいたら補正を受ける
				change	=	false;

				// CalcRatio is not reset here, so a tenfold boost above also applies to the
				// target's turn.
				if( !change )
				{
					//コントロール時は最大に戻る
					if( IsOperated && ab.IsControl() )
					{
						change	=	true;
						CalcRatio	*=	10;
					}
				}
				
				if( !change )
				{
					if( IsWalker )
					{
						change	=	( targetMode != AnimalDefine.eActMode.eAct_Follow );
					}else
					{
						change	=	( 0 < dotBack );
					}
				}
				
				if( change
				)
				{
					bb.mVoidVel	=	Mathf.Lerp( bb.mVoidVel, dotLeft2*CalcRatio, 0.5f );
					float	ta	=	targetAngle+bb.mVoidVel;
					if( 360 < ta ) {
						ta		-=	360;
					}
					if( ta < 0 ) {
						ta		+=	360;
					}
					bb.SetRot( ta );
				}
				if( 0 < dotBack && Mathf.Abs( dotLeft ) < 2*thisRadius )
				{
					//横にいるなら歩く
					bb.SetRunRatio( bb.GetRunRatio()*changeRatio );
				}
					
			}
		}
		
		//走っている動物をカメラの前方へ向ける
		ArrayList	listRun	=	AnimalBehaviour.sListRun;
		if( listRun == null )
			return;
		
		// The point is 25 ahead of and 10 below the first camera. Each runner turns by its heading
		// error times d²/(d²+14000), which is about 15% per pass at distance 50 and half near 118.
		float	dis		= 14000;
		Vector3	pos		= Camera.allCameras[0].transform.TransformPoint(
			25*Vector3.forward-10*Vector3.up
			);
		
		for( int i=0; i<(int)AnimalDefine.eKind.eAnimal_Max; ++i )
		{
			if( !m_IsSafariViewer )
			{
				if( m_WaitTimer[i] < 0 )
				{
					continue;
				}
			}else {
				if( m_SafariBoidTimer[i] < 0 )
				{
					continue;
				}
			}
			
			ArrayList	runList	=	listRun[i] as ArrayList;
			int			tg		=	runList.Count;
			for( int j=0; j<tg; ++j )
			{
				AnimalBehaviour	ab	=	runList[j] as AnimalBehaviour;
				Transform	obj		=	ab.transform;
				Vector3		abPos	=	obj.position;
				// Since 0.98 to the sixth is about 0.886, six or more close neighbours ahead keep
				// a runner from being steered.
				if( ab.GetRunRatio() < 0.9 )
					continue;
				
				Vector3	targetDir	= pos - abPos;
				float	sqrDis		= targetDir.sqrMagnitude;
				float	val			= sqrDis/(sqrDis+dis);
				targetDir.y			= obj.forward.y;
				float	thisAngle	= obj.localEulerAngles.y;
				
				// Vector3.Angle has no sign; a target on the left makes it negative.
				float	dotRight	= Vector3.Angle( obj.forward,  targetDir );
				if( Vector3.Cross( obj.forward, targetDir ).y < 0 ) {
					dotRight	=	-dotRight;
				}
				if( dotRight > 180 ) {
					dotRight	-=	360;
				}
				if( dotRight < -180 ) {
					dotRight	+=	360;
				}
				
				float	ta			=	thisAngle + dotRight*val;
				if( 360 < ta ) {
					ta		-=	360;
				}
				if( ta < 0 ) {
					ta		+=	360;
				}
				ab.SetRot( ta );
			}
		}

	}
}
