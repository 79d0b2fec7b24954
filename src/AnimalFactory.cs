/*
 * Spawns animal and bird prefabs as children of this object, sized to fit the free space around a
 * requested point. UpdateList must run first: it builds, for each group, arrays of enabled kinds
 * paired with half their prefab createRadius, sorted by radius, and every Create method reads
 * these. The public Create methods pick the animal or bird arrays and a walk type, then forward to
 * private cores. Those cores probe the space with CheckSphere, choose a kind and a scale, and call
 * CreateAnimalBase. CreateAnimalBase and the Send methods share two counters: CreateAnimalBase
 * raises them and the Send methods adjust them.
 */
using UnityEngine;

public class AnimalFactory : MonoBehaviour {
	/// <summary>
	/// When true, Start spawns one animal at a random point near the origin once the lists are
	/// built.
	/// </summary>
	public bool createFirst = true;
	public GameObject effectBirth;
	/// <summary>
	/// Candidate kinds for the ground list; UpdateList keeps only those the prefab manager reports
	/// as enabled or unlocked.
	/// </summary>
	public AnimalDefine.eKind[] animalKindArray;
	public AnimalDefine.eKind[] birdKindArray;
	/// <summary>
	/// Built by UpdateList as index-aligned pairs of kind and half createRadius, sorted ascending
	/// by radius; the fit search in the cores depends on that order.
	/// </summary>
	private AnimalDefine.eKind[] createAnimalArray;
	private float[] createAnimalRadius;
	private AnimalDefine.eKind[] createBirdArray;
	private float[] createBirdRadius;
	private AnimalPrefabManager prefabManager;
	/// <summary>
	/// createAnimalCnt rises per spawn and falls on SendDestroy; stopAnimalCnt also rises per
	/// spawn, so a new animal counts as stopped until SendWalk lowers it.
	/// </summary>
	private int createAnimalCnt, stopAnimalCnt;
	private BoidManager mBoidManager;

	/// <summary>
	/// Rebuilds both lists from scratch and resets both counters to zero, so it must run before any
	/// Create call; the lists otherwise keep the enabled state read at the last rebuild.
	/// </summary>
	public void UpdateList()
	{
		int i;
		AnimalBehaviour component=null;
		bool run=false;

		SceanInfo info = FindObjectOfType(typeof(SceanInfo)) as SceanInfo;
		if(info != null)
		{
			// In the ScreenSaver scene type, penguins are dropped from the ground list; the bird
			// list has no such exclusion.
			run = info.GetType_Now() == SceanInfo.eSceanType.ScreenSaver;
		}
		
		// 動物
		i = 0;
		// The first pass only counts matches so the arrays can be sized exactly; the second pass
		// must apply the same two tests, or the fill would run past the end or leave empty slots.
		for(int j=0;j<animalKindArray.Length;j++)
		{
			if(animalKindArray[j]==AnimalDefine.eKind.eAnimal_Penguin && run)
			{
				continue;
			}
			if(prefabManager.IsEnableWithTrialUnlock(animalKindArray[j])==true)
			{
				i++;
			}
		}
		createAnimalArray = new AnimalDefine.eKind[i];
		createAnimalRadius = new float[i];
		i = 0;
		for(int j=0;j<animalKindArray.Length;j++)
		{
			if(animalKindArray[j]==AnimalDefine.eKind.eAnimal_Penguin && run)
			{
				continue;
			}
			if(prefabManager.IsEnableWithTrialUnlock(animalKindArray[j]))
			{
				createAnimalArray[i] = animalKindArray[j];
				component = AnimalUtil.SearchComponent(prefabManager.GetPrefab(animalKindArray[j]),"AnimalBehaviour") as AnimalBehaviour;
				// Stores half the prefab's createRadius, e.g. a createRadius of 3 stores 1.5,
				// which the cores compare against the probed free radius.
				createAnimalRadius[i] = component.createRadius*0.5f;
				i++;
			}
		}
		// 鳥
		i = 0;
		for(int j=0;j<birdKindArray.Length;j++)
		{
			if(prefabManager.IsEnableWithTrialUnlock(birdKindArray[j])==true)
			{
				i++;
			}
		}
		createBirdArray = new AnimalDefine.eKind[i];
		createBirdRadius = new float[i];
		i = 0;
		for(int j=0;j<birdKindArray.Length;j++)
		{
			if(prefabManager.IsEnableWithTrialUnlock(birdKindArray[j]))
			{
				createBirdArray[i] = birdKindArray[j];
				component = AnimalUtil.SearchComponent(prefabManager.GetPrefab(birdKindArray[j]),"AnimalBehaviour") as AnimalBehaviour;
				createBirdRadius[i] = component.createRadius*0.5f;
				i++;
			}
		}

		// Sorting puts the smallest kinds first, so the cores can count fitting kinds as a prefix
		// and stop at the first one that is too big.
		SortList(createAnimalRadius,createAnimalArray);
		SortList(createBirdRadius,createBirdArray);

		createAnimalCnt = 0;
		stopAnimalCnt = 0;
	}

