/*
 * Three unnumbered options, so DoNothing takes the default value of zero.
 */
namespace AnimationOrTween
{
	public enum EnableCondition { DoNothing, EnableThenPlay, IgnoreDisabledState, }
}
