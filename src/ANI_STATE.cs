/// <summary>
/// Animation states: idle, two attacks, running, two deaths and damage.
/// </summary>
public enum ANI_STATE {
	Idle = 0,
	Atk1 = 1,
	Atk2 = 2,
	Run = 3,
	Die1 = 4,
	Die2 = 5,
	Dmg = 6,
}
