/*
 * Data sent with TakeItem: the sender, the resource type, the amount, and whether the sender waits
 * for an ItemReply.
 */
using UnityEngine;

public struct ResourceData {
	public GameObject origin;
	public ResourceTypes resource;
	public int amount;
	public bool requireReply;
	
	public ResourceData (GameObject origin, ResourceTypes rType, int amount, bool requireReply) {
		this.origin  = origin;
		this.resource = rType;
		this.amount = amount;
		this.requireReply = requireReply;
	}
}
