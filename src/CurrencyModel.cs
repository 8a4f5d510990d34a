/*
 * Serializable record for a purchasable currency pack, with price, amount, icon and display flags.
 */
using System;

[Serializable]
	public class CurrencyModel
	{
	    public String ID;
	    public String type;
	    public float price_dollars;
	    public int count;
	    public String icon;
	    public bool adfree;
	    public bool hot;
	}
