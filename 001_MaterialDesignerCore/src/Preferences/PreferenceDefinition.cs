/*
 * Registers the add-in's preferences with a PreferenceSystemCreator. The tree is a two-column
 * branch category holding a general-options category with one boolean preference. Callers use only
 * the static Define, which wraps the creator in a short-lived instance and runs the private
 * Define. Each private helper builds one spec type, sets its default and any bounds, and adds it
 * under a category. The context is given either as a VisibilityContext or as a string array.
 */
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Locale;
using Melmedex.Core.Preference;

namespace Melmedex.MaterialDesigner.Core.Preferences
{
    class PreferenceDefinition
    {
        // Preference System
        public const string PreferenceSystemName = "MDPreferences";

        private PreferenceSystemCreator _creator;

        private PreferenceDefinition(PreferenceSystemCreator creator)
        {
            _creator = creator;
        }

        /// <summary>
        /// The constructor is private, so an instance exists only for the duration of this call.
        /// </summary>
        public static void Define(PreferenceSystemCreator creator)
        {
            new PreferenceDefinition(creator).Define();
        }

        private void Define()
        {
            // Created with no parent category and marked as a branch laid out in two columns.
            PreferenceCategoryEntity mdCategory = _creator.AddCategory(null, "MaterialDesigner", Message.MarkAsTranslatable("Material Designer"));
            mdCategory.IsBranch = true;
            mdCategory.Columns = 2;            

            // Nested under the top category, so its preferences appear below it.
            PreferenceCategoryEntity generalCategory = _creator.AddCategory(mdCategory, "MaterialDesignerGeneralPreferences", Message.MarkAsTranslatable("General Options"));
            // Default true, with a context array of null, the preference's own name and "False".
            CreatePreferenceBoolean(generalCategory, "MaterialDesignerMyBoolean", Message.MarkAsTranslatable("My Boolean"), true, new string[] { null, "MaterialDesignerMyBoolean", "False" });
       
        }

        /// <summary>
        /// Only a lower bound is set; the spec gets no Max.
        /// </summary>
        private void CreatePreferenceInteger(PreferenceCategoryEntity category,
            string name, string label, uint min, uint defaultVal, VisibilityContext context)
        {
            IntegerSpec<uint> spec = new IntegerSpec<uint>();
            spec.Min = min;
            spec.Default = defaultVal;
            _creator.AddPreference(category, name, label, spec, context);
        }

        private void CreatePreferenceBoolean(PreferenceCategoryEntity category,
            string name, string label, bool defaultVal, string[] ctxInfo)
        {
            BooleanSpec spec = new BooleanSpec();
            spec.Default = defaultVal;
            _creator.AddPreference(category, name, label, spec, ctxInfo);
        }

        /// <summary>
        /// Same as CreatePreferenceBoolean but takes a VisibilityContext instead of a string array.
        /// </summary>
        private void CreatePreferenceBoolean2(PreferenceCategoryEntity category, 
            string name, string label, bool defaultVal, VisibilityContext context)
        {
            BooleanSpec spec = new BooleanSpec();
            spec.Default = defaultVal;
            _creator.AddPreference(category, name, label, spec, context);
        }
        /// <summary>
        /// Sets both bounds as well as the default.
        /// </summary>
        private void CreatePreferenceDouble(PreferenceCategoryEntity category,
            string name, string label, double min, double max, double defaultVal, string[] ctxInfo)
        {
            RealSpec<double> spec = new RealSpec<double>();
            spec.Min = min;
            spec.Max = max;
            spec.Default = defaultVal;
            _creator.AddPreference(category, name, label, spec, ctxInfo);
        }

        private void CreatePreferenceFile(PreferenceCategoryEntity category,
            string name, string label, string defaultVal, string[] ctxInfo)
        {
            FilePathSpec spec = new FilePathSpec();
            spec.Default = defaultVal;
            _creator.AddPreference(category, name, label, spec, ctxInfo);
        }

        /// <summary>
        /// An out-of-range default index falls back to the first option. With options
        /// {"a","b","c"}, index 2 gives "c", while -1 or 3 give "a". options must hold at least one
        /// entry, since options[0] is read in the fallback case.
        /// </summary>
        private void CreatePreferenceOption(PreferenceCategoryEntity category,
            string name, string label, string[] options, string[] optionLabels, int iIndex0BasedDefaultOption, string[] ctxInfo)
        {
            OptionSpec spec = new OptionSpec ();
            spec.Options = options;
            spec.OptionLabels = optionLabels;
            int iLengthOptions = options.GetLength(0);
            int iDefaultIndex = 0;
            if (iIndex0BasedDefaultOption >= 0 && iIndex0BasedDefaultOption < iLengthOptions)
                iDefaultIndex = iIndex0BasedDefaultOption;

            spec.Default = options[iDefaultIndex];
            _creator.AddPreference(category, name, label, spec, ctxInfo);
        }

        private void CreatePreferenceString(PreferenceCategoryEntity category,
            string name, string label, string defaultVal, string[] ctxInfo)
        {
            StringSpec spec = new StringSpec();
            spec.Default = defaultVal;
            _creator.AddPreference(category, name, label, spec, ctxInfo);
        }
    }
}
