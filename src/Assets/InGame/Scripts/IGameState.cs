namespace Assets.InGame.Scripts
{
    public abstract class IGameState
    {
        public virtual void TransitionIn()
        {
        }

        public virtual void TransitionOut()
        {
        }

        /// <summary>
        /// The functionals of each state being updated during the "Update()" function
        /// </summary>
        public virtual void Update()
        {
        }

        public Name StateName { get; protected set; }

        public enum Name
        {
            BossState, ZoneState, IntroState, ZoneTransitionState
        }
    }
}
