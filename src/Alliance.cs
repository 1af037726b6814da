/// <summary>
/// The sides a damage source can belong to. EVIL is the only one.
/// </summary>
public enum Alliance {
	EVIL
}
