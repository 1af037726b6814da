/// <summary>
/// The states a throwable passes through: idle, carried and thrown.
/// </summary>
public enum ThrowableStates {
	IDLE,
	CARRIED,
	THROWN
}
