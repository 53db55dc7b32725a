/*
 * The store scene's sound effects: the button click and panel sound of the base. The scene holds
 * one; Instance finds it.
 */
namespace Assets.Scripts.SoundEffects
{
	public class StoreSoundEffects : SoundEffectsBase
	{
		private static StoreSoundEffects instance;

		public static StoreSoundEffects Instance
		{
			get
			{
				if (instance == null)
				{
					instance = FindObjectOfType<StoreSoundEffects>();
				}
				return instance;
			}
		}
	}
}
