using System;
using Melmedex.Core.Commands;
using Melmedex.MaterialDesigner.Core.Infrastructure;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    /// <summary>
    ///  ChangeParameter Command: Propagates a geometry editor parameter change through the Addin and to the Project Schematic
    /// </summary>
    [Command("ChangeParameter", Namespace = "MaterialDesigner", Exposure = Melmedex.Core.DataSpecs.ExposureLevel.ScriptingOnly)]
    [Melmedex.Core.DataModel.DataEntityMethodForJournaling(
        "Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner",
        "MaterialDesigner",
        "ChangeParameter")]
    public partial class ChangeParameterCommand
    {
        /// <summary>
        /// Material Designer Data Reference
        /// </summary>
        [Parameter]
        public Melmedex.Core.DataModel.DataReference MaterialDesignerDataRef;
        
        /// <summary>
        /// Name of the Parameter
        /// </summary>
        [Parameter]
        public string ParameterName;
        
        /// <summary>
        /// Value of Parameter
        /// </summary>
        [Parameter]
        public double ParameterValue;
        
        /// <summary>
        /// Unit Category Type of Parameter (Undefined, Length, Angle, Dimensionless)
        /// </summary>
        [Parameter]
        public int UnitType;
        
        /// <summary>
        /// Unit of Parameter
        /// </summary>
        [Parameter]
        public int Unit;

        /// <summary>
        /// Whether the parameter is Input or Output
        /// </summary>
        [Parameter(IsOptional = true)]
        public string Access;
        /// <summary>
        /// Output parameters only get their stored Value rewritten in the Material Designer
        /// container. Any other Access, including null, goes on to update the connected parameter
        /// in the active design point.
        /// </summary>
        public void Execute(Melmedex.Core.Commands.IFullContext context)
        {
            // retrieve the matching parameter in MD
            if (Access == "eGeometryParameterOutput")
            {
                // output parameter, find the parameter
                Melmedex.Core.DataModel.DataObjects.DataObjectContainer container = null;
                // The read lock covers only the lookup. If the object under the key is not a
                // DataObjectContainer, container is null and nothing is set.
                using (context.ContainerReadLock(MaterialDesignerDataRef.Container))
                    container = context.Project.GetContainerObject(MaterialDesignerDataRef.Container, "MaterialDesignerMagicKey") as Melmedex.Core.DataModel.DataObjects.DataObjectContainer;

                Melmedex.Core.DataModel.DataObjects.DataObject parameterRef = null;
                if (container != null)
                    using (context.ContainerReadLock(container.ContainerReference))
                        foreach (Melmedex.Core.DataModel.DataObjects.DataObject data in container.GetAllDataObjects())
                        {
                            // The first object named MaterialDesignerParameter whose ParameterName
                            // matches wins. Later duplicates are ignored.
                            if (data.Name == "MaterialDesignerParameter")
                            {
                                string name = data.GetProperty("ParameterName") as string;
                                if (name == ParameterName)
                                {
                                    parameterRef = data;
                                    break;
                                }
                            }
                        }

                // set MD output parameter value                
                if (parameterRef != null)
                {
                    // The stored quantity uses the UnitInt2String unit. The input path below uses
                    // GetUnitString instead.
                    string unit = Addin.UnitInt2String(UnitType, Unit);
                    var value = new Melmedex.Core.Units.Quantity(ParameterValue, unit);
                    using (context.ContainerWriteLock(container.ContainerReference))
                        parameterRef.SetProperty("Value", value);
                }
                // The output path never touches connected parameters or the design point.
                return;
            }

            // find connected params with the same name
            var mdParameters = Queries.MaterialDesignerParameterQueryInvoker.InvokeAndWait(context, MaterialDesignerDataRef.Container, ParameterName);
            // Both zero matches and ambiguous matches leave everything unchanged.
            if (mdParameters.Count != 1)
                return;

            // material designer unit string (ie, Gig)
            var unitString = Addin.GetUnitString(UnitType, Unit);
            
            var parameterReference = mdParameters[ParameterName];
            // Only the first parameter linked to the Value property is updated.
            var connectedParameterRef = Melmedex.Utilities.ListOperations.First<Melmedex.Core.DataModel.DataReference>(ParameterManager.Queries.GetParametersForEntityPropertyQuery.InvokeAndWait(context,
                    parameterReference, "Value"));

            // get the GP/PS parameter unit and value
            var currentValue = Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<Melmedex.Core.Units.Quantity>(context, connectedParameterRef, "Value");
            
            System.Threading.Thread.Sleep(100);

            // parameter unit (ie, 'mm')
            string parameterUnit = currentValue.Unit != null ? currentValue.Unit : string.Empty;
            // A missing quantity name becomes empty so the string comparisons below never see
            // null.
            var quantityName = Melmedex.Addins.Infrastructure.StaticHelpers.DataModelHelper.GetProperty<string>(context, connectedParameterRef, "ValueQuantityName") ?? string.Empty;
            string quantitySwitchName = string.Empty;
            // Any other UnitType leaves the switch name empty. That matches only a connected
            // parameter whose quantity name is also empty or missing.
            if (UnitType == (int)MaterialDesignerState.UnitType.Length) quantitySwitchName = "Length";
            else if (UnitType == (int)MaterialDesignerState.UnitType.Angle) quantitySwitchName = "Angle";
            else if (UnitType == (int)MaterialDesignerState.UnitType.Dimensionless) quantitySwitchName = "Dimensionless";

            // a little clumsy, but numbers can be changed at either:
            // GP, MD, PS
            // if there is no change in value, use the computed value from GP. Otherwise,
            // use the value passed in from MD

            // is there a unit difference?
            double valueToUse = ParameterValue;

            System.Threading.Thread.Sleep(100);

            // Unit conversion and the no-change check run only when the quantity kind is
            // unchanged. For example, 2 sent in a unit 1000 times larger than the parameter's unit
            // is compared and sent as 2000. When the kind changes, the raw value is sent with the
            // Material Designer unit.
            if (quantityName == quantitySwitchName)
            {
                // same quantity name

                if (parameterUnit.Length > 0 && unitString.Length > 0 && parameterUnit != unitString)
                {
                    // different units between MD and GP params. Use the Units converter to find the
                    // proper value
                    valueToUse = new Melmedex.Core.Units.Quantity(valueToUse, unitString).GetConvertedValue(parameterUnit);
                }

                // compare epsilon of values (ignore value if no change)
                double epsilon = 1e-9;
                // If the current value is 2.3 and the incoming value is 2.3000000001, the
                // difference is 1e-10. That is below epsilon, so the parameter is not rewritten.
                if (Math.Abs(currentValue.Value - valueToUse) < epsilon)
                    return;
            }

            // new value string (ie, '2.3')
            string valueString = valueToUse.ToString(System.Globalization.CultureInfo.InvariantCulture);

            // quantity name has changed
            if (quantityName != quantitySwitchName)
            {
                // Change a parameter display unit type (to length from angle for example)
                Melmedex.ParameterManager.Commands.SetParameterQuantityNameCommand.InvokeAndWait(context,
                connectedParameterRef, quantitySwitchName);

                // new switch name is the unit string to put after the new value (...so for eg 2.33 [deg])
                parameterUnit = unitString;

                // material designer data container
                var mdDataContainer = context.Project.GetContainerObject(MaterialDesignerDataRef.Container, "MaterialDesignerMagicKey") as Melmedex.Core.DataModel.DataObjects.DataObjectContainer;

                // get all the GP/PS parameters connected to the parameter
                var designParameterProperties = Melmedex.ParameterManager.Queries.GetParameterizedEntityPropertiesQuery.InvokeAndWait(context,
                    connectedParameterRef);

                // Each property's Value spec is switched to the new quantity kind so it matches
                // the parameter. The objects are looked up in the Material Designer container.
                foreach (var dataReference in designParameterProperties.Keys)
                {
                    var dataObject = mdDataContainer.GetDataObject(dataReference);
                    // Properties whose Value member is not a QuantitySpec keep their old quantity
                    // name.
                    var valueQuantity = dataObject.TypeSpec.GetMember("Value") as Melmedex.Core.DataSpecs.QuantitySpec;
                    if (valueQuantity != null)
                        valueQuantity.QuantityName = quantitySwitchName;
                }
            }

            System.Threading.Thread.Sleep(100);

            // set the connected parameter value (ie, "2.3 [mm]")
            string newParameterValue = valueString;
            // With an empty unit the bare number, for example "2.3", is sent.
            if (parameterUnit.Length > 0)
                newParameterValue = valueString + " [" + parameterUnit + "]";

            // Only the currently active design point receives the new value.
            var designPoint = ParameterManager.Queries.GetActiveDesignPointQuery.InvokeAndWait(context);
            ParameterManager.Commands.SetParameterInDesignPointCommand.InvokeAndWait(context,
                    designPoint, connectedParameterRef, newParameterValue);
        }
    }
}
