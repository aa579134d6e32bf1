using UnityEngine;

/// <summary>
/// Moves a fighter's Animator from one state to the next: the bool named after the current state goes
/// off and the one named after the next goes on.
/// </summary>
public class AnimationManager : Singleton<AnimationManager>
{
	public void SetAni(ANI_STATE now, ANI_STATE next, Animator animator)
	{
		animator.SetBool(now.ToString(), false);
		animator.SetBool(next.ToString(), true);
	}
}
