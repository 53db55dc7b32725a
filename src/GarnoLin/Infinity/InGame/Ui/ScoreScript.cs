/*
 * Displays a score on the tk2dTextMesh of the same object. SetScore and AddScore change only
 * totalScore. On the next frame, Update copies it into currScore and redraws, but only when the
 * total has risen above what is shown. Reset clears both and redraws at once. GetScore returns the
 * total, which can be one frame ahead of the text.
 */
using UnityEngine;
using Assets.Utilities.MessageBus;

namespace GarnoLin.Infinity.InGame.Ui{
    /// <summary>
    /// Update the score text as shown in-game.
    /// Note: doesn't save current score anywhere, just manages the gui element.
    /// </summary>
    public class ScoreScript : MonoBehaviour{        
        // reference to our text    
        private tk2dTextMesh mesh;
        private int currScore = 0;
        private int totalScore = 0;


        // Set text to zero on init.
        void Start(){
            mesh = GetComponent<tk2dTextMesh>();
            mesh.text = "0";
            mesh.Commit();
        }   

        
        /// <summary>
        /// Only an increase redraws. For example, SetScore(50) while 80 is shown leaves 80 on
        /// screen until Reset zeroes currScore.
        /// </summary>
        void Update(){
            if (totalScore > currScore){
                currScore = totalScore;
                mesh.text = currScore.ToString();
                mesh.Commit();
            }
        }


        /// <summary>
        /// Sets the current state of the score.
        /// </summary>
        /// <param name="newScore">New score.</param>
        public void SetScore(int newScore){
            totalScore = newScore;
        }


        /// <summary>
        /// Adds to the current state of the score.
        /// </summary>
        /// <param name="delta">Amount To Add.</param>
        public void AddScore(int delta){
            totalScore += delta;
        }


        // Resets the text score and the cached score
        internal void Reset(){
            currScore = 0;
            totalScore = 0;
            mesh.text = currScore.ToString();
            mesh.Commit();
        }


        /// <summary>
        /// Gets the player's total score on demand.
        /// </summary>
        /// <returns>Player's total score.</returns>
        internal int GetScore(){
            return totalScore;
        }
    }
}
