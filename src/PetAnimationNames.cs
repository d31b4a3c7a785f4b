/// <summary>
/// Integer states of the pet Animator. SetAnimState takes the StateInt values, SetActionState the
/// ActionInt values and Die the DeathInt values. The numbers line up with the values the scripts
/// pass: StateInt 2 is the normal idle (PetAnimationController.DoNormal/Reset), StateInt 11 the
/// hungry stand-by (Hungry), ActionInt 2 the mutate action (Limb, ActionState.Mutate), ActionInt 5
/// the level-up action, DeathInt 11 the soaked death (PetAI.Die), and DeathInt 1 and 6 are the
/// deaths DeathAI plays.
/// </summary>
public static class PetAnimationNames {

	// StateInt
	public const int STANDBY_NORMAL = 1;
	public const int IDLE = 2;
	public const int GROW = 3;
	public const int SLEEP = 4;
	public const int ANIM_AFRAID = 5;
	public const int ACTION_BORED = 6;
	public const int STANDBY_SICK = 7;
	public const int STANDBY_HUNGRY = 11;

	// ActionInt
	public const int ACTION_EAT = 1;
	public const int ACTION_POOP = 3;
	public const int ACTION_SMILE = 4;

	// DeathInt
	public const int DIE_HUNGRY = 2;
	public const int DIE_EAT = 3;
	public const int DIE_CONCUSSION = 4;
	public const int DIE_SLEEP = 5;
	public const int DIE_VIT_DEF = 7;
	public const int DIE_INSOMNIA = 8;
	public const int DIE_FILTHY = 9;
	public const int DIE_OFFLINE = 10;
	public const int DIE_SOAKED = 11;

}
