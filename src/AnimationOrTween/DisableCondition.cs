/*
 * A three-way choice whose values mirror Direction: -1, 0 and 1.
 */
namespace AnimationOrTween
{
	public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1, }
}
