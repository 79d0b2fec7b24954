/*
 * Spawns creatures near this object through animalFactory on two independent timers run each
 * frame. The single timer fires every createTurn seconds and places one creature at a random point
 * up to createLenSide along the side vector. The cluster timer fires every createTurn_Cluster
 * seconds and queues createNum_Cluster spawns. Those spawns are released one per frame around the
 * position captured when the timer fired. All of them share one height, one run choice and one
 * random value.
 */
using UnityEngine;

public class AnimalCreater_SS : MonoBehaviour {

	public AnimalFactory animalFactory;
	public float createTurn = 2.5f;
	public float createLenSide = 20.0f;

	private Transform mTrans;
	/// <summary>
	/// Forward turned a quarter turn in the XZ plane, with y left at 0. For a forward of (0,0,1)
	/// this gives (-1,0,0), and the back vector gives (0,0,-1).
	/// </summary>
	private Vector3 mSideVec;
	private Vector3 mBackVec;
	private float mCntCreate;

	// 集合生成関連
	private float createTurn_Cluster = 20.0f;
	private int createNum_Cluster = 5;
	private Vector3 mCreatePos_Cluster;
	private float mCreateHeight_Cluster;
	private float mCntCreate_Cluster;
	private int mRestCount_Cluster;
    private bool m_ClusterRunFlag;
    private float mCreateTypeRandVal;

	void Awake(){
		mTrans = transform;
		mSideVec.x = -mTrans.forward.z;
		mSideVec.z = mTrans.forward.x;
		mBackVec.x = -mTrans.forward.x;
		mBackVec.z = -mTrans.forward.z;
		mCntCreate = 0.0f;
        m_ClusterRunFlag = false;
		// A random start offset, so the first cluster arrives somewhere in the first 20 seconds
		// rather than at a fixed time.
		mCntCreate_Cluster = Random.value * createTurn_Cluster;
	}
	
	// Update is called once per frame
	void Update () {

		Update_One();	//単体生成
		Update_Cluster();	//集合生成
	}

	private void Update_One(){

		if(animalFactory == null){	return;	}

		if(mCntCreate <= 0.0f){

			Vector3 create_pos = transform.position;
			float	height = Random.value * 3.0f;
			float	length = Random.value * createLenSide; 
			create_pos += mSideVec * length; 

			// A height in 0..3 above 2 is a one-in-three chance; it makes a bird at y between 3.6
			// and 5.4, otherwise a ground creature at y 0.
			if(height > 2.0f){
				create_pos.y = height*1.8f;	// 飛ばすために高さを設定
				animalFactory.CreateBird_SS(create_pos, mTrans.rotation);
			}else{
				create_pos.y = 0.0f;
				animalFactory.CreateAnimal_SS(create_pos, mTrans.rotation);
			}

			mCntCreate = createTurn;
		}else{
			mCntCreate -= Time.deltaTime;
		}
	}

	private void Update_Cluster(){

		const float clustersPercent = 0.25f;

		if(animalFactory == null){	return;	}

		// Spawns run before the timer check, so a newly queued cluster starts on the next frame.
		if(0 < mRestCount_Cluster){
			mRestCount_Cluster --;
			float length = Random.value * createLenSide; 
			float back = Random.value * 10.0f;
			Vector3 create_pos = mCreatePos_Cluster + mSideVec * length + mBackVec * back;
			if(mCreateHeight_Cluster > 2.0f){
				create_pos.y = mCreateHeight_Cluster * 1.8f;	// 飛ばすために高さを設定
                if(m_ClusterRunFlag == true){
                    animalFactory.CreateBird_SS_Run(create_pos, mTrans.rotation, mCreateTypeRandVal);
                }else{
                    animalFactory.CreateBird_SS(create_pos, mTrans.rotation);
                }
			}else{
				create_pos.y = 0.0f;
                if(m_ClusterRunFlag == true){
				    animalFactory.CreateAnimal_SS_Run(create_pos, mTrans.rotation, mCreateTypeRandVal);
                }else{
				    animalFactory.CreateAnimal_SS(create_pos, mTrans.rotation);
                }
			}
		}

		mCntCreate_Cluster -= Time.deltaTime;
		if(mCntCreate_Cluster > 0){	return;	}

		// Adding the period keeps the overshoot; adding to the rest count means an unfinished
		// cluster carries on with the next one's count.
		mCntCreate_Cluster += createTurn_Cluster;
		mRestCount_Cluster += createNum_Cluster;

		mCreatePos_Cluster = transform.position;
        mCreateHeight_Cluster = Random.value * 3.0f;
        mCreateTypeRandVal = Random.value;
        // About 25% of clusters use the run variants.
        m_ClusterRunFlag = (Random.value < clustersPercent);
	}
}
