// Stand-in for SpaceClaim's documents, windows, parts, groups and units (SpaceClaim.Api.V17). A document is kept
// in the stand-in's plainest format: a small XML file holding its units and its groups (named dimension values,
// stored in metres and radians) and its output parameters; an empty file holds an empty document.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SpaceClaim.Api.V17
{
    /// <summary>
    /// This stub's interface has no members, unlike SpaceClaim's IDocObject, which gives an
    /// object's document, parent and moniker.
    /// </summary>
    public interface IDocObject
    {
    }

    public enum DimensionType
    {
        Linear,
        Radius,
        Diameter,
        Angular
    }

    public enum UnitsSystemType { Metric, Imperial }
    public enum MetricLengthUnit { meter, centimeter, millimeter, micrometer }
    public enum ImperialLengthUnit { foot, inch }
    public enum MetricMassUnit { kilogram }
    public enum ImperialMassUnit { slug }
    public enum AngleUnit { deg, rad }

    public class MetricUnits
    {
        public MetricUnits(MetricLengthUnit length, MetricMassUnit mass, AngleUnit angle)
        {
            Length = length;
            Mass = mass;
            Angle = angle;
        }

        public MetricLengthUnit Length { get; private set; }
        public MetricMassUnit Mass { get; private set; }
        public AngleUnit Angle { get; private set; }
    }

    public class ImperialUnits
    {
        public ImperialUnits(ImperialLengthUnit length, ImperialMassUnit mass, AngleUnit angle)
        {
            Length = length;
            Mass = mass;
            Angle = angle;
        }

        public ImperialLengthUnit Length { get; private set; }
        public ImperialMassUnit Mass { get; private set; }
        public AngleUnit Angle { get; private set; }
    }

    /// <summary>A unit as seen by the user: a value in metres (or radians) times ConversionFactor is the value in this unit.</summary>
    public class UserUnit
    {
        public UserUnit(string symbol, double conversionFactor)
        {
            Symbol = symbol;
            ConversionFactor = conversionFactor;
        }

        public string Symbol { get; private set; }
        public double ConversionFactor { get; private set; }
    }

    /// <summary>A document's units: the active system and the metric and imperial choices.</summary>
    public class Units
    {
        public Units(UnitsSystemType system, MetricUnits metric, ImperialUnits imperial)
        {
            ActiveUnitsSystem = system;
            MetricUnits = metric;
            ImperialUnits = imperial;
        }

        private UnitsSystemType _activeUnitsSystem;
        private MetricUnits _metricUnits;
        private ImperialUnits _imperialUnits;

        public UnitsSystemType ActiveUnitsSystem { get { return _activeUnitsSystem; } set { _activeUnitsSystem = value; WriteBlock.DocumentChanged = true; } }
        public MetricUnits MetricUnits { get { return _metricUnits; } set { _metricUnits = value; WriteBlock.DocumentChanged = true; } }
        public ImperialUnits ImperialUnits { get { return _imperialUnits; } set { _imperialUnits = value; WriteBlock.DocumentChanged = true; } }

        public UserUnit Length
        {
            get
            {
                if (ActiveUnitsSystem == UnitsSystemType.Imperial)
                    return ImperialUnits.Length == ImperialLengthUnit.foot ? new UserUnit("ft", 1 / 0.3048) : new UserUnit("in", 1 / 0.0254);
                switch (MetricUnits.Length)
                {
                    case MetricLengthUnit.centimeter: return new UserUnit("cm", 100);
                    case MetricLengthUnit.millimeter: return new UserUnit("mm", 1000);
                    case MetricLengthUnit.micrometer: return new UserUnit("um", 1e6);
                    default: return new UserUnit("m", 1);
                }
            }
        }

        public UserUnit Angle
        {
            get
            {
                AngleUnit angle = ActiveUnitsSystem == UnitsSystemType.Imperial ? ImperialUnits.Angle : MetricUnits.Angle;
                return angle == AngleUnit.rad ? new UserUnit("rad", 1) : new UserUnit("deg", 180 / Math.PI);
            }
        }

        internal double ConversionFactor(DimensionType type)
        {
            return type == DimensionType.Angular ? Angle.ConversionFactor : Length.ConversionFactor;
        }
    }

    /// <summary>A named group holding a dimension value (the stand-in's parameters of a document).</summary>
    public class Group : MarshalByRefObject, IDocObject
    {
        private double _value;

        internal Group(string name, DimensionType type, double value)
        {
            Name = name;
            DimensionType = type;
            _value = value;
        }

        public string Name { get; internal set; }
        public bool IsDeleted { get; internal set; }
        internal DimensionType DimensionType { get; private set; }

        /// <summary>The value in metres or radians, and its kind.</summary>
        public bool TryGetDimensionValue(ref double value, ref DimensionType type)
        {
            if (IsDeleted)
                return false;
            value = _value;
            type = DimensionType;
            return true;
        }

        public void SetDimensionValue(double value)
        {
            if (IsDeleted)
                throw new InvalidOperationException("The group " + Name + " is deleted.");
            _value = value;
            WriteBlock.DocumentChanged = true;
        }
    }

    public enum PartType { Internal, External }

    public enum PartExportFormat { AcisBinary, Acis, Step }

    public enum WindowExportFormat { MelmedexShapeMetadata, MelmedexMechanicalMetadata, Model }

    public class UpdateState
    {
    }

    public class VolumeExtractionAspect
    {
        public ICollection<IDesignBody> SourceBodies { get; set; }
        public void Update() { }
    }

    public class EnclosureAspect
    {
        public ICollection<IDesignBody> SourceBodies { get; set; }
        public void Update() { }
    }

    public class DesignBodyMaster
    {
        public UpdateState UpdateState { get; set; }
        public VolumeExtractionAspect VolumeExtraction { get; set; }
        public EnclosureAspect Enclosure { get; set; }
    }

    public interface IDesignBody
    {
        DesignBodyMaster Master { get; }
        bool IsSuppressed { get; }
        string Name { get; }
    }

    public interface IBeam
    {
        DesignBodyMaster Master { get; }
    }

    public interface IDesignMesh
    {
        DesignBodyMaster Master { get; }
    }

    public interface IComponent
    {
        IPart Content { get; }
    }

    public interface IPart
    {
        IEnumerable<IComponent> Components { get; }
        IEnumerable<IDesignBody> Bodies { get; }
        IEnumerable<IBeam> Beams { get; }
        IEnumerable<IDesignMesh> Meshes { get; }
        PartType Type { get; }
    }

    /// <summary>A document's main part. The stand-in's documents hold no geometry: no components or bodies.</summary>
    public class Part : IPart, IDocObject
    {
        internal Part(Document document, string name)
        {
            Document = document;
            Name = name;
        }

        public Document Document { get; private set; }
        public string Name { get; private set; }
        public PartType Type { get { return PartType.Internal; } }
        public IEnumerable<IComponent> Components { get { return new IComponent[0]; } }
        public IEnumerable<IDesignBody> Bodies { get { return new IDesignBody[0]; } }
        public IEnumerable<IBeam> Beams { get { return new IBeam[0]; } }
        public IEnumerable<IDesignMesh> Meshes { get { return new IDesignMesh[0]; } }

        /// <summary>Writes the document's content to the file, naming the format.</summary>
        public void Export(PartExportFormat format, string path, bool silent, object options)
        {
            Document.ToXml(format.ToString()).Save(path);
        }
    }

    public class ImportOptions
    {
        public static ImportOptions Create() { return new ImportOptions(); }
    }

    /// <summary>A document: its path, its units, its groups and its output parameters.</summary>
    public class Document
    {
        private static readonly List<Document> _documents = new List<Document>();
        private readonly List<Group> _groups = new List<Group>();

        public static event EventHandler<SubjectEventArgs<Document>> DocumentCloseAgreed;

        private Document(string path)
        {
            Path = path;
            MainPart = new Part(this, path == null ? "Design1" : System.IO.Path.GetFileNameWithoutExtension(path));
            Units = new Units(Unsupported.Internal.MelmedexMethods.GetNewDocumentUnitsSystem(),
                Unsupported.Internal.MelmedexMethods.GetNewDocumentMetricUnits(),
                Unsupported.Internal.MelmedexMethods.GetNewDocumentImperialUnits());
            OutputParameters = new List<OutputParameter>();
        }

        public string Path { get; set; }
        public bool IsModified { get; set; }
        public Part MainPart { get; private set; }
        public Units Units { get; private set; }
        internal IEnumerable<Group> Groups { get { return _groups.Where(g => !g.IsDeleted); } }
        internal List<OutputParameter> OutputParameters { get; private set; }

        /// <summary>The open document of that path, else null.</summary>
        public static Document GetDocument(string path)
        {
            return _documents.FirstOrDefault(d => d.Path != null && string.Equals(System.IO.Path.GetFullPath(d.Path), System.IO.Path.GetFullPath(path), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Reads the document from its file and opens a window on it, which becomes the active one.</summary>
        public static ICollection<Window> Open(string path, ImportOptions options)
        {
            if (!File.Exists(path))
                throw new ArgumentException("The file does not exist: " + path);
            XElement root;
            try
            {
                root = new FileInfo(path).Length == 0 ? new XElement("Document") : XElement.Load(path);
            }
            catch (System.Xml.XmlException ex)
            {
                throw new InvalidOperationException("The file is not a document: " + path, ex);
            }
            var document = new Document(path);
            document.ReadXml(root);
            _documents.Add(document);
            var window = new Window(document);
            Window.ActiveWindow = window;
            return new List<Window> { window };
        }

        /// <summary>Opens a new empty document in a window, which becomes the active one.</summary>
        internal static Window OpenNew()
        {
            var document = new Document(null);
            _documents.Add(document);
            return Window.ActiveWindow = new Window(document);
        }

        /// <summary>The stand-in's documents refer to no others.</summary>
        public ICollection<Document> GetReferencedDocuments(bool recursive)
        {
            return new List<Document>();
        }

        public void SaveAs(string path)
        {
            ToXml(null).Save(path);
            Path = path;
            IsModified = false;
        }

        internal Group FindGroup(string name)
        {
            return Groups.FirstOrDefault(g => g.Name == name);
        }

        internal Group AddGroup(string name, DimensionType type, double value)
        {
            var group = new Group(name, type, value);
            _groups.Add(group);
            WriteBlock.DocumentChanged = true;
            return group;
        }

        internal void Close()
        {
            DocumentCloseAgreed?.Invoke(null, new SubjectEventArgs<Document>(this));
            _documents.Remove(this);
        }

        internal XElement ToXml(string format)
        {
            return new XElement("Document",
                format == null ? null : new XAttribute("format", format),
                new XElement("Units",
                    new XAttribute("system", Units.ActiveUnitsSystem),
                    new XAttribute("metricLength", Units.MetricUnits.Length),
                    new XAttribute("imperialLength", Units.ImperialUnits.Length),
                    new XAttribute("angle", Units.MetricUnits.Angle)),
                Groups.Select(g =>
                {
                    double value = 0;
                    DimensionType type = DimensionType.Linear;
                    g.TryGetDimensionValue(ref value, ref type);
                    return new XElement("Group", new XAttribute("name", g.Name), new XAttribute("type", type), new XAttribute("value", value.ToString("R", CultureInfo.InvariantCulture)));
                }),
                OutputParameters.Select(p => new XElement("Output", new XAttribute("variable", p.Variable), new XAttribute("name", p.Name), new XAttribute("value", p.Value.ToString("R", CultureInfo.InvariantCulture)))));
        }

        private void ReadXml(XElement root)
        {
            XElement units = root.Element("Units");
            if (units != null)
            {
                var angle = (AngleUnit)Enum.Parse(typeof(AngleUnit), (string)units.Attribute("angle"));
                Units = new Units((UnitsSystemType)Enum.Parse(typeof(UnitsSystemType), (string)units.Attribute("system")),
                    new MetricUnits((MetricLengthUnit)Enum.Parse(typeof(MetricLengthUnit), (string)units.Attribute("metricLength")), MetricMassUnit.kilogram, angle),
                    new ImperialUnits((ImperialLengthUnit)Enum.Parse(typeof(ImperialLengthUnit), (string)units.Attribute("imperialLength")), ImperialMassUnit.slug, angle));
            }
            foreach (XElement group in root.Elements("Group"))
            {
                _groups.Add(new Group((string)group.Attribute("name"),
                    (DimensionType)Enum.Parse(typeof(DimensionType), (string)group.Attribute("type")),
                    double.Parse((string)group.Attribute("value"), CultureInfo.InvariantCulture)));
            }
            foreach (XElement output in root.Elements("Output"))
            {
                OutputParameters.Add(new OutputParameter((string)output.Attribute("variable"), (string)output.Attribute("name"),
                    double.Parse((string)output.Attribute("value"), CultureInfo.InvariantCulture)));
            }
        }
    }

    /// <summary>A value that the Material Designer computes from the document, published under a name.</summary>
    internal class OutputParameter
    {
        public OutputParameter(string variable, string name, double value)
        {
            Variable = variable;
            Name = name;
            Value = value;
        }

        public string Variable { get; private set; }
        public string Name { get; private set; }
        public double Value { get; set; }
    }

    public class SceneContext
    {
        public ICollection<IDocObject> Selection { get; set; }
    }

    /// <summary>A window showing a document's main part.</summary>
    public class Window
    {
        private static readonly List<Window> _windows = new List<Window>();

        internal Window(Document document)
        {
            Document = document;
            SceneContext = new SceneContext { Selection = new List<IDocObject>() };
            _windows.Add(this);
        }

        public static ICollection<Window> AllWindows { get { return _windows.ToList(); } }
        public static Window ActiveWindow { get; set; }

        public static ICollection<Window> GetWindows(Document document)
        {
            return _windows.Where(w => w.Document == document).ToList();
        }

        public static ICollection<Window> GetWindows(Part part)
        {
            return GetWindows(part.Document);
        }

        public Document Document { get; private set; }
        public IDocObject Scene { get { return Document.MainPart; } }
        public SceneContext SceneContext { get; private set; }
        public Units Units { get { return Document.Units; } }
        public IEnumerable<Group> Groups { get { return Document.Groups; } }
        public Command Command { get; set; }

        /// <summary>Closes the window; the last window of a document closes the document.</summary>
        public void Delete()
        {
            _windows.Remove(this);
            if (ActiveWindow == this)
                ActiveWindow = _windows.LastOrDefault();
            if (!_windows.Any(w => w.Document == Document))
                Document.Close();
        }

        /// <summary>Writes the document's content to the file, naming the format.</summary>
        public void Export(WindowExportFormat format, string path)
        {
            Document.ToXml(format.ToString()).Save(path);
        }
    }
}
