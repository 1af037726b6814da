/// <summary>
/// A serializable player record that holds only the vehicle number.
/// </summary>
[System.Serializable]
public class PlayerData {
	public int vehicle;
}
