/*
 * The state of a crate slot in the shop. An empty slot whose crate can be bought shows as
 * NotUnlock, so CanBuy is the same state.
 */
public enum ShopCrateState
{
	NotUnlock,
	CanBuy = NotUnlock,
	Locked,
	Unlocking,
	Open
}
