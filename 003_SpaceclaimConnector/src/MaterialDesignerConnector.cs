/*
 * Hooks a Material Designer connector into SpaceClaim as an add-in. Connect installs an assembly
 * resolver and reports success only when the license check and the plugin check both pass;
 * Disconnect removes the resolver. Initialize registers two ribbon commands, save project and
 * update parameters, and wires their enable and execute handlers. Both commands act through the
 * shared helper field, which stays null until CreateMaterialDesingerHelper runs, so the commands
 * stay disabled and do nothing before then.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using Controls = SpaceClaim.Api.V17.Modeler.Controls;
using MelmedexSCPlugin;

namespace Melmedex.MaterialDesigner.Connector
{
    public class MaterialDesignerConnector : SpaceClaim.Api.V17.Extensibility.AddIn,
        SpaceClaim.Api.V17.Extensibility.IExtensibility,
        SpaceClaim.Api.V17.Extensibility.ICommandExtensibility,
        SpaceClaim.Api.V17.Extensibility.IRibbonExtensibility
    {
        /// <summary>
        /// Shared by every command handler below; null until CreateMaterialDesingerHelper is
        /// called, and each call replaces the previous helper with a new one built around the given
        /// callback.
        /// </summary>
        private IMDHelper helper;
        public IMDHelper CreateMaterialDesingerHelper(IMDCallback callback)
        {
            Trace.Write("inside CreateMaterialDesingerHelper");
            helper = new MDHelper(callback);
            Trace.Write("leaving CreateMaterialDesingerHelper");
            return helper;
        }

        public uint PlugInId
        {
            get
            {
                return GetPlugInId();
            }
        }

        /// <summary>
        /// Reads the id from the running PluginAddin instance and falls back to 0 when no such
        /// instance is found.
        /// </summary>
        public static uint GetPlugInId()
        {
            var pluginAddin = SpaceClaim.Api.V17.Extensibility.AddIn.GetInstance<PluginAddin>();
            if (pluginAddin != null)
            {
                return pluginAddin.PlugInId;
            }
            return 0;
        }

        public bool Connect()
        {
            // The resolver is attached before the checks, so it stays attached even when Connect
            // returns false. The && short-circuits, so the plugin check only runs once the SCDM
            // license check passes.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            return SpaceClaim.Api.V17.Application.CheckLicense("SCDM") && PluginInstalled();
        }

        private bool PluginInstalled()
        {
            return PluginAddin.MelmedexIsInstalled;
        }

        public void Disconnect()
        {
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
        }

        public void Initialize()
        {
            // Looks the command up first so an existing command with this name is reused; it is
            // only created when the lookup returns null.
            var command = SpaceClaim.Api.V17.Command.GetCommand("Melmedex.18.2.SaveProject");
            if (command == null)
            {
                command = SpaceClaim.Api.V17.Command.Create("Melmedex.18.2.SaveProject");
            }
            command.Text = Melmedex.MaterialDesigner.Connector.Properties.Resources.SaveProjectCommandText;
            command.Hint = Melmedex.MaterialDesigner.Connector.Properties.Resources.SaveProjectCommandHint;
            command.Image = Melmedex.MaterialDesigner.Connector.Properties.Resources.MelmedexLogo;
            command.Updating += SaveProject_Updating;
            command.Executing += SaveProject_Executing;

            var updateParameters = SpaceClaim.Api.V17.Command.GetCommand("Melmedex.18.2.UpdateParameters");
            if (updateParameters == null)
            {
                updateParameters = SpaceClaim.Api.V17.Command.Create("Melmedex.18.2.UpdateParameters");
            }
            updateParameters.Text = Melmedex.MaterialDesigner.Connector.Properties.Resources.UpdateParametersCommandText;
            updateParameters.Hint = Melmedex.MaterialDesigner.Connector.Properties.Resources.UpdateParametersCommandHint;
            updateParameters.Image = Melmedex.MaterialDesigner.Connector.Properties.Resources.UpdateParameters;
            updateParameters.Updating += UpdateParameters_Updating;
            updateParameters.Executing += UpdateParameters_Executing;
        }

        /// <summary>
        /// Handles only two assembly names and only when AWP_ROOT182 is set. For example,
        /// "MaterialDesignerAddIn, Version=..." gives the simple name MaterialDesignerAddIn, which
        /// maps to AWP_ROOT182\scdm\Addins\MaterialDesigner\MaterialDesignerAddIn.dll; ".dll" is
        /// appended after Path.Combine.
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Trace.WriteLine("Assembly resolve (Connector, AppDomain=" + AppDomain.CurrentDomain.FriendlyName + "): " + args.Name);
            var assemblyName = new AssemblyName(args.Name);
            string name = assemblyName.Name;
            var awpRoot = Environment.GetEnvironmentVariable("AWP_ROOT182");
            if (awpRoot != null &&
                name == "MaterialDesignerAddIn")
            {
                string assemblyPath = Path.Combine(awpRoot, "scdm\\Addins\\MaterialDesigner", name) + ".dll";
                if (File.Exists(assemblyPath))
                {
                    Trace.WriteLine("Loading from " + assemblyPath);
                    return Assembly.LoadFrom(assemblyPath);
                }
            }
            if (awpRoot != null &&
                name == "MelmedexSCPlugin.18.2")
            {
                string assemblyPath = Path.Combine(awpRoot, "scdm\\Addins\\MELMEDEX 18.2", name) + ".dll";
                if (File.Exists(assemblyPath))
                {
                    Trace.WriteLine("Loading from " + assemblyPath);
                    return Assembly.LoadFrom(assemblyPath);
                }
            }
            // Returning null tells the runtime this handler could not supply the assembly, which
            // happens for any other name, a missing variable, or a missing file.
            return null;
        }

        private void SaveProject_Updating(object sender, EventArgs e)
        {
            var command = (SpaceClaim.Api.V17.Command)sender;
            // SpaceClaim raises Updating to refresh the command state, so Save stays greyed out
            // until a helper exists and reports it is connected.
            command.IsEnabled = helper != null && helper.IsConnected;
        }

        private void SaveProject_Executing(object sender, SpaceClaim.Api.V17.CommandExecutingEventArgs e)
        {
            // leave if helper is null
            if (helper == null)
            {
                return;
            }
            // SaveProject runs on a background thread so the command returns at once; any
            // exception it throws surfaces on that thread, not here.
            SpaceClaim.ThreadHelper.StartBackgroundThread(() =>
            {
                helper.SaveProject();
            });
        }

        private void UpdateParameters_Updating(object sender, EventArgs e)
        {
            var command = (SpaceClaim.Api.V17.Command)sender;
            // All four conditions must hold; the null check comes first so the later property
            // reads never touch a null helper.
            command.IsEnabled = helper != null && helper.IsConnected && helper.DocumentIsActive && helper.HasParameters;
        }
        private void UpdateParameters_Executing(object sender, SpaceClaim.Api.V17.CommandExecutingEventArgs e)
        {
            // Checks again at run time, because the document may have closed since the last
            // Updating; unlike save, this runs on the calling thread.
            if (helper != null && helper.DocumentIsActive)
            {
                helper.UpdateParameterValues();
            }
        }

        /// <summary>
        /// Returns the ribbon definition stored as a string resource; SpaceClaim builds the ribbon
        /// buttons for the two commands from it.
        /// </summary>
        public string GetCustomUI()
        {
            return Melmedex.MaterialDesigner.Connector.Properties.Resources.Ribbon;
        }
    }
}
