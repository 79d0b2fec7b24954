/*
 * Ensures one of each shared manager exists in the scene: on Awake it instantiates the assigned
 * prefab only when no object of that type is found.
 */
using UnityEngine;

public class ObjectLoader : MonoBehaviour
{
	public GameObject	mAnimalPrefabManager;
  public GameObject mSaveManager;
  public GameObject mSceanInfo;

  void Awake()
	{
		AnimalPrefabManager prefabMan = FindObjectOfType(typeof(AnimalPrefabManager)) as AnimalPrefabManager;
		if( null == prefabMan )Instantiate( mAnimalPrefabManager );

    SaveManager saveMan = FindObjectOfType(typeof(SaveManager)) as SaveManager;
    if (null == saveMan)Instantiate(mSaveManager);

    SceanInfo sceanInfo = FindObjectOfType(typeof(SceanInfo)) as SceanInfo;
    if (null == sceanInfo)Instantiate(mSceanInfo);

  }
	
}
