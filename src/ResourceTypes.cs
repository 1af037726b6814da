/// <summary>
/// Kinds of collectable resource. PLOTNIUM is the only one.
/// </summary>
public enum ResourceTypes {
	PLOTNIUM
}
