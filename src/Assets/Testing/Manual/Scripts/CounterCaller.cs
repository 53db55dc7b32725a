/*
 * Gives a public method that starts the target LinearTimedCounter from startValue to finishValue
 * over time, passing the inspector values unchanged.
 */
using Assets.Scripts.UI.Widgets;
using UnityEngine;

namespace Assets.Testing.Manual.Scripts
{
    public class CounterCaller : MonoBehaviour
    {
        [SerializeField]
        private LinearTimedCounter target;
        [SerializeField]
        private int startValue;
        [SerializeField]
        private int finishValue = 100;
        [SerializeField]
        private float time = 2;

        public void StartCounting()
        {
            // With the defaults, this counts from 0 to 100 with a time argument of 2.
            target.StartCounting(startValue, finishValue, time);
        }
    }
}
