/*
 * Collects the fixed strings the add-in shares: the magic keys passed when fetching data
 * containers, the qualified container names, the add-in directory and system abbreviations,
 * display labels, and the property names used for parameter objects.
 */
namespace Melmedex.MaterialDesigner.Core.Commands
{
    public class MaterialDesignerStringConstants
    {
        public const string szMagicKey = "MaterialDesignerMagicKey";
        public const string szGeometryMagicKey = "SpaceClaimMagicKey";
        public const string szDataContainerName = "Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner";
        public const string szGeometryContainerName = "Melmedex.SpaceClaim.Core.Addin:SpaceClaimGeometry";
        public const string szParaContainerName = "Melmedex.MaterialDesigner.Core.Addin:ParamContainer";
        public const string szAddinDirectoryName = "MD";
        /// <summary>
        /// Unlike its neighbours this is a static field, not a const, so its value is read at run
        /// time and can be reassigned.
        /// </summary>
        public static string MaterialDesignerSystemTypeAbbr = "MD";
        public const string componentSystemString = "Component Systems";
        public const string MaterialDesignerString = "Material Designer";

        public const string paramNameProperty = "ParameterName";
        public const string paramDescriptionProperty = "Description";
        public const string paramDisplayTextProperty = "DisplayText";
        public const string paramAccessProperty = "Access";
        public const string quantityNameProperty = "QuantityName";
        public const string paramValueProperty = "Value";
        public const string ParameterObjectEntity = "MaterialDesignerParameter";
    }
}
