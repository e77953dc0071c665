using UnityEngine;

public class LevelDoublerObject : MonoBehaviour {

	//-----------------------------Private Vars--------------------------
	Renderer rend; Material mat; Transform trans;

	#region unity_calls

	void Awake(){
		rend = renderer;
		mat = rend.material;
		trans = transform;
	}

	void Start () {
	
	}

	public void SetLength(float len){
		// Only the Y scale is multiplied; for example a Y scale of 2 with len 3 becomes 6.
		trans.localScale = new Vector3(trans.localScale.x , trans.localScale.y * len,trans.localScale.z);
		// The Y position is set to half the new height, so the bottom edge stays at the local
		// origin.
		trans.localPosition = new Vector3(trans.localPosition.x , trans.localScale.y/2f,trans.localPosition.z);
		// The texture's Y tiling is multiplied by len as well, so len 3 turns tiling 1 into 3.
		mat.mainTextureScale = new Vector2(mat.mainTextureScale.x, mat.mainTextureScale.y * len);
	}
	#endregion
	
}