	public bool CreateAnimal_Random(Vector3 pos,Quaternion quaRot)
	{
		return CreateAnimal_Random(AnimalDefine.eWalkType.eType_Animal,createAnimalArray,createAnimalRadius,pos,quaRot);
	}

	public bool CreateBird_Random(Vector3 pos,Quaternion quaRot)
	{
		return CreateAnimal_Random(AnimalDefine.eWalkType.eType_Bird,createBirdArray,createBirdRadius,pos,quaRot);
	}

	public bool CreateAnimal_Adjust(int type,Vector3 pos,Quaternion quaRot)
	{
		return CreateCore_Adjust(type, AnimalDefine.eWalkType.eType_Animal, createAnimalArray,createAnimalRadius, pos, quaRot);
	}

	public bool CreateBird_Adjust(int type,Vector3 pos,Quaternion quaRot)
	{
		return CreateCore_Adjust(type, AnimalDefine.eWalkType.eType_Bird, createBirdArray,createBirdRadius,pos,quaRot);
	}

	public bool CreateAnimal_SS(Vector3 pos,Quaternion quaRot)
	{
		return CreateAnimal_SS(AnimalDefine.eWalkType.eType_Allways,createAnimalArray,createAnimalRadius,pos,quaRot);
	}

	public bool CreateBird_SS(Vector3 pos,Quaternion quaRot)
	{
		return CreateAnimal_SS(AnimalDefine.eWalkType.eType_Allways,createBirdArray,createBirdRadius,pos,quaRot);
	}

	public bool CreateAnimal_SS_Run(Vector3 pos,Quaternion quaRot, float randVal)
	{
		return CreateAnimal_SS_Run(AnimalDefine.eWalkType.eType_Animal,createAnimalArray,createAnimalRadius,pos,quaRot, randVal);
	}

	public bool CreateBird_SS_Run(Vector3 pos,Quaternion quaRot, float randVal)
	{
		return CreateAnimal_SS_Run(AnimalDefine.eWalkType.eType_Bird,createBirdArray,createBirdRadius,pos,quaRot, randVal);
	}

	void Start()
	{
        // The prefab manager must be resolved before UpdateList, which queries it for every
        // candidate kind.
        prefabManager = AnimalUtil.GetPrefabManager();

        UpdateList();

        if(createFirst == true)
        {
            // x falls in [-2,0], z in [1,3], and the yaw in [0,180] degrees.
            Vector3 pos = new Vector3(-2+2*Random.value,0,1+2*Random.value);
            Quaternion quaRot = Quaternion.identity;
            quaRot.eulerAngles = new Vector3(0,Random.value*180,0);
            CreateAnimal_Random(pos,quaRot);
        }

		// Only the SS_Run path reads mBoidManager, so the first spawn above does not need it yet.
		mBoidManager = GetComponent(typeof(BoidManager)) as BoidManager;
	}

