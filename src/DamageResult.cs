/// <summary>
/// Reports whether a hit actually dealt damage.
/// </summary>
public struct DamageResult {
	public bool didDamage;
}
