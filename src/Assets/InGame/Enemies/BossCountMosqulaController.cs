/*
 * Drives one pooled boss entity whose CountMosqulaAi runs the fight, while this controller moves
 * the whole rig. Every 0.3 seconds a coroutine samples the path's centre line at a fixed height
 * above the player and stores that x as the target. On each physics step, while the AI reports
 * itself active, a dead-zone spring pulls the rig toward that x and toward the height offset.
 * Spawn creates the entity only when none is held, and Return releases it and clears the reference
 * so the next Spawn builds a fresh one. A boss death goes out on the message bus instead of
 * awarding points.
 */
using System.Collections;
using UnityEngine;

namespace Assets.InGame.Enemies
{
  using GarnoLin.Infinity.InGame.Enemy;
  using GarnoLin.Infinity.InGame.Path;
  using GarnoLin.Infinity.InGame.Player;
  using GarnoLin.Infinity.InGame.Utilities;
  using Assets.Utilities;
  using Assets.Utilities.MessageBus;
  using UnityEngine;

  public class BossCountMosqulaController : EnemyController
  {
    private GameObject entity;
    private CountMosqulaAi script;
    private float targetXPosition;
    private PathController path;
    protected PlayerController player;

    #region SpringConfig

    public float VerticalOffsetFromPlayer = 10f;
    public float HorizontalSpringLength = 0.3f;
    public float HorizontalSpringStrength = 0.1f;
    public float VerticalSpringLength = 0.3f;
    public float VerticalSpringStrength = 5f;

    #endregion

    /// <summary>
    /// Dorvodor units of the boss
    /// </summary>
    /// <returns>Dorvodor Units</returns>
    public override float DorvodorUnits
    {
      get
      {
        // Reads the live entity's value once spawned and falls back to the template before that.
        if (script != null)
        {
          return this.script.CurrDorvodorUnits;
        }

        return this.Templates[0].gameObject.GetComponent<EnemyBase>().CurrDorvodorUnits;
      }
    }

    /// <summary>
    /// Grab references, initiate...
    /// </summary>
    public override void Start()
    {
      this.path = PathController.Instance;
      this.player = PlayerController.Instance;
    }

    /// <summary>
    /// Returns the boss to pool
    /// </summary>
    public override void Return()
    {
      this.StopAllCoroutines();

      GameObjectManager.Instance.Return(this.entity);
      this.entity = null;
      this.PublishDisposeMessage(this.gameObject);
    }

    /// <summary>
    /// Initiates the boss and grabs missing references
    /// </summary>
    public override void Initiate()
    {
      base.Initiate();

      this.IsBoss = true;

      if (!player)
        this.player = PlayerController.Instance;

      if (!path)
        this.path = PathController.Instance;
    }

    /// <summary>
    /// Spawns the entity
    /// </summary>
    /// <param name="pos">Position to spawn</param>
    internal override void Spawn(Vector3 pos)
    {
      this.transform.position = pos;

      // While an entity is held, repeated Spawn calls only move the controller.
      if (entity == null)
      {
        var template = Templates[0];
        this.entity = GameObjectManager.Instance.Get(template.GetComponent<DynamicEntityBase>().Id, this.transform);
        this.entity.GetComponent<EnemyBase>().Owner = this;
        this.entity.transform.localPosition = Vector3.zero;

        this.script = this.entity.GetComponent<CountMosqulaAi>();
        // CountMosqulaAi.Initiate also sets EnemySetActive, so FixedUpdate starts steering from
        // the next physics step.
        this.script.Initiate();

        // The string form of StartCoroutine finds the method by name, so renaming UpdateMidPoint
        // breaks this call.
        StartCoroutine("UpdateMidPoint");
      }
    }

    public void FixedUpdate()
    {
      if (this.script != null && this.script.EnemySetActive)
      {
        this.SetPosition();
      }
    }

    /// <summary>
    /// Updates the inbetween point between the player and boss
    /// to follow on the x axis
    /// </summary>
    internal virtual IEnumerator UpdateMidPoint()
    {
      // Loops until the AI dies; DoDeath and Return also end it through StopAllCoroutines.
      while (this.script.IsAlive)
      {
        var pos = this.transform.position;
        pos.y = this.player.transform.position.y + VerticalOffsetFromPlayer;

        var mid = this.path.GetCenterLinePos(pos);

        this.targetXPosition = mid.x;
        yield return new WaitForSeconds(0.3f);
      }
    }


    protected virtual void SetPosition()
    {
      // Both offsets are measured from the target and are positive when the rig is right of or
      // above it.
      var x_diff = this.transform.position.x - targetXPosition;
      var y_diff = this.transform.position.y - (player.transform.position.y + VerticalOffsetFromPlayer);

      // Offsets within the spring length count as zero, and larger ones are shortened by it, e.g.
      // an x_diff of 1.0 with length 0.3 becomes 0.7.
      if (x_diff > this.HorizontalSpringLength)
      {
        x_diff -= this.HorizontalSpringLength;
      }
      else if (x_diff < -this.HorizontalSpringLength)
      {
        x_diff += this.HorizontalSpringLength;

      }
      else
      {
        x_diff = 0;
      }

      if (y_diff > this.VerticalSpringLength)
      {
        y_diff -= this.VerticalSpringLength;
      }
      else if (y_diff < -this.VerticalSpringLength)
      {
        y_diff += this.VerticalSpringLength;

      }
      else
      {
        y_diff = 0;
      }

      // Force is proportional to the stretch. For example, 0.1 × 0.7 = 0.07 moves x by 0.0014 over
      // a 0.02 second step, and vertically 5 × 1.7 = 8.5 moves y by 0.17 over the same step.
      var x_force = this.HorizontalSpringStrength*x_diff;
      var y_force = this.VerticalSpringStrength*y_diff;

      var pos = this.transform.position;
      // Subtracting moves the rig back toward the target on each axis.
      pos.y -= y_force*Time.deltaTime;
      pos.x -= x_force*Time.deltaTime;

      this.transform.position = pos;
    }

    /// <summary>
    /// Kills the boss, no point is awarded to player for this
    /// </summary>
    public override void DoDeath()
    {
      this.StopAllCoroutines();
      if (this.entity != null)
      {
        // CountMosqulaAi derives from SoldierAntBossEntity, so this lookup finds the boss AI.
        var ai = this.entity.GetComponent<SoldierAntBossEntity>();
        if (ai != null && ai.IsAlive)
          EntityDeath(this.entity, false);
      }
    }

    /// <summary>
    /// Instead of adding to players points we alert a boss has died...
    /// </summary>
    internal override void EntityDeath(GameObject entity, bool gainPoints)
    {
      // Replaces the base handling entirely and ignores gainPoints. The message carries the held
      // boss entity and the worth of the entity passed in.
      var msg = new BossDeathMessage(this.entity, entity.GetComponent<EnemyBase>().CurrWorth);
      MessageBus.Instance.PublishMessage(msg);
    }
  }
}
