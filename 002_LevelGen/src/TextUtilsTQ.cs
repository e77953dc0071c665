/*
 * Provides a mm:ss timer format, a line counter and a greedy word wrapper that measures each word
 * at a fixed width per character.
 */
using UnityEngine;

public class TextUtilsTQ {

	public static string getStringTimer(int pTime)
	{
		// 125 seconds gives 2 minutes and 5 seconds, shown as "02:05".
		int time = pTime % 60;
		int minutes = pTime / 60;
		
		string stime = string.Empty;
		
		if(minutes < 10) stime += "0";
		
		
		stime += minutes.ToString() + ":";
		
		if(time < 10) stime += "0";
		
		stime += time.ToString();
		
		return stime;
	}

	public static int countLines(string pText)
	{
		return pText.Split('\n').Length;
	}

	public static string formatString(string pText, int pLength, int pCharacLength)
	{
		string formatedText = string.Empty;

		string[] words = pText.Split (' ');

		int linelength = 0;

		for(int i = 0, length = words.Length; i < length; i++)
		{
			// A line's first word is always placed, even if too wide, and each word adds one for
			// its trailing space. With 500 and 15 per character, roughly 33 characters fit on a
			// line.
			if(linelength == 0 || linelength + words[i].Length*pCharacLength <= pLength)
			{
				formatedText += words[i] + " ";
				linelength += (words[i].Length *pCharacLength)+ 1;
			}
			else
			{
				formatedText += "\n" + words[i] + " ";
				linelength = words[i].Length *pCharacLength + 1;
			}
		}

		return formatedText;
	}
}
