/*
 * Keeps a draggable store panel between two local Y limits by checking its position every frame.
 * When the panel reaches or passes a limit while movement that way is still allowed, it is snapped
 * onto the limit and that direction is switched off on the DraggablePanel; once it moves back
 * inside, the direction is switched on again. The permission flags live on DraggablePanel, so its
 * drag code and this component share them.
 */
using Assets.Scripts.UI.Tk2DMods;
using UnityEngine;

namespace Assets.Scripts.UI.Store
{
    /// <summary>
    /// panel边框吧，当panel移出屏幕范围时，无法继续移动。
    /// </summary>
    [RequireComponent(typeof(DraggablePanel))]
    public class PanelBoundaries : MonoBehaviour
    {
        #region VARIABLES

        private DraggablePanel panel;

        [SerializeField]
        private float upperYThreshold = 10f;

        [SerializeField]
        private float lowerYThreshold = -10f;

        #endregion

        #region METHODS

        private static Vector3 ReplaceYValue(Vector3 sample, float val)
        {
            return new Vector3(sample.x, val, sample.z);
        }

        #endregion
        // Use this for initialization
        private void Awake()
        {
            panel = GetComponent<DraggablePanel>();
        }

        // Update is called once per frame
        private void Update()
        {
            // Example: at y = 12 with upward movement allowed, y is set to 10 and upward dragging
            // is blocked; the flag test stops this from repeating every frame.
            if (transform.localPosition.y >= upperYThreshold && panel.UpwardsPermitted)
            {
                transform.localPosition = ReplaceYValue(transform.localPosition, upperYThreshold);
                RestrictUpwardMovement();
            }
            else
            {
                if (transform.localPosition.y < upperYThreshold && !panel.UpwardsPermitted)
                {
                    RestoreUpwardMovement();
                }
            }
            if (transform.localPosition.y <= lowerYThreshold && panel.DownwardsPermitted)
            {
                transform.localPosition = ReplaceYValue(transform.localPosition, lowerYThreshold);
                RestrictDownwardMovement();
            }
            else
            {
                if (transform.localPosition.y > lowerYThreshold && !panel.DownwardsPermitted)
                {
                    RestoreDownwardMovement();
                }
            }

        }

        public void RestrictUpwardMovement()
        {
            panel.UpwardsPermitted = false;
        }

        public void RestoreUpwardMovement()
        {
            panel.UpwardsPermitted = true;
        }

        public void RestrictDownwardMovement()
        {
            panel.DownwardsPermitted = false;
        }

        public void RestoreDownwardMovement()
        {
            panel.DownwardsPermitted = true;
        }
    }
}
