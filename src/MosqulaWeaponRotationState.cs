using UnityEngine;

public class MosqulaWeaponRotationState : MonoBehaviour {

	/// <summary>
	/// The gun object.
	/// </summary>
	public Transform GunObject;

	public Transform GunTarget;

	public WeaponSystem WeaponSystemObject;

	public float RotationAllAngle;
	/// <summary>
	/// The start angle.
	/// </summary>
	public float StartAngle = 0f;
	/// <summary>
	/// The rotation direction.
	/// </summary>
	public Vector3 RotationDirection;
	/// <summary>
	/// The rotation speed.
	/// </summary>
	public float RotationSpeed;
	/// <summary>
	/// The firing angle.每次旋轉角度需射擊
	/// </summary>
	public float FiringAngle = 0f;
	/// <summary>
	/// The counting interval.計時
	/// </summary>
	protected float countingInterval;
	/// <summary>
	/// The is finished.
	/// </summary>
	protected bool finished;
	/// <summary>
	/// The is playing.
	/// </summary>
	protected bool isPlaying;
	/// <summary>
	/// The fininshed angle.
	/// </summary>
	protected float finishedAngle;
	/// <summary>
	/// The rotation direction.
	/// </summary>
	protected Vector3 rotationDirection;

	protected bool WaitTargetMove = true;
	
	public bool Finished
	{
		get{
			return finished;
		}
	}

	public bool IsRunning
	{
		get{
			return isPlaying;	
		}
	}

	/// <summary>
	/// Fix peroid of time to do instructions
	/// </summary>
	protected virtual void FixedUpdate ()
	{
		if (isPlaying) {
			if (!WaitTargetMove) {
				if (finishedAngle <= RotationAllAngle){
					if (countingInterval >= FiringAngle || finishedAngle == 0) {
						countingInterval = 0.0f;
						WeaponSystemObject.ShootWithCoolDown();
					}
					finishedAngle += RotationSpeed * Time.deltaTime;
					countingInterval += RotationSpeed*Time.deltaTime;
					GunObject.Rotate(RotationSpeed*Time.deltaTime*rotationDirection);
				} else {
					finishedAngle = 0f;
					countingInterval = 0f;
					finished = true;
					isPlaying = false;
					WaitTargetMove = true;
				}
			} else {
				WaitTargetMove = false;
			}
		}
	}
	/// <summary>
	/// 進行旋轉  
	/// </summary>
	/// <param name="allAngle">All angle.</param>
	/// <param name="rotationSpeed">Rotation speed.</param>
	/// <param name="firingAngle">Firing angle.</param>
	public virtual void Play (float allAngle, float rotationSpeed ,float firingAngle ) {
		GunObject.localRotation = Quaternion.Euler (new Vector3(0,0,StartAngle));
		rotationDirection = RotationDirection;
		RotationAllAngle = allAngle;
		RotationSpeed = rotationSpeed;
		FiringAngle = firingAngle;
		countingInterval = 0.0f;
		finishedAngle = 0.0f;
		finished = false;
		isPlaying = true;
		WaitTargetMove = true;
	}
	/// <summary>
	/// 自定義起始位置順時針逆時針
	/// </summary>
	/// <param name="allAngle">All angle.</param>
	/// <param name="rotationSpeed">Rotation speed.</param>
	/// <param name="firingAngle">Firing angle.</param>
	/// <param name="startAngle">Start angle.</param>
	/// <param name="direction">Direction.</param>
	public virtual void CustomPlay (float allAngle, float rotationSpeed ,float firingAngle ,float startAngle ,Vector3 direction ) {
		GunObject.localRotation = Quaternion.Euler (new Vector3(0,0,startAngle));
		rotationDirection = direction;
		RotationAllAngle = allAngle;
		RotationSpeed = rotationSpeed;
		FiringAngle = firingAngle;
		countingInterval = 0.0f;
		finishedAngle = 0.0f;
		finished = false;
		isPlaying = true;
		WaitTargetMove = true;
	}
	/// <summary>
	/// 停止旋轉
	/// </summary>
	public virtual void Stop () {
		isPlaying = false;
		countingInterval = 0.0f;
		finishedAngle = 0.0f;
		WaitTargetMove = true;
	}
	/// <summary>
	/// Reset this instance.
	/// </summary>
	public virtual void Reset(){
		GunObject.localRotation = Quaternion.Euler(new Vector3(0,0,StartAngle));
		countingInterval = 0.0f;
		finishedAngle = 0.0f;
		finished = false;
		isPlaying = false;
		WaitTargetMove = true;
	}
}
