// Stand-in for SpaceClaim's add-in API (SpaceClaim.Api.V17.Extensibility) and the two add-ins of its own that the
// connector calls: the MELMEDEX plug-in (MelmedexSCPlugin.PluginAddin) and the Material Designer inside SpaceClaim
// (MELMEDEX.MaterialDesigner.MaterialDesignerAddIn).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SpaceClaim.Api.V17;

namespace SpaceClaim.Api.V17.Extensibility
{
    public interface IExtensibility
    {
        bool Connect();
        void Disconnect();
    }

    public interface ICommandExtensibility
    {
        void Initialize();
    }

    public interface IRibbonExtensibility
    {
        string GetCustomUI();
    }

    /// <summary>An add-in of the session; each one created is known to GetInstance. Add-ins can be published over
    /// remoting and live as long as the session.</summary>
    public abstract class AddIn : MarshalByRefObject
    {
        private static readonly List<AddIn> _instances = new List<AddIn>();

        protected AddIn()
        {
            _instances.Add(this);
        }

        /// <summary>The add-in of that type created last, else null.</summary>
        public static T GetInstance<T>() where T : AddIn
        {
            return _instances.OfType<T>().LastOrDefault();
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}

namespace MelmedexSCPlugin
{
    /// <summary>The MELMEDEX plug-in of SpaceClaim: identifies the session and knows the Workbench process.</summary>
    public class PluginAddin : SpaceClaim.Api.V17.Extensibility.AddIn
    {
        /// <summary>Installed when the session has loaded the plug-in.</summary>
        public static bool MelmedexIsInstalled
        {
            get { return GetInstance<PluginAddin>() != null; }
        }

        public uint PlugInId
        {
            get { return (uint)Process.GetCurrentProcess().Id; }
        }

        public int WorkbenchProcessId { get; private set; }

        public void SetWorkbenchProcessId(int processId)
        {
            WorkbenchProcessId = processId;
        }
    }
}

namespace MELMEDEX.MaterialDesigner
{
    /// <summary>The Material Designer inside SpaceClaim: computes the material from the active document and
    /// writes it to its active directory.</summary>
    public class MaterialDesignerAddIn : SpaceClaim.Api.V17.Extensibility.AddIn
    {
        public class FileAboutToBeRewrittenEventArgs : EventArgs
        {
            public FileAboutToBeRewrittenEventArgs(string filePath) { FilePath = filePath; }
            public string FilePath { get; private set; }
        }

        public class UpdateFinishedEventArgs : EventArgs
        {
            public UpdateFinishedEventArgs(string status, string message)
            {
                Status = status;
                Message = message;
            }

            public string Status { get; private set; }
            public string Message { get; private set; }
        }

        public event EventHandler DocumentModified;
        public event EventHandler<FileAboutToBeRewrittenEventArgs> FileAboutToBeRewritten;
        public event EventHandler OutputParametersChanged;
        public event EventHandler<UpdateFinishedEventArgs> UpdateFinished;

        public const string MaterialFileName = "MatML_out.xml";

        /// <summary>Where the material file is written.</summary>
        public string ActiveDirectory { get; private set; }

        public void SetActiveDirectory(string directory)
        {
            // The core names folders the Windows way.
            ActiveDirectory = directory.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>The active document's output parameters: variable names, published names and values.</summary>
        public void GetOutputParameters(out List<string> variableNames, out List<string> parameterNames, out List<double> values)
        {
            var outputs = ActiveDocument == null ? new List<OutputParameter>() : ActiveDocument.OutputParameters;
            variableNames = outputs.Select(p => p.Variable).ToList();
            parameterNames = outputs.Select(p => p.Name).ToList();
            values = outputs.Select(p => p.Value).ToList();
        }

        /// <summary>Writes the material file from the active document's groups and output parameters, then
        /// raises UpdateFinished ("complete", or "failed" with the reason).</summary>
        public void StartUpdate()
        {
            Document document = ActiveDocument;
            string status = "complete";
            string message = null;
            if (document == null)
            {
                status = "failed";
                message = "No document is open.";
            }
            else if (string.IsNullOrEmpty(ActiveDirectory))
            {
                status = "failed";
                message = "No active directory is set.";
            }
            else
            {
                Directory.CreateDirectory(ActiveDirectory);
                string path = Path.Combine(ActiveDirectory, MaterialFileName);
                if (File.Exists(path))
                    FileAboutToBeRewritten?.Invoke(this, new FileAboutToBeRewrittenEventArgs(path));
                WriteMaterial(document, path);
                OutputParametersChanged?.Invoke(this, EventArgs.Empty);
            }
            UpdateFinished?.Invoke(this, new UpdateFinishedEventArgs(status, message));
        }

        /// <summary>The material was changed outside: the document is modified.</summary>
        public void RefreshMaterial()
        {
            DocumentModified?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Workbench's parameter values were taken: the output parameters follow them.</summary>
        public void UpdateParametersFromWB()
        {
            OutputParametersChanged?.Invoke(this, EventArgs.Empty);
        }

        private static Document ActiveDocument
        {
            get { return Window.ActiveWindow == null ? null : Window.ActiveWindow.Document; }
        }

        private static void WriteMaterial(Document document, string path)
        {
            var content = document.ToXml(null);
            new XElement("EngineeringData",
                new XElement("Material",
                    new XAttribute("name", document.MainPart.Name),
                    content.Elements("Group").Select(g => new XElement("Property", g.Attributes())),
                    content.Elements("Output").Select(o => new XElement("Property", o.Attributes())))).Save(path);
        }
    }
}
