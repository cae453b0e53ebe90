/*
 * Holds per-language string tables keyed by string ID, with a lazily created shared instance.
 * GetString picks an ID variant from controller and progress state before looking it up in the
 * current language's table. GetStringID and GetEnglishStringID work in reverse, scanning every
 * entry to map displayed text back to a base ID. dic_StringTable must be filled and
 * CurrentLanguage set before any lookup.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

public class StringDataMgr {
	private static StringDataMgr _Instance = null;
	
	public static StringDataMgr Instance
	{
		get{
			if(_Instance==null)
			{
				_Instance = new StringDataMgr();
			
				if(_Instance==null)
					   return null;
			}
		   return _Instance;
	    }
	}

    public LANGUAGE CurrentLanguage;

    /// <summary>
    /// The outer key is the language and the inner map goes from string ID to text. Lookups use the
    /// indexer, so a missing language or ID throws KeyNotFoundException.
    /// </summary>
    public Dictionary<LANGUAGE, Dictionary<string, string>> dic_StringTable = new Dictionary<LANGUAGE, Dictionary<string, string>>();

    public Dictionary<string, string> dic_English = new Dictionary<string, string>();
    public Dictionary<string, string> dic_TraditionalChinese = new Dictionary<string, string>();
    public Dictionary<string, string> dic_SimplifiedChinese = new Dictionary<string, string>();
    public Dictionary<string, string> dic_French = new Dictionary<string, string>();
    public Dictionary<string, string> dic_German = new Dictionary<string, string>();
    public Dictionary<string, string> dic_Italian = new Dictionary<string, string>();
    public Dictionary<string, string> dic_Polish = new Dictionary<string, string>();
    public Dictionary<string, string> dic_PortugeseBR = new Dictionary<string, string>();
    public Dictionary<string, string> dic_Russian = new Dictionary<string, string>();
    public Dictionary<string, string> dic_Spanish = new Dictionary<string, string>();
    public Dictionary<string, string> dic_Japanese = new Dictionary<string, string>();
    public Dictionary<string, string> dic_Korean = new Dictionary<string, string>();

	public String ChineseCollect = String.Empty;
    public void SetLanguage( LANGUAGE lan )
    {
        CurrentLanguage = lan;
        // Persists the enum's integer value under the key "Language".
        HamsterSave.SetInt("Language", (int)CurrentLanguage);
    }

    public string GetString( string ID )
    {
        if( GlobalManager.Instance.IsConnectXBoxController() )
        {
            // "Str_Tut1-1" becomes "Str_Tut1-1_Con" here, and with WorldProgression above 0 it
            // then becomes "Str_Tut1-1_Con_Replay". Each variant produced must exist in the table.
            if( ID.StartsWith( "Str_Tut1-1" ) || ID.StartsWith( "Str_Tut1-3" ) || ID.StartsWith( "Str_Tut2-1" ) )
            {
                ID += "_Con";
            }
        }

        var shouldAddReplay = StageDataMgr.Instance.WorldProgression > 0;
        if( ID.StartsWith( "Str_Tut1-1" ) && shouldAddReplay )
        {
            ID += "_Replay";
        }

        // Turns the two-character sequence backslash-n stored in the table into a real newline.
        var re = dic_StringTable[CurrentLanguage][ID].Replace( "\\n", "\n" );
        return re;
    }

    public string GetStringID( string StringContent )
    {
        foreach( var k in dic_StringTable[CurrentLanguage].Keys )
        {
            var contentInTable = dic_StringTable[CurrentLanguage][k].Replace( "\\n", "\n" );
            // Sprite tags are removed from both the table text and the input, so text shown with
            // icons still matches its entry.
            contentInTable = contentInTable.Replace( "<sprite=4>", string.Empty );
            contentInTable = contentInTable.Replace( "<sprite=5>", string.Empty );
            contentInTable = contentInTable.Replace( "<sprite=10>", string.Empty );
            contentInTable = contentInTable.Replace( "<sprite=11>", string.Empty );
            contentInTable = contentInTable.Replace( "<sprite=33>", string.Empty );
            contentInTable = contentInTable.Replace( "<sprite=34>", string.Empty );

            StringContent = StringContent.Replace( "<sprite=4>", string.Empty );
            StringContent = StringContent.Replace( "<sprite=5>", string.Empty );
            StringContent = StringContent.Replace( "<sprite=10>", string.Empty );
            StringContent = StringContent.Replace( "<sprite=11>", string.Empty );
            StringContent = StringContent.Replace( "<sprite=33>", string.Empty );
            StringContent = StringContent.Replace( "<sprite=34>", string.Empty );


            // When several entries share the same text, the first key in dictionary enumeration
            // order wins.
            if( contentInTable == StringContent )
            {
                var tmp = k;
                // Removes variant suffixes to give the base ID: "Str_Tut1-1_Con_Replay" becomes
                // "Str_Tut1-1".
                tmp = tmp.Contains( "_Replay" ) ? tmp.Replace( "_Replay", string.Empty ) : tmp;
                tmp = tmp.Contains( "_Switch" ) ? tmp.Replace( "_Switch", string.Empty ) : tmp;
                tmp = tmp.Contains( "_Con" ) ? tmp.Replace( "_Con", string.Empty ) : tmp;

                return tmp;
            }
        }
        // An empty string means no entry matched.
        return string.Empty;
    }

    public string GetEnglishStringID( string StringContent )
    {
        // Always searches the English table and, unlike GetStringID, compares without removing
        // sprite tags.
        foreach( var k in dic_StringTable[LANGUAGE.ENG].Keys )
        {
            var contentInTable = dic_StringTable[LANGUAGE.ENG][k].Replace( "\\n", "\n" );
            if( contentInTable == StringContent )
            {
                var tmp = k;
                tmp = tmp.Contains( "_Replay" ) ? tmp.Replace( "_Replay", string.Empty ) : tmp;
                tmp = tmp.Contains( "_Switch" ) ? tmp.Replace( "_Switch", string.Empty ) : tmp;
                tmp = tmp.Contains( "_Con" ) ? tmp.Replace( "_Con", string.Empty ) : tmp;
                return tmp;
            }
        }

        return string.Empty;
    }
}
