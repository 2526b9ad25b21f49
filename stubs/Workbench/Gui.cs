// Stand-in for the Workbench framework's GUI definition: the interfaces of GUI operations and of add-ins that define
// them, the attributes that describe an operation, the registry the add-ins fill at load time, and the toolkit's
// keys, images and message boxes. The host has no screen: what would be shown is kept for the host to print.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Melmedex.UI.Attributes;
using Melmedex.UI.Interfaces;

namespace Melmedex.UI.Interfaces
{
    /// <summary>A GUI operation: what runs when the user picks it.</summary>
    public interface IGuiOperation
    {
        void Invoke(GuiOperationContext context);
    }

    /// <summary>A GUI operation that says, for the current selection, whether it is offered and how.</summary>
    public interface IGuiOperationContainer
    {
        void GuiItemCallBack(GuiInformationContext context);
    }

    /// <summary>An add-in that defines GUI operations; the host calls Load once the add-in is loaded.</summary>
    public interface IDefineGui
    {
        void Load(GuiDefineContext context);
    }
}

namespace Melmedex.UI.Attributes
{
    /// <summary>Marks a class as a GUI operation with the text it shows under.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class GuiOperationAttribute : Attribute
    {
        public GuiOperationAttribute(string text) { Text = text; }
        public string Text { get; private set; }
        public bool AllowNestedOperations { get; set; }
        public Toolkit.Keys ShortcutKeys { get; set; }
        public string ImageName { get; set; }
    }

    /// <summary>The licence code the host checks (Validator.Check) before it runs the operation.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ValidationAttribute : Attribute
    {
        public ValidationAttribute(int code) { Code = code; }
        public int Code { get; private set; }
    }

    /// <summary>Places the operation in the context menu.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ContextMenuEntryAttribute : Attribute
    {
        public float Priority { get; set; }
        public bool IsDefault { get; set; }
    }

    public enum AttributeOptions
    {
        MelmedexRestrictedLevel
    }

    /// <summary>Who may see the operation.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class VisibilityAttribute : Attribute
    {
        public VisibilityAttribute(AttributeOptions options) { Options = options; }
        public AttributeOptions Options { get; private set; }
    }
}

namespace Melmedex.UI
{
    /// <summary>A GUI operation an add-in registered: its class and the attributes that describe it.</summary>
    public class GuiOperationRegistration
    {
        public GuiOperationRegistration(Type type)
        {
            Type = type;
            Operation = type.GetCustomAttribute<GuiOperationAttribute>();
            Validation = type.GetCustomAttribute<ValidationAttribute>();
            ContextMenuEntry = type.GetCustomAttribute<ContextMenuEntryAttribute>();
            Visibility = type.GetCustomAttribute<VisibilityAttribute>();
        }

        public Type Type { get; private set; }
        public string Text { get { return Operation.Text; } }
        public GuiOperationAttribute Operation { get; private set; }
        /// <summary>The licence check the operation asks for, else null.</summary>
        public ValidationAttribute Validation { get; private set; }
        public ContextMenuEntryAttribute ContextMenuEntry { get; private set; }
        public VisibilityAttribute Visibility { get; private set; }
    }

    /// <summary>What the add-ins have registered with the host's GUI: its operations.</summary>
    public class GuiRegistry
    {
        private readonly List<GuiOperationRegistration> _operations = new List<GuiOperationRegistration>();

        public IEnumerable<GuiOperationRegistration> Operations { get { return _operations; } }

        internal void Add(GuiOperationRegistration operation)
        {
            if (!_operations.Any(o => o.Type == operation.Type))
                _operations.Add(operation);
        }
    }

    /// <summary>What an IDefineGui add-in is handed to register its GUI.</summary>
    public class GuiDefineContext
    {
        public GuiDefineContext(GuiRegistry registry) { Registry = registry; }

        public GuiRegistry Registry { get; private set; }

        /// <summary>Registers every GUI operation class of the calling assembly under its [GuiOperation] text.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterAllFromExecutingAssembly()
        {
            var assembly = Assembly.GetCallingAssembly();
            foreach (var type in assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && typeof(IGuiOperation).IsAssignableFrom(t)))
            {
                if (type.GetCustomAttribute<GuiOperationAttribute>() != null)
                    Registry.Add(new GuiOperationRegistration(type));
            }
        }

        /// <summary>Registers a directory the add-in's images are read from; the host shows no images.</summary>
        public void RegisterImageDirectory(string directory)
        {
        }
    }
}

namespace Melmedex.UI.Toolkit
{
    [Flags]
    public enum Keys
    {
        E = 69,
        N = 78,
        Control = 0x20000
    }

    /// <summary>An image of the host, by name.</summary>
    public class Image
    {
        public Image(string name) { Name = name; }
        public string Name { get; private set; }
    }

    /// <summary>The images of a view by name; an image is made the first time its name is asked for.</summary>
    public class ImageList
    {
        private readonly Dictionary<string, Image> _images = new Dictionary<string, Image>();

        public Image this[string name]
        {
            get
            {
                Image image;
                if (!_images.TryGetValue(name, out image))
                    _images[name] = image = new Image(name);
                return image;
            }
        }
    }

    public enum MessageBoxType
    {
        Question
    }

    [Flags]
    public enum MessageBoxButtons
    {
        Yes = 1,
        No = 2
    }

    public enum DialogResult
    {
        None,
        Yes,
        No
    }

    /// <summary>Message boxes. The host has no screen: each text shown is queued for the host to print, and a
    /// question is answered from the answers the host queued, else with the first button offered.</summary>
    public static class MessageBox
    {
        public static Queue<string> Shown { get; } = new Queue<string>();
        public static Queue<DialogResult> Answers { get; } = new Queue<DialogResult>();

        public static void Show(string text)
        {
            Shown.Enqueue(text);
        }

        public static DialogResult Show(object owner, string text, string caption, MessageBoxType type, MessageBoxButtons buttons)
        {
            Shown.Enqueue(text);
            if (Answers.Count > 0)
                return Answers.Dequeue();
            // With Yes | No offered and no answer queued, the answer is Yes. A real message box
            // would wait for the user's choice instead.
            if ((buttons & MessageBoxButtons.Yes) != 0)
                return DialogResult.Yes;
            if ((buttons & MessageBoxButtons.No) != 0)
                return DialogResult.No;
            return DialogResult.None;
        }
    }
}

namespace Melmedex.ProjectSchematic.View
{
    /// <summary>The project schematic's view, with its images and the workspace that shows it.</summary>
    public class ProjectSchematicView : Melmedex.UI.Views.View
    {
        public ProjectSchematicView(Melmedex.UI.Workspace workspace) { Workspace = workspace; }

        public Melmedex.UI.Toolkit.ImageList Images { get; } = new Melmedex.UI.Toolkit.ImageList();
        public Melmedex.UI.Workspace Workspace { get; private set; }
    }
}
