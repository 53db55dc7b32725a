/*
 * After the inherited delay, sets a level bar's Level to the configured value, 5 by default, one
 * time only.
 */
using Assets.Scripts.UI.Widgets;
using UnityEngine;

namespace Assets.Testing.Automated.IntegrationTests.Scripts
{
    public class SetLevelBar : PropertySetter
    {
        [SerializeField]
        private LevelBar target;
        [SerializeField]
        private int level = 5;

        protected override void FireEvent()
        {
            base.FireEvent();
            target.Level = level;
        }
    }
}
