namespace Melmedex.MaterialDesigner.Core.Infrastructure
{
    /// <summary>
    /// States shared between the add-in and the Material Designer editor
    /// </summary>
    public class MaterialDesignerState
    {
        /// <summary>
        /// Unit type of a parameter, as the editor sends it
        /// </summary>
        public enum UnitType
        {
            Length = 1,
            Angle = 2,
            Dimensionless = 3
        }
    }
}
