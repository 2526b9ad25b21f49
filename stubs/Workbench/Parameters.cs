// Stand-in for the Workbench framework's parameter manager: project parameters bound to an entity's property,
// the parameter adapters that add-ins create for them, and the design-point table of input parameter values
// with each design point's directory (dp0, dp1, ...).
using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Units;
using Melmedex.ParameterManager;

namespace Melmedex.Core.DataSpecs
{
    /// <summary>The spec of a quantity member: which quantity (Length, Angle...) its values are of.</summary>
    public class QuantitySpec : ValueSpec<Quantity>
    {
        public string QuantityName { get; set; }
    }

    /// <summary>The type of a parameter adapter: an entity of an add-in's container whose "Value" member a parameter binds to.</summary>
    public class ParameterAdapterTypeSpec : TypeSpec
    {
        public ParameterAdapterTypeSpec(Type valueType, DataObjectContainer container) : base("ParameterAdapter")
        {
            ValueType = valueType;
            Container = container;
            AddMember("Value", valueType == typeof(Quantity) ? new QuantitySpec() : Activator.CreateInstance(typeof(ValueSpec<>).MakeGenericType(valueType)));
        }

        public Type ValueType { get; private set; }
        public DataObjectContainer Container { get; private set; }

        /// <summary>Adds a member of the adapter beside its value.</summary>
        public void DefineAdapterProperty(string name, ValueSpec spec) { AddMember(name, spec); }

        /// <summary>Sets a property (e.g. QuantityName) of the value's spec.</summary>
        public void SetValueSpecProperty(string name, object value)
        {
            var spec = GetMember("Value");
            var property = spec == null ? null : spec.GetType().GetProperty(name);
            if (property == null)
                throw new ArgumentException("The value spec of '" + Name + "' has no property '" + name + "'.");
            property.SetValue(spec, value);
        }
    }
}

namespace Melmedex.Core.DataModel.DataObjects
{
    public partial class DataObject
    {
        private TypeSpec _typeSpec;

        /// <summary>The spec of the entity's type: the spec it was made from, else an empty one.</summary>
        public TypeSpec TypeSpec
        {
            get { return _typeSpec ?? (_typeSpec = new TypeSpec(TypeName)); }
            protected set { _typeSpec = value; }
        }
    }

    public partial class DataObjectContainer
    {
        /// <summary>The object that the reference names (objects of one type and name told apart by their id), else null.</summary>
        public DataObject GetDataObject(DataReference reference) { return _objects.FirstOrDefault(o => o.DataReference.Equals(reference)); }

        public void DeleteDataObject(DataObject dataObject) { RemoveDataObject(dataObject); }
    }

    /// <summary>A data object whose members are given by a type spec made at run time. It joins the spec's
    /// container under the given name, numbered when the container already holds one of that name.</summary>
    public class DynamicDataObject : DataObject
    {
        public DynamicDataObject(ParameterAdapterTypeSpec spec, string name) : base(name, spec.Container, spec.Name)
        {
            TypeSpec = spec;
        }

        /// <summary>Sets a member of the spec, the value checked against the member's spec.</summary>
        public override void SetProperty(string name, object value)
        {
            var spec = TypeSpec.GetMember(name) as ValueSpec;
            if (spec == null)
                throw new ArgumentException("The entity '" + TypeName + "' has no property '" + name + "'.");
            base.SetProperty(name, spec.Check(value));
        }
    }
}

namespace Melmedex.ParameterManager
{
    /// <summary>The host's parameters and design points, kept in a host-owned container of the project.
    /// A parameter ("Parameter", named P1, P2...) is bound to one property of one entity ("Entity", "PropertyName");
    /// a design point ("DesignPoint", named 0, 1...) holds the expression of each input parameter ("ParameterValues"),
    /// its directory ("DirectoryName": dp0, dp1...) and whether its files are kept after its update ("Retain").</summary>
    internal static class ParameterTable
    {
        private const string ContainerType = "ParameterManager";

        public static DataObjectContainer Container(Project project)
        {
            var reference = project.GetContainersByType(ContainerType).FirstOrDefault();
            if (reference != null)
                return (DataObjectContainer)project.GetContainerObject(reference, ContainerType);
            var container = new DataObjectContainer(ContainerType);
            project.AddContainer(container, "Parameter Set", ContainerType);
            var designPoint = new DataObject("0", container, "DesignPoint");
            designPoint.SetProperty("DirectoryName", "dp0");
            designPoint.SetProperty("IsActive", true);
            designPoint.SetProperty("Retain", true);
            designPoint.SetProperty("ParameterValues", new Dictionary<string, string>());
            return container;
        }

        public static IEnumerable<DataObject> Parameters(Project project)
        {
            return Container(project).GetAllDataObjects().Where(o => o.TypeName == "Parameter");
        }

