/*
 * Makes the camera follow the player every physics step through a spring with a dead zone, and
 * covers zone changes with a screen fade. Some system messages from the MessageBus start a
 * coroutine that covers the screen with the transition, publishes a follow-up message while it is
 * covered, waits lightSpeedWhiteoutTime, then plays the transition back. SmoothAttach reattaches
 * the camera by raising both spring strengths from zero, and FixedUpdate advances them until they
 * reach their configured values.
 */
using Assets.Utilities.MessageBus;
using UnityEngine;
using System.Collections;
using GarnoLin.Infinity.InGame.Player;

namespace GarnoLin.Infinity.InGame.Ui
{
    public class CameraScript : MonoBehaviour
    {
        public bool Attached = true;
        [SerializeField] 
        private bool smoothAttach;
        [SerializeField]
        private float VerticalSpringLength;
        [SerializeField] 
        private float cameraYOffset;
        [SerializeField]
        private float cameraDepth;

        [SerializeField]
        private float HorizontalSpringStrength = 1.0f;
         [SerializeField]
        private float HorizontalSpringLength = 0.25f;

         [SerializeField]
        private float VerticalSpringStrength = 1.0f;
        /// <summary>
        /// Rate per second at which the current spring strengths rise during a smooth attach.
        /// Start and SmoothAttach set these to twice the configured strengths.
        /// </summary>
        private float horizontalSnapSpeed = -1.0f;
        private float verticalSnapSpeed = -1.0f;

        private float currHorizontalSpringStrength;
        private float currVerticalSpringStrength;

        [SerializeField]
        public EMTransition lightSpeedTransition;

        [SerializeField]
        public EMTransition normalTransition;

        [SerializeField]
        private float lightSpeedWhiteoutTime;

        private float lightSpeedWhiteoutStartTime;

        private PlayerController player;

        public void Start()
        {
            // The player is found only once, so FixedUpdate needs a PlayerController to exist when
            // the camera starts.
            player = FindObjectOfType(typeof(PlayerController)) as PlayerController;
            currHorizontalSpringStrength = HorizontalSpringStrength;
            currVerticalSpringStrength = VerticalSpringStrength;
            horizontalSnapSpeed = HorizontalSpringStrength * 2;
            verticalSnapSpeed = VerticalSpringStrength * 2;

            MessageBus.Instance.AddReceiver(
                Message.MessageType.SystemEvent,
                new MessageBus.ProcessMessage(ProcessSystemMessage)
                );
        }

        public void OnDestroy()
        {
            MessageBus.Instance.RemoveReceiver(
                Message.MessageType.SystemEvent,
                new MessageBus.ProcessMessage(ProcessSystemMessage)
                );
        }

        public void FixedUpdate()
        {
            // Time.deltaTime is the fixed step here. With a strength of 1 the snap speed is 2, so
            // the strength rises from 0 to 1 in 0.5 seconds. The ramp ends as soon as either axis
            // passes its target, and that axis is clamped to the target.
            if (smoothAttach)
            {
                currHorizontalSpringStrength += horizontalSnapSpeed * Time.deltaTime;
                currVerticalSpringStrength += verticalSnapSpeed * Time.deltaTime;
                if (currHorizontalSpringStrength > HorizontalSpringStrength)
                {
                    currHorizontalSpringStrength = HorizontalSpringStrength;
                    smoothAttach = false;
                }
                if (currVerticalSpringStrength > VerticalSpringStrength)
                {
                    currVerticalSpringStrength = VerticalSpringStrength;
                    smoothAttach = false;
                }
            }

            if (Attached)
            {
                Vector3 playerPos = player.transform.position;
                float horizontalOffset = transform.position.x - playerPos.x;
                // Adding cameraYOffset makes the camera rest cameraYOffset below the player rather
                // than level with it.
                float verticalOffset = (transform.position.y - playerPos.y) + cameraYOffset;
				
				
				// Dead zone: offsets within plus or minus the spring length count as zero, and
				// beyond that only the excess pulls. With a length of 0.25 and the camera 1.0
				// right of the player, the offset becomes 0.75.
				if (horizontalOffset > HorizontalSpringLength)
                {
                    horizontalOffset = horizontalOffset - HorizontalSpringLength;
                }
				else if(horizontalOffset < -HorizontalSpringLength)
				{
					horizontalOffset = horizontalOffset + HorizontalSpringLength;
				}
				else
				{
					horizontalOffset = 0;
				}
				
				if (verticalOffset > VerticalSpringLength)
                {
                    verticalOffset = verticalOffset - VerticalSpringLength;
                }
				else if(verticalOffset < -VerticalSpringLength)
				{
					verticalOffset = verticalOffset + VerticalSpringLength;
				}
				else
				{
					verticalOffset = 0;
				}

                // The pull grows with the excess. With strength 1, offset 0.75 and a 0.02 second
                // step, the camera moves 0.015 toward the player.
                float x = currHorizontalSpringStrength * horizontalOffset;
                float y = currVerticalSpringStrength * verticalOffset;

                // playerPos is reused as the new position: it keeps the camera's x and y, and z is
                // forced to -cameraDepth on every step.
                playerPos.x = transform.position.x;
                playerPos.y = transform.position.y;
                playerPos.z = -cameraDepth;
                transform.position = playerPos - new Vector3(x * Time.deltaTime, y * Time.deltaTime, 0);
            }
        }

