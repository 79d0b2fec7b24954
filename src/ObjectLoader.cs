using UnityEngine;

public class ObjectLoader : MonoBehaviour
{
	public GameObject	mAnimalPrefabManager;
  public GameObject mSaveManager;
  public GameObject mSceanInfo;

  void Awake()
	{
		// Creates each persistent manager only if none exists yet, so reloading a scene doesn't
		// duplicate them.
		AnimalPrefabManager man = FindObjectOfType(typeof(AnimalPrefabManager)) as AnimalPrefabManager;
		if( null == man )Instantiate( mAnimalPrefabManager );

    SaveManager man2 = FindObjectOfType(typeof(SaveManager)) as SaveManager;
    if (null == man2)Instantiate(mSaveManager);

    SceanInfo man3 = FindObjectOfType(typeof(SceanInfo)) as SceanInfo;
    if (null == man3)Instantiate(mSceanInfo);

  }
	
}
