/*
 * Flattens a 2D CombineInstance array into a 1D array; foreach walks a rectangular array row by
 * row, with the last index changing fastest.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public static class CivGridUtility {

	public static void ToSingleArray(CombineInstance[,] doubleArray, out CombineInstance[] singleArray)
    {
        List<CombineInstance> combineInstList = new List<CombineInstance>();
        foreach (CombineInstance c in doubleArray)
        {
            combineInstList.Add(c);
        }
        singleArray = combineInstList.ToArray();
    }

}
