// The game's analytics logger: turns the game's moments into Flurry events and hands each, its name and its
// parameters, to the Flurry agent.

public class FlurryLogger
{
    /// <summary>
    /// The class has no fields besides this one, so the shared instance carries no state. Every
    /// method only forwards its arguments.
    /// </summary>
    static readonly FlurryLogger instance = new FlurryLogger();

    public static FlurryLogger Instance { get { return instance; } }

    /// <summary>
    /// Every public method passes its own name here as the event name. The values follow as one
    /// params array in the order they are written, with ints boxed, so the agent gets each method's
    /// values in exactly that order.
    /// </summary>
    static void Event(string name, params object[] values) { FlurryAgent.LogEvent(name, values); }

    /// <summary>
    /// Golds_Out below has the same shape, a type and a count. Only the event name tells the two
    /// apart.
    /// </summary>
    public void Bucks_Out(string type, int count) { Event("Bucks_Out", type, count); }

    public void Golds_Out(string type, int count) { Event("Golds_Out", type, count); }

    /// <summary>
    /// Nothing here checks whether a purchase is the first one. The caller picks this method or
    /// First_Bucks_Purchased, which sends the same four values, type, setup days, missions done and
    /// sku, under another name. The golds pair works the same way.
    /// </summary>
    public void Bucks_Purchased(string type, int setupDays, int missionsDone, string sku) { Event("Bucks_Purchased", type, setupDays, missionsDone, sku); }

    public void First_Bucks_Purchased(string type, int setupDays, int missionsDone, string sku) { Event("First_Bucks_Purchased", type, setupDays, missionsDone, sku); }

    public void Golds_Purchased(string type, int setupDays, int missionsDone, string sku) { Event("Golds_Purchased", type, setupDays, missionsDone, sku); }

    public void First_Golds_Purchased(string type, int setupDays, int missionsDone, string sku) { Event("First_Golds_Purchased", type, setupDays, missionsDone, sku); }

    /// <summary>
    /// Sends only the sku, without the type, day and mission counts that the other purchase events
    /// carry.
    /// </summary>
    public void Pay_Purchased(string sku) { Event("Pay_Purchased", sku); }

    public void Booster_Use(string id, int setupDays, int missionsDone) { Event("Booster_Use", id, setupDays, missionsDone); }

    /// <summary>
    /// The level events all send the mission id first and the setup days second.
    /// </summary>
    public void Level_Complete_First(string missionId, int setupDays) { Event("Level_Complete_First", missionId, setupDays); }

    public void Level_Failed(string missionId, int setupDays) { Event("Level_Failed", missionId, setupDays); }

    public void Level_Play_First(string missionId, int setupDays) { Event("Level_Play_First", missionId, setupDays); }

    public void Level_Replay(string missionId, int setupDays) { Event("Level_Replay", missionId, setupDays); }

    /// <summary>
    /// Sends the hours left as the only value; LimitedOffer_Purchase below sends the golds first
    /// and the hours second.
    /// </summary>
    public void LimitedOffer_Open(int hoursLeft) { Event("LimitedOffer_Open", hoursLeft); }

    public void LimitedOffer_Purchase(int golds, int hoursLeft) { Event("LimitedOffer_Purchase", golds, hoursLeft); }

    public void Tutorial_start(string step) { Event("Tutorial_start", step); }

    public void Tutorial_Complete(string step) { Event("Tutorial_Complete", step); }

    /// <summary>
    /// The order is the reverse of the level events: setup days first, then the achievement id.
    /// </summary>
    public void Achievement_Complete(int setupDays, string id) { Event("Achievement_Complete", setupDays, id); }

    /// <summary>
    /// The consume events add the count as a fourth value, after the type, setup days and missions
    /// done. As with purchases, the caller chooses the First_ variant.
    /// </summary>
    public void Bucks_Consume(string type, int setupDays, int missionsDone, int count) { Event("Bucks_Consume", type, setupDays, missionsDone, count); }

    public void First_Bucks_Consume(string type, int setupDays, int missionsDone, int count) { Event("First_Bucks_Consume", type, setupDays, missionsDone, count); }

    public void Golds_Consume(string type, int setupDays, int missionsDone, int count) { Event("Golds_Consume", type, setupDays, missionsDone, count); }

    public void First_Golds_Consume(string type, int setupDays, int missionsDone, int count) { Event("First_Golds_Consume", type, setupDays, missionsDone, count); }

    public void Bucks_Open(string type) { Event("Bucks_Open", type); }

    public void Golds_Open(string type) { Event("Golds_Open", type); }

    public void Chest_Consume(string id) { Event("Chest_Consume", id); }

    /// <summary>
    /// Sends only the day count.
    /// </summary>
    public void DailyBonus_Open(int days) { Event("DailyBonus_Open", days); }

    public void Item_Purchase(string id) { Event("Item_Purchase", id); }

    /// <summary>
    /// Sends the weapon id, setup days and missions done.
    /// </summary>
    public void Weapon_Purchase(string id, int setupDays, int missionsDone) { Event("Weapon_Purchase", id, setupDays, missionsDone); }

    /// <summary>
    /// Unlike Weapon_Purchase, this sends no setup days, only the id and the missions done.
    /// </summary>
    public void Weapon_Upgrade(string id, int missionsDone) { Event("Weapon_Upgrade", id, missionsDone); }
}
