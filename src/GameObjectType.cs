/// <summary>
/// Tags an object as an item or a throwable.
/// </summary>
public enum GameObjectType {
	ITEM,
	THROWABLE
}
