using UnityEngine;

public class MosqulaTimerHelper : MonoBehaviour {
	/// <summary>
	/// 是否完成
	/// </summary>
	/// <value><c>true</c> if this instance is finished; otherwise, <c>false</c>.</value>
	public bool Finished { 
		get { return finished; }
	}
	/// <summary>
	/// 現在是否正在計時
	/// </summary>
	/// <value><c>true</c> if this instance is running; otherwise, <c>false</c>.</value>
	public bool IsRunning { 
		get { return isPlaying; }
	}
	/// <summary>
	/// 是否警告
	/// </summary>
	public bool Alarm { 
		get { 
			return alarm;
		} set {
			promptfinishedTime = 0;
			alarm = value;
		}
	}
	/// <summary>
	/// 判斷時間
	/// </summary>
	public float AllTime;
	/// <summary>
	/// 是否警告
	/// </summary>
	private bool alarm;
	/// <summary>
	/// 判斷警告時間
	/// </summary>
	private float allfinishedTime;
	/// <summary>
	/// 警告時間
	/// </summary>
	public float PromptTime;
	/// <summary>
	/// 警告時間
	/// </summary>
	private float promptfinishedTime;
	/// <summary>
	/// 是否已完成
	/// </summary>
	private bool finished;
	/// <summary>
	/// 是否播放
	/// </summary>
	private bool isPlaying;
	/// <summary>
	/// 完成角度
	/// </summary>
	private float finishedAngle;
	
	/// <summary>
	/// 計時中
	/// </summary>
	protected virtual void FixedUpdate () {
		if (isPlaying) {
			if ((allfinishedTime <= AllTime)||(AllTime == default(float))) {
				//警告計時
				if ((promptfinishedTime > PromptTime) || (allfinishedTime == default(float))){
					alarm = true;
				}
				//全部時間累積
				promptfinishedTime += Time.fixedDeltaTime;
				allfinishedTime += Time.fixedDeltaTime;
			}else{
				finished = true;
				isPlaying = false;
			}
		}
	}
	/// <summary>
	/// 進行計時  
	/// </summary>
	public virtual void Play () {
		finished = false;
		isPlaying = true;
		allfinishedTime = default(float);
		promptfinishedTime = default(float);
	}
	/// <summary>
	/// 停止計時
	/// </summary>
	public virtual void Stop () {
		isPlaying = false;
	}
	/// <summary>
	/// 時間設定
	/// </summary>
	/// <param name="allTime">All time.</param>
	/// <param name="promptTime">Prompt time.</param>
	public virtual void Timing (float allTime,float promptTime) {
		AllTime = allTime;
		PromptTime = promptTime;
		promptfinishedTime = default(float);
	}
}
