/*
 * Loads translated UI strings for the current language from a JSON text asset under Resources and
 * maps languages to file suffixes. ReadJsonFileWithStrings sets the language and then replaces
 * TextStrings. SetNewLanguage only changes the language and raises the static EvntLanguageChanged,
 * so TextStrings keeps the old strings until ReadJsonFileWithStrings runs again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class LanguageManager
{
	public Dictionary<string, string> TextStrings;
	private LanguageType LanguageSelected;

	/// <summary>
	/// Static, so its handlers are shared by all instances.
	/// </summary>
	public static Action EvntLanguageChanged;
	
	public LanguageManager()
	{

	}
	
	public void ReadJsonFileWithStrings( string filename, LanguageType language )
	{
		LanguageSelected = language;
		
		TextStrings = loadTextFileJSON( filename );
	}
	
	/// <summary>
	/// _ARABIC has no case here and gets "_EN" from the default, while loadTextFileJSON maps it to
	/// "_AR".
	/// </summary>
	public string ReturnLanguageExtension()
	{
		string languageExtension = string.Empty;
		
		switch( LanguageSelected )
		{
		case LanguageType._ENGLISH:
			languageExtension = "_EN";
			break;
			
		case LanguageType._SPANISH:
			languageExtension = "_ES";
			break;
			
		case LanguageType._ITALIAN:
			languageExtension = "_IT";
			break;
			
		case LanguageType._DEUTSCH:
			languageExtension = "_DE";
			break;
			
		case LanguageType._FRENCH:
			languageExtension = "_FR";
			break;
			
		case LanguageType._CATALAN:
			languageExtension = "_CAT";
			break;
			
		default: //English Default
			languageExtension = "_EN";
			break;
		}
		
		return languageExtension;
	}
	
	//main function to LOAD THE FILE!!!!!
	private Dictionary<string, string> loadTextFileJSON( string filename )
	{		
		Dictionary<string, string> thePhrases = new Dictionary<string, string>();
		string newFileName = string.Empty;
		
		// A language with no case leaves newFileName empty, so the first load uses the bare folder
		// path and then falls back to English.
		switch( LanguageSelected )
		{
		case LanguageType._ENGLISH:
			newFileName = filename + "_EN";
			break;
			
		case LanguageType._SPANISH:
			newFileName = filename + "_ES";
			break;

		case LanguageType._FRENCH:
			newFileName = filename + "_FR";
			break;

		case LanguageType._ARABIC:
			newFileName = filename + "_AR";
			break;
			
		case LanguageType._CATALAN:
			newFileName = filename + "_CAT";
			break;
			
		case LanguageType._DEUTSCH:
			newFileName = filename + "_DE";
			break;
			
		case LanguageType._ITALIAN:
			newFileName = filename + "_IT";
			break;
			
		default:
			break;
		}
		
		TextAsset thetxtAsset = Resources.Load( "GameConfigFiles/Dialogs/" + newFileName, typeof( TextAsset ) ) as TextAsset;
		// If the file is missing, the English file is tried next, so a missing "Menu_IT" loads
		// "Menu_EN".
		if( thetxtAsset == null )
		{
			newFileName = filename + "_EN";
			
			thetxtAsset = Resources.Load( "GameConfigFiles/Dialogs/" + newFileName, typeof( TextAsset ) ) as TextAsset;
			if( thetxtAsset == null )
			{
				Debug.LogError("Could not find file in Resources GameConfigFiles/Dialogs/: " + newFileName );
			}
		}
		
		// Expects a root "TranslatedStrings" object whose values each hold "StringToRead". For
		// example {"TranslatedStrings":{"Play":{"StringToRead":"Jugar"}}} yields the entry Play ->
		// Jugar.
		Hashtable root = (Hashtable)MiniJSON.jsonDecode( thetxtAsset.text );
		
		Hashtable theEntries = (Hashtable)root["TranslatedStrings"];
		
		foreach( DictionaryEntry entry in theEntries)
		{
			string theString = ((Hashtable)entry.Value)["StringToRead"] as string;
			thePhrases.Add(entry.Key.ToString() , theString.ToString() );
		}
		
		// The text has already been copied into the dictionary, so the asset can be unloaded.
		Resources.UnloadUnusedAssets();
		
		return thePhrases;
	}
	
	public void ClearAllStrings()
	{
		if( TextStrings != null )
		{
			TextStrings.Clear();
		}
	}
	
	public void SetNewLanguage( LanguageType newLanguage )
	{
		LanguageSelected = newLanguage;
		
		if( EvntLanguageChanged != null )
			EvntLanguageChanged();
	}
	
	public LanguageType GetLanguage()
	{
		return LanguageSelected;
	}
}
