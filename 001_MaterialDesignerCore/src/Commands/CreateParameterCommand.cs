/*
 * Creates a named parameter in a material designer container and returns a reference to it. It
 * first queries the container for a parameter with the same name and returns a null reference if
 * one exists. Otherwise it builds an adapter spec over Quantity with name and access properties,
 * sets the quantity name from the unit type, and fills a dynamic data object with the value and
 * unit string. It adds that object under a write lock, then calls the client-side command for
 * input or output access and returns the new object's reference.
 */
using System.Diagnostics.CodeAnalysis;
using Melmedex.Core.Addins;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataModel.Events;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Units;
using Melmedex.WBDBMigrate.Commands;
using Melmedex.MaterialDesigner.Core.Infrastructure;
using Melmedex.MaterialDesigner.Core.Queries;

namespace Melmedex.MaterialDesigner.Core.Commands
{
    [DataEntityMethodForJournaling("Melmedex.MaterialDesigner.Core.Addin:MaterialDesigner", "MaterialDesigner", "CreateParameter")]
    [Command("CreateParameter", Namespace = "MaterialDesigner")]
    public class CreateParameterCommand : ICommand
    {
        [Parameter]
        public DataReference MaterialDesignerDataRef;

        [Parameter]
        public string Name;

        [Parameter]
        public string Access;  // ( "eGeometryParameterInput" and "eGeometryParameterOutput" are acceptable "values")

        [Parameter]
        public double Value;

        [Parameter]
        public int UnitType;

        [Parameter]
        public int Unit;

        [Parameter(IsOptional = true)]
        public string ExpressionId;

        [Parameter(IsOptional = true)]
        public string Expression;

        [Parameter(IsOptional = true)]
        public string Description;

        [Parameter( IsReturnValue = true )]
        public Output<DataReference> ParameterAdapterReference;

        public void Execute( IFullContext context )
        {
            // Failsafe mechanism for duplicates
            var existingParameters = MaterialDesignerParameterQueryInvoker.InvokeAndWait(context, MaterialDesignerDataRef.Container, Name);

            // A name that already exists yields a null output instead of a second parameter, so
            // callers must handle a null reference as meaning nothing was created.
            if (existingParameters.ContainsKey(Name))
            {
                ParameterAdapterReference.Set(null);
                return;
            }

            // An empty expression is turned into null, so the client command gets null both when
            // the expression is omitted and when it is empty.
            if (Expression == string.Empty)
                Expression = null;
 
            DataObjectContainer dataObjectContainer;
            // The read lock covers only fetching the container object; it is released before the
            // spec is built.
            using (context.ContainerReadLock(MaterialDesignerDataRef.Container))
            {
                dataObjectContainer = context.Project.GetContainerObject(MaterialDesignerDataRef.Container, "MaterialDesignerMagicKey") as DataObjectContainer;
            }

            //build up the dataspec (could reuse an existing one if we are going to make many
            //parameters, but this is fine for one)
            var objSpec = new ParameterAdapterTypeSpec(typeof(Quantity), dataObjectContainer);
            objSpec.DefineAdapterProperty("ParameterName", new StringSpec());
            objSpec.DefineAdapterProperty("Access", new StringSpec());

            var type = MaterialDesignerState.UnitType.Dimensionless;
            type = (MaterialDesignerState.UnitType)UnitType;
            // The switch gives the Length, Angle and Dimensionless cases their own quantity names,
            // and any other integer cast to the enum gets an empty quantity name.
            switch (type)
            {
                case MaterialDesignerState.UnitType.Length:
                    objSpec.SetValueSpecProperty("QuantityName", "Length");
                    break;
                case MaterialDesignerState.UnitType.Angle:
                    objSpec.SetValueSpecProperty("QuantityName", "Angle");
                    break;
                case MaterialDesignerState.UnitType.Dimensionless:
                    objSpec.SetValueSpecProperty("QuantityName", "Dimensionless");
                    break;
                default:
                    objSpec.SetValueSpecProperty("QuantityName", string.Empty);
                    break;
            }

            var dataObject = new DynamicDataObject(objSpec, "MaterialDesignerParameter");

            dataObject.SetProperty("ParameterName", Name);

            // The unit string comes from both the unit type and the unit code, and it is paired
            // with Value in the Quantity stored as the Value property.
            var unitString = Addin.UnitInt2String(UnitType, Unit);

            dataObject.SetProperty("Value", new Quantity(Value, unitString));
            dataObject.SetProperty("Access", Access);

            // Adding the object needs its own write lock, taken separately from the earlier read
            // lock.
            using (context.ContainerWriteLock(dataObjectContainer.ContainerReference))
            {
                dataObjectContainer.AddDataObject(dataObject);
            }

        // The boolean passed is false for input and true for output. Any other Access string skips
        // the client command, but the reference is still returned.
        if (Access == "eGeometryParameterInput")
        {
            ClientCreateParameterCommand.InvokeAndWait(context, dataObject.GetDataReference(), "Value", false, Expression, Name, ExpressionId);
        }
        else if (Access == "eGeometryParameterOutput")
        {
            ClientCreateParameterCommand.InvokeAndWait(context, dataObject.GetDataReference(), "Value", true, Expression, Name, ExpressionId);
        }

        ParameterAdapterReference.Set(dataObject.GetDataReference());
    }
}
}
