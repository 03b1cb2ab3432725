/*
 * Static helpers and extension methods for shuffling, random picks, subsets and chance rolls, all
 * drawing from UnityEngine.Random so they follow its seed. Shuffles use the Fisher–Yates swap from
 * the end, and the subset methods shuffle a copy, leaving the caller's collection in its order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public static class RandomE
{
    public static void Shuffle<T>(this IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            n--;
            // The int Range excludes its maximum, so k falls in 0..n and an item may swap with
            // itself, which keeps every order equally likely.
            int k = UnityEngine.Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static void Shuffle <T> (this IList<T> list, int elementsToShuffle)
	{
		// Shuffles only the first elementsToShuffle items and leaves the rest in place; the count
		// must not exceed list.Count.
		int n = elementsToShuffle;  
		while (n > 1) {
			n--;
			int k = UnityEngine.Random.Range(0, n + 1);
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
	}

	/// <summary>
	/// Shuffles in place and returns the same array, not a copy.
	/// </summary>
	public static T[] Shuffle<T>(T[] array)
	{		
		int n = array.Length;
		while (n > 1) 
		{
			n--;
			int k = UnityEngine.Random.Range(0, n + 1);
			T value = array[k];
			array[k] = array[n];
			array[n] = value;
		}
		return array;
	}

    public static List<T> GetShuffledSubset<T>(this IList<T> list, int subsetLength)
    {
        List<T> listCopy = new List<T>(list);
        List<T> subset = new List<T>(Math.Max(subsetLength, 0));
        // A negative length yields an empty list; asking for more than the list holds returns the
        // whole shuffled copy.
        if(subsetLength < 0)
        {
            subsetLength = 0;
            return subset;
        }
        Shuffle(listCopy);
        if (list.Count < subsetLength)
            return listCopy;

        for (int i = 0; i < subsetLength; i++)
        {
            subset.Add(listCopy[i]);
        }
        return subset;
    }

    public static T[] GetShuffledSubset<T>(T[] array, int subsetLength)
    {
        T[] sub = new T[Math.Max(subsetLength, 0)];
        if (subsetLength < 0)
        {
            subsetLength = 0;
            return sub;
        }
        array = (T[])array.Clone();
        int n = array.Length;
        while (n > 1)
        {
            n--;
            int k = UnityEngine.Random.Range(0, n + 1);
            T value = array[k];
            array[k] = array[n];
            array[n] = value;
        }
        if (array.Length < subsetLength)
            return array;
        for (int i = 0; i < subsetLength; i++)
        {
            sub[i] = array[i];
        }
        return sub;
    }

    public static T RandomElement<T>(List<T> list)
    {
        // An empty list throws, since Range(0, 0) yields 0 and index 0 does not exist.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static T RandomElement<T>(this IList<T> list)
    {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static T RandomElement<T>(this T[,] array)
    {
        return array[UnityEngine.Random.Range(0, array.GetLength(0)), UnityEngine.Random.Range(0, array.GetLength(1))];
    }

    public static T RandomElement<T>(List<T> list, int elementsFromStart)
    {
        if (elementsFromStart > list.Count)
        {
            elementsFromStart = list.Count;
        }
        // Picks only among the first elementsFromStart items, clamped to the list length.
        return list[UnityEngine.Random.Range(0, elementsFromStart)];
    }

    /// <summary>
    /// Rerolls until the index differs from lastIndex and writes the new index back, so passing the
    /// previous result avoids repeats; a starting lastIndex of -1 lets any first pick through.
    /// </summary>
    public static T RandomElement<T>(this IList<T> list, ref int lastIndex)
    {
        if (list.Count == 0)
        {
            return default(T);
        }
        if (list.Count == 1)
        {
            lastIndex = 0;
            return list[0];
        }
        bool r = false;
        int newIndex = 0;
        while (!r)
        {
            newIndex = UnityEngine.Random.Range(0, list.Count);
            if (newIndex != lastIndex)
            {
                lastIndex = newIndex;
                r = true;
            }
        }
        return list[newIndex];
    }

    public static T RandomElement<T>(T[] array)
    {
        return array[UnityEngine.Random.Range(0, array.Length)];
    }

    public static T RandomElement<T>(T[] array, ref int lastIndex)
    {
        // With one element, lastIndex is left unchanged.
        if (array.Length == 1)
        {
            return array[0];
        }
        bool r = false;
        int newIndex = 0;
        while (!r)
        {
            newIndex = UnityEngine.Random.Range(0, array.Length);
            if (newIndex != lastIndex)
            {
                lastIndex = newIndex;
                r = true;
            }
        }
        return array[newIndex];
    }

    public static T GetRandomEnumValue<T>()
    {
        if (!typeof(T).IsEnum)
        {
            throw new ArgumentException("The type supplied must be an Enumeration", "T");
        }
        return RandomElement<T>((T[])Enum.GetValues(typeof(T)));
    }

    public static T GetRandomEnumValue<T>(int enumHigherThanIndex)
    {
        if (!typeof(T).IsEnum)
        {
            throw new ArgumentException("The type supplied must be an Enumeration", "T");
        }
        T[] stateAray = (T[])Enum.GetValues(typeof(T));
        T randomState = RandomElement<T>(stateAray);
        int stateInt = Convert.ToInt32(randomState);

        // At least one member must have a value above enumHigherThanIndex, or this loop never
        // ends; members are compared by their int value, not by declaration position.
        while (stateInt <= enumHigherThanIndex)
        {
            randomState = RandomElement<T>(stateAray);
            stateInt = Convert.ToInt32(randomState);
        }
        return randomState;
    }

    public static bool SplitChance()
    {
        return UnityEngine.Random.Range(0, 2) == 0;
    }

    public static bool Chance(int probabilityFactor, int probabilitySpace)
    {
        // True with probability factor over space: Chance(3, 10) draws 0..9 and succeeds on 0, 1
        // or 2, a 30% chance.
        return UnityEngine.Random.Range(0, probabilitySpace) < probabilityFactor;
    }

    public static int Range(int min, int max)
    {
        // Adds one to max so both ends are included: Range(1, 6) returns 1 to 6.
        return UnityEngine.Random.Range(min, max + 1);
    }
}