        public void SmoothAttach()
        {
            horizontalSnapSpeed = HorizontalSpringStrength * 2;
            verticalSnapSpeed = VerticalSpringStrength * 2;
            // The strengths restart at 0 so the camera does not jump to the player. Setting
            // Attached means following resumes on the next physics step.
            currHorizontalSpringStrength = 0;
            currVerticalSpringStrength = 0;
            smoothAttach = true;
            Attached = true;
        }

        /// <summary>
        /// Each handled message starts a fade that publishes the next step while the screen is
        /// covered. A finished grow leads to TransitionToLightSpeedMessage, the end of the
        /// light-speed transition out leads to SetUpNewZoneMessage, and a used portal leads to
        /// SetUpPortalExitZoneMessage.
        /// </summary>
        private void ProcessSystemMessage(Message msg)
        {
            if (msg is PlayerGrowCompleteMessage)
            {
                StartCoroutine(NewScreenFadeOutIn(new TransitionToLightSpeedMessage()));
            }
            else if (msg is FinishLightSpeedTransitionOutMessage)
            {
                StartCoroutine(NewScreenFadeOutIn(new SetUpNewZoneMessage()));
            }
            else if(msg is PortalUsedMessage)
            {
                StartCoroutine(NewScreenFadeOutIn(new SetUpPortalExitZoneMessage()));
            }
        }

        private IEnumerator ScreenFadeOutIn(Message msg)
        {
            float duration = lightSpeedTransition.duration;
            lightSpeedTransition.duration = 0.25f;
            lightSpeedTransition.PlayReverse();
            lightSpeedWhiteoutStartTime = Time.time;
            while (Time.time - lightSpeedWhiteoutStartTime < lightSpeedTransition.duration)
            {
                yield return new WaitForEndOfFrame();
            }
            MessageBus.Instance.PublishMessage(msg);
            lightSpeedWhiteoutStartTime = Time.time;
            while (Time.time - lightSpeedWhiteoutStartTime < lightSpeedWhiteoutTime)
            {
                yield return new WaitForEndOfFrame();
            }
            lightSpeedTransition.Play();
            lightSpeedWhiteoutStartTime = Time.time;
            while (Time.time - lightSpeedWhiteoutStartTime < lightSpeedTransition.duration)
            {
                yield return new WaitForEndOfFrame();
            }
            lightSpeedTransition.duration = duration;
        }

        private IEnumerator NewScreenFadeOutIn(Message msg)
        {
            // Both halves of the fade run with a duration of 0.25 seconds. The saved duration is
            // put back at the end.
            float duration = lightSpeedTransition.duration;
            lightSpeedTransition.duration = 0.25f;

            // Reading material gives this renderer its own copy, so the _ColorSw changes do not
            // alter the shared asset.
            Renderer lightSpeedTransitionRenderer = lightSpeedTransition.gameObject.GetComponent<Renderer>();
            lightSpeedTransitionRenderer.material.SetColor("_ColorSw", new Color(0f,0f,0f,0f));
            lightSpeedTransition.Play();
            lightSpeedWhiteoutStartTime = Time.time;
            while (Time.time - lightSpeedWhiteoutStartTime < lightSpeedTransition.duration)
            {
                yield return new WaitForEndOfFrame();
            }
            // This is published only after the full forward play, so the new zone is set up while
            // the screen is covered.
            MessageBus.Instance.PublishMessage(msg);
            lightSpeedWhiteoutStartTime = Time.time;
            while (Time.time - lightSpeedWhiteoutStartTime < lightSpeedWhiteoutTime)
            {
                yield return new WaitForEndOfFrame();
            }

            lightSpeedTransitionRenderer.material.SetColor("_ColorSw", new Color(1f, 1f, 1f, 1f));
            lightSpeedTransition.PlayReverse();
            
            lightSpeedWhiteoutStartTime = Time.time;
            while (Time.time - lightSpeedWhiteoutStartTime < lightSpeedTransition.duration)
            {
                yield return new WaitForEndOfFrame();
            }
            lightSpeedTransition.duration = duration;
        }
    }
}
