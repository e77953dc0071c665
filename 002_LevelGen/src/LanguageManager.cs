/*
 * Holds localized strings in a shared instance, keyed by name. They load either from a
 * tab-separated text resource with one column per language or from XML files of string and
 * string-array elements. Later loads overwrite earlier entries with the same key, which lets the
 * XML path lay a translation over English. Lookups turn '#' into line breaks and fall back to the
 * key itself, or to 0 for array lengths, when a key is missing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;
using System.Linq;


public class LanguageManager{

	private static readonly LanguageManager instance = new LanguageManager();

	private Dictionary<string, string> stringDictionary;
	private Dictionary<string, string[]> stringArrayDictionary;

	private string currentLanguage;

	private LanguageManager()
	{
		stringDictionary = new Dictionary<string, string>();
		stringArrayDictionary = new Dictionary<string, string[]>();
	}
	static LanguageManager()		
	{
	}

	public static LanguageManager Instance 
	{
		get 
		{ 
			return instance; 
		}
	}

	public void loadLangugagesViaCSV(int pLanguageIndex)
	{
		TextAsset textAsset =  (TextAsset)Resources.Load("Texts/PicrossDBTexts", typeof(TextAsset));
		
		if(textAsset == null)
		{
			Debug.LogError("Pas de fichier :( ");
			return;
		}
			
		string[] allLines  = textAsset.text.Split('\n');
		int countLines = allLines.Length;
		
		string[] valuesPerline;
		string[] valuesInPerline = allLines[0].Split('\t');
		// The first line's column count bounds the valid language indices; column 0 holds the
		// keys.
		int maxLangs = valuesInPerline.Length;
		int i, j;
		
		
		string key;
		
		
		
		string previousKey = string.Empty;
		int keyIndex = 0;
		
		if(pLanguageIndex >= maxLangs)
		{
			Debug.LogError("l'Index de cette langue est non géré ");
			return;
		}
		
		
		for(i = 0; i < countLines; i++)
		{
			valuesPerline = allLines[i].Split('\t');
			// A short line (an empty last line, say) has no text in this language.
			if(valuesPerline.Length <= pLanguageIndex) continue;
			key = valuesPerline[0];
			
			// Keys containing "[]" on consecutive lines are numbered in order, so three "tips[]"
			// lines become "tips[]_0" to "tips[]_2", the form getStringArray reads. A later,
			// non-adjacent repeat restarts at 0 and overwrites.
			if(key.Contains("[]"))
			{
				if(previousKey == key) keyIndex++;
				else keyIndex = 0;
				
				stringDictionary[key + "_" + keyIndex] = valuesPerline[pLanguageIndex];
				
				previousKey = key;
			}
			else
			{
				stringDictionary[key] = valuesPerline[pLanguageIndex];
			}
		}
	}

	public void loadLanguages(TextAsset pEnglishXmlFile,TextAsset pCurrentLanguageXmlFile)
	{
		// Reloads only when the system language differs from the one last loaded. English goes in
		// first, so keys missing from the translation keep their English text.
		if(currentLanguage == null || currentLanguage != Application.systemLanguage.ToString())
		{
			currentLanguage = Application.systemLanguage.ToString();
			loadLanguages(pEnglishXmlFile);
			
			if(pEnglishXmlFile != pCurrentLanguageXmlFile)
			{
				loadLanguages(pCurrentLanguageXmlFile);
			}
		}
	}

	public void loadLanguages(TextAsset pCurrentLanguageXmlFile)
	{
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.LoadXml(pCurrentLanguageXmlFile.text);
		
		//We fill the string dictionary with the string children nodes
		XmlNodeList nodes = xmlDoc.SelectNodes("//string");
		foreach (XmlNode node in nodes)
		{
			stringDictionary[node.Attributes["name"].Value] = node.InnerText;
		}
		
		//We fill the string array dictionary with the string-array children nodes
		nodes = xmlDoc.SelectNodes("//string-array");
		foreach (XmlNode node in nodes)
		{
			// A string-array with no children is not stored, so getArrayLength reports 0 for it.
			if(node.HasChildNodes)
			{
				string[] stringTable = new string[node.ChildNodes.Count];
				for(int i = 0; i < node.ChildNodes.Count; i++)
				{
					stringTable[i] = node.ChildNodes[i].InnerText;
				}
				stringArrayDictionary[node.Attributes["name"].Value] = stringTable;
			}
		}
	}
	
	public string getString(string pStringKey)
	{
		try
		{
			string str = stringDictionary[pStringKey];
			str = str.Replace ('#', '\n'); 
			return str;
		}
		catch(KeyNotFoundException)
		{
			Debug.Log("KeyNotFoundException : " + pStringKey);
			return pStringKey;
		}
	}
	
	public string getStringArray(string pStringKey, int pIndex)
	{
		try
		{
			string str = stringDictionary[pStringKey  + "_" + pIndex.ToString()];
			str = str.Replace ('#', '\n');
			return str;
		}
		catch(KeyNotFoundException)
		{
			Debug.Log("KeyNotFoundException : " + pStringKey);
			return pStringKey;
		}
	}
	
	public int getArrayLength(string pStringKey)
	{
		try
		{
			// Lengths come only from XML string-arrays; CSV "[]" entries live in stringDictionary
			// and are not counted here.
			return stringArrayDictionary[pStringKey].Length;
		}
		catch(KeyNotFoundException)
		{
			Debug.Log("KeyNotFoundException : " + pStringKey);
			return 0;
		}
	}
}
