/// <summary>
/// Three states a hunter can have: locked, on sale, playable.
/// </summary>
public enum HunterAvailability {
	Locked, OnSale, Playable
}