        public static IEnumerable<DataObject> DesignPoints(Project project)
        {
            return Container(project).GetAllDataObjects().Where(o => o.TypeName == "DesignPoint");
        }

        public static DataObject ActiveDesignPoint(Project project)
        {
            return DesignPoints(project).First(d => (bool)d.GetProperty("IsActive"));
        }

        /// <summary>Creates a parameter bound to the entity's property, taking its value, and enters it in every design point.</summary>
        public static DataObject Create(Project project, DataReference entity, string propertyName, bool isOutput, string expression, string displayText, string name)
        {
            var container = Container(project);
            if (string.IsNullOrEmpty(name) || container.GetDataObject(Tuple.Create("Parameter", name)) != null)
            {
                int number = 1;
                while (container.GetDataObject(Tuple.Create("Parameter", "P" + number)) != null)
                    number++;
                name = "P" + number;
            }
            var entityObject = project.GetObject(entity);
            var value = entityObject.GetProperty(propertyName);
            var spec = entityObject.TypeSpec.GetMember(propertyName) as QuantitySpec;

            var parameter = new DataObject(name, container, "Parameter");
            parameter.SetProperty("ParameterName", name);
            parameter.SetProperty("DisplayText", string.IsNullOrEmpty(displayText) ? name : displayText);
            parameter.SetProperty("Description", string.Empty);
            parameter.SetProperty("IsOutput", isOutput);
            parameter.SetProperty("Value", value);
            parameter.SetProperty("ValueQuantityName", spec != null ? spec.QuantityName ?? string.Empty : string.Empty);
            parameter.SetProperty("Expression", isOutput ? null : expression ?? Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            parameter.SetProperty("Entity", entity);
            parameter.SetProperty("PropertyName", propertyName);
            if (!isOutput)
                foreach (var designPoint in DesignPoints(project))
                    Values(designPoint)[name] = (string)parameter.GetProperty("Expression");
            return parameter;
        }

        /// <summary>Adds a design point (the next number, directory dp and that number) holding the active design point's
        /// input values, with the given ones (by parameter name) in their place.</summary>
        public static DataObject AddDesignPoint(Project project, IDictionary<string, string> inputValues, bool retain)
        {
            var values = new Dictionary<string, string>(Values(ActiveDesignPoint(project)));
            foreach (var input in inputValues)
            {
                if (!values.ContainsKey(input.Key))
                    throw new ArgumentException("The project has no input parameter '" + input.Key + "'.");
                Quantity.Parse(input.Value);
                values[input.Key] = input.Value;
            }
            int number = DesignPoints(project).Count();
            var designPoint = new DataObject(number.ToString(), Container(project), "DesignPoint");
            designPoint.SetProperty("DirectoryName", "dp" + number);
            designPoint.SetProperty("IsActive", false);
            designPoint.SetProperty("Retain", retain);
            designPoint.SetProperty("ParameterValues", values);
            return designPoint;
        }

        /// <summary>Makes the design point the active one: each input parameter takes its value there.</summary>
        public static void Activate(Project project, DataObject designPoint)
        {
            foreach (var each in DesignPoints(project))
                each.SetProperty("IsActive", each == designPoint);
            var container = Container(project);
            foreach (var value in Values(designPoint))
                SetInput(project, container.GetDataObject(Tuple.Create("Parameter", value.Key)), value.Value);
        }

        /// <summary>An input parameter of the active design point takes the value, and so does the entity's property it is bound to.</summary>
        public static void SetInput(Project project, DataObject parameter, string expression)
        {
            var value = Quantity.Parse(expression);
            parameter.SetProperty("Expression", expression);
            parameter.SetProperty("Value", value);
            var entity = parameter.GetProperty("Entity") as DataReference;
            if (entity != null)
                project.SetProperty(entity, (string)parameter.GetProperty("PropertyName"), value);
        }

        public static Dictionary<string, string> Values(DataObject designPoint)
        {
            return (Dictionary<string, string>)designPoint.GetProperty("ParameterValues");
        }

        /// <summary>The parameters bound to the given entity (any of the container's when entity is null) and property (any when null).</summary>
        public static DataReferenceSet BoundTo(Project project, DataContainerReference container, DataReference entity, string propertyName)
        {
            return new DataReferenceSet(Parameters(project)
                .Where(p =>
                {
                    var bound = p.GetProperty("Entity") as DataReference;
                    return bound != null
                        && (entity == null ? Equals(bound.Container, container) : bound.Equals(entity))
                        && (propertyName == null || (string)p.GetProperty("PropertyName") == propertyName);
                })
                .Select(p => p.DataReference));
        }
    }
}

namespace Melmedex.ParameterManager.Commands
{
    /// <summary>Deletes a parameter and its column of the design-point table.</summary>
    public static class DeleteParameterCommand
    {
        public static void InvokeAndWait(IProtectedContext context, DataReference parameter)
        {
            var project = context.Project;
            var parameterObject = project.GetObject(parameter);
            foreach (var designPoint in ParameterTable.DesignPoints(project))
                ParameterTable.Values(designPoint).Remove(parameterObject.Name);
            ParameterTable.Container(project).RemoveDataObject(parameterObject);
        }
    }

