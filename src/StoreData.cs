/*
 * Shows the player's lifetime statistics on 2D Toolkit text meshes by counting each one up from
 * zero. Start copies the figures from PlayerState and calls StartCounting, which turns each target
 * into a per-second speed and records the start time. Update then raises every displayed value by
 * its speed, caps it at its target and writes the whole number, until totalCountTime seconds of
 * unscaled time have passed.
 */
using GarnoLin.Infinity.Utilities;
using UnityEngine;

public class StoreData : MonoBehaviour {
    public tk2dTextMesh score;
    public tk2dTextMesh bugs;
    public tk2dTextMesh distance;
    public tk2dTextMesh highestDistance;
    public tk2dTextMesh coins;

    [HideInInspector]
    public double totalCoinsCollected;
    /// <summary>
    /// Display counters are kept apart from the targets so that fractional progress builds up
    /// across frames; only their integer part is shown.
    /// </summary>
    private double totalCoinsDisp;
    [HideInInspector]
    public int totalBugsKilled;
    private float totalBugsDisp;
    [HideInInspector]
    public int totalDistanceTravelled;
    private float totalDistanceDisp;
    [HideInInspector]
    public int maxDistanceTravelled;
    private float maxDistanceDisp;
    [HideInInspector]
    public int totalScore;
    private float totalScoreDisp;
    private float scoreCountSpeed;
    private float bugsCountSpeed;
    private float distanceCountSpeed;
    private float coinsCountSpeed;
    private float maxDistanceCountSpeed;
    public float totalCountTime=1;
    private bool counting;
    private float startTime;
	void Start () {
        score.text = "0";
        bugs.text = "0";
        distance.text = "0";
        coins.text = "0";
        totalScore = PlayerState.Instance.HighestScore;
        totalBugsKilled = PlayerState.Instance.TotalEnemiesKilled;
        totalDistanceTravelled = (int)PlayerState.Instance.TotalDistance;
        maxDistanceTravelled = PlayerState.Instance.FarthestDistance;
        totalCoinsCollected = PlayerState.Instance.CoinsInBank;

        Debug.Log("totalScore: " + totalScore);
        Debug.Log("totalBugsKilled: " + totalBugsKilled);
        Debug.Log("totalDistanceTravelled: " + totalDistanceTravelled);
        Debug.Log("maxDistanceTravelled: " + maxDistanceTravelled);
        Debug.Log("totalCoinsCollected: " + totalCoinsCollected);

        StartCounting();
	}

    void Update() {
        if(counting) {
            // Unscaled time lets the count run even when Time.timeScale is zero, as on a paused
            // menu.
            totalCoinsDisp += coinsCountSpeed * Time.unscaledDeltaTime;
            // The cap keeps the shown value from passing its target on the last frames.
            if(totalCoinsDisp > totalCoinsCollected) {
                totalCoinsDisp = totalCoinsCollected;
            }
            
            totalBugsDisp += bugsCountSpeed * Time.unscaledDeltaTime;
            if(totalBugsDisp > totalBugsKilled) {
                totalBugsDisp = totalBugsKilled;
            }

            totalDistanceDisp += distanceCountSpeed * Time.unscaledDeltaTime;
            if(totalDistanceDisp > totalDistanceTravelled) {
                totalDistanceDisp = totalDistanceTravelled;
            }

            maxDistanceDisp += maxDistanceCountSpeed * Time.unscaledDeltaTime;
            if(maxDistanceDisp > maxDistanceTravelled) {
                maxDistanceDisp = maxDistanceTravelled;
            }

            totalScoreDisp += scoreCountSpeed * Time.unscaledDeltaTime;
            if(totalScoreDisp > totalScore) {
                totalScoreDisp = totalScore;
            }

            coins.text = ((int)totalCoinsDisp).ToString();
            score.text = ((int)totalScoreDisp).ToString();
            bugs.text = ((int)totalBugsDisp).ToString();
            distance.text = ((int)totalDistanceDisp).ToString();
            highestDistance.text = ((int)maxDistanceDisp).ToString();

            // Each speed is at least its target divided by totalCountTime, so more than
            // totalCountTime seconds of accumulated deltas carry every counter up to its cap, and
            // the last frame shows the exact totals.
            if(Time.unscaledTime - startTime > totalCountTime) {
                counting = false;
            }
        }
    }

    /// <summary>
    /// This is public and can be called again; it does not reset the displayed counters, so a later
    /// call continues from the current values.
    /// </summary>
    public void StartCounting() {
        counting = true;
        // Dividing an int by the float time gives a float speed; for example, a totalScore of 5000
        // over 2 seconds counts 2500 per second.
        scoreCountSpeed = totalScore / totalCountTime;
        bugsCountSpeed = totalBugsKilled / totalCountTime;
        distanceCountSpeed = totalDistanceTravelled / totalCountTime;
        maxDistanceCountSpeed = maxDistanceTravelled / totalCountTime;
        coinsCountSpeed = (float)totalCoinsCollected / totalCountTime;

        // Each speed is raised to at least totalCountTime units per second. With totalCountTime 2
        // and 3 bugs, a speed of 1.5 becomes 2, so the count reaches 3 after 1.5 seconds, before
        // counting stops; zero targets simply stay at their zero cap.
        if(scoreCountSpeed < totalCountTime) {
            scoreCountSpeed = totalCountTime;
        }
        if(bugsCountSpeed < totalCountTime) {
            bugsCountSpeed = totalCountTime;
        }
        if(distanceCountSpeed < totalCountTime) {
            distanceCountSpeed = totalCountTime;
        }
        if(maxDistanceCountSpeed < totalCountTime) {
            maxDistanceCountSpeed = totalCountTime;
        }
        if(coinsCountSpeed < totalCountTime) {
            coinsCountSpeed = totalCountTime;
        }

        startTime = Time.unscaledTime;
    }
}
