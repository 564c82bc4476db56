using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LorroLor
{
	/// <summary>
	/// The types of transitions between screens.
	/// </summary>
	public enum TransitionType
	{
		/// <summary>
		/// None means the screen switches immediately, with no transition.
		/// </summary>
		None,
		Fade,
		Crossfade
	}
}

namespace LorroLor.Managers
{
	/// <summary>
	/// Describes the current fading state
	/// </summary>
	internal enum FadeState
	{
		/// <summary> Do not fade </summary>
		Static,
		/// <summary> Faded or fading from the scene </summary>
		FadingOut,
		/// <summary> Faded or fading into the scene </summary>
		FadingIn
	}
	
	/// <summary>
	/// A technique and effect combo
	/// </summary>
	internal struct Technique
    {
		/// <summary> The Effect class populated after loading </summary>
		public Effect effect;
		/// <summary> The EffectTechnique class </summary>
		public EffectTechnique technique;
    }
}
