/*
 * Logs a sample string, its CryptString form and the result of passing that back through
 * EncryptString. It runs on Start and from the component's "Crypt" context menu.
 */
using UnityEngine;

public class EncryptionTester : MonoBehaviour
{
    public string testString = "The quick brown fox jumps over the lazy dog!?.:;-_*+ÄÖÅ";

    void Start()
    {
        DoCypting();
    }

    [ContextMenu("Crypt")]
    public void DoCypting()
    {
        string cryptedString = HammerSpaceEncryption.CryptString(testString);

        Debug.Log("start");
        Debug.Log(testString);
        Debug.Log("crypted");
        Debug.Log(cryptedString);


        string decryptedString = HammerSpaceEncryption.EncryptString(cryptedString);

        Debug.Log("encrypted");
        Debug.Log(decryptedString);
    }
}