    /// <summary>Unbinds a parameter from an entity's property.</summary>
    public static class DisassociateParameterCommand
    {
        public static void InvokeAndWait(IProtectedContext context, DataReference parameter, DataReference entity, string propertyName)
        {
            var parameterObject = context.Project.GetObject(parameter);
            if (Equals(parameterObject.GetProperty("Entity"), entity) && (string)parameterObject.GetProperty("PropertyName") == propertyName)
            {
                parameterObject.SetProperty("Entity", null);
                parameterObject.SetProperty("PropertyName", null);
            }
        }
    }

    /// <summary>Gives the entities of a duplicated container parameters like those of the source container's entities.</summary>
    public static class DuplicateParametersForContainerCommand
    {
        public static void InvokeAndWait(IProtectedContext context, DataContainerReference sourceContainer, DataContainerReference duplicateContainer)
        {
            var project = context.Project;
            foreach (var parameter in ParameterTable.BoundTo(project, sourceContainer, null, null).Select(project.GetObject).ToList())
            {
                var source = (DataReference)parameter.GetProperty("Entity");
                var duplicate = new DataReference(duplicateContainer, source.DataIdentifier, source.Type);
                if (project.TryBind<DataObject>(duplicate) == null)
                    continue;
                var isOutput = (bool)parameter.GetProperty("IsOutput");
                var copy = ParameterTable.Create(project, duplicate, (string)parameter.GetProperty("PropertyName"), isOutput,
                    (string)parameter.GetProperty("Expression"), (string)parameter.GetProperty("DisplayText"), null);
                copy.SetProperty("Description", parameter.GetProperty("Description"));
                copy.SetProperty("ValueQuantityName", parameter.GetProperty("ValueQuantityName"));
            }
        }
    }

    /// <summary>Changes the quantity (Length, Angle...) a parameter's values are of.</summary>
    public static class SetParameterQuantityNameCommand
    {
        public static void InvokeAndWait(IProtectedContext context, DataReference parameter, string quantityName)
        {
            context.Project.GetObject(parameter).SetProperty("ValueQuantityName", quantityName ?? string.Empty);
        }
    }

    /// <summary>Sets an input parameter's expression in a design point. In the active design point the parameter
    /// takes the value, and so does the entity's property it is bound to.</summary>
    public static class SetParameterInDesignPointCommand
    {
        public static void InvokeAndWait(IProtectedContext context, DataReference designPoint, DataReference parameter, string expression)
        {
            var project = context.Project;
            var designPointObject = project.GetObject(designPoint);
            var parameterObject = project.GetObject(parameter);
            if ((bool)parameterObject.GetProperty("IsOutput"))
                throw new InvalidOperationException("The parameter '" + parameterObject.Name + "' is an output parameter: it takes no value.");
            Quantity.Parse(expression);
            ParameterTable.Values(designPointObject)[parameterObject.Name] = expression;
            if ((bool)designPointObject.GetProperty("IsActive"))
                ParameterTable.SetInput(project, parameterObject, expression);
        }
    }
}

namespace Melmedex.ParameterManager.Queries
{
    /// <summary>The parameters bound to entities of a container.</summary>
    public static class GetAllParametersForContainerQuery
    {
        public static DataReferenceSet InvokeAndWait(DataContainerReference container)
        {
            return ParameterTable.BoundTo(CurrentContext.AsCommandContext.Project, container, null, null);
        }
    }

    /// <summary>The parameters bound to an entity's property.</summary>
    public static class GetParametersForEntityPropertyQuery
    {
        public static DataReferenceSet InvokeAndWait(IProtectedContext context, DataReference entity, string propertyName)
        {
            return ParameterTable.BoundTo(context.Project, entity.Container, entity, propertyName);
        }
    }

    /// <summary>The entity properties a parameter is bound to: entity and property name.</summary>
    public static class GetParameterizedEntityPropertiesQuery
    {
        public static Dictionary<DataReference, string> InvokeAndWait(IProtectedContext context, DataReference parameter)
        {
            var parameterObject = context.Project.GetObject(parameter);
            var properties = new Dictionary<DataReference, string>();
            var entity = parameterObject.GetProperty("Entity") as DataReference;
            if (entity != null)
                properties[entity] = (string)parameterObject.GetProperty("PropertyName");
            return properties;
        }
    }

    /// <summary>The design point whose values the project holds now.</summary>
    public static class GetActiveDesignPointQuery
    {
        public static DataReference InvokeAndWait(IProtectedContext context)
        {
            return ParameterTable.ActiveDesignPoint(context.Project).DataReference;
        }
    }
}
