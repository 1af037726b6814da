/// <summary>
/// Kinds of damage. GENERAL is the only one.
/// </summary>
public enum DamageType {
	GENERAL
}
