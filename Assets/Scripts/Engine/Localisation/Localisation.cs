/*
 * Loads translation tables from JSON text assets in Resources and looks up strings by ID for the
 * active language. Localisation is a singleton created on first use. It holds a main group, filled
 * from a fixed file at construction, plus named groups that can be added or removed at run time.
 * Each LocalisationGroup maps a language to a table of ID to text. LocalisedString wraps one ID
 * and group name, and caches its text until the active language changes. A missing ID or language
 * returns a marker string, while an unknown group name throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Engine.Utils;
using SimpleJson;
using UnityEngine;

namespace Assets.Scripts.Engine.Localisation
{
    //this class can automatically populate and parse a localisation spreadsheet
    public class Localisation
    {
        private const string LOCALISATION_DB_FILEPATH = "Localisation/Localisation";
        private const string MAIN_GROUP_ID = "Main";
    
        /// <summary>
        /// Returned by LocalisationGroup.Translate when the language has a table but the ID is
        /// missing from it.
        /// </summary>
        public static string INVALID_LOCALISATION_ID = "Invalid Localisation ID";
        private static Localisation instance;

        private Dictionary < string, LocalisationGroup > localisationGroups;
        private LocalisationGroup mainGroup;

        private Localisation()
        {
            mainGroup = new LocalisationGroup( MAIN_GROUP_ID );
    
            localisationGroups = new Dictionary < string, LocalisationGroup >();
                
            AddLocalisedData( LOCALISATION_DB_FILEPATH );

            SetLanguage( Language.English );
        }

        public static Localisation Get
        {
            // The first access builds the instance, which loads the main file before any lookup
            // can run.
            get { return instance ?? ( instance = new Localisation() ); }
        }

        public Language ActiveLanguage { get; private set; }

        public void SetLanguage(Language lang)
        {
            ActiveLanguage = lang;
        }

        public void ToggleLanguage()
        {
            var newLanguage = ActiveLanguage;

            // Moves to the next language in the order the main group's keys are listed, wrapping
            // at the end. For example, with three languages and the active one at index 2, (2 + 1)
            // % 3 gives index 0. If the active language is not in the main group, it stays the
            // same.
            for ( var i = 0; i < mainGroup.LanguageCount; i++ )
            {
                if ( mainGroup.Languages.ElementAt( i ) == ActiveLanguage )
                {
                    var newIndex = ( i + 1 ) % mainGroup.LanguageCount;
                    newLanguage = mainGroup.Languages.ElementAt( newIndex );
                    break;
                }
            }

            SetLanguage( newLanguage );
        }

        /// <summary>
        /// A null group name adds to the main group. Otherwise the named group is created on first
        /// use, and later files for the same name merge into it.
        /// </summary>
        public void AddLocalisedData(string filename, string localisationGroup = null)
        {
            if ( localisationGroup == null )
            {
                mainGroup.AddLocalisedData( filename );
            }
            else
            {
                if ( !localisationGroups.ContainsKey( localisationGroup ) )
                {
                    localisationGroups.Add( localisationGroup, new LocalisationGroup( localisationGroup ) );
                }

                localisationGroups[ localisationGroup ].AddLocalisedData( filename );
            }
        }

        public void RemoveLocalisedData(string localisationGroup)
        {
            if ( localisationGroups.ContainsKey( localisationGroup ) )
            {
                localisationGroups.Remove( localisationGroup );
            }
        }
        
        public string GetTranslation ( string localisedID, string localisationGroup = null )
        {
            // An empty group name also selects the main group.
            if ( string.IsNullOrEmpty( localisationGroup ) )
            {
               return mainGroup.Translate( localisedID, ActiveLanguage );
            }

            if ( localisationGroups.ContainsKey( localisationGroup ) )
            {
                return localisationGroups[ localisationGroup ].Translate( localisedID, ActiveLanguage );
            }

            throw new Exception("no localisation group found: " + localisationGroup);
        }
    }

    public class LocalisationGroup
    {
        /// <summary>
        /// Keyed by language, then by localisation ID. A language gets a table only when the first
        /// row of a loaded file has a column that parses to it.
        /// </summary>
        private Dictionary<Language, Dictionary<string, string>> translationDatabase;

        public LocalisationGroup(string groupName)
        {
            translationDatabase = new Dictionary < Language, Dictionary < string, string > >();
            GroupName = groupName;
        }

        public int LanguageCount
        {
            get { return translationDatabase.Count; }
        }

        public List < Language > Languages
        {
            get { return translationDatabase.Keys.ToList(); }
        }

        public string GroupName { get; private set; }

        public string Translate(string localisedID, Language activeLanguage)
        {
            Dictionary<string, string> outputArr;
            if ( translationDatabase.TryGetValue(activeLanguage, out outputArr) )
            {
                string outputStr;
                if ( outputArr.TryGetValue( localisedID, out outputStr ) )
                {
                    return outputStr;
                }
                return Localisation.INVALID_LOCALISATION_ID;
            }
            // Differs from INVALID_LOCALISATION_ID, so a missing language and a missing ID can be
            // told apart.
            return "Invalid Language request";
        }

        /// <summary>
        /// Expects a JSON array of objects, each with a localisationid key and one key per language
        /// column.
        /// </summary>
        public void AddLocalisedData(string filename)
        {
            var localisationTextAsset = Resources.Load < TextAsset >(filename);
            var jsonArr = Json.Parse( localisationTextAsset.text ).AsArray;

            if ( jsonArr.Count > 0 )
            {
                // Languages are read from the first row only. A column missing from that row gets
                // no table, so its values in later rows are skipped by the ContainsKey check
                // below.
                foreach ( var language in jsonArr[ 0 ].AsObject.Keys )
                {
                    Language lang;
                    if (ParseLanguage(language, out lang))
                    {
                        if ( !translationDatabase.ContainsKey( lang ) )
                        {
                            translationDatabase.Add( lang, new Dictionary<string, string>() );
                        }
                    }
                }

                foreach ( JsonNode entry in jsonArr )
                {
                    string id = entry["localisationid"].Value;
                    // Rows with an empty ID are skipped entirely.
                    if ( id.Length > 0 )
                    {
                        foreach ( var entryPair in entry.AsObject.Pairs )
                        {
                            Language lang;
                            if (ParseLanguage(entryPair.Key, out lang))
                            {
                                // The first value wins: a duplicate ID, whether within this file
                                // or from an earlier file, keeps the earlier text.
                                if ( translationDatabase.ContainsKey( lang ) && !translationDatabase[ lang ].ContainsKey( id ) )
                                {
                                    translationDatabase[ lang ].Add( id, (string) entryPair.Value );
                                }
                            }
                        }
                    }
                }
            }
        }

        private bool ParseLanguage(string languageString, out Language lang)
        {
            // Upper-cases only the first character and keeps the rest, so "english" becomes
            // "English", which is then parsed as a Language name. lang is preset to English before
            // it is passed by ref to EngineUtils.ParseEnum.
            var cleanLanguage = languageString;
            lang = Language.English;//default

            //the first lang is in lower case...
            cleanLanguage = cleanLanguage.Remove( 0, 1 );
            cleanLanguage = cleanLanguage.Insert( 0, languageString.ToUpper().Substring( 0, 1 ) );
            if ( EngineUtils.ParseEnum < Language >( cleanLanguage, ref lang ) )
            {
                return true;
            }
            
            return false;
        }
    }

    public class LocalisedString
    {
        private Language cachedLanguage = Language.English;
        private string cachedTranslation = null;

        public LocalisedString(string localisationFile, string localisationID)
        {
            LocalisationFile = localisationFile;
            LocalisationID = localisationID;
        }

        private Localisation Localisation
        {
            get { return Localisation.Get; }
        }

        public string Value
        {
            get { return GetValue(); }
        }

        public Assets.AssetID LocalisationFileAssetID
        {
            get { return new Assets.AssetID( LocalisationFile ); }
        }

        public string LocalisationFile { get; private set; }

        public string LocalisationID { get; private set; }


        private string GetValue()
        {
           // Fetches again when nothing is cached or the active language has changed since the
           // last fetch. A translation that is itself empty is looked up again on every read.
           if( string.IsNullOrEmpty( cachedTranslation ) || cachedLanguage != Localisation.ActiveLanguage )
           {
               cachedLanguage = Localisation.ActiveLanguage;
               // LocalisationFile is used as the group name. The data must have been added under
               // that group unless the name is empty, which selects the main group; otherwise
               // GetTranslation throws.
               cachedTranslation = Localisation.GetTranslation( LocalisationID, LocalisationFile );
           }
            return cachedTranslation;
        }
    }
}
