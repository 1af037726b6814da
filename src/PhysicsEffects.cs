/*
 * Applies radial impulses to rigidbodies found by Physics.OverlapSphere, optionally damaging hurt
 * boxes on layer 15 first. Hurt boxes receive damage scaled by distance, while other colliders are
 * reduced to their distinct attached rigidbodies, which receive a velocity change that shrinks
 * with squared distance from the centre.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PhysicsEffects
{
	private const int hurtBoxLayer = 15;
	private const int allHurtBoxMask = 1 << hurtBoxLayer;

	public static void CreateExpolsionExpForce(Vector3 position, float radius, float force, int layerMask)
	{
		Rigidbody[] rigidBodies = GetRigidbodies(Physics.OverlapSphere(position, radius, layerMask));
			
		foreach(Rigidbody rb in rigidBodies){
			if(rb != null){
				// VelocityChange ignores mass; the doubled radius and a zero upward modifier are
				// passed to Unity's own falloff.
				rb.AddExplosionForce(force, position, radius * 2f, 0, ForceMode.VelocityChange);
			}
		}
	}
	
	public static void CreateExpolsionAddForce(Vector3 position, float radius, float force, int layerMask)
	{
		Rigidbody[] rigidBodies = GetRigidbodies(Physics.OverlapSphere(position, radius, layerMask));
		float expResSq = radius * radius;
		foreach(Rigidbody rb in rigidBodies){
			if(rb != null){
				Vector3 distance = rb.position - position;
				// Falloff is linear in squared distance: with radius 4, a body 2 away gets 1 -
				// 4/16 = 0.75 of the force.
				float finalMultiplier = (1f - (distance.sqrMagnitude / expResSq));
				// A body exactly at the centre has no direction, so it is pushed along its own up
				// axis at full strength.
				if(distance == Vector3.zero){
					distance = rb.transform.up;
				}
				rb.AddForce(distance.normalized * (force * finalMultiplier), ForceMode.VelocityChange);
			}
		}
	}
	
	public static void CreateHurtingExpolsionAddForce(Vector3 position, float radius, float force, int layerMask, DamageData dData)
	{
		// OR-ing the hurt-box bit makes hurt boxes count whatever mask the caller passes.
		Collider[] colliders = Physics.OverlapSphere(position, radius, layerMask | allHurtBoxMask);
		float expResSq = radius * radius;
		int damage = dData.damage;
		//First do the damage
		Collider[] hurtBoxesColliders = GetHurtBoxes(colliders);
		foreach(Collider c in hurtBoxesColliders){
			
			Vector3 distance = c.transform.position - position;
			float finalMultiplier = (1f - (distance.sqrMagnitude / expResSq));
			// Base damage is kept in a local because dData.damage is rewritten for each box; 10
			// damage at multiplier 0.75 gives ceil(7.5) = 8, never less than 1.
			dData.damage = Mathf.Max(1, Mathf.CeilToInt(finalMultiplier * damage));
			c.GetComponent<HurtBox>().ProcessDamage(dData);
		}
		
		//Then do the force
		Rigidbody[] rigidBodies = GetRigidbodies(colliders);
		foreach(Rigidbody rb in rigidBodies){
			if(rb != null){
				Vector3 distance = rb.position - position;
				float finalMultiplier = (1f - (distance.sqrMagnitude / expResSq));
				if(distance == Vector3.zero){
					distance = rb.transform.up;
				}
				rb.AddForce(distance.normalized * (force * finalMultiplier), ForceMode.VelocityChange);
			}
		}
	}
	
	private static Collider[] CleanList(Collider[] colliders)
	{
		List<Collider> newListWithoutHurtBox = new List<Collider>();
		List<Collider> playerHurtBoxes = new List<Collider>();
		foreach(Collider c in colliders){
			if(c.transform.gameObject.layer == hurtBoxLayer){
				playerHurtBoxes.Add(c);
				continue;
			}
			bool found = false;
			foreach(Collider newCol in newListWithoutHurtBox){
				if(c.attachedRigidbody == newCol.attachedRigidbody){
					found = true;
				}
			}
			if(!found){
				newListWithoutHurtBox.Add(c);
			}
		}
		newListWithoutHurtBox.AddRange(playerHurtBoxes);
		return newListWithoutHurtBox.ToArray();
	}
	
	private static Rigidbody[] GetRigidbodies(Collider[] colliders)
	{
		List<Rigidbody> returnList = new List<Rigidbody>();
		foreach(Collider c in colliders){ //Clean up
			if(c.gameObject.layer == hurtBoxLayer){
				continue;
			}
			// Several colliders on one body add it once; colliders with no rigidbody add a single
			// null, which the callers skip.
			if(!returnList.Contains(c.attachedRigidbody)){
				returnList.Add(c.attachedRigidbody);
			}
		}
		return returnList.ToArray();
	}
	
	private static Collider[] GetHurtBoxes(Collider[] colliders)
	{
		List<Collider> returnList = new List<Collider>();
		foreach(Collider c in colliders){ //Clean up
			if(c.gameObject.layer == hurtBoxLayer){
				returnList.Add(c);
			}
		}
		return returnList.ToArray();
	}
}
