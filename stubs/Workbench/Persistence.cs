// Stand-in for the Workbench framework's project persistence: the project's containers and their data objects,
// with their persistent members, written to a project file (plain XML) and read back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;

namespace Melmedex.Core.Persistence
{
    /// <summary>A container read from a project file, before it is in the project.</summary>
    public class StoredContainer
    {
        public string Reference, Name, Type, Key;
        public long OutputsLastGenerated;
        public bool SignificantData;
        public XElement Element;
    }

    /// <summary>A project file as read: who wrote it, where its files were, its add-ins' versions and its containers.</summary>
    public class StoredProject
    {
        public Version FrameworkVersion;
        public string ProjectFilesDirectory;
        public Dictionary<string, Version> AddinVersions;
        public List<StoredContainer> Containers;
    }

    /// <summary>Writes and reads the project file.</summary>
    public static class ProjectFile
    {
        private const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance;

        public static void Write(Project project, string path, Version frameworkVersion, string projectFilesDirectory, Dictionary<string, Version> addinVersions)
        {
            var root = new XElement("Project",
                new XAttribute("FrameworkVersion", frameworkVersion),
                new XAttribute("ProjectFilesDirectory", projectFilesDirectory));
            foreach (var addin in addinVersions)
                root.Add(new XElement("Addin", new XAttribute("Id", addin.Key), new XAttribute("Version", addin.Value)));
            foreach (var reference in project.Containers.Where(c => !project.IsSessionContainer(c)))
            {
                var key = project.GetContainerKey(reference);
                var container = project.GetContainerObject(reference, key) as DataObjectContainer;
                if (container == null)
                    continue;
                var element = new XElement("Container",
                    new XAttribute("Reference", reference.Name), new XAttribute("Name", project.GetContainerName(reference) ?? ""),
                    new XAttribute("Type", reference.Type), new XAttribute("Key", key),
                    new XAttribute("OutputsLastGenerated", project.GetOutputsLastGeneratedTime(reference)),
                    new XAttribute("SignificantData", project.ContainsSignificantData(reference)));
                foreach (var dataObject in container.GetAllDataObjects())
                {
                    var objectElement = new XElement("Object",
                        new XAttribute("Class", dataObject.GetType().FullName + ", " + dataObject.GetType().Assembly.GetName().Name),
                        new XAttribute("Name", dataObject.Name), new XAttribute("Identifier", dataObject.IdentifierName), new XAttribute("Type", dataObject.TypeName), new XAttribute("Id", dataObject.Id));
                    foreach (var member in PersistentMembers(dataObject.GetType()))
                    {
                        object value = member is FieldInfo ? ((FieldInfo)member).GetValue(dataObject) : ((PropertyInfo)member).GetValue(dataObject);
                        objectElement.Add(new XElement("Member", new XAttribute("Name", member.Name), WriteValue(value)));
                    }
                    foreach (var property in dataObject.BagProperties.Where(p => IsWritable(p.Value)))
                        objectElement.Add(new XElement("Property", new XAttribute("Name", property.Key), WriteValue(property.Value)));
                    element.Add(objectElement);
                }
                root.Add(element);
            }
            root.Save(path);
        }

        public static StoredProject Read(string path)
        {
            var root = XElement.Load(path);
            var containers = root.Elements("Container").Select(e => new StoredContainer
            {
                Reference = (string)e.Attribute("Reference"), Name = (string)e.Attribute("Name"), Type = (string)e.Attribute("Type"), Key = (string)e.Attribute("Key"),
                OutputsLastGenerated = (long)e.Attribute("OutputsLastGenerated"), SignificantData = (bool)e.Attribute("SignificantData"), Element = e
            }).ToList();
            return new StoredProject
            {
                FrameworkVersion = new Version((string)root.Attribute("FrameworkVersion")),
                ProjectFilesDirectory = (string)root.Attribute("ProjectFilesDirectory"),
                AddinVersions = root.Elements("Addin").ToDictionary(e => (string)e.Attribute("Id"), e => new Version((string)e.Attribute("Version"))),
                Containers = containers
            };
        }

        /// <summary>Fills the containers with their objects; each container is in the project already. References between
        /// objects are resolved once every object is there.</summary>
        public static void Restore(Project project, IEnumerable<Tuple<StoredContainer, DataObjectContainer>> containers)
        {
            var restored = new List<Tuple<DataObject, XElement>>();
            foreach (var pair in containers)
                foreach (var element in pair.Item1.Element.Elements("Object"))
                {
                    var type = Type.GetType((string)element.Attribute("Class"), true);
                    var dataObject = DataObject.Restore(type, (string)element.Attribute("Name"), (string)element.Attribute("Identifier"), (string)element.Attribute("Type"), (int)element.Attribute("Id"), pair.Item2);
                    restored.Add(Tuple.Create(dataObject, element));
                }
            foreach (var pair in restored)
            {
                foreach (var element in pair.Item2.Elements("Member"))
                {
                    var member = PersistentMembers(pair.Item1.GetType()).First(m => m.Name == (string)element.Attribute("Name"));
                    var value = ReadValue(project, element.Elements().First());
                    if (member is FieldInfo)
                        ((FieldInfo)member).SetValue(pair.Item1, value);
                    else if (((PropertyInfo)member).CanWrite)
                        ((PropertyInfo)member).SetValue(pair.Item1, value);
                    else
                        Fill(((PropertyInfo)member).GetValue(pair.Item1), value);
                }
                foreach (var element in pair.Item2.Elements("Property"))
                    pair.Item1.SetProperty((string)element.Attribute("Name"), ReadValue(project, element.Elements().First()));
            }
        }

