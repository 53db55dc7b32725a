/*
 * String constants: seven character names plus two label strings.
 */
namespace GarnoLin.Infinity.Utilities.SaveMechanics
{
    public sealed class CharacterKeys
    {
        public const string Alex = "Alex";
        public const string Dorvodor = "Dorvodor";
        public const string Adam = "Adam";
        public const string Alyssa = "Alyssa";
        public const string QueenAmy = "QueenAmy";
        public const string Antoni = "Antoni";
        public const string PrincessDove = "PrincessDove";

        /// <summary>
        /// The trailing space is part of this value, so anything built from it must keep that
        /// space.
        /// </summary>
        public const string SelectionCharacterName = "Selection Character's Name ";
        public const string CharacterLockState = "Character's Lock State";
    }
}
