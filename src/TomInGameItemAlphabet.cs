/*
 * Shows one letter on an alphabet pickup. It finds children named Alphabet_A through Alphabet_Z,
 * inactive ones included, and activates only the child matching letter. Any string that is not a
 * single uppercase letter hides them all.
 */
using UnityEngine;

public class TomInGameItemAlphabet : TomInGameItem
{
	private Transform[] alphabet;

	public void SetLetter(string letter)
	{
		alphabet = new Transform[26];
		for (int i = 0; i < alphabet.Length; i++)
		{
			// i + 65 walks the ASCII codes for 'A' to 'Z'.
			string childLetter = ((char)(i + 65)).ToString();
			alphabet[i] = Util.FindChildIncludingDeactivated(base.transform, string.Format("Alphabet_{0}", childLetter));
			if (alphabet[i] != null)
			{
				alphabet[i].gameObject.SetActive(letter == childLetter);
			}
		}
	}
}
