/*
 * Describes one preset entry, made of a code, a display value, a category and an enabled flag. Its
 * category can be given either as an enum name or as a database category code. CategoryParse reads
 * enum names without regard to case. CategoryParseFromDB maps stored codes, and the two static
 * arrays pair each database code with its display text by index.
 */
using System;

namespace Origin.iJob2
{
    public class Preset
    {
        public enum PresetCategory
        {
            NCReasons,
            NCRequiredActions,
            /// <summary>
            /// These aliases share the numeric values of the first two members, so parsing either
            /// name gives the same category.
            /// </summary>
            ReasonForNonconformance = NCReasons,
            CorrectiveActionRequired = NCRequiredActions
        };

        const string    reasonDBCategoryCode = "NCReasons";
        /// <summary>
        /// This differs from the enum name NCRequiredActions, so database strings must go through
        /// CategoryParseFromDB, not CategoryParse.
        /// </summary>
        const string    requiredActionsDBCategoryCode = "NCReqActions";

        public int              ID;
        public string           Code;
        public string           Value;
        public PresetCategory   Category;
        public bool             Enabled;
    
        public Preset(
            string                  newCode, 
            string                  newValue, 
            PresetCategory          newCategory,
            object                  newSubcategory,
            bool                    newEnabled)
        {
            SetValues(newCode, newValue, newCategory, newEnabled);
        }

        public Preset(
            string                  newCode,
            string                  newValue,
            string                  strNewCategory,
            bool                    newEnabled)
        {
            // Enum.Parse ignores case here; it throws for a null or unrecognised name, so this
            // constructor then fails.
            PresetCategory  newCategory = CategoryParse(strNewCategory);

            SetValues(newCode, newValue, newCategory, newEnabled);
        }

        void SetValues(
            string newCode,
            string newValue,
            PresetCategory newCategory,
            bool newEnabled)
        {
            // Every new preset starts with ID 0; a real ID has to be assigned to the public field
            // afterwards.
            ID = 0;
            Code = newCode;
            Value = newValue;
            Category = newCategory;
            Enabled = newEnabled;
        }

        public PresetCategory CategoryParse(string strCategory)
        {
            return (PresetCategory)Enum.Parse(typeof(PresetCategory), strCategory, true);
        }

        static public PresetCategory CategoryParseFromDB(string strCategory)
        {
            // Only an exact, case-sensitive match to the reason code gives NCReasons; any other
            // string, including null, becomes NCRequiredActions.
            if (strCategory == reasonDBCategoryCode)
                return PresetCategory.NCReasons;
            else 
                return PresetCategory.NCRequiredActions;
        }

        /// <summary>
        /// Returns a new array on each get, so callers cannot change the shared codes; index 0 and
        /// 1 line up with StrPresetDBCategoryValues.
        /// </summary>
        static public string[] StrPresetDBCategoryCodes
        {
            get
            {
                string[]    strList = { reasonDBCategoryCode, requiredActionsDBCategoryCode };
                return strList;
            }
        }
        static public string[] StrPresetDBCategoryValues
        {
            get 
            {
                string[]    strList = {"Non-Conformance Reasons", "Non-Conformance Required Actions"};
                return strList;
            }
        }
    }
}
