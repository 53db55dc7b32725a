/*
 * Boss intro overlay: the controller fills it from a ShowBossComicMessage with a player and a boss
 * portrait, and as soon as its own entrance finishes it transitions out again, so it stays up only
 * for its entrance and exit clips. A RetryMessage sends it through Return instead. Each player
 * token and each boss token maps to a fixed sprite name.
 */
using UnityEngine;
using Assets.Utilities.MessageBus;
using Assets.Scripts.Game;

namespace Assets.Scripts.UI.Overlays
{
	public class BossComicOverlay : OverlayBase
	{
        /// <summary>
        /// Sprite names passed to tk2dSprite.SetSprite, which looks them up by name in the sprite's
        /// collection, so they must match names there.
        /// </summary>
        private const string AlexPortrait = "vsb02";
        private const string AlyssaPortrait = "vsb07";
        private const string AdamPortrait = "vsb08";
        private const string DorvodorPortrait = "vsb03";
        private const string AnToniPortrait = "vsb04";
        private const string AmyPortrait = "vsb05";
        private const string DovePortrait = "vsb06";
        
        private const string JetpackPortrait = "vsb10";
        private const string MosqulaPortrait = "vsb11";
        private const string SilverfishPortrait = "vsb12";
        private const string MousePortrait = "vsb13";
        private const string FalseQueenPortrait = "vsb14";
        private const string GooPortrait = "vsb15";
        
        /// <summary>
        /// Clip names handed to OverlayBase through the two overrides below for the entrance and
        /// exit animations.
        /// </summary>
        private const string EntranceClip = "BossComic_OL_Entrance";
        private const string ExitClip = "BossComic_OL_Exit";
        
        protected override string EntranceClipName { get { return EntranceClip; } }
        protected override string ExitClipName { get { return ExitClip; } }

        [SerializeField]
        private tk2dSprite playerPortrait;
        [SerializeField]
        private tk2dSprite bossPortrait;

        /// <summary>
        /// TypeOfOverlay is set after base.Awake so it replaces whatever the base assigns, and
        /// before Start so components reading it in Start, such as DestroyOLOnTransitionOut, see
        /// BossComic.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            TypeOfOverlay = OverlayType.BossComic;
        }
		
		void Start()
		{
			MessageBus.Instance.AddReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
		}
		
		void OnDestroy()
		{
			MessageBus.Instance.RemoveReceiver(Message.MessageType.SystemEvent, ProcessSystemEvents);
		}
		
		private void ProcessSystemEvents(Message msg)
		{
			if (msg is TransitionInDoneMessage)
			{
				// Entrances of other overlays are ignored; only this overlay's own finished
				// entrance starts its exit.
				if ((msg as TransitionInDoneMessage).Type == TypeOfOverlay)
                {
                    TransitionOut();
                }
			}
		    else if (msg is RetryMessage)
		    {
		        Return();
		    }
		}

        public void SetBossDataWithMessage(ShowBossComicMessage message)
        {
            SetCharacterPortrait(message.Player);
            SetBossPortrait(message.Boss);
        }

        private void SetCharacterPortrait(PlayerToken p)
        {
            // A token with no case here leaves the previous player sprite in place.
            switch (p)
            {
            case PlayerToken.Alex:
                playerPortrait.SetSprite(AlexPortrait);
                break;
            case PlayerToken.Alyssa:
                playerPortrait.SetSprite(AlyssaPortrait);
                break;
            case PlayerToken.Adam:
                playerPortrait.SetSprite(AdamPortrait);
                break;
            case PlayerToken.Dorvodor:
                playerPortrait.SetSprite(DorvodorPortrait);
                break;
            case PlayerToken.AnToni:
                playerPortrait.SetSprite(AnToniPortrait);
                break;
            case PlayerToken.Amy:
                playerPortrait.SetSprite(AmyPortrait);
                break;
            case PlayerToken.Dove:
                playerPortrait.SetSprite(DovePortrait);
                break;
            }
        }

        private void SetBossPortrait(BossToken b)
        {
            // Likewise, an unlisted boss token keeps whatever boss sprite was shown before.
            switch (b)
            {
            case BossToken.JetpackGeneral:
                bossPortrait.SetSprite(JetpackPortrait);
                break;
            case BossToken.CountMosqula:
                bossPortrait.SetSprite(MosqulaPortrait);
                break;
            case BossToken.Silverfish:
                bossPortrait.SetSprite(SilverfishPortrait);
                break;
            case BossToken.Eskimouse:
                bossPortrait.SetSprite(MousePortrait);
                break;
            case BossToken.FalseQueen:
                bossPortrait.SetSprite(FalseQueenPortrait);
                break;
            case BossToken.KingGoo:
                bossPortrait.SetSprite(GooPortrait);
                break;
            }
        }
	}
}
