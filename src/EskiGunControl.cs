using UnityEngine;

public class EskiGunControl : MonoBehaviour {
	/// <summary>
	/// 右砲回轉案
	/// </summary>
	public WeaponRotationBaseState RightGun;
	/// <summary>
	/// 左砲回轉案
	/// </summary>
	public WeaponRotationBaseState LeftGun;
	/// <summary>
	/// 中間砲集合
	/// </summary>
	public WeaponSystem[] MiddleGun;
	//中砲設定開火速率
	/// <summary>
	/// Sets the middle gun fire speed.
	/// </summary>
	/// <param name="fireSpeed">Fire speed.</param>
	public void SetMiddleGunFireSpeed(float fireSpeed){
		for (int i = 0; i < MiddleGun.Length; i++) {
			MiddleGun [i].currentFireRate = fireSpeed;
		}
	}
	//中砲開火
	/// <summary>
	/// 中砲開火
	/// </summary>
	public void MiddleGunFire(){
		for (int i = 0; i < MiddleGun.Length; i++) {
			MiddleGun [i].autoFire = true;
		}
	}
	//中砲停火
	/// <summary>
	/// 中砲停火
	/// </summary>
	public void MiddleGunStop(){
		for (int i = 0; i < MiddleGun.Length; i++) {
			MiddleGun [i].autoFire = false;
		}
	}
	//重置旋轉砲
	/// <summary>
	/// 重置旋轉砲
	/// </summary>
	public void ResetRotaryGun(){
		RightGun.Reset ();
		LeftGun.Reset ();
	}
	//停止所有
	public void StopAllGun(){
		MiddleGunStop ();
		RightGun.Stop ();
		LeftGun.Stop ();
	}
}
