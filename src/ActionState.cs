/// <summary>
/// ActionInt values of the pet Animator (PetAnimationController.SetActionState). Mutate is the
/// action Limb.AddBodyPart and SyringeMechanic play.
/// </summary>
public static class ActionState {

	public const int Mutate = 2;

}
