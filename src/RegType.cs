/*
 * How an account was registered, numbered as Player.regType holds it (2 for Facebook, as GameManager's
 * LOGIN_TYPE_FB_USER).
 */
public enum RegType {
	Facebook = 2
}
