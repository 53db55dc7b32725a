using UnityEngine;
using System.Collections;
using Assets.Scripts.Game;

public class EnemyBomb : MonoBehaviour {
	/// <summary>
	/// 文字顯示
	/// </summary>
	public tk2dTextMesh TimeDisplay;
	/// <summary>
	/// 爆炸
	/// </summary>
	public Explosion Explosion;
	/// <summary>
	/// 爆炸音效
	/// </summary>
	public AudioSource ExplosionAudioSource;
	/// <summary>
	/// 炳的物件
	/// </summary>
	public GameObject BombBody;
	/// <summary>
	/// 引信音效
	/// </summary>
	public AudioSource AudioSources;
	/// <summary>
	/// Bomb 2D碰撞體包含碰撞警戒區
	/// </summary>
	private Collider2D bombCollider;
	/// <summary>
	/// 爆炸計時
	/// </summary>
	public float ExplosionTime;
	/// <summary>
	/// 爆炸大小
	/// </summary>
	public float ExplosionSize;
	/// <summary>
	/// 計時器
	/// </summary>
	private float pastTime = 0f;
	/// <summary>
	/// 現正播放
	/// </summary>
	private bool isPlay;
	/// <summary>
	/// 一秒計數
	/// </summary>
	private float oneSecond;
	/// <summary>
	/// 現在爆炸時間
	/// </summary>
	private float currExplosionTime;
	/// <summary>
	/// 初始化後執行此程式
	/// </summary>
	private void Awake () {
		bombCollider = GetComponent<Collider2D> ();
	}
	/// <summary>
	/// 啟用後執行
	/// </summary>
	public void OnEnable () {
		Play ();
	}
	/// <summary>
	/// 固定計時裡
	/// </summary>
	public void FixedUpdate () {
		//TimerHelper 在計時時間內有事情結束時執行
		if (isPlay && TimerHelper (ExplosionTime)) {
			AudioSources.Stop ();
			Explosion.gameObject.SetActive (true);
			ExplosionAudioSource.Play ();
			Explosion.Initialize (0f, ExplosionSize, Explosion.Source.Bomb);
			BombBody.SetActive (false);
			Reset ();
		}
	}
	/// <summary>
	/// 開始
	/// </summary>
	public void Play(){
		//運作中
		isPlay = true;
		//計時器歸零
		pastTime = 0f;
		//一秒計數歸零
		oneSecond = 0f;
		//炸彈顯示
		BombBody.SetActive (true);
		//啟動碰撞體
		bombCollider.enabled = true;
		//啟動爆炸倒數時間
		currExplosionTime = ExplosionTime;
		//顯示 =爆炸倒數時間
		TimeDisplay.text = currExplosionTime.ToString ();
		//爆炸關掉
		Explosion.gameObject.SetActive (false);
		//倒數開始
		AudioSources.Play ();
	}
	/// <summary>
	/// 重置設定
	/// </summary>
	public void Reset () {
		//計時器歸零
		pastTime = 0f;
		//關閉事件發生
		isPlay = false;
	}

	/// <summary>
	/// 倒數 時間到爆炸事件發生 ，爆炸倒數時間
	/// </summary>
	/// <returns><c>true</c>, if helper was timered, <c>false</c> otherwise.</returns>
	/// <param name="time">Time.</param>
	protected virtual bool TimerHelper (float time) {
		//過往時間 >計時時間
		if (pastTime >= time) {
			//文字設定：0
			TimeDisplay.text = "0";
			//重置過往時間
			pastTime = 0f;
			//完成
			return true;
		} else {
			//過往時間不斷累加
			pastTime += Time.fixedDeltaTime;
			//一秒計時器
			oneSecond += Time.fixedDeltaTime;
			//過了一秒
			if (oneSecond >= 1f) {
				//重置一秒
				oneSecond = 0;
				//爆炸倒數時間，減一
				currExplosionTime--;
				//倒數時間小於零時等於零
				if (currExplosionTime < 0f) {
					currExplosionTime = 0;
				}
				//時間顯示為倒數時間
				TimeDisplay.text = currExplosionTime.ToString ();
			}
		}
		//未完成
		return false;
	}

	public virtual void OnTriggerExit2D (Collider2D other) {
		if (other.gameObject.layer == LayerMask.NameToLayer ("ActiveZone")) {
			Reset();
			//炸彈設為關閉
			gameObject.SetActive (false);
		}
	}
	/// <summary>
	/// Colliders the event handler for 2D triggers. (子彈)
	/// </summary>
	/// <param name="other">Other.</param>
	protected virtual void OnTriggerEnter2D(Collider2D other) {
		//子彈碰撞
		if (other.gameObject.layer == LayerMask.NameToLayer("Projectile")) {
			//取得子彈物件
			Bullet bullet = other.GetComponent<Bullet>();
			//只有玩家子彈起作用
			if (bullet.bulletOwner == Bullet.BulletOwner.Player) {
				//執行子彈碰撞
				bullet.OnHit();
			}
		} else if (other.gameObject.layer == LayerMask.NameToLayer("Explosion") || other.gameObject.layer == LayerMask.NameToLayer("Player")) {
			StartCoroutine(Hidden());
		}
	}

	/// <summary>
	/// 碰撞發生時執行
	/// </summary>
	/// <param name="other">Other.</param>
	protected virtual void OnCollisionEnter2D(Collision2D other){
		if (other.gameObject.layer == LayerMask.NameToLayer("Explosion") || other.gameObject.layer == LayerMask.NameToLayer("Player")) {
			StartCoroutine (Hidden());
		}
	}

	public IEnumerator Hidden () {
		yield return new WaitForSeconds (0.03f);
		Reset ();
		gameObject.SetActive (false);
	}
}
