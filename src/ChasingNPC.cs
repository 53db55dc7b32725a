using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Game;
using GarnoLin.Infinity.InGame.Player;
using Assets.Utilities.MessageBus;

public class ChasingNPC : MonoBehaviour
{

	[SerializeField] private float threatenTime = 3f;
	
	// How far the NPC will move down when hit with a bomb. 
	[SerializeField] private float bombPushBack = 2f;

	// How far below the player it will sit. 
	[SerializeField] private float threatenFollowDistance = -1.75f;

	// How far below the player it will sit when it is "Relaxed"
	[SerializeField] private float normalFollowDistance = -4f;

	[SerializeField] private float attackSpeedModifier = 1.5f; 
	[SerializeField] private float threatenSpeedModifier = .166667f;
	[SerializeField] private float fallBackSpeedModifier = .8333333f;
	
	private const float VerticalFudgeDistance = .075f;
	
	// Player's current speed
	private float currentSpeed;
	
	// Used for realative speed changes per state
	private float speedModifier;

	// How long until the chasingNPC stops being mad at the player.
	private float threatTimer;
	
	// How long until the chasingNPC moves back up.
	private float moveDownTimer;

	// If true, chasingNPC's state machine will not move during lightspeed
	private bool blockAttacks;

	private Stack<State> internalState;

	// Relaxed is the following the player "Normally"
	// Threatening is when the player is firing, movin down. 
	// Attacking is when it should because it is hit. 
	private enum State
	{
		Relaxed = 0,
		Threatening = 1,
		Attacking = 2,
		Stopped = 3
	}
	
	void Awake()
	{
		this.internalState = new Stack<State>();

	}

	void Start()
	{
		GamePhaseListener.Instance.RegisterStateChangeCallback(StateChange);
		internalState.Push(State.Relaxed);
		EnterThreatState();
		MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, this.ProcessSystemEvents);
	}

	void OnDestroy()
	{
		if (GamePhaseListener.Instance != null)
		{
			GamePhaseListener.Instance.UnRegisterStateChangeCallback(StateChange);			
		}
		MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, this.ProcessSystemEvents);
	}
	
	private void StateChange(GamePhase newPhase)
	{
		if (newPhase == GamePhase.Lightspeed)
		{
			blockAttacks = true;
		}
		else
		{
			blockAttacks = false;
		}
	}

	public void Update()
	{
		currentSpeed = PlayerController.Instance.VerticalMoveSpeed;
		
		State currentState = internalState.Peek();
		if (currentState == State.Attacking)
		{
			UpdateAttack();
		}
		else if (currentState == State.Relaxed)
		{
			UpdateRelaxed();
		}
		else if (currentState == State.Threatening)
		{
			UpdateThreatening();
		}
	}

	private void UpdateAttack()
	{
		if (blockAttacks)
		{
			return; 
		}
		float delta = (currentSpeed * attackSpeedModifier) * Time.deltaTime;
		transform.localPosition += Vector3.up * delta;
	}

	private void UpdateRelaxed()
	{
		if (moveDownTimer > 0)
		{
			moveDownTimer -= Time.deltaTime;
			return; 
		}
		float currentPosition = transform.localPosition.y;
		float threatDistance = (currentPosition - normalFollowDistance); 
		if (threatDistance < -VerticalFudgeDistance)
		{
			float delta = (currentSpeed * attackSpeedModifier) * Time.deltaTime;
			transform.localPosition += Vector3.up * delta;
		}
		else if (threatDistance > VerticalFudgeDistance)
		{
			float delta = (currentSpeed * fallBackSpeedModifier) * Time.deltaTime;
			transform.localPosition += Vector3.down * delta;
		}
	}

	private void UpdateThreatening()
	{
		float currentPosition = transform.localPosition.y;
		float threatDistance = (currentPosition - threatenFollowDistance);
		
		if (currentPosition > threatenFollowDistance  - VerticalFudgeDistance 
		    && currentPosition < threatenFollowDistance + VerticalFudgeDistance)
		{
			threatTimer -= Time.deltaTime;
			
			if (threatTimer <= 0)
			{
				internalState.Pop();
				return;
			}

		}
		
		if (threatDistance < -VerticalFudgeDistance)
		{
			float delta = (currentSpeed * threatenSpeedModifier) * Time.deltaTime;
			transform.localPosition += Vector3.up * delta;
			return;
		}
		else if (threatDistance > VerticalFudgeDistance)
		{
			float delta = (currentSpeed * fallBackSpeedModifier) * Time.deltaTime;
			transform.localPosition += Vector3.down * delta;
			return; 
		}
		
	}

	private void ProcessSystemEvents(Message msg)
	{
		if (msg is BackAttackWarningMessage)
		{
			BackAttackWarningMessage warning = msg as BackAttackWarningMessage;
			if (warning.IsStarting)
			{
				EnterThreatState();
			}
		}
	}

	private void EnterThreatState()
	{
		internalState.Push(State.Threatening);
		threatTimer = threatenTime;
	}

	public void Attack()
	{
		internalState.Push(State.Attacking);
	}

	public void MoveDown()
	{
		// dump whatever we are doing and enter state ASAP
		while (internalState.Peek() != State.Relaxed)
		{
			internalState.Pop();
		}
		
		moveDownTimer = threatenTime;
	}

	public void Reset()
	{
		internalState.Clear();
		internalState.Push(State.Relaxed);
		Vector3 currentPosition = transform.localPosition;
		Vector3 newPosition = new Vector3(currentPosition.x, normalFollowDistance, currentPosition.z);
		transform.localPosition = newPosition;
	}

	public void Bomb()
	{
		transform.localPosition += Vector3.down * bombPushBack;
	}

	public void Stop()
	{
		internalState.Push(State.Stopped);
	}


}
