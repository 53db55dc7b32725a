/*
 * Forwards zoom and wander requests to the CameraZoom and CameraWander components on targetCam,
 * looking both up once in Start and reusing them afterwards.
 */
using UnityEngine;

    public class CameraReciever : MonoBehaviour {
        public GameObject targetCam;
        private CameraZoom zoomComponent;
        private CameraWander wanderComponent;

        void Start() {
            zoomComponent = targetCam.GetComponent<CameraZoom>();
            wanderComponent = targetCam.GetComponent<CameraWander>();
        }

        public void ZoomIn() {
            zoomComponent.ZoomIn();
        }

        public void RestoreCameraWander()
        {
            wanderComponent.enabled = true;
        }

        /// <summary>
        /// Finishing the zoom re-enables the wander component.
        /// </summary>
        void OnZoomInComplete()
        {
            RestoreCameraWander();
        }
    }
