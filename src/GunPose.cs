/*
 * How the hero holds the gun in hand; weapon rows name it.
 */
public enum GunPose
{
	Gun1,
	Handgun,
	SubmachineGun,
	GatlingGears
}
