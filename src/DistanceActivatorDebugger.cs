/*
 * Draws editor gizmos for the DistanceActivator on the same object. These are a line from center
 * to target, red after the enter callback and blue after the exit callback, and red wire spheres
 * at CheckDistance minus and plus CheckTreshold.
 */
using UnityEngine;

[RequireComponent(typeof(DistanceActivator))]
public class DistanceActivatorDebugger : MonoBehaviour
{
    public DistanceActivator da;

    public Color ringColor = Color.red;
    private Color color = Color.blue;


	void Awake() {
        da = GetComponent<DistanceActivator>();

        da.onTargetEnteredRange += OnEnter;
        da.onTargetExitedRange += OnExit;
	}    

    public void OnEnter()
    {
        color = Color.red;
    }

    public void OnExit()
    {
        color = Color.blue;
    }



    void OnDrawGizmos()
    {
        if (da != null && da.target != null && da.center != null)
        {
            Gizmos.color = color;
            Gizmos.DrawLine(da.center.position, da.target.position);

            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(da.center.position, da.CheckDistance - da.CheckTreshold);
            Gizmos.DrawWireSphere(da.center.position, da.CheckDistance + da.CheckTreshold);
        }
    }

}
