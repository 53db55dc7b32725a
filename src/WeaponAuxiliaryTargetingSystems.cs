using UnityEngine;

public class WeaponAuxiliaryTargetingSystems : MonoBehaviour {
	/// <summary>
	/// The open aim distance.
	/// </summary>
	public float OpenAimDistance = 0.0f;
	/// <summary>
	/// The offset.
	/// </summary>
	public Vector3 TheOffset = Vector3.zero;
	/// <summary>
	/// Middles the weapon helper.
	/// </summary>
	/// <returns>The weapon helper.</returns>
	/// <param name="target">Target.</param>
	/// <param name="gun">Gun.</param>
	public Vector3 MiddleWeaponHelper (Transform target ,Transform gun) {
		if((target.transform.position.x - gun.position.x)>OpenAimDistance){
			return target.transform.position+new Vector3(TheOffset.x,TheOffset.y,0);
		}else if((target.transform.position.x - gun.position.x)<-OpenAimDistance){
			return target.transform.position+new Vector3(-TheOffset.x,TheOffset.y,0);
		}else{
			return target.transform.position;
		}
	}
}
