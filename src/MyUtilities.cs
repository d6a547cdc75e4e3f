/*
 * Loads a named text resource into a fixed-width integer grid with one row per non-empty line, and
 * tests a texture against a fixed set of placeholder traits.
 */
using UnityEngine;
using System;

public class MyUtilities 
{
	/// <summary>
	/// Set by ParseFile so ParseFileData, which only receives text, can name the file in its
	/// warnings.
	/// </summary>
	static string fname = string.Empty;
	// Parse 2D array
	public static int[,] ParseFile(string filename, int arrayLength)
	{
		fname = filename;
        TextAsset subDataTextAsset = (TextAsset)Resources.Load(filename, typeof(TextAsset));

		return ParseFileData(subDataTextAsset.ToString(), arrayLength);
	}

	static int[,] ParseFileData(string input, int arrayLength)
	{		
		// Splitting on both CR and LF and dropping empty entries treats a CRLF ending as one break
		// and skips blank lines, so the row count equals the number of non-blank lines.
		string[] lineSplit = input.Split(new char[] {'\r','\n'}, StringSplitOptions.RemoveEmptyEntries);
		
		int arrayHeight = lineSplit.Length;
		
		int[,] returnArray = new int[arrayHeight, arrayLength];
		
		for (int i = 0; i < arrayHeight; i++)
		{
			string lineData = lineSplit[i];
            string[] numberSplit = lineData.Split(new char[] {'\t',' ',','}, StringSplitOptions.RemoveEmptyEntries);
			// A wrong column count is only logged: extra values are dropped and missing cells keep
			// the default 0.
			if (numberSplit.Length != arrayLength)
			{
				Debug.LogWarning(fname + " : Invalid csv["+(i+1) +"] has = "+numberSplit.Length +" instead of "+ arrayLength + " columns : "+lineData);
			}
            for (int j = 0; j < Mathf.Min(numberSplit.Length, arrayLength); j++)
			{				
				int n;
				if (Int32.TryParse(numberSplit[j], out n)) 
				{
					returnArray[i, j] = n;
				}
				else
				{
					// Tokens that are not whole numbers, such as "2.5" or "x", are stored as -1.
					returnArray[i, j] = -1;
				}
			}
		}
		
		return returnArray;
	}
	
	// in a build this will return true if and only if the Texture is missing
	public static bool isErrorImage(Texture tex)
	{
		return tex &&
		tex.name == string.Empty &&
		tex.height == 8 &&
		tex.width == 8 &&
		tex.filterMode == FilterMode.Bilinear &&
		tex.anisoLevel == 1 &&
		tex.wrapMode == TextureWrapMode.Repeat &&
		tex.mipMapBias == 0;
	}

}
