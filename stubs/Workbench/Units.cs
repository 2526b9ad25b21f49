// Stand-in for the Workbench framework's units: quantities with a unit and their conversion,
// and the project's unit system (a host-owned UnitSystemEntity with its QuantityEntity items).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Units.DataModel;

namespace Melmedex.Core.Units
{
    /// <summary>A value with its unit, e.g. 2.5 [mm]. An empty unit is a dimensionless value.</summary>
    public class Quantity
    {
        // Each known unit: its quantity and its factor to the quantity's base unit (m, radian).
        private static readonly Dictionary<string, Tuple<string, double>> KnownUnits = new Dictionary<string, Tuple<string, double>>
        {
            { "m", Tuple.Create("Length", 1.0) },
            { "dm", Tuple.Create("Length", 0.1) },
            { "cm", Tuple.Create("Length", 0.01) },
            { "mm", Tuple.Create("Length", 0.001) },
            { "um", Tuple.Create("Length", 1e-6) },
            { "nm", Tuple.Create("Length", 1e-9) },
            { "km", Tuple.Create("Length", 1000.0) },
            { "in", Tuple.Create("Length", 0.0254) },
            { "ft", Tuple.Create("Length", 0.3048) },
            { "yd", Tuple.Create("Length", 0.9144) },
            { "mi", Tuple.Create("Length", 1609.344) },
            { "radian", Tuple.Create("Angle", 1.0) },
            { "rad", Tuple.Create("Angle", 1.0) },
            { "degree", Tuple.Create("Angle", Math.PI / 180.0) },
            { "deg", Tuple.Create("Angle", Math.PI / 180.0) },
        };

        public Quantity(double value, string unit)
        {
            Value = value;
            Unit = unit ?? string.Empty;
        }

        public double Value { get; private set; }
        public string Unit { get; private set; }

        /// <summary>The value expressed in another unit of the same quantity.</summary>
        public double GetConvertedValue(string unit)
        {
            unit = unit ?? string.Empty;
            if (unit == Unit)
                return Value;
            Tuple<string, double> from, to;
            if (!KnownUnits.TryGetValue(Unit, out from))
                throw new ArgumentException("Unknown unit '" + Unit + "'.");
            if (!KnownUnits.TryGetValue(unit, out to))
                throw new ArgumentException("Unknown unit '" + unit + "'.");
            if (from.Item1 != to.Item1)
                throw new ArgumentException("Cannot convert a " + from.Item1 + " in '" + Unit + "' to '" + unit + "', a unit of " + to.Item1 + ".");
            return Value * from.Item2 / to.Item2;
        }

        /// <summary>Reads "2.5 [mm]" or "2.5".</summary>
        internal static Quantity Parse(string text)
        {
            text = (text ?? string.Empty).Trim();
            string unit = string.Empty;
            int open = text.IndexOf('[');
            if (open >= 0)
            {
                int close = text.IndexOf(']', open);
                if (close < 0)
                    throw new FormatException("'" + text + "' is no quantity: the unit has no closing bracket.");
                unit = text.Substring(open + 1, close - open - 1).Trim();
                text = text.Substring(0, open).Trim();
            }
            double value;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                throw new FormatException("'" + text + "' is no number.");
            return new Quantity(value, unit);
        }

        public override string ToString()
        {
            string value = Value.ToString(CultureInfo.InvariantCulture);
            return Unit.Length > 0 ? value + " [" + Unit + "]" : value;
        }
    }
}

namespace Melmedex.Units.DataModel
{
    /// <summary>The dimension codes that go with a parameter's unit type.</summary>
    public enum DimensionType
    {
        Length = 1,
    }

    /// <summary>A unit system: the unit it uses for each quantity.</summary>
    public class UnitSystemEntity : DataObject
    {
        public UnitSystemEntity(string name, DataObjectContainer container) : base(name, container, "UnitSystem") { }

        /// <summary>The QuantityEntity items of the system.</summary>
        public List<DataReference> Quantities { get; } = new List<DataReference>();
    }

    /// <summary>One quantity of a unit system and the unit the system uses for it.</summary>
    public class QuantityEntity : DataObject
    {
        public QuantityEntity(string name, DataObjectContainer container, string quantityName, string unit) : base(name, container, "Quantity")
        {
            QuantityName = quantityName;
            Unit = unit;
        }

        public string QuantityName { get; set; }
        public string Unit { get; set; }
    }
}

namespace Melmedex.Core.Units.Queries
{
    /// <summary>The project's unit system; a new project gets the metric system (m, radian).</summary>
    public static class GetProjectUnitSystemQuery
    {
        private const string ContainerType = "UnitSystems";

        public static DataReference InvokeAndWait(IProtectedContext context)
        {
            var project = context.Project;
            var reference = project.GetContainersByType(ContainerType).FirstOrDefault();
            if (reference == null)
                return CreateMetricSystem(project).DataReference;
            var container = (DataObjectContainer)project.GetContainerObject(reference, ContainerType);
            return container.GetDataObjectsByType<UnitSystemEntity>().First().DataReference;
        }

        private static UnitSystemEntity CreateMetricSystem(Project project)
        {
            var container = new DataObjectContainer(ContainerType);
            project.AddContainer(container, "Units", ContainerType);
            var system = new UnitSystemEntity("Metric (kg,m,s,C,A,N,V)", container);
            system.Quantities.Add(new QuantityEntity("Metric Length", container, "Length", "m").DataReference);
            system.Quantities.Add(new QuantityEntity("Metric Angle", container, "Angle", "radian").DataReference);
            return system;
        }
    }
}
