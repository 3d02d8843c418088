/*
 * Describes one item of a job: an ID, code, description, list ID, data sensitivity level and an
 * entry kind from ItemType. Every constructor routes through CommonConstructor, which turns a type
 * code into an ItemType through typeCodes and throws for codes it does not know. The enum-based
 * constructor converts its type to a code first and back again. The static lookups map between
 * codes and enum values by array position.
 */
using System;
using System.Collections.Generic;
using Origin.GenLib;

namespace Origin.iJob2
{
    public class JobItem
    {
        /// <summary>
        /// The first thirteen members take values 0 to 12 and match typeCodes by position. Every
        /// later name is an alias of one of them, so Text and Alphanumeric, for example, both map
        /// to code "C".
        /// </summary>
        public enum ItemType { List, Characters, Date, Number, Barcode, Picture, Signature, Photograph, Integer, DateTime, Sublist, GPS, MultiSelectList,
            Single = List, Text = Characters, Alphanumeric = Characters, Decimal = Number, Numeric = Number, noEntry = Integer,
            Image = Picture, AutoSignature = Picture, Line = Picture, Area = Signature, Photo = Photograph,
            SubList = Sublist, Dynamic = Sublist, MultiList = MultiSelectList, StackedList = MultiSelectList, Multi = MultiSelectList };

        /// <summary>
        /// Order must mirror the ItemType values; for example, index 10, "SL", is Sublist.
        /// </summary>
        private static string[] typeCodes = new string[] { "L", "C", "D", "N", "B", "P", "S", "G", "I", "T", "SL", "GPS", "MSL" };

        private int ID;
        private string code;
        private ItemType type;
        private string description;
        private int listID;
        private int dataSensitivityLevel;


        public JobItem( string newCode, string newDesc, string newType, int newListID )
        {
            CommonConstructor( 0, newCode, newDesc, newType, newListID, 0 );
        }

        /// <summary>
        /// An ItemType outside the thirteen coded values becomes "", which CommonConstructor then
        /// rejects with an exception.
        /// </summary>
        public JobItem( string newCode, string newDesc, ItemType newType, int newListID )
        {
            CommonConstructor( 0, newCode, newDesc, GetCodeFromItemType( newType ), newListID, 0 );
        }

        public JobItem( int newID, string newCode, string newDesc, string newType, int newListID )
        {
            CommonConstructor( newID, newCode, newDesc, newType, newListID, 0 );
        }

        /// <summary>
        /// With no type given, the item defaults to code "C", which is Characters.
        /// </summary>
        public JobItem( int newID, string newCode, string newDesc, int newListID )
        {
            CommonConstructor( newID, newCode, newDesc, "C", newListID, 0 );
        }
        public JobItem( int newID, string newCode, string newDesc, string newType, int newListID, int newDataSensitivityLevel )
        {
            CommonConstructor( newID, newCode, newDesc, newType, newListID, newDataSensitivityLevel );
        }


        public void CommonConstructor( int newID, string newCode, string newDesc, string newType, int newListID, int newDataSensitivityLevel )
        {
            ItemType newTypeEnum;
            newTypeEnum = GetTypeFromCode( newType );
            // An unmatched or null code comes back as -1; for example, "X" aborts construction
            // with "Invalid Type 'X'" before any field is set.
            if (newTypeEnum == (ItemType)(-1))
            {
                throw ( new Exception( "Invalid Type '" + newType + "'" ) );
            }

            SetID( newID );
            SetCode( newCode );
            SetDescription( newDesc );
            SetItemType( newTypeEnum );
            SetListID( newListID );
            SetDataSensitivityLevel( newDataSensitivityLevel );
        }


        public int GetID() { return ID; }
        public string GetCode() { return code; }
        public ItemType GetItemType() { return type; }
        /// <summary>
        /// Returns the code, for example "MSL" for MultiSelectList or any of its aliases.
        /// </summary>
        public string GetItemTypeAsString() { return typeCodes[(int)type]; }
        public string GetDescription() { return description; }
        public int GetListID() { return listID; }
        public int GetDataSensitivityLevel() { return dataSensitivityLevel; }


        public void SetID( int newID ) { ID = newID; }
        public void SetCode( string newCode ) { code = newCode; }
        public void SetItemType( ItemType newType ) { type = newType; }
        public void SetDescription( string newDesc ) { description = newDesc; }
        public void SetListID( int newListID ) { listID = newListID; }
        public void SetDataSensitivityLevel( int newDataSensitivityLevel ) { dataSensitivityLevel = newDataSensitivityLevel; }

        public ItemType GetTypeFromCode( string code )
        {
            return GetItemTypeFromCode( code );
        }

        /// <summary>
        /// Exact, case-sensitive match, so "gps" does not find "GPS"; a miss returns -1 for the
        /// caller to check.
        /// </summary>
        public static ItemType GetItemTypeFromCode( string code )
        {
            int i;
            for (i = 0; i < typeCodes.Length; i++)
            {
                if (code == typeCodes[i])
                {
                    return (ItemType)i;
                }
            }
            return ( (ItemType)(-1) );
        }
		
        /// <summary>
        /// The range check turns -1 or any other out-of-range value into an empty string instead of
        /// an index failure.
        /// </summary>
        public static string GetCodeFromItemType( ItemType itemType )
        {
            int i = (int)itemType;
            if (i < 0 || i >= typeCodes.Length)
            {
                return "";
            }
            return ( typeCodes[i] );
        }

    }
}
