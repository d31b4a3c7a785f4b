/// <summary>
/// ActionInt values of the pet Animator (PetAnimationController.SetActionState). Mutate is the
/// same action Limb.AddBodyPart plays with the literal 2.
/// </summary>
public static class ActionState {

	public const int Mutate = 2;

}
