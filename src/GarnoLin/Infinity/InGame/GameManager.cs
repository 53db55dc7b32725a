/*
 * The run's singleton. Holds the zones and the current one, the scroll speed and its increase,
 * the distance, score, bugs killed and coins collected, the level cycle and the difficulty
 * intervals, and the current player and boss. It runs the game state machine: StateTransition
 * runs the old state's TransitionOut and the new one's TransitionIn, and Update runs the current
 * state while the game is running. Messages from the bus count kills and points, start the
 * lightspeed zone transition, pause, continue after death and reset the run.
 */
using System;
using System.Linq;
using Assets.InGame.Scripts;
using Assets.InGame.Scripts.States;
using Assets.Scripts.Game;
using Assets.Scripts.Online;
using Assets.Scripts.QuestSystem;
using Assets.Scripts.UI.Overlays;
using Assets.Utilities;
using Assets.Utilities.MessageBus;
using GarnoLin.Infinity.InGame.Path;
using GarnoLin.Infinity.InGame.Player;
using GarnoLin.Infinity.InGame.Ui;
using GarnoLin.Infinity.Utilities;
using GarnoLin.Infinity.Utilities.SaveMechanics;
using UnityEngine;

namespace GarnoLin.Infinity.InGame
{
    public class GameManager : MonoBehaviour
    {
        public static GameManager Instance { get; private set; }

        /// <summary>
        /// The results of this run have been kept; the overlay may come in again over them.
        /// </summary>
        private bool runRecorded;

        public Zone[] zones;
        public ZoneName startingZoneId;

        /// <summary>
        /// Scroll speed a zone starts with.
        /// </summary>
        public float verticalMoveSpeed = 4f;
        public float scorePerUnitTravelled = 1f;
        public float lightSpeedDuration = 3f;

        /// <summary>
        /// Scroll speed gained per second of play, up to maxMoveSpeed.
        /// </summary>
        [SerializeField]
        private float moveSpeedIncrease = 0.02f;
        [SerializeField]
        private float maxMoveSpeed = 8f;
        [SerializeField]
        private float lightSpeedMoveSpeed = 20f;

        private IGameState currentState;
        private ScoreScript score;
        private UiCoinScript coins;

        /// <summary>
        /// Raised each time the level cycle goes up.
        /// </summary>
        public event Action OnDifficultyIncreased;

        public IGameState CurrentState { get { return currentState; } }
        public Zone CurrentZone { get; set; }
        public float CurrentScrollSpeed { get; set; }
        public float PreLightSpeedSpeed { get; private set; }
        public float DistanceTravelled { get; set; }
        public int TotalDistanceTravelled { get { return (int)DistanceTravelled; } }
        public int CurrentScore { get { return score != null ? score.GetScore() : 0; } }
        public int BugsKilled { get; private set; }
        public int CoinsCollected { get; private set; }
        public int CurrentLevelCycle { get; private set; }
        public int ZonesPastCount { get; private set; }
        public bool IsFirstZone { get { return ZonesPastCount == 0; } }
        public bool GameIsRunning { get; private set; }

        public PlayerToken CurrentPlayer
        {
            get
            {
                switch (CharacterState.Instance.SelectedCharacterKey)
                {
                    case CharacterKeys.Alyssa: return PlayerToken.Alyssa;
                    case CharacterKeys.Adam: return PlayerToken.Adam;
                    case CharacterKeys.Dorvodor: return PlayerToken.Dorvodor;
                    case CharacterKeys.Antoni: return PlayerToken.AnToni;
                    case CharacterKeys.QueenAmy: return PlayerToken.Amy;
                    case CharacterKeys.PrincessDove: return PlayerToken.Dove;
                    default: return PlayerToken.Alex;
                }
            }
        }

