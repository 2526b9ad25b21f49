// Stand-in for the Workbench framework's template repository: the component (cell) templates and the
// system templates that add-ins register, from which the host creates systems on the schematic.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melmedex.Core.Addins
{
    /// <summary>An input that a component needs: its transfer type and how many sources it takes.</summary>
    public class RequiredInput
    {
        public RequiredInput(string type, int count) { Type = type; Count = count; }
        public string Type { get; private set; }
        public int Count { get; private set; }
    }

    /// <summary>A cell template: the commands and queries that make and keep the cell's container.</summary>
    public class ComponentTemplateRecord
    {
        public ComponentTemplateRecord(string name) { Name = name; }
        public string Name { get; private set; }
        public string[] OutputTypes { get; private set; }
        public bool IncludeInPartialUpdate { get; private set; }
        public List<IEnumerable<RequiredInput>> RequiredInputTypes { get; private set; }
        public Type CreatingCommand { get; private set; }
        public Type UpdateCommand { get; private set; }
        public Type ComponentStatusQuery { get; private set; }
        public Type ComponentPropertyDataQuery { get; private set; }
        public Type DuplicateContainerCommand { get; private set; }
        public Type DataSourceListChangedCommand { get; private set; }
        public Type RefreshCommand { get; private set; }
        public Type ResetCommand { get; private set; }
        public Type AboutToResetCommand { get; private set; }
        public Type DeletingCommand { get; private set; }
        public Type GetEnvironmentForRsmDpUpdateQuery { get; private set; }
        public string ComponentImageName { get; set; }
        public string ComponentTypeAbbreviation { get; private set; }

        public void SetOutputTypes(string[] types) { OutputTypes = types; }
        public void SetIncludeInPartialUpdate(bool include) { IncludeInPartialUpdate = include; }
        public void SetRequiredInputTypes(List<IEnumerable<RequiredInput>> groups) { RequiredInputTypes = groups; }
        public void SetCreatingCommand(Type command) { CreatingCommand = command; }
        public void SetUpdateCommand(Type command) { UpdateCommand = command; }
        public void SetComponentStatusQuery(Type query) { ComponentStatusQuery = query; }
        public void SetComponentPropertyDataQuery(Type query) { ComponentPropertyDataQuery = query; }
        public void SetDuplicateContainerCommand(Type command) { DuplicateContainerCommand = command; }
        public void SetDataSourceListChangedCommand(Type command) { DataSourceListChangedCommand = command; }
        public void SetRefreshCommand(Type command) { RefreshCommand = command; }
        public void SetResetCommand(Type command) { ResetCommand = command; }
        public void SetAboutToResetCommand(Type command) { AboutToResetCommand = command; }
        public void SetDeletingCommand(Type command) { DeletingCommand = command; }
        public void SetComponentTypeAbbreviation(string abbreviation) { ComponentTypeAbbreviation = abbreviation; }
        public void SetGetEnvironmentForRsmDpUpdateQueryName(Type query) { GetEnvironmentForRsmDpUpdateQuery = query; }
    }

    /// <summary>A system template: its attributes and its cells, each made from a component template.</summary>
    public class SystemTemplateRecord
    {
        private readonly Dictionary<string, string> _attributes = new Dictionary<string, string>();
        private readonly List<Tuple<string, string>> _components = new List<Tuple<string, string>>();

        public SystemTemplateRecord(string name) { Name = name; }
        public string Name { get; private set; }
        public string Category { get; private set; }
        public string ToolboxGroup { get; private set; }
        public string[] Physics { get; private set; }
        public string Image { get; private set; }
        public string SystemHelpId { get; private set; }
        public string SystemTypeAbbreviation { get; private set; }
        public string SystemType { get; private set; }
        public string DefaultSystemName { get; private set; }
        public string ToolboxDisplayText { get; private set; }
        public IDictionary<string, string> Attributes { get { return _attributes; } }

        /// <summary>The cells, each its display text and its component template's name.</summary>
        public IEnumerable<Tuple<string, string>> Components { get { return _components; } }

        public SystemTemplateRecord SetCategory(string category) { Category = category; return this; }
        public SystemTemplateRecord SetToolboxGroup(string group) { ToolboxGroup = group; return this; }
        public SystemTemplateRecord SetPhysics(string[] physics) { Physics = physics; return this; }
        public SystemTemplateRecord SetAttribute(string name, string value) { _attributes[name] = value; return this; }
        public SystemTemplateRecord SetImage(string image) { Image = image; return this; }
        public SystemTemplateRecord SetSystemHelpId(string id) { SystemHelpId = id; return this; }
        public SystemTemplateRecord SetSystemTypeAbbreviation(string abbreviation) { SystemTypeAbbreviation = abbreviation; return this; }
        public SystemTemplateRecord SetSystemType(string type) { SystemType = type; return this; }
        public SystemTemplateRecord SetDefaultSystemName(string name) { DefaultSystemName = name; return this; }
        public SystemTemplateRecord SetToolboxDisplayText(string text) { ToolboxDisplayText = text; return this; }
        public SystemTemplateRecord AddComponent(string displayText, string componentTemplate) { _components.Add(Tuple.Create(displayText, componentTemplate)); return this; }
    }

    /// <summary>The registered templates, by name.</summary>
    public class TemplateRepository
    {
        private readonly Dictionary<string, ComponentTemplateRecord> _components = new Dictionary<string, ComponentTemplateRecord>();
        private readonly Dictionary<string, SystemTemplateRecord> _systems = new Dictionary<string, SystemTemplateRecord>();

        public ComponentTemplateRecord AddComponentTemplate(string name)
        {
            if (_components.ContainsKey(name))
                throw new ArgumentException("The component template '" + name + "' is already registered.");
            return _components[name] = new ComponentTemplateRecord(name);
        }

        public SystemTemplateRecord AddSystemTemplate(string name)
        {
            if (_systems.ContainsKey(name))
                throw new ArgumentException("The system template '" + name + "' is already registered.");
            return _systems[name] = new SystemTemplateRecord(name);
        }

        public ComponentTemplateRecord GetComponentTemplate(string name)
        {
            ComponentTemplateRecord template;
            if (!_components.TryGetValue(name, out template))
                throw new ArgumentException("No component template is registered under the name '" + name + "'.");
            return template;
        }

        public SystemTemplateRecord GetSystemTemplate(string name)
        {
            SystemTemplateRecord template;
            if (!_systems.TryGetValue(name, out template))
                throw new ArgumentException("No system template is registered under the name '" + name + "'.");
            return template;
        }
    }
}
