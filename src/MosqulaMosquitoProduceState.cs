/*
 * Builds one hidden clone of the Mosquito prefab per MosquitoPosition entry as children of this
 * object, then places, shows, starts, hides or destroys them on request. Production runs the
 * creation coroutine once, until DestoryAll clears its guard and allows a new batch.
 * SetMosquitoPostion and MosquitosActive expect creation to have finished.
 */
using UnityEngine;
using System.Collections;

public class MosqulaMosquitoProduceState : MonoBehaviour {

	/// <summary>
	/// 蚊子(預置點)
	/// </summary>
	public GameObject Mosquito;
	/// <summary>
	/// 蚊子的座標
	/// </summary>
	public Vector3[] MosquitoPosition;
	/// <summary>
	/// 會實體化的蚊子集合
	/// </summary>
	protected GameObject[] mosquitos;
	/// <summary>
	/// 是否實體化
	/// </summary>
	private bool haveProduction;
	/// <summary>
	/// 讓蚊子開始運作
	/// </summary>
	public void MosquitosActive () {
		foreach(GameObject mosquito in mosquitos){
			mosquito.GetComponent<MosqulaMosquitoMoveState>().Play();
		}
	}
	/// <summary>
	/// 設定蚊子座標
	/// </summary>
	public virtual void SetMosquitoPostion () {
		for (int i = 0; i < MosquitoPosition.Length; i++) {
			// Local positions place each clone relative to this object, its parent.
			mosquitos[i].transform.localPosition = MosquitoPosition[i];
			mosquitos[i].SetActive (true);
		}
	}
	/// <summary>
	/// 實體化
	/// </summary>
	public virtual void Production () {
		// The flag makes repeated calls do nothing until DestoryAll resets it.
		if (!haveProduction) {
			haveProduction = true;
			StartCoroutine (CreateMosquitos ());
		}
	}
	/// <summary>
	/// 總數設定
	/// </summary>
	/// <returns>The mosquitos.</returns>
	IEnumerator CreateMosquitos () {
		yield return new WaitForEndOfFrame ();
		// The array exists only after the first end-of-frame wait, so earlier calls to the other
		// methods find it null.
		mosquitos = new GameObject[MosquitoPosition.Length];
		
		int i = 0;
		while (i < MosquitoPosition.Length) {
			mosquitos [i] = Instantiate (Mosquito);
			mosquitos [i].transform.SetParent (transform);
			mosquitos [i].SetActive (false);
			// One clone per frame: three positions take four end-of-frame waits in all.
			yield return new WaitForEndOfFrame();
			i++;
		}
	}
	/// <summary>
	/// 隱藏蚊子
	/// </summary>
	public virtual void HideAllMosquitoes () {
		for (int i = 0; i < MosquitoPosition.Length; i++) {
			mosquitos [i].SetActive (false);
		}
	}
	/// <summary>
	/// 刪除蚊子
	/// </summary>
	public virtual void DestoryAll () {
		for (int i = 0; i < MosquitoPosition.Length; i++) {
			Destroy (mosquitos [i]);
			mosquitos [i] = null;
		}
		haveProduction = false;
	}
}