        /// <summary>The members that a data object keeps in the project file: its writable public fields and properties,
        /// and its collections, that are no [Spec(isPersistent: false)] and of a type that the file can hold.</summary>
        private static IEnumerable<MemberInfo> PersistentMembers(Type type)
        {
            foreach (var member in type.GetMembers(Members).Where(m => m.DeclaringType != typeof(DataObject) && m.DeclaringType.IsSubclassOf(typeof(DataObject))))
            {
                var spec = member.GetCustomAttribute<SpecAttribute>();
                if (spec != null && !spec.IsPersistent)
                    continue;
                var field = member as FieldInfo;
                if (field != null && !field.IsInitOnly && IsWritable(field.FieldType))
                    yield return field;
                var property = member as PropertyInfo;
                if (property != null && property.GetIndexParameters().Length == 0 && property.CanRead && IsWritable(property.PropertyType)
                    && ((property.CanWrite && property.GetSetMethod() != null) || typeof(IDictionary).IsAssignableFrom(property.PropertyType) || typeof(IList).IsAssignableFrom(property.PropertyType)))
                    yield return property;
            }
        }

        private static bool IsWritable(object value) { return value == null || IsWritable(value.GetType()); }

        private static bool IsWritable(Type type)
        {
            if (type == typeof(object) || type == typeof(string) || type.IsPrimitive || type.IsEnum || type == typeof(Guid) || type == typeof(Version)
                || type == typeof(DataReference) || type == typeof(DataContainerReference) || ParseMethod(type) != null)
                return true;
            if (type.IsArray)
                return IsWritable(type.GetElementType());
            if (type.IsGenericType && (typeof(IList).IsAssignableFrom(type) || typeof(IDictionary).IsAssignableFrom(type)))
                return type.GetGenericArguments().All(IsWritable);
            return false;
        }

        private static MethodInfo ParseMethod(Type type)
        {
            return type.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
        }

        private static XElement WriteValue(object value)
        {
            if (value == null)
                return new XElement("Null");
            var type = value.GetType();
            var element = new XElement("Value", new XAttribute("Class", type.FullName + ", " + type.Assembly.GetName().Name));
            var reference = value as DataReference;
            var container = value as DataContainerReference;
            if (reference != null)
                element.Add(new XAttribute("Container", reference.Container == null ? "" : reference.Container.Name), new XAttribute("Type", reference.Type),
                    new XAttribute("Name", reference.DataIdentifier.Name), new XAttribute("Id", reference.DataIdentifier.Id));
            else if (container != null)
                element.Add(new XAttribute("Name", container.Name), new XAttribute("Type", container.Type));
            else if (value is IDictionary)
                foreach (DictionaryEntry entry in (IDictionary)value)
                    element.Add(new XElement("Entry", WriteValue(entry.Key), WriteValue(entry.Value)));
            else if (value is IList)
                foreach (var item in (IList)value)
                    element.Add(WriteValue(item));
            else
                element.Value = Convert.ToString(value, CultureInfo.InvariantCulture);
            return element;
        }

        private static object ReadValue(Project project, XElement element)
        {
            if (element.Name == "Null")
                return null;
            var type = Type.GetType((string)element.Attribute("Class"), true);
            if (type == typeof(DataReference))
                return project.FindReference((string)element.Attribute("Container"), (string)element.Attribute("Type"), (string)element.Attribute("Name"), (int)element.Attribute("Id"));
            if (type == typeof(DataContainerReference))
                return project.FindContainer((string)element.Attribute("Name"), (string)element.Attribute("Type"));
            if (type.IsArray)
            {
                var items = element.Elements().Select(e => ReadValue(project, e)).ToList();
                var array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                    array.SetValue(items[i], i);
                return array;
            }
            if (typeof(IDictionary).IsAssignableFrom(type) || typeof(IList).IsAssignableFrom(type))
            {
                var collection = Activator.CreateInstance(type);
                Fill(collection, element.Elements().Select(e => e.Name == "Entry"
                    ? (object)new DictionaryEntry(ReadValue(project, e.Elements().First()), ReadValue(project, e.Elements().Last())) : ReadValue(project, e)).ToList());
                return collection;
            }
            if (type == typeof(string))
                return element.Value;
            if (type.IsEnum)
                return Enum.Parse(type, element.Value);
            if (type == typeof(Guid))
                return new Guid(element.Value);
            if (type == typeof(Version))
                return new Version(element.Value);
            if (type.IsPrimitive)
                return Convert.ChangeType(element.Value, type, CultureInfo.InvariantCulture);
            return ParseMethod(type).Invoke(null, new object[] { element.Value });
        }

        /// <summary>Puts the items (or dictionary entries, or another dictionary's entries) into a collection that the object holds.</summary>
        private static void Fill(object collection, object items)
        {
            var dictionary = collection as IDictionary;
            if (dictionary != null)
            {
                dictionary.Clear();
                var source = items as IDictionary;
                if (source != null)
                {
                    var entries = source.GetEnumerator();
                    while (entries.MoveNext())
                        dictionary[entries.Key] = entries.Value;
                }
                else
                    foreach (DictionaryEntry entry in (IEnumerable)items)
                        dictionary[entry.Key] = entry.Value;
                return;
            }
            var list = (IList)collection;
            list.Clear();
            foreach (var item in (IEnumerable)items)
                list.Add(item);
        }
    }
}
