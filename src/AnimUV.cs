using UnityEngine;

[System.Serializable]
public class AnimUV : MonoBehaviour {

	public float[] scrollSpeedX;
	public float[] scrollSpeedY;
	public string[]	materialName;
	public string[] propertyName;
	/// <summary>
	/// Renderer material index for each entry of materialName, or -1 when no material matches.
	/// </summary>
	private int[] materialID;
	private bool initialized;

	public virtual void  Awake (){
		if(materialName.Length<=0){
		initialized = false;
		}
		else{
		materialID = new int[materialName.Length];
		int i = 0;
		int j = 0;
		
			for(i = 0; i < (materialName.Length); i++){
				materialID[i] = -1;
			}

			for(i = 0; i < (materialName.Length); i++){
				for(j = 0; j < (GetComponent<Renderer>().materials.Length); j++){
					// An empty separator array makes Split break on whitespace, so the name's
					// first word is compared.
					string[] split = (GetComponent<Renderer>().materials[j].name).Split(new char[0]);
					// If several materials match, the last one found wins.
					if(split[0] == materialName[i])
						materialID[i] = j;
				}
			}

		initialized = true;
		}
	}

	public virtual void  Update (){
		if(!initialized)return;
		int i;
		for(i = 0; i < (materialID.Length); i++){
			if(materialID[i] >= 0){
			// Offset comes from total elapsed time, not per-frame steps: speed 0.5 at time 4 gives
			// offset 2.
			float offsetX = Time.time * scrollSpeedX[i];
			float offsetY = Time.time * scrollSpeedY[i];
			// scrollSpeedX, scrollSpeedY and propertyName are read at the same index i, so each
			// needs at least as many entries as materialName.
			GetComponent<Renderer>().materials[materialID[i]].SetTextureOffset (propertyName[i], new Vector2(offsetX, offsetY));
			}
		}
	}

}
