/*
 * The store products the player can buy with real money; the number goes to the billing side
 * and comes back with a successful purchase.
 */
public enum SKU_ID
{
	golds1_99,
	golds4_99,
	golds9_99,
	golds19_99,
	golds49_99,
	golds99_99,
	bucks1_99,
	bucks4_99,
	bucks9_99,
	bucks19_99,
	bucks49_99,
	bucks99_99
}
