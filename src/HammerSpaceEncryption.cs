/*
 * Rewrites text as a run of the words "Hammer" and "Space". CryptString turns each character's
 * code into eight binary digits and spells 0 as Hammer and 1 as Space. EncryptString reads the
 * words back into digits and then into characters.
 */
using UnityEngine;
using System;

public static class HammerSpaceEncryption
{
    public static string CryptString(string str)
    {
        string hammerString = string.Empty;
        string binaryString = string.Empty;

        char[] array = str.ToCharArray();

        for (int i = 0; i < array.Length; i++)
        {
            int tempInt = Convert.ToInt32(array[i]);
            string tempString = Convert.ToString(tempInt,2);
            // Example: 'A' is 65, binary 1000001, padded to 01000001, which is spelled Hammer,
            // Space, five Hammers, Space.
            tempString = tempString.PadLeft(8, '0');
            binaryString += tempString;            
        }

        for (int i = 0; i < binaryString.Length; i++)
        {
            if(binaryString[i] == '0')
            {
                hammerString += "Hammer";
            }
            else if(binaryString[i] == '1')
            {
                hammerString += "Space";
            }
        }

        return hammerString;
    }

    public static string EncryptString(string str)
    {
        string tempString = string.Empty;
        string returnString = string.Empty;

        bool isError = false;

        for (int i = 0; i < str.Length; i++)
        {
            if(str[i] == 'H')
            {
                tempString += "0";
                // Only the first letter of each word is checked. Together with the loop's i++,
                // this skips the whole six- or five-letter word, and any other letter there
                // returns "ERROR".
                i += 5;
            }
            else if(str[i] == 'S')
            {
                tempString += "1";
                i += 4;
            }
            else
            {
                isError = true;
                break;
            }
        }

        if(isError)
        {
            return "ERROR";
        }

        for (int i = 0; i < tempString.Length; i+=8)
        {
            // A digit count that is not a multiple of eight makes Substring throw on the last
            // group.
            int temp = Convert.ToInt32(tempString.Substring(i, 8), 2);
            Char ch = (Char)temp;
            returnString += ch.ToString();
        }

        return returnString;
    }
}