	/// <summary>
	/// Returns null without touching the counters when type is outside [0, eAnimal_Max) or
	/// instantiation fails; otherwise it scales the copy uniformly, parents it to this object and
	/// records its kind on the behaviour.
	/// </summary>
	public GameObject CreateAnimalBase(int type,Vector3 pos,Quaternion quaRot,float scale)
	{
		GameObject tmp = null;
		if(type>=0 && type<(int)AnimalDefine.eKind.eAnimal_Max)
		{
			tmp = Instantiate(prefabManager.GetPrefab((AnimalDefine.eKind)type),pos,quaRot) as GameObject;
			if(tmp)
			{
				Transform transTmp = tmp.transform;
				if(transTmp)
				{
					transTmp.localScale = new Vector3(scale,scale,scale);
					transTmp.parent = gameObject.transform;
				}
				AnimalBehaviour compTmp = AnimalUtil.SearchComponent(tmp,"AnimalBehaviour") as AnimalBehaviour;
				if(compTmp)
				{
					compTmp.kind = (AnimalDefine.eKind)type;
				}
				createAnimalCnt++;
				stopAnimalCnt++;
			}
		}
		return tmp;
	}

	/// <summary>
	/// Floors at zero, so extra destroy notices cannot make the count negative.
	/// </summary>
	public void SendDestroy()
	{
		if(createAnimalCnt > 0)
		{
			createAnimalCnt--;
		}
	}

	/// <summary>
	/// Floors at zero in the same way as SendDestroy.
	/// </summary>
	public void SendWalk()
	{
		if(stopAnimalCnt > 0)
		{
			stopAnimalCnt--;
		}
	}

	public void SendStop()
	{
		// Stop count rises while it is below the spawned count.
		if(stopAnimalCnt < createAnimalCnt)
		{
			stopAnimalCnt++;
		}
	}

	public int GetCreateNum()
	{
		return createAnimalCnt;
	}

	public int GetStopNum()
	{
		return stopAnimalCnt;
	}

