/*
 * Shows an upgrade level as a row of diodes: the first Level diodes are lit, the rest are off.
 */
namespace Assets.Scripts.UI.Widgets
{
    using UnityEngine;

    public class LevelBar : MonoBehaviour
    {
        [SerializeField]
        private Diode[] cells = null;

        private int level;

        public int Level
        {
            get { return this.level; }
            set
            {
                this.level = value;
                for (int i = 0; i < this.cells.Length; i++)
                {
                    if (i < value)
                    {
                        this.cells[i].TurnOn();
                    }
                    else
                    {
                        this.cells[i].TurnOff();
                    }
                }
            }
        }
    }
}