        public BossToken CurrentBoss { get { return CurrentZone.BossName; } }

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            score = FindObjectOfType<ScoreScript>();
            coins = FindObjectOfType<UiCoinScript>();
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemMessage);
            MessageBus.Instance.AddReceiver(Message.MessageType.NpcEvent, ProcessNpcMessage);
            MessageBus.Instance.AddReceiver(Message.MessageType.PlayerEvent, ProcessPlayerMessage);
            GameIsRunning = true;
            WorldState.Instance.ActNumber = 1;
            StateTransition(new NewGameEntranceState());
        }

        private void OnDestroy()
        {
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemMessage);
            MessageBus.Instance.RemoveReceiver(Message.MessageType.NpcEvent, ProcessNpcMessage);
            MessageBus.Instance.RemoveReceiver(Message.MessageType.PlayerEvent, ProcessPlayerMessage);
            if (Instance == this)
            {
                Time.timeScale = 1f;
                Instance = null;
                // The pools hold this run's objects, so the next run registers its own.
                Utilities.GameObjectManager.Instance.Reset();
            }
        }

        private void Update()
        {
            if (GameIsRunning && currentState != null)
            {
                currentState.Update();
            }
        }

        public void StateTransition(IGameState next)
        {
            Logger.Log("GameManager", "StateTransition", (currentState == null ? "none" : currentState.GetType().Name) + " -> " + next.GetType().Name, Logger.Level.Verbose);
            if (currentState != null)
            {
                currentState.TransitionOut();
            }
            currentState = next;
            currentState.TransitionIn();
        }

        /// <summary>
        /// Counts the acts (zones) played in the episode; the world's act number is the one the
        /// next zone banner shows.
        /// </summary>
        public void NextAct()
        {
            int acts = PlayerPrefs.GetInt("ActCount", 0) + 1;
            PlayerPrefs.SetInt("ActCount", acts);
            WorldState.Instance.ActNumber = acts + 1;
        }

        public void IncreaseMoveSpeed()
        {
            CurrentScrollSpeed = Mathf.Min(CurrentScrollSpeed + moveSpeedIncrease * Time.deltaTime, maxMoveSpeed);
        }

        public void UpdatePlayerMoveSpeed()
        {
            PlayerController.Instance.VerticalMoveSpeed = CurrentScrollSpeed;
        }

        /// <summary>
        /// Keeps DifficultyManager.NumberOfPreloadedIntervals intervals queued ahead of the player;
        /// increasing lets the new intervals grow harder, otherwise they repeat the last level.
        /// </summary>
        public void UpdateDifficultyIntervals(bool increasing)
        {
            DifficultyManager.Instance.UpdateIntervals(DistanceTravelled, increasing);
        }

        public void PlayerDeath(CauseOfDeath cause)
        {
            if (!GameIsRunning)
            {
                return;
            }
            Logger.Log("GameManager", "PlayerDeath", "Player died: " + cause, Logger.Level.Verbose);
            GameIsRunning = false;
            PlayerController.Instance.Die(cause);
            MessageBus.Instance.PublishMessage(new PlayerDiedMessage());
            MessageBus.Instance.PublishMessage(new CaptureScreenshotMessage());
            MessageBus.Instance.PublishMessage(new UpdateChoreographyMessage(OverlayType.Continue));
        }

        /// <summary>
        /// A coin picked up by the player.
        /// </summary>
        public void CoinCollected()
        {
            CoinsCollected++;
            if (coins != null)
            {
                coins.AddCoins(1);
            }
        }

        private void AddScore(int points)
        {
            if (score != null)
            {
                score.AddScore(points);
            }
        }

        private void ProcessNpcMessage(Message msg)
        {
            if (msg is NpcDeathMessage)
            {
                var death = msg as NpcDeathMessage;
                if (death.WorthPoints)
                {
                    BugsKilled++;
                    AddScore(death.Npc.CurrWorth);
                }
            }
            else if (msg is EnemyPointsMessage)
            {
                AddScore((msg as EnemyPointsMessage).Points);
            }
            else if (msg is BossDeathMessage)
            {
                AddScore((msg as BossDeathMessage).Points);
            }
        }

        private void ProcessPlayerMessage(Message msg)
        {
        }

        private void ProcessSystemMessage(Message msg)
        {
            if (msg is TransitionToLightSpeedMessage)
            {
                PreLightSpeedSpeed = CurrentScrollSpeed;
                CurrentScrollSpeed = lightSpeedMoveSpeed;
                StateTransition(new ZoneTransitionState());
                ZonesPastCount++;
            }
            else if (msg is DisplayNextZoneBannerMessage)
            {
                MessageBus.Instance.PublishMessage(new ShowZoneBannerMessage(CurrentZone.Name));
                MessageBus.Instance.PublishMessage(new PlayerShrinkMessage());
            }
            else if (msg is SetUpPortalExitZoneMessage)
            {
                CurrentZone = zones.First(z => z.Id == CurrentZone.nextZoneId);
                ZonesPastCount++;
                PathController.Instance.SetSegments(CurrentZone.pathSegments);
                PathController.Instance.Reset();
                StateTransition(new GamePlayState(true));
                MessageBus.Instance.PublishMessage(new ShowZoneBannerMessage(CurrentZone.Name));
                MessageBus.Instance.PublishMessage(new StartBackAttackTrackingMessage());
            }
            else if (msg is PauseMessage)
            {
                Time.timeScale = (msg as PauseMessage).StartPause ? 0f : 1f;
            }
            else if (msg is ContinueMessage)
            {
                if ((msg as ContinueMessage).WillContinue)
                {
                    GameIsRunning = true;
                    PlayerController.Instance.Resume();
                    MessageBus.Instance.PublishMessage(new ContinueAfterDeathMessage());
                }
            }
            else if (msg is TransitionInDoneMessage && (msg as TransitionInDoneMessage).Type == OverlayType.GameOver)
            {
                RecordRun();
            }
            else if (msg is RetryMessage)
            {
                ResetRun();
            }
            else if (msg is QuitGameMessage)
            {
                Time.timeScale = 1f;
                Application.LoadLevel("MainMenu");
            }
        }

        /// <summary>
        /// Called by DifficultyManager when the player passes a difficulty interval while the
        /// difficulty is increasing.
        /// </summary>
        public void IncreaseLevelCycle()
        {
            CurrentLevelCycle++;
            if (OnDifficultyIncreased != null)
            {
                OnDifficultyIncreased();
            }
            MessageBus.Instance.PublishMessage(new LevelCycleDifficultyIncrementedMessage());
        }

        /// <summary>
        /// The run is over and its results show: the coins are banked, the records kept (they only rise), the points and
        /// distance count towards their quests, a beaten high score is announced, the scores go to the leaderboards and
        /// an ad may come.
        /// </summary>
        private void RecordRun()
        {
            if (runRecorded)
            {
                return;
            }
            runRecorded = true;
            var records = PlayerState.Instance;
            bool newHighScore = CurrentScore > records.HighestScore;
            records.CoinsInBank += records.DoubleCoins ? CoinsCollected * 2 : CoinsCollected;
            records.HighestScore = CurrentScore;
            records.CurrentCharacterHighScore = CurrentScore;
            records.FarthestDistance = (int)DistanceTravelled;
            records.MostBugsKilled = BugsKilled;
            records.MostCoinsCollected = CoinsCollected;
            records.TotalCoinsCollected += CoinsCollected;
            records.TotalEnemiesKilled += BugsKilled;
            records.TotalDistance += (long)DistanceTravelled;
            // A play counts down the plays the rate prompt waits (SystemState keeps it at 0 or more).
            SystemState.Instance.RatingPlaysCount--;
            MessageBus.Instance.PublishMessage(new QuestTokenMessage(QuestType.PointsQuest, CurrentScore));
            MessageBus.Instance.PublishMessage(new QuestTokenMessage(QuestType.DistanceQuest, TotalDistanceTravelled));
            if (newHighScore)
            {
                MessageBus.Instance.PublishMessage(new NewHighScoreMessage());
            }
            PersistentGameServices.Instance.SubmitScores();
            // Each run counts towards the next ad between runs, unless ads were bought off.
            var ads = AdvertisementServices.Instance;
            SystemState.Instance.AdCount++;
            if (SystemState.Instance.AdCount >= SystemState.Instance.AdCountThreshold && !records.NoAds && (ads.IsVungleAdReady || ads.IsUnityAdReady))
            {
                if (ads.IsVungleAdReady) ads.PlayVungleAd(); else ads.PlayUnityAd();
                SystemState.Instance.AdCount = 0;
            }
        }

        /// <summary>
        /// Starts the run again from the entrance, with every count at zero.
        /// </summary>
        private void ResetRun()
        {
            runRecorded = false;
            Time.timeScale = 1f;
            DistanceTravelled = 0f;
            BugsKilled = 0;
            CoinsCollected = 0;
            CurrentLevelCycle = 0;
            ZonesPastCount = 0;
            if (score != null) score.Reset();
            if (coins != null) coins.Reset();
            DifficultyManager.Instance.Reset();
            MessageBus.Instance.PublishMessage(new GameResetMessage(
                GameResetMessage.Systems.Enemy | GameResetMessage.Systems.Path | GameResetMessage.Systems.Player
                | GameResetMessage.Systems.Coin | GameResetMessage.Systems.PowerUp));
            MessageBus.Instance.PublishMessage(new ResetGameMessage());
            GameIsRunning = true;
            PlayerController.Instance.ResetPlayer();
            WorldState.Instance.ActNumber = 1;
            StateTransition(new NewGameEntranceState());
        }
    }
}
