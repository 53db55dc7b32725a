/*
 * Keeps one scene-surviving object that links local player records to online leaderboards and
 * cloud saves, and runs a retrying network reachability test. When the service manager reports a
 * connected player, cloud saves are switched on, the "High Scores" board is requested, and the
 * list of saved games is loaded. The save with the most played time is applied to player and
 * character state if it parses; otherwise it is deleted and the list is reloaded. Each leaderboard
 * value is reconciled one way: if the online value is strictly higher the local field takes it,
 * otherwise the local value is submitted. The network test races a download coroutine against a
 * timer coroutine, and both report through the message bus back into this object, which retries
 * until the configured number of failures. Save, load and delete handlers are added just before
 * each request and removed in their callbacks, so each request expects a single reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Assets.Utilities.MessageBus;
using Assets.Scripts.CloudSave;
using GarnoLin.Infinity.Utilities;

namespace Assets.Scripts.Online {
    /// <summary>
    /// Reached through Instance, which builds its own host object on first use; instance is only
    /// assigned there, so a copy of this component placed some other way is not the one Instance
    /// returns.
    /// </summary>
    public class PersistentGameServices : MonoBehaviour {
        private const string GameObjectName = "Persistent Game Services";
        /// <summary>
        /// URL fetched by the argument-free TestNetwork; any completed reply with at least one byte
        /// and no error counts as online.
        /// </summary>
        private const string TestSiteDefault = "https://play.google.com";
        /// <summary>
        /// Seconds of real time one attempt may take before the timer coroutine reports it as
        /// failed.
        /// </summary>
        private const float TimeOutDefault = 5;
        /// <summary>
        /// Failed attempts allowed before the test publishes an offline result; with 5, attempts
        /// one to four trigger a retry and the fifth reports offline.
        /// </summary>
        private const int ConnectionAttemptsDefault = 5;
        private static PersistentGameServices instance = null;
        /// <summary>
        /// Failures in the current test, reset only by TestNetwork, so calling AttemptConnection
        /// directly continues the previous count.
        /// </summary>
        private int failCount;

        public static PersistentGameServices Instance {
            get {
                if (instance == null)
                    instance = GenerateInstance();
                return instance;
            }
        }

        /// <summary>
        /// Reads the service manager's state directly rather than tracking connect and disconnect
        /// events here.
        /// </summary>
        public static bool IsConnected {
            get {
                return UM_GameServiceManager.Instance.IsConnected;
            }
        }

        /// <summary>
        /// False from Start until a test reports, then holds the last published result.
        /// </summary>
        public bool ConnectionTestResult { get; private set; }
        /// <summary>
        /// True from a player connection until a disconnect, a cancel, or any failed list, save or
        /// delete reply; a loaded save list is only applied while this is true.
        /// </summary>
        public bool CloudSavesOn { get; private set; }
        /// <summary>
        /// Set once a save has been applied or the save list came back empty, and cleared on every
        /// failure path.
        /// </summary>
        public bool SaveGameLoaded { get; private set; }

        /// <summary>
        /// These three hold the TestNetwork arguments so ProcessSystemEvents can retry with the
        /// same site and timeout.
        /// </summary>
        private float timeoutCache;
        private int attemptsCache;
        private string siteCache;
        /// <summary>
        /// Mark which of the two racing coroutines finished first, so the loser neither publishes
        /// nor stops the winner.
        /// </summary>
        private bool connectDone;
        private bool timeoutDone;
        /// <summary>
        /// Kept so StopCoroutine can target the exact running enumerators of the current attempt.
        /// </summary>
        private IEnumerator connect;
        private IEnumerator timeout;
        /// <summary>
        /// Real-time seconds since startup at the last save; the next save adds only the time since
        /// then. It starts at zero, so the first save adds all time since startup.
        /// </summary>
        private long playTimeSaved;

        private static PersistentGameServices GenerateInstance() {
            var gameObject = new GameObject(GameObjectName);
            var returnInstance = gameObject.AddComponent<PersistentGameServices>();
            // Without this the object and its subscriptions would be destroyed on the next scene
            // load.
            DontDestroyOnLoad(gameObject);
            return returnInstance;
        }

        /// <summary>
        /// Subscribing here rather than in Awake means system messages published before this
        /// object's first frame are not received.
        /// </summary>
        void Start() {
            ConnectionTestResult = false;
            MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, this.ProcessSystemEvents);
        }

        void OnDestroy() {
            // Pairs with the subscription in Start so the bus holds no delegate to a destroyed
            // object.
            MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, this.ProcessSystemEvents);
        }

        private void OnEnable() {
            // Added on enable and removed on disable, so while disabled no connection, score or
            // conflict events reach this object.
            UM_GameServiceManager.OnPlayerConnected +=
                OnPlayerConnected;
            UM_GameServiceManager.OnPlayerDisconnected +=
                OnPlayerDisconnected;
            UM_GameServiceManager.ActionScoresListLoaded +=
                OnScoresListLoaded;
            GooglePlaySavedGamesManager.ActionConflict += Conflict;
        }

        private void OnDisable() {
            UM_GameServiceManager.OnPlayerConnected -=
                OnPlayerConnected;
            UM_GameServiceManager.OnPlayerDisconnected -=
                OnPlayerDisconnected;
            UM_GameServiceManager.ActionScoresListLoaded -=
                OnScoresListLoaded;
            GooglePlaySavedGamesManager.ActionConflict -= Conflict;
        }

        private void OnScoresListLoaded(UM_LeaderboardResult res) {
            // Takes the current player's all-time global entry, the same span and collection that
            // ProcessScores requests.
            UM_Score playerScore = res.Leaderboard.GetCurrentPlayerScore(UM_TimeSpan.ALL_TIME, UM_CollectionType.GLOBAL);
            // Routes the entry by board id to the matching reconcile method; ids not listed fall
            // to default and are ignored.
            switch (res.Leaderboard.id) {
                case "High Scores":
                    ProcessHighScore(playerScore.LongScore);
                    break;
                case "Farthest Runs":
                    ProcessFarthestDistance(playerScore.LongScore);
                    break;
                case "Most Coins":
                    ProcessMostCoins(playerScore.LongScore);
                    break;
                case "Most Bugs Killed":
                    ProcessMostBugs(playerScore.LongScore);
                    break;
                case "High Scores - Hero Alpha":
                    ProcessAlex(playerScore.LongScore);
                    break;
                case "High Scores - Hero Bravo":
                    ProcessAlyssa(playerScore.LongScore);
                    break;
                case "High Scores - A.D.A.M.":
                    ProcessAdam(playerScore.LongScore);
                    break;
                case "High Scores - Hero Charlie":
                    ProcessDorvodor(playerScore.LongScore);
                    break;
                case "High Scores - AnToni":
                    ProcessAnToni(playerScore.LongScore);
                    break;
                case "High Scores - Queen Amy":
                    ProcessAmy(playerScore.LongScore);
                    break;
                case "High Scores - Princess Dove":
                    ProcessDove(playerScore.LongScore);
                    break;
                default:
                    return;
            }
        }

        private void ProcessHighScore(long score) {
            // The long score is narrowed to int to compare with the local int field.
            int fromPlayServices = (int)score;
            int local = PlayerState.Instance.HighestScore;

            // Example: online 1200, local 900 sets local to 1200; online 900, local 1200 submits
            // 1200; equal values submit the local value again.
            if (fromPlayServices > local) {
                //! Kind of a hack just to get the score board to update.
                PlayerState.Instance.HighestScore = fromPlayServices;
                // Only this board publishes an update message after raising the local value, so
                // the displayed score refreshes.
                MessageBus.Instance.PublishMessage(new UpdateScoreMessage());
            }
            else {
                UM_GameServiceManager.Instance.SubmitScore("High Scores", local);
            }
        }

        private void ProcessFarthestDistance(long score) {
            int fromPlayServices = (int)score;
            int local = PlayerState.Instance.FarthestDistance;

            // Same rule as the high score, without the update message.
            if (fromPlayServices > local)
                PlayerState.Instance.FarthestDistance = fromPlayServices;
            else
                UM_GameServiceManager.Instance.SubmitScore("Farthest Runs", local);
        }

        private void ProcessMostCoins(long score) {
            int fromPlayServices = (int)score;
            int local = PlayerState.Instance.MostCoinsCollected;

            // Same rule for the coin record.
            if (fromPlayServices > local)
                PlayerState.Instance.MostCoinsCollected = fromPlayServices;
            else
                UM_GameServiceManager.Instance.SubmitScore("Most Coins", local);
        }

        private void ProcessMostBugs(long score) {
            int fromPlayServices = (int)score;
            int local = PlayerState.Instance.MostBugsKilled;

            // Same rule for the bug record.
            if (fromPlayServices > local)
                PlayerState.Instance.MostBugsKilled = fromPlayServices;
            else
                UM_GameServiceManager.Instance.SubmitScore("Most Bugs Killed", local);
        }

        private void ProcessAlex(long score) {
            int fromPlayServices = (int)score;
            int local = PlayerState.Instance.AlexHighScore;

            // Each character method below pairs one PlayerState field with one board name,
            // matching the table in GetCharacterLeaderboardKey.
            if (fromPlayServices > local)
                PlayerState.Instance.AlexHighScore = fromPlayServices;
            else
                UM_GameServiceManager.Instance.SubmitScore("High Scores - Hero Alpha", local);
        }

        private void ProcessAlyssa(long score) {
            int fromPlayServices = (int)score;
            int local = PlayerState.Instance.AlyssaHighScore;

            if (fromPlayServices > local)
                PlayerState.Instance.AlyssaHighScore = fromPlayServices;
            else
                UM_GameServiceManager.Instance.SubmitScore("High Scores - Hero Bravo", local);
        }

        private void ProcessAdam(long score) {
            int fromPlayServices = (int)score;
            int local = PlayerState.Instance.AdamHighScore;

            if (fromPlayServices > local)
                PlayerState.Instance.AdamHighScore = fromPlayServices;
            else
                UM_GameServiceManager.Instance.SubmitScore("High Scores - A.D.A.M.", local);
        }

        private void ProcessDorvodor(long score) {
            int fromPlayServices = (int)score;
            int local = PlayerState.Instance.DorvodorHighScore;

            if (fromPlayServices > local)
                PlayerState.Instance.DorvodorHighScore = fromPlayServices;
            else
                UM_GameServiceManager.Instance.SubmitScore("High Scores - Hero Charlie", local);
        }

        private void ProcessAnToni(long score) {
            int fromPlayServices = (int)score;
            int local = PlayerState.Instance.AnToniHighScore;

            if (fromPlayServices > local)
                PlayerState.Instance.AnToniHighScore = fromPlayServices;
            else
                UM_GameServiceManager.Instance.SubmitScore("High Scores - AnToni", local);
        }

        private void ProcessAmy(long score) {
            int fromPlayServices = (int)score;
            int local = PlayerState.Instance.AmyHighScore;

            if (fromPlayServices > local)
                PlayerState.Instance.AmyHighScore = fromPlayServices;
            else
                UM_GameServiceManager.Instance.SubmitScore("High Scores - Queen Amy", local);
        }

        private void ProcessDove(long score) {
            int fromPlayServices = (int)score;
            int local = PlayerState.Instance.DoveHighScore;

            if (fromPlayServices > local)
                PlayerState.Instance.DoveHighScore = fromPlayServices;
            else
                UM_GameServiceManager.Instance.SubmitScore("High Scores - Princess Dove", local);
        }

        public void Connect() {
            UM_GameServiceManager.Instance.Connect();
        }

        /// <summary>
        /// Handles both the final test result and each single attempt result; the bus delivers both
        /// kinds here because this object both publishes and receives them.
        /// </summary>
        private void ProcessSystemEvents(Message msg) {
            if (msg is ConnectionTestResultMessage) {
                // A test result, including one this object published below, simply overwrites the
                // stored flag.
                this.ConnectionTestResult = (msg as ConnectionTestResultMessage).IsOnline;
            }
            else if (msg is ConnectionAttemptResultMessage) {
                bool isOnline = (msg as ConnectionStateMessage).IsOnline;
                if (isOnline) {
                    // One success ends the test at once, whatever failCount is.
                    this.ConnectionTestResult = true;
                    MessageBus.Instance.PublishMessage(new ConnectionTestResultMessage(true));
                }
                else {
                    failCount++;
                    // Example with attemptsCache 3: failures one and two retry, the third
                    // publishes offline.
                    if (failCount >= attemptsCache) {
                        this.ConnectionTestResult = false;
                        MessageBus.Instance.PublishMessage(new ConnectionTestResultMessage(false));
                    }
                    else {
                        // Retries with the cached site and timeout; AttemptConnection stops any
                        // leftover coroutines first.
                        Instance.AttemptConnection(siteCache, timeoutCache);
                    }
                }
            }
        }

        public void Disconnect() {
            UM_GameServiceManager.Instance.Disconnect();
        }

        public void OpenLeaderboards() {
            UM_GameServiceManager.Instance.ShowLeaderBoardsUI();
        }

        public void SubmitScores() {
            // The work runs as a coroutine so the frame waits between submissions are possible.
            StartCoroutine(SubmitScoresHelper());
        }

        public void SubmitAllCharacterScores() {
            StartCoroutine(SubmitAllCharacterScoresHelper());
        }

        /// <summary>
        /// Submits each character's best score with five frames between calls, one request at a
        /// time; zero scores are skipped by SubmitCharacterScore.
        /// </summary>
        private IEnumerator SubmitAllCharacterScoresHelper() {
            int frameWait = 5;
            this.SubmitCharacterScore("Alex", PlayerState.Instance.AlexHighScore);
            for (int i = 0; i < frameWait; i++)
                yield return new WaitForEndOfFrame();
            this.SubmitCharacterScore("Alyssa", PlayerState.Instance.AlyssaHighScore);
            for (int i = 0; i < frameWait; i++)
                yield return new WaitForEndOfFrame();
            this.SubmitCharacterScore("Adam", PlayerState.Instance.AdamHighScore);
            for (int i = 0; i < frameWait; i++)
                yield return new WaitForEndOfFrame();
            this.SubmitCharacterScore("Dorvodor", PlayerState.Instance.DorvodorHighScore);
            for (int i = 0; i < frameWait; i++)
                yield return new WaitForEndOfFrame();
            this.SubmitCharacterScore("Antoni", PlayerState.Instance.AnToniHighScore);
            for (int i = 0; i < frameWait; i++)
                yield return new WaitForEndOfFrame();
            this.SubmitCharacterScore("QueenAmy", PlayerState.Instance.AmyHighScore);
            for (int i = 0; i < frameWait; i++)
                yield return new WaitForEndOfFrame();
            this.SubmitCharacterScore("PrincessDove", PlayerState.Instance.DoveHighScore);
        }

        private IEnumerator SubmitScoresHelper() {
            int frameWait = 5;
            // The selected key must be one of the names in GetCharacterLeaderboardKey, or the
            // board key comes back empty.
            this.SubmitCharacterScore(CharacterState.Instance.SelectedCharacterKey, PlayerState.Instance.CurrentCharacterHighScore);
            for (int i = 0; i < frameWait; i++)
                yield return new WaitForEndOfFrame();
            // The four global boards follow, again five frames apart.
            UM_GameServiceManager.Instance.SubmitScore("High Scores", PlayerState.Instance.HighestScore);
            for (int i = 0; i < frameWait; i++)
                yield return new WaitForEndOfFrame();
            UM_GameServiceManager.Instance.SubmitScore("Farthest Runs", PlayerState.Instance.FarthestDistance);
            for (int i = 0; i < frameWait; i++)
                yield return new WaitForEndOfFrame();
            UM_GameServiceManager.Instance.SubmitScore("Most Bugs Killed", PlayerState.Instance.MostBugsKilled);
            for (int i = 0; i < frameWait; i++)
                yield return new WaitForEndOfFrame();
            UM_GameServiceManager.Instance.SubmitScore("Most Coins", PlayerState.Instance.MostCoinsCollected);
        }

        public void SubmitCharacterScore(string character, int score) {
            // A zero score is never submitted, so characters never played send nothing.
            if (score == 0) {
                return;
            }
            // A name not in the table yields an empty string, which is passed on unchanged.
            string leaderboardKey = GetCharacterLeaderboardKey(character);
            UM_GameServiceManager.Instance.SubmitScore(leaderboardKey, score);
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "Antoni" maps but "AnToni" does not.
        /// </summary>
        private string GetCharacterLeaderboardKey(string characterName) {
            string returnValue = string.Empty;
            switch (characterName) {
                case "Alex":
                    returnValue = "High Scores - Hero Alpha";
                    break;
                case "Alyssa":
                    returnValue = "High Scores - Hero Bravo";
                    break;
                case "Adam":
                    returnValue = "High Scores - A.D.A.M.";
                    break;
                case "Dorvodor":
                    returnValue = "High Scores - Hero Charlie";
                    break;
                case "Antoni":
                    returnValue = "High Scores - AnToni";
                    break;
                case "QueenAmy":
                    returnValue = "High Scores - Queen Amy";
                    break;
                case "PrincessDove":
                    returnValue = "High Scores - Princess Dove";
                    break;
            }
            return returnValue;
        }

        public void TestNetwork() {
            // Uses the default timeout, attempt count and test site.
            TestNetwork(TimeOutDefault, ConnectionAttemptsDefault, TestSiteDefault);
        }

        public void TestNetwork(float timeout, int connectionAttempts, string testUrl) {
            // Starting a test resets the failure count and caches the arguments that retries
            // reuse.
            failCount = 0;
            this.timeoutCache = timeout;
            this.attemptsCache = connectionAttempts;
            this.siteCache = testUrl;
            AttemptConnection(testUrl, timeout);
        }

        /// <summary>
        /// Starts one attempt as two racing coroutines, a download and a timer; whichever finishes
        /// first stops the other and publishes the attempt result.
        /// </summary>
        public void AttemptConnection(string destination, float timeout) {
            //We don't need to store the repeated coroutines, but we do since we're using a singleton
            //pattern
            if (connect != null) {
                // Stopping the previous pair first keeps an old attempt from publishing into a new
                // test.
                StopCoroutine(connect);
            }
            if (this.timeout != null) {
                StopCoroutine(this.timeout);
            }
            //Reset the container variables. Keep in mind that because of the timout behaviour, the timeout will
            //get knocked to false from his co-routine if it finishes before the other.
            timeoutDone = false;
            // Both flags must be cleared before the new coroutines start, or a stale true would
            // make the new pair skip their work.
            connectDone = false;

            // Kept in fields so either coroutine and AbortNetworkTest can stop them.
            connect = ConnectToTestSite(destination);
            this.timeout = TimeOutConnectTest(timeout);

            StartCoroutine(connect);
            StartCoroutine(this.timeout);
        }

        private IEnumerator ConnectToTestSite(string url) {
            WWW www = new WWW(url);
            // Suspends until the request completes, successfully or not.
            yield return www;

            //If we've already timed out, just stop this.
            if (!timeoutDone) {
                // Marks the download as the winner so the timer, if it later wakes, does not
                // publish a second result.
                connectDone = true;
                //If we get through the yield and connect is no longer null,
                //kill the other instance. Otherwise, just end.
                StopCoroutine(timeout);
            }
            else {
                // The timer already published a failure, so this coroutine ends without a message.
                yield break;
            }

            Message msg = null;
            //Control flow
            if (www.isDone && www.bytesDownloaded > 0 && www.error == null) {
                // A completed request with an empty body also counts as a failure.
                msg = new ConnectionAttemptResultMessage(true);
            }
            else {
                msg = new ConnectionAttemptResultMessage(false);
            }

            // Delivered to ProcessSystemEvents, which ends the test or retries.
            MessageBus.Instance.PublishMessage(msg);
        }

        private IEnumerator TimeOutConnectTest(float seconds) {
            // Uses real time so a paused or scaled game clock does not stretch the timeout; at
            // 12.0 s with 5 s the deadline is 17.0 s.
            float threshold = Time.realtimeSinceStartup + seconds;
            while (threshold > Time.realtimeSinceStartup) {
                // Checks the deadline once per frame.
                yield return null;
            }

            // If the download already finished, the timer ends quietly.
            if (!connectDone) {
                timeoutDone = true;
                // Stops the download before publishing so it cannot report a late success for this
                // attempt.
                StopCoroutine(connect);
                MessageBus.Instance.PublishMessage(new ConnectionAttemptResultMessage(false));
            }
        }

        /// <summary>
        /// Stops both coroutines without publishing, so ConnectionTestResult keeps its previous
        /// value and failCount is left as is.
        /// </summary>
        public void AbortNetworkTest() {
            if (connect != null) {
                StopCoroutine(connect);
            }
            if (timeout != null) {
                StopCoroutine(timeout);
            }
        }

        public void LoadGameSaves() {
            // The handler removes itself when the reply arrives, so each call expects one reply.
            GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += AvailableSavedGamesLoaded;
            GooglePlaySavedGamesManager.Instance.LoadAvailableSavedGames();
        }

        public void CancelLoadingGameSaves() {
            // A list reply still pending afterwards takes the failure branch of
            // AvailableSavedGamesLoaded, which publishes the finished message.
            this.CloudSavesOn = false;
            this.SaveGameLoaded = false;
        }

        /// <summary>
        /// Resolves a snapshot conflict by preferring the snapshot with more played time if its
        /// data parses, then the other one, then the local snapshot.
        /// </summary>
        private void Conflict(GP_SnapshotConflict result) {
            GP_Snapshot local = result.Snapshot;
            GP_Snapshot remote = result.ConflictingSnapshot;

            // Remote wins only with strictly more played time; on a tie the local snapshot is
            // treated as newer.
            GP_Snapshot newer = remote.meta.TotalPlayedTime > local.meta.TotalPlayedTime ? remote : local;
            GP_Snapshot older = newer == local ? remote : local;

            bool newerValid = DataIsValid(newer.stringData);
            bool olderValid = DataIsValid(older.stringData);

            if (newerValid) {
                result.Resolve(newer);
            }
            else if (olderValid) {
                result.Resolve(older);
            }
            else {
                // When neither snapshot parses, the local snapshot is kept.
                result.Resolve(result.Snapshot);
            }
        }

        private void AvailableSavedGamesLoaded(GooglePlayResult result) {
            // Unsubscribed first so every path below leaves no handler behind.
            GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= AvailableSavedGamesLoaded;
            if (result.isSuccess && this.CloudSavesOn) {
                //This is an unsafe method call if the call failed (i.e., if result.isSuccess
                //were False). We check this in the conditional.
                if (GooglePlaySavedGamesManager.Instance.AvailableGameSaves.Count == 0) {
                    // An empty list counts as loaded, since there is nothing to apply.
                    this.SaveGameLoaded = true;
                    MessageBus.Instance.PublishMessage(new SaveGamesFinishedMessage());
                }
                else {
                    // The finished message for this path is published by GameSaveLoaded or
                    // GameSaveRemoved.
                    LoadLatestValidSave();
                }
            }
            else {
                // Reached on a failed request or when cloud saves were switched off while waiting.
                this.CloudSavesOn = false;
                this.SaveGameLoaded = false;
                MessageBus.Instance.PublishMessage(new SaveGamesFinishedMessage());
                Debug.Log("ADB - ERROR - SAVE GAMES LOAD FAILED");
            }
        }

        /// <summary>
        /// This method saves the current game state to Google Play Services
        /// via Unity Native Plugins.
        /// </summary>
        public void SaveGame() {
            StartCoroutine(SaveGameHelper());
        }

        /// <summary>
        /// The body contains no yield before yield break, so it runs to the end within the
        /// StartCoroutine call.
        /// </summary>
        private IEnumerator SaveGameHelper() {
            //Name the file using our custom save counter
            string saveName = "agi_save_" + SystemState.Instance.SaveCount;
            // The counter advances after naming, so save N is followed by save N+1; ApplyData
            // later sets it to one past the number parsed from the loaded title.
            SystemState.Instance.SaveCount++;

            Texture2D icon = Texture2D.blackTexture;
            // The description uses the device's local clock.
            string description = "Progress saved on " + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss");

            #region Save Data Setup
            //Parse out all of the data
            string data = GrabSaveData();

            // Example: stored 3600, realtime 500, last save at 200 gives 3600 + 500 - 200 = 3900,
            // and the marker moves to 500; casts drop fractional seconds.
            long playTime = SystemState.Instance.PlayTime + (long)Time.realtimeSinceStartup - this.playTimeSaved;
            this.playTimeSaved = (long)Time.realtimeSinceStartup;
            SystemState.Instance.PlayTime = playTime;
            #endregion

            //Kick off the saving routines
            GooglePlaySavedGamesManager.ActionGameSaveResult += GameSaveResult;
            // Subscribed just before the request; GameSaveResult removes itself when the reply
            // comes.
            GooglePlaySavedGamesManager.Instance.CreateNewSnapshot(saveName, description, icon, data, playTime);
            yield break;
        }

        /// <summary>
        /// Builds the save record and encodes it; DataIsValid and ApplyData parse the same format
        /// on load.
        /// </summary>
        private string GrabSaveData() {
            //Parse out all of the initial data
            return CloudSaveParser.EncodeGlobalSaveData(
                new GlobalSaveData() {
                    //Non-character related data
                    Wallet = PlayerState.Instance.CoinsInBank,
                    BombCount = CharacterState.Instance.BombCount,
                    //Character related data
                    CharacterInfo = GetCharacters()
                }
            );
        }

        private CharacterSaveData[] GetCharacters() {
            List<CharacterSaveData> characterData = new List<CharacterSaveData>();
            // GetCharacter switches the selected character to read its per-character values, so
            // the current selection is saved here and restored below.
            string character = CharacterState.Instance.SelectedCharacterKey;
            characterData.Add(GetCharacter("Alex"));
            characterData.Add(GetCharacter("Dorvodor"));
            characterData.Add(GetCharacter("Adam"));
            characterData.Add(GetCharacter("Alyssa"));
            characterData.Add(GetCharacter("QueenAmy"));
            characterData.Add(GetCharacter("Antoni"));
            characterData.Add(GetCharacter("PrincessDove"));
            // Restores the selection changed by the GetCharacter calls above.
            CharacterState.Instance.SelectedCharacterKey = character;

            return characterData.ToArray();
        }

        private CharacterSaveData GetCharacter(string key) {
            CharacterSaveData characterSave = new CharacterSaveData();
            // CharacterState's per-character properties are read after this assignment, so it must
            // come first.
            CharacterState.Instance.SelectedCharacterKey = key;

            characterSave.Name = key;
            // Stored as unlocked, the inverse of CharacterLocked; ApplyData inverts it back.
            characterSave.UnlockState = !CharacterState.Instance.CharacterLocked;
            characterSave.AttackPower = CharacterState.Instance.WeaponPowerLevel;
            characterSave.BombLevel = CharacterState.Instance.BombDamageLevel;
            characterSave.AttackSpeed = CharacterState.Instance.WeaponSpeedLevel;

            return characterSave;
        }

        private void GameSaveResult(GP_SpanshotLoadResult result) {
            // Only a failure changes state; a successful save leaves the flags as they are.
            GooglePlaySavedGamesManager.ActionGameSaveResult -= GameSaveResult;
            Debug.Log("ADB - Snapshot Result Success: " + result.isSuccess);

            if (!result.isSuccess) {
                this.CloudSavesOn = false;
                this.SaveGameLoaded = false;
                MessageBus.Instance.PublishMessage(new SaveGamesFinishedMessage());
            }
        }

        private void LoadLatestValidSave() {
            GP_SnapshotMeta latestSave = null;
            // Keeps the entry with the most played time; on a tie the earlier entry stays. Times
            // 100, 300, 300 pick the second entry.
            for (int i = 0; i < GooglePlaySavedGamesManager.Instance.AvailableGameSaves.Count; i++) {
                GP_SnapshotMeta current = GooglePlaySavedGamesManager.instance.AvailableGameSaves[i];
                if (latestSave == null)
                    latestSave = current;
                else if (latestSave.TotalPlayedTime < current.TotalPlayedTime)
                    latestSave = current;
            }

            // Null only for an empty list, which the caller already handles.
            if (latestSave != null) {
                LoadSavedGame(latestSave);
            }
        }

        /// <summary>
        /// This subscribes to playServices Events and run the onPlayerConnected method
        /// </summary>
        private void OnPlayerConnected() {
            // Must be set before LoadGameSaves, because the list reply is only applied while cloud
            // saves are on.
            this.CloudSavesOn = true;
            ProcessScores();
            LoadGameSaves();
        }

        /// <summary>
        /// POSSIBLE ISSUE - There is an open question here as to whether this method
        /// will run before or after the LoadGameSaves routine. Here, we are assuming that the
        /// LoadGameSaves sequence finishes first - that seems reasonable.
        /// </summary>
        private void ProcessScores() {
            // Requests ten player-centered entries of the "High Scores" board only; the reply
            // arrives in OnScoresListLoaded.
            UM_GameServiceManager.Instance.LoadPlayerCenteredScores("High Scores", 10, UM_TimeSpan.ALL_TIME, UM_CollectionType.GLOBAL);

        }

        private void OnPlayerDisconnected() {
            // A save list arriving after this takes the failure branch.
            this.CloudSavesOn = false;
        }

        /// <summary>
        /// This method loads a specified game save file, if Google Play Services are turned on.
        /// </summary>
        public void LoadSavedGame(GP_SnapshotMeta pick) {
            // Subscribed just before the request; the save is requested by its title.
            GooglePlaySavedGamesManager.ActionGameSaveLoaded += GameSaveLoaded;
            //Having to use a definite pick made things a bit messy - but nothing too bad.
            GooglePlaySavedGamesManager.Instance.LoadSpanshotByName(pick.Title);
        }

        private void GameSaveLoaded(GP_SpanshotLoadResult result) {
            // Removed first so the handler runs once per request.
            GooglePlaySavedGamesManager.ActionGameSaveLoaded -= GameSaveLoaded;

            GP_Snapshot gameData = result.Snapshot;
            // A save that fails to parse is deleted, and GameSaveRemoved reloads the list, so the
            // next save with the most played time is tried, until one parses or the list is empty.
            if (DataIsValid(gameData.stringData)) {
                ApplyData(gameData);
                this.SaveGameLoaded = true;
                MessageBus.Instance.PublishMessage(new SaveGamesFinishedMessage());
            }
            else {
                DeleteSnapshot(gameData);
            }
        }

        private bool DataIsValid(string data) {
            // Null and empty data are rejected without trying to parse.
            if (string.IsNullOrEmpty(data)) {
                return false;
            }

            // Validity means the parser throws nothing; the parsed result is discarded here.
            try {
                CloudSaveParser.ParseGlobalSaveData(data);
                return true;
            }
            catch {
                return false;
            }
        }

        private void ApplyData(GP_Snapshot snapshot) {
            // The save number comes from the snapshot title, the name written by SaveGameHelper.
            int saveCount = CloudSaveParser.ParseSaveCount(snapshot.meta.Title);
            GlobalSaveData data = CloudSaveParser.ParseGlobalSaveData(snapshot.stringData);

            // One past the loaded number so the next save gets a new name.
            SystemState.Instance.SaveCount = saveCount + 1;

            PlayerState.Instance.CoinsInBank = data.Wallet;
            CharacterState.Instance.BombCount = data.BombCount;

            // The per-character fields are written through the selected character, so the
            // selection is saved here and restored after the loop.
            string character = CharacterState.Instance.SelectedCharacterKey;
            for (int i = 0; i < data.CharacterInfo.Length; i++) {
                CharacterState.Instance.SelectedCharacterKey = data.CharacterInfo[i].Name;
                // Converted back from the unlocked flag stored by GetCharacter.
                CharacterState.Instance.CharacterLocked = !data.CharacterInfo[i].UnlockState;
                CharacterState.Instance.WeaponPowerLevel = data.CharacterInfo[i].AttackPower;
                CharacterState.Instance.BombDamageLevel = data.CharacterInfo[i].BombLevel;
                CharacterState.Instance.WeaponSpeedLevel = data.CharacterInfo[i].AttackSpeed;
            }
            // Restores the selection changed by the loop.
            CharacterState.Instance.SelectedCharacterKey = character;
        }

        private void DeleteSnapshot(GP_Snapshot snapshot) {
            // The result handler removes itself when the reply comes.
            GooglePlaySavedGamesManager.ActionGameSaveRemoved += GameSaveRemoved;
            GooglePlaySavedGamesManager.Instance.DeleteSpanshotByName(snapshot.meta.Title);
        }

        private void GameSaveRemoved(GP_DeleteSnapshotResult result) {
            GooglePlaySavedGamesManager.ActionGameSaveRemoved -= GameSaveRemoved;
            if (result.isSuccess) {
                // Reloads the list so LoadLatestValidSave picks among the remaining saves; this
                // continues only while CloudSavesOn is still true.
                LoadGameSaves();
            }
            else {
                // Deletion failed, so cloud saves are turned off and the finished message is sent.
                this.CloudSavesOn = false;
                this.SaveGameLoaded = false;
                MessageBus.Instance.PublishMessage(new SaveGamesFinishedMessage());
            }
        }
    }
}
