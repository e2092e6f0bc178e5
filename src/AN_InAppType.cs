/// <summary>
/// In app type.
/// </summary>
public enum AN_InAppType {
	
	/// <summary>
	/// Consumable in app.
	/// </summary>
	Consumable 		= 0,
	
	/// <summary>
	/// Non consumable in app.
	/// </summary>
	NonConsumable	= 1,
	
	/// <summary>
	/// Subscription in app.
	/// </summary>
	Subscription	= 2
	
}
