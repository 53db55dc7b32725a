/*
 * Shows a coin count on the tk2dTextMesh of the same object, counting up one coin per frame toward
 * a target. SetCoins and AddCoins change only totalCoins. Update steps currCoins toward that
 * target and redraws, so the text lags while GetCoins already returns the target. Reset zeroes
 * both and redraws immediately.
 */
using UnityEngine;


namespace GarnoLin.Infinity.InGame.Ui
{
    /// <summary>
    /// Update the coin counter text as shown in-game.
    /// Note: doesn't save current coin count anywhere, just manages the UI element.
    /// </summary>
    public class UiCoinScript : MonoBehaviour{
        // reference to our text    
        private tk2dTextMesh mesh;
        private int currCoins = 0;
        private int totalCoins = 0;


        // Set text to zero on init.
        void Start(){
            mesh = GetComponent<tk2dTextMesh>();
            
            mesh.text = "0";
            mesh.Commit();
        }   

        
        /// <summary>
        /// Example: with 3 shown and a target of 6, the next frames show 4, 5, then 6, because the
        /// final gap of 1 is closed by assignment. A target below the shown count is not displayed
        /// until Reset.
        /// </summary>
        void Update(){
            if (totalCoins > currCoins){
                // counting up
                if (totalCoins - currCoins > 1){
                    currCoins++;
                }
                else{
                    currCoins = totalCoins;
                }
                mesh.text = currCoins.ToString();
                mesh.Commit();
            }

        }

        /// <summary>
        /// Sets the current state of the coin counter text.
        /// </summary>
        /// <param name="newScore">New state of the coin counter text.</param>
        public void SetCoins(int newScore){
            totalCoins = newScore;
        }


        /// <summary>
        /// Adds to the current state of the coin counter text.
        /// </summary>
        /// <param name="delta">Amount To Add.</param>
        public void AddCoins(int delta){
            totalCoins += delta;
        }


        // Resets the text coin count and the cached coin count
        internal void Reset(){
            // Zeroing currCoins lets a later, smaller target count up from 0 again.
            currCoins = 0;
            totalCoins = 0;
            mesh.text = currCoins.ToString();
            mesh.Commit();
        }


        /// <summary>
        /// Gets the current coin count on demand. 
        /// </summary>
        /// <returns>Current counted coins.</returns>
        internal int GetCoins(){
            return totalCoins;
        }
    }
}