	/// <summary>
	/// Bubble sort over the parallel arrays, ascending by radius, swapping kinds in step. Equal
	/// radii keep their order, and a pass with no swap ends the sort early; e.g. radii
	/// [1.0,0.5,0.75] become [0.5,0.75,1.0] in one pass, and the second pass finds nothing to swap.
	/// </summary>
	private void SortList(float[] radiusArray,AnimalDefine.eKind[] kindArray)
	{
		for(int i=0;i<radiusArray.Length-1;i++)
		{
			bool bSort = false;
			for(int j=0;j<radiusArray.Length-1;j++)
			{
				if(radiusArray[j] > radiusArray[j+1])
				{
					float rTmp = radiusArray[j];
					radiusArray[j] = radiusArray[j+1];
					radiusArray[j+1] = rTmp;
					AnimalDefine.eKind kTmp = kindArray[j];
					kindArray[j] = kindArray[j+1];
					kindArray[j+1] = kTmp;
					bSort = true;
				}
			}
			if(bSort==false)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Picks a random kind among those that fit at pos and spawns it with a birth effect and the
	/// given walk type; returns false when nothing fits or instantiation fails.
	/// </summary>
	private bool CreateAnimal_Random(AnimalDefine.eWalkType walkType,AnimalDefine.eKind[] kindArray,float[] radiusArray,Vector3 pos,Quaternion quaRot)
	{
		GameObject tmp = null;
		float baseScale = 0.75f;

		// 生成可能なサイズを求める
		float createSize = 0;
		// Probes radii 0.25, 0.5 … 2.5 against layer mask 4. createSize keeps the largest radius
		// before the first overlap and stays 0 if even 0.25 overlaps; e.g. free at 0.25 and 0.5
		// but hit at 0.75 gives 0.5.
		for(int i=0;i<10;i++)
		{
			if(Physics.CheckSphere(pos,0.25f+0.25f*i,4))
			{
				break;
			}
			createSize = 0.25f+0.25f*i;
		}

		// 生成可能な動物数を求める
		int enableNum = 0;
		for(int i=0;i<kindArray.Length;i++)
		{
			// A kind fits when three quarters of its stored radius, the smallest scale used, is
			// within createSize; because the list is sorted, the first misfit ends the count.
			if(radiusArray[i]*baseScale > createSize)
			{
				break;
			}
			enableNum++;
		}

		if(enableNum <= 0)
		{
			return false;
		}
		
		// 生成する動物のインデックスを求める
		int createIdx = (int)(Random.value*enableNum);
		if(createIdx >= enableNum)
		{
			createIdx = enableNum - 1;
		}
		int createKindIdx = (int)kindArray[createIdx];

		float createRadius = radiusArray[createIdx];
		// The fit ratio is capped at 1, and since the kind passed the fit test it is at least
		// 0.75. The drawn scale therefore lies between 0.75 and the ratio; e.g. createSize 0.5 and
		// radius 0.6 give 0.833, so the scale falls in [0.75,0.833].
		float rate = createSize/createRadius;
		if(rate > 1)
		{
			rate = 1;
		}
		float tmpRate = baseScale + (rate-baseScale)*Random.value;

		tmp = CreateAnimalBase(createKindIdx,pos,quaRot,tmpRate);
		
		if(tmp)
		{
			// 生成エフェクト
			CreateEffect(pos,quaRot);
			
			AnimalBehaviour component = AnimalUtil.SearchComponent(tmp,"AnimalBehaviour") as AnimalBehaviour;
			if(component)
			{
				component.walkStart = true;
				component.SetMoveRateIdx(walkType);
			}
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Spawns the requested kind only if it is in the given list and its full stored radius fits
	/// within createSize; returns false otherwise.
	/// </summary>
	private bool CreateCore_Adjust(int type,AnimalDefine.eWalkType walkType,AnimalDefine.eKind[] createArray,float[] radiusArray,Vector3 pos,Quaternion quaRot)
	{
		GameObject tmp = null;
		int createKindIdx = -1;
		float baseScale = 0.75f;

		// type is compared with the kind value; the index found selects the radius, while type
		// itself goes to CreateAnimalBase.
		for(int i=0;i<createArray.Length;i++)
		{
			if((int) createArray[i] == type)
			{
				createKindIdx=i;
				break;
			}
		}
		if(createKindIdx<0)
		{
			return false;
		}
		
		float createRadius = radiusArray[createKindIdx];
		
		// 生成可能なサイズを求める
		float createSize = 0;
		for(int i=0;i<10;i++)
		{
			if(Physics.CheckSphere(pos,0.25f+0.25f*i,4))
			{
				break;
			}
			createSize = 0.25f+0.25f*i;
		}
		
		// This test uses the unscaled radius, so a passing kind with a positive radius has a rate
		// of at least 1, and after the cap the scale is 0.75 + 0.25 * Random.value.
		if(createRadius > createSize)
		{
			return false;
		}
		
		float rate = createSize/createRadius;
		if(rate > 1)
		{
			rate = 1;
		}
		float tmpRate = baseScale + (rate - baseScale)*Random.value;
		
		tmp = CreateAnimalBase(type,pos,quaRot,tmpRate);
		
		if(tmp)
		{
			// 生成エフェクト
			CreateEffect(pos,quaRot);
			
			AnimalBehaviour component = AnimalUtil.SearchComponent(tmp,"AnimalBehaviour") as AnimalBehaviour;
			if(component)
			{
				component.walkStart = true;
				component.SetMoveRateIdx(walkType);
			}
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Works like the random core, but spawns no birth effect and applies its own roaming settings
	/// to the spawned behaviour.
	/// </summary>
	private bool CreateAnimal_SS(AnimalDefine.eWalkType walkType,AnimalDefine.eKind[] kindArray,float[] radiusArray,Vector3 pos,Quaternion quaRot)
	{
		GameObject tmp = null;
		float baseScale = 0.75f;
		
		// 生成可能なサイズを求める
		float createSize = 0;
		for(int i=0;i<10;i++)
		{
			if(Physics.CheckSphere(pos,0.25f+0.25f*i,4))
			{
				break;
			}
			createSize = 0.25f+0.25f*i;
		}
		
		// 生成可能な動物数を求める
		int enableNum = 0;
		for(int i=0;i<kindArray.Length;i++)
		{
			if(radiusArray[i]*baseScale > createSize)
			{
				break;
			}
			enableNum++;
		}
		
		if(enableNum <= 0)
		{
			return false;
		}
		
		// 生成する動物のインデックスを求める
		int createIdx = (int)(Random.value*enableNum);
		if(createIdx >= enableNum)
		{
			createIdx = enableNum - 1;
		}
		int createKindIdx = (int)kindArray[createIdx];
		
		float createRadius = radiusArray[createIdx];
		float rate = createSize/createRadius;
		if(rate > 1)
		{
			rate = 1;
		}
        else if(rate < baseScale)
        {
            // The lower clamp keeps the drawn scale at no less than 0.75.
            rate = baseScale;
        }
		float tmpRate = baseScale + (rate-baseScale)*Random.value;

		tmp = CreateAnimalBase(createKindIdx,pos,quaRot,tmpRate);

		if(tmp)
		{
			AnimalBehaviour component = AnimalUtil.SearchComponent(tmp,"AnimalBehaviour") as AnimalBehaviour;
			if(component)
			{
				// These settings are applied only on the SS paths; the other cores leave the
				// prefab's own values in place.
				component.cameraOutTurn = false;
				component.walkStart = true;
				component.firstCheckSec = 50;
				component.rangeMax = 35.0f;
				component.SetMoveRateIdx(walkType);
			}
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Unlike the other cores, there is no fit filter: any kind in the list can be chosen, and the
	/// caller's randVal, scaled by the list length, picks the index.
	/// </summary>
	private bool CreateAnimal_SS_Run(AnimalDefine.eWalkType walkType,AnimalDefine.eKind[] kindArray,float[] radiusArray,Vector3 pos,Quaternion quaRot, float randVal)
	{
		GameObject tmp = null;
		float baseScale = 0.75f;

		// 生成可能なサイズを求める
		float createSize = 0;
		for(int i=0;i<10;i++)
		{
			if(Physics.CheckSphere(pos,0.25f+0.25f*i,4))
			{
				break;
			}
			createSize = 0.25f+0.25f*i;
		}

		int enableNum = kindArray.Length;
		if(enableNum <= 0)
		{
			return false;
		}
		
		// 生成する動物のインデックスを求める
		int createIdx = (int)(randVal*enableNum);
		if(createIdx >= enableNum)
		{
			createIdx = enableNum - 1;
		}
		int createKindIdx = (int)kindArray[createIdx];
		
		float createRadius = radiusArray[createIdx];
		// Nothing was filtered by size, so the ratio can be small; the clamp to [0.75,1] means a
		// tight spot still spawns at scale 0.75, e.g. createSize 0 gives rate 0, which is raised
		// to 0.75.
		float rate = createSize/createRadius;
		if(rate > 1)
		{
			rate = 1;
		}
		else if(rate < baseScale)
		{
			rate = baseScale;
		}
		float tmpRate = baseScale + (rate-baseScale)*Random.value;
		
		tmp = CreateAnimalBase(createKindIdx,pos,quaRot,tmpRate);
		
		if(tmp)
		{
			AnimalBehaviour component = AnimalUtil.SearchComponent(tmp,"AnimalBehaviour") as AnimalBehaviour;
			if(component)
			{
				component.cameraOutTurn = false;
				component.walkStart = true;
				component.firstCheckSec = 50;
				component.rangeMax = 35.0f;
				component.SetMoveRateIdx(walkType);
				component.runStart = true;
			}

			if(mBoidManager != null)
			{
				// Indexed by the kind value, not the list index; sets that kind's entry to 10.
				mBoidManager.m_SafariBoidTimer[createKindIdx] = 10.0f;
			}

			return true;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// No effect is spawned when effectBirth is unassigned; the instance is neither parented nor
	/// tracked.
	/// </summary>
	private void CreateEffect(Vector3 pos,Quaternion quaRot)
	{
		if(effectBirth)
		{
			Instantiate(effectBirth,pos,quaRot);
		}
	}
}
