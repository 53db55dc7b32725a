/*
 * Manages a formation of pooled enemies built from the first template, one per Formation entry,
 * each parented to this object at that entry's local offset. Spawn fills the entities array,
 * Initiate arms the group, and entering the active-zone trigger switches each surviving entity's
 * AI on. Each entity's disposal comes back through Dispose, which clears its slot and counts it.
 * Once that count reaches the array length, the group returns itself to the pool and publishes its
 * own dispose message. Leaving the active zone disposes whatever is still alive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame.Enemy;
using GarnoLin.Infinity.InGame.Path;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Utilities;

namespace Assets.InGame.Enemies
{
  public class BoatmanController : EnemyController
  {
    [Serializable]
    public class FormationInfo
    {
      public Vector3 Position;
      public int TemplateId;
    }

    /// <summary>
    /// One slot per spawned entity; the array length sets the group size.
    /// </summary>
    public FormationInfo[] Formation;

    protected GameObject[] entities;
    protected int deathCount;
    protected PlayerController player;
    protected PathController path;
    protected bool activated;

    /// <summary>
    /// Scales the template's per-enemy value by the formation size, e.g. 2.5 units per enemy and 4
    /// slots give 10.
    /// </summary>
    public override float DorvodorUnits
    {
      get
      {
        return Templates[0].GetComponent<EnemyBase>().CurrDorvodorUnits * Formation.Count();
      }
    }

    internal override void Spawn(Vector3 pos)
    {
      Logger.Log("FlyingEntityController", "Spawn", "Start", Logger.Level.Verbose);

      // Reallocated on each Spawn, so slots nulled by earlier disposals do not carry over.
      entities = new GameObject[Formation.Count()];

      var template = Templates[0];
      var id = template.GetComponent<DynamicEntityBase>().Id;

      for(var c=0; c<entities.Count(); c++)
      {
        entities[c] = GameObjectManager.Instance.Get(id, transform);
        entities[c].transform.parent = transform;
        entities[c].GetComponent<EnemyBase>().Owner = this;
        entities[c].transform.localPosition = Formation[c].Position;
      }

      // Initiation and activation run in a second pass, after every entity has been placed and
      // given its owner.
      foreach (var entity in entities)
      {
        entity.GetComponent<DynamicEntityBase>().Initiate();

        entity.gameObject.SetActive(true);
      }
    }

    public override void Return()
    {
      Logger.Log("FlyingEntityController", "Return", "Start", Logger.Level.Verbose);

      for (var c = 0; c < entities.Count(); c++)
      {
        // Slots cleared by Dispose are skipped, and Unity's bool conversion also skips destroyed
        // objects.
        if (entities[c])
          GameObjectManager.Instance.Return(entities[c]);
      }

      StopAllCoroutines();

      PublishDisposeMessage(gameObject);

      Logger.Log("FlyingEntityController", "Return", "End", Logger.Level.Verbose);
    }

    public override void Initiate()
    {
      Logger.Log("FlyingEntityController", "Initiate", "Start", Logger.Level.Verbose);

      base.Initiate();

      player = PlayerController.Instance;
      path = PathController.Instance;

      deathCount = 0;
      activated = true;

      gameObject.SetActive(true);
    }

    internal override void Dispose(GameObject gameObject)
    {
      Logger.Log("FlyingEntityController", "Dispose", "Start", Logger.Level.Verbose);

      for (var c = 0; c < entities.Length; c++)
      {
        // Only the first matching slot is cleared, but the count below rises on every call.
        if (entities[c] == gameObject)
        {
          entities[c] = null;
          break;
        }
      }

      base.Dispose(gameObject);

      deathCount++;

      // Disposing the last member of the formation returns the whole group.
      if (deathCount >= entities.Length)
      {
        Return();
      }

      Logger.Log("FlyingEntityController", "Dispose", "End", Logger.Level.Verbose);
    }

    protected void OnTriggerEnter2D(Collider2D other)
    {
      Logger.Log("FlyingEntityController", "OnTriggerEnter2D", "[Trigger] obj: " + other.gameObject + " layer: " + other.gameObject.layer + " active zone: " + activeZone, Logger.Level.Verbose);

      if (other.gameObject.layer == activeZone)
        StartCoroutine(ActivateEntities());
    }

    protected override void OnTriggerExit2D(Collider2D other)
    {
      base.OnTriggerExit2D(other);

      if (other.gameObject.layer == activeZone)
      {
        // Each Dispose call counts toward deathCount, and Dispose calls Return itself once the
        // count reaches the array length. Return is called directly here only when every entity is
        // already counted.
        if (deathCount < entities.Length)
        {
          for (var c = 0; c < entities.Length; c++)
          {
            if (entities[c] != null)
              Dispose(entities[c]);
          }
        }
        else
          Return();
      }
    }

    /// <summary>
    /// All the work happens before the first yield, so it runs during the StartCoroutine call.
    /// Nothing happens unless Initiate has set activated.
    /// </summary>
    protected virtual IEnumerator ActivateEntities()
    {
      if (activated)
      {
        foreach (var entity in entities)
        {
          if (entity != null)
          {
            entity.SetActive(true);
            var boatman = entity.GetComponent<BoatmanAi>();
            boatman.EnemySetActive = true;
          }
        }
      }
      yield return null;
    }

    public override void DoDeath()
    {
      Logger.Log("FlyingEntityController", "DoDeath", "Start", Logger.Level.Verbose);

      StopAllCoroutines();

      // Only entities still alive are passed to EntityDeath, with gainPoints set to false.
      for (var c = 0; c < entities.Count(); c++)
      {
        if (entities[c] != null)
        {
          var ai = entities[c].GetComponent<EnemyBase>();
          if (ai.IsAlive)
            EntityDeath(entities[c], false);
        }
      }

      Logger.Log("FlyingEntityController", "DoDeath", "End", Logger.Level.Verbose);
    }
  }
}
