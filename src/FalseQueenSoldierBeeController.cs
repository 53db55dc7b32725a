/*
 * Manages a formation of soldier bees and a pool of worker bees. Start detaches the two company
 * move states from this object, then Production builds the worker pool once, one bee per frame,
 * and returns every soldier bee when done. ResetSoldierBeeCompany re-arms the soldiers and closes
 * the company, while SoldierBeeCompanyOpen disarms them and opens it. Update polls the left move
 * state and, when the move ends, uses needHidden to choose between killing the worker bees after
 * an open and arming the soldiers after a close.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using GarnoLin.Infinity.InGame.Enemy;
using System.Collections.Generic;

public class FalseQueenSoldierBeeController : MonoBehaviour {
    public GameObject WorkerBee;

    //下面的東西要先拉出來
    public EnemyMoveBaseState SoldierBeeCompanyLeftMoveState;
    public EnemyMoveBaseState SoldierBeeCompanyRightMoveState;
    /// <summary>
    /// Offset of each company move state from this object, and also the distance each one travels
    /// when opening or closing.
    /// </summary>
    public float SoldierBeeCompanyDic = 5.6f;
    public float SoldierBeeCompanyMoveSpeed;


    /// <summary>
    /// Filled in Awake; GetComponentsInChildren without arguments skips children that are inactive
    /// at that moment.
    /// </summary>
    protected FalseQueenSoldierBeeAi[] soldierBees;
    protected  GameObject[] workerBees;
    public int WorkerBeeNumber;
    protected EnemyManager enemyManager;

    private bool haveProduction = false;
    /// <summary>
    /// Set by SoldierBeeCompanyOpen and cleared by SoldierBeeCompanyClose; Update reads it to
    /// decide what happens when the move finishes.
    /// </summary>
    private bool needHidden = false;

    [HideInInspector]
    public bool IsMoving = false;

    //WorkerBee
    public float WorkerBeeHorizontalDistancePlayer;
    public float WorkerBeeVerticalDistancePlayer;
    private bool isLeft = false;


    //Coroutine
    private IEnumerator CreatWorkerBee() {
        // Waits for the end of the frame, so the pool is built after Start has returned.
        yield return new WaitForEndOfFrame();
        enemyManager = EnemyManager.Instance;

        workerBees = new GameObject[WorkerBeeNumber];
        for (int i = 0; i < WorkerBeeNumber; i++) {
            // Each bee is parented to the grandparent and left inactive, and GetWorkerBee hands
            // out only inactive ones.
            workerBees[i] = Instantiate(WorkerBee);
            workerBees[i].transform.SetParent(transform.parent.parent);
            workerBees[i].SetActive(false);
            yield return new WaitForEndOfFrame();
        }

        HideSoldierBee();
    }

    //Methods
    public GameObject GetWorkerBee(float health) {
        // Takes the first inactive pooled bee; the pool has to exist already, so this depends on
        // CreatWorkerBee having finished.
        GameObject workerBee = workerBees.Where(item => item.activeSelf == false).FirstOrDefault();

        // Sides alternate per call: isLeft starts false, so the first bee goes at
        // -WorkerBeeHorizontalDistancePlayer, the second at +, the third at - again.
        if (isLeft) {
            isLeft = !isLeft;
            workerBee.transform.position = transform.position + new Vector3(WorkerBeeHorizontalDistancePlayer, WorkerBeeVerticalDistancePlayer, 0);
        }
        else {
            isLeft = !isLeft;
            workerBee.transform.position = transform.position + new Vector3(-WorkerBeeHorizontalDistancePlayer, WorkerBeeVerticalDistancePlayer, 0);
        }
        workerBee.SetActive(true);
        workerBee.GetComponent<FalseQueenWorkerBee>().Initiate(health);
        return workerBee;
    }

    //觸發
    public virtual void Production() {
        // The guard makes repeated calls do nothing, so the pool is created only once.
        if (!haveProduction) {
            haveProduction = true;
            StartCoroutine(CreatWorkerBee());
        }
    }

    //死亡
    public virtual void HideWorkBee() {
        for (int i = 0; i < WorkerBeeNumber; i++) {
            // DoDeath is started on this controller rather than on the bee, so the
            // StopAllCoroutines in HideAll also stops these loops once the part before their first
            // yield has run.
            StartCoroutine(workerBees[i].GetComponent<FalseQueenWorkerBee>().DoDeath());
        }
    }

    public virtual void HideSoldierBee() {
        for (int i = 0; i < soldierBees.Length; i++) {
            soldierBees[i].Return();
        }
    }

    public virtual void HideAll() {
        HideSoldierBee();
        HideWorkBee();
        StopAllCoroutines();

        needHidden = false;
        IsMoving = false;
        SoldierBeeCompanyLeftMoveState.Stop();
        SoldierBeeCompanyRightMoveState.Stop();
    }

    //Update
    public void Update() {
        // Only the left state is polled; Open and Close play both states with the same distance
        // and speed.
        if (IsMoving && SoldierBeeCompanyLeftMoveState.Finished) {
            SoldierBeeCompanyLeftMoveState.Stop();
            IsMoving = false;

            if (needHidden) {
                HideWorkBee();
            }
            else {
                StartCoroutine(ActivateAllSoldierBee(0.5f));
            }
        }
    }

    //初始化
    public void Awake() {
        soldierBees = GetComponentsInChildren<FalseQueenSoldierBeeAi>();
    }

    public void Start() {
        //避免移動連動
        SoldierBeeCompanyLeftMoveState.transform.SetParent(transform.parent.parent);
        SoldierBeeCompanyRightMoveState.transform.SetParent(transform.parent.parent);

        Production();
    }

    public void ResetSoldierBeeCompany(float health, float bulletCount, float fireDelay, float oneShootDelay) {
        needHidden = false;
        IsMoving = false;

        // Places the move states SoldierBeeCompanyDic to each side, e.g. 5.6 left and 5.6 right,
        // which is where Close starts from when it sends the left state right and the right state
        // left.
        SoldierBeeCompanyLeftMoveState.transform.position = transform.position - new Vector3(SoldierBeeCompanyDic, 0, 0);
        SoldierBeeCompanyRightMoveState.transform.position = transform.position + new Vector3(SoldierBeeCompanyDic, 0, 0);

        StartCoroutine(ResetAllSoldierBee(health, bulletCount, fireDelay, oneShootDelay));
    }

    private IEnumerator ResetAllSoldierBee(float health, float bulletCount, float fireDelay, float oneShootDelay) {
        // Soldiers are set up at the end of the frame and activated with colliders off; the
        // colliders come back only through ActivateAllSoldierBee after the close move ends.
        yield return new WaitForEndOfFrame();
        for (int i = 0; i < soldierBees.Length; i++) {
            soldierBees[i].FireDelay = fireDelay;
            soldierBees[i].OneShootDelay = oneShootDelay;
            soldierBees[i].Health = health;
            soldierBees[i].BulletCount = bulletCount;
            soldierBees[i].Initiate();
            soldierBees[i].gameObject.SetActive(true);
            soldierBees[i].CircleCollider2D.enabled = false;
        }
        SoldierBeeCompanyClose();
    }

    public IEnumerator ActivateAllSoldierBee(float time){
        yield return new WaitForSeconds(time);
        for (int i = 0; i < soldierBees.Length; i++) {
            soldierBees[i].EnemySetActive = true;
            // Only front-row soldiers get their collider back, so the rest cannot be hit.
            if (soldierBees[i].FirstRow) {
                soldierBees[i].CircleCollider2D.enabled = true;
            }
        }
    }

    public void UnActivateAllSoldierBee() {
        for (int i = 0; i < soldierBees.Length; i++) {
            soldierBees[i].CircleCollider2D.enabled = false;
            soldierBees[i].EnemySetActive = false;
            soldierBees[i].BeeWeaponSystem.enabled = false;
            soldierBees[i].BeeWeaponSystem.autoFire = false;
        }
    }

    public void SoldierBeeCompanyOpen() {
        needHidden = true;
        IsMoving = true;
        // Soldiers are disarmed before the move, so they cannot fire or be hit while the company
        // spreads apart.
        UnActivateAllSoldierBee();
        SoldierBeeCompanyLeftMoveState.Play(SoldierBeeCompanyDic, 0, SoldierBeeCompanyMoveSpeed, 0, Vector3.left);
        SoldierBeeCompanyRightMoveState.Play(SoldierBeeCompanyDic, 0, SoldierBeeCompanyMoveSpeed, 0, Vector3.right);
    }

    public void SoldierBeeCompanyClose() {
        needHidden = false;
        IsMoving = true;
        SoldierBeeCompanyLeftMoveState.Play(SoldierBeeCompanyDic, 0, SoldierBeeCompanyMoveSpeed, 0,Vector3.right);
        SoldierBeeCompanyRightMoveState.Play(SoldierBeeCompanyDic, 0, SoldierBeeCompanyMoveSpeed, 0, Vector3.left);
    }
}
