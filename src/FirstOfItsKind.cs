/*
 * Keeps the first instance to wake and destroys the whole GameObject of any later one.
 */
using UnityEngine;

public class FirstOfItsKind : MonoBehaviour
{
    private static FirstOfItsKind instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
