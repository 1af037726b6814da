/*
 * Small helpers: one attaches a transformer to a list after giving it its owner, and the others
 * convert between int and bool with zero as false.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ExtensionMethods 
{
    public static BaseTransformer AddTransformer(this List<BaseTransformer> list, BaseTransformer bst, TransformerManager owner)
    {
        bst.SetOwner(owner);
        list.Add(bst);
        return bst;
    }

    public static bool ToBool(this int integer)
    {
        // Any nonzero value maps to true, negative ones included.
        if (integer == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public static int ToInt(this bool boolean)
    {
        if (boolean)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }
}
