// Stand-in for the Workbench framework's command system: commands and queries registered by name,
// invoked by name with an ArgumentDictionary or by instance, [Parameter] members bound from the arguments.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.ProgressMonitoring;

namespace Melmedex.Core.DataSpecs
{
    public enum ExposureLevel { Default, Public, Hidden, Internal, Private, Informational, Service, ScriptingOnly, Unselectable, Advanced, Protected, User, Destination, Journal }
    public enum SpecUsage { None, Default, Presentation, Override, Shared }
    public enum SpecAccess { Default, ReadOnly, ReadWrite, Safe, Shared }
}

namespace Melmedex.Core.Commands
{
    public interface ICommandBase { }
    public interface ICommand : ICommandBase { void Execute(IFullContext context); }
    public interface IQuery : ICommandBase { void Execute(IQueryContext context); }

    [AttributeUsage(AttributeTargets.Class)]
    public class CommandAttribute : Attribute
    {
        public CommandAttribute() { }
        public CommandAttribute(string name) { Name = name; }
        public string Name { get; set; }
        public string Namespace { get; set; }
        public ExposureLevel Exposure { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class QueryAttribute : CommandAttribute
    {
        public QueryAttribute() { }
        public QueryAttribute(string name) : base(name) { }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ParameterAttribute : Attribute
    {
        public ParameterAttribute(bool isOptional = false, bool isReturnValue = false) { IsOptional = isOptional; IsReturnValue = isReturnValue; }
        public bool IsOptional { get; set; }
        public bool IsReturnValue { get; set; }
        public object Default { get; set; }
    }

    /// <summary>An output argument: set by the command, read by the caller.</summary>
    public class Output<T>
    {
        private T _value;
        public bool IsSet { get; private set; }
        public void Set(T value) { _value = value; IsSet = true; }
        public T Get() { return _value; }
        public T Value { get { return _value; } set { Set(value); } }
        public override string ToString() { return Convert.ToString(_value); }
    }

    public class ArgumentDictionary : Dictionary<string, object> { }

    public class InvokeConfiguration
    {
        public bool WillBeWaitedFor { get; set; }
        public IProgressMonitor ProgressMonitor { get; set; }
        public InvokeConfiguration Clone() { return (InvokeConfiguration)MemberwiseClone(); }
    }

    /// <summary>The result of an invocation; commands run to completion when invoked, so Wait only hands on a failure.</summary>
    public class CommandAsyncResult
    {
        public CommandAsyncResult(Exception error) { Error = error; }
        public Exception Error { get; private set; }
        public void Wait()
        {
            if (Error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(Error).Throw();
        }
    }

    /// <summary>A command or query that the framework cannot run: unknown name or bad arguments.</summary>
    public class CommandException : Exception
    {
        public CommandException(string message) : base(message) { }
    }

    /// <summary>A command given an argument that it cannot use.</summary>
    public class CommandArgumentException : ArgumentException
    {
        public CommandArgumentException(string message) : base(message) { }
    }

    /// <summary>A failure whose message is meant for the user.</summary>
    public class UserReadableFailureException : Exception
    {
        public UserReadableFailureException(string message) : base(message) { }
        public Melmedex.Core.Messaging.MessageType MessageType { get; private set; } = Melmedex.Core.Messaging.MessageType.Error;
        public DataContainerReference Context { get; private set; }
        public void SetMessageType(Melmedex.Core.Messaging.MessageType type) { MessageType = type; }
        public void SetContext(DataContainerReference container) { Context = container; }
        public UserReadableFailureException OverrideVisibility(Melmedex.Core.Messaging.MessageType type) { MessageType = type; return this; }
    }

    /// <summary>The application is busy and cannot do what is asked now.</summary>
    public class ApplicationBusyException : Exception
    {
        public ApplicationBusyException(string message) : base(message) { }
    }

    /// <summary>The framework is busy running another command.</summary>
    public class FrameworkBusyException : Exception
    {
        public FrameworkBusyException(string message) : base(message) { }
    }

    public interface IQueryContext
    {
        IReadDataModel Project { get; }
        Melmedex.Core.Addins.AddinManager AddinManager { get; }
        IDisposable ContainerReadLock(DataContainerReference container);
        CommandAsyncResult InvokeAsync(string name, ArgumentDictionary args);
        CommandAsyncResult InvokeAsync(ICommandBase command);
        CommandAsyncResult InvokeAsync(InvokeConfiguration configuration, ICommandBase command);
        CommandAsyncResult InvokeAsync(IProgressMonitor progressMonitor, ICommandBase command);
    }

    public interface IProtectedContext : IQueryContext
    {
        new Project Project { get; }
        IQueryContext QueryContext { get; }
        IFullContext CommandContext { get; }
        T GetProperty<T>(DataReference entity, string name);
        void PretendToInvoke(ICommandBase command);
    }

    public interface IFullContext : IProtectedContext, IWriteLockContainer
    {
        new IDisposable ContainerReadLock(DataContainerReference container);
        void InvokeMethodAndWait(DataReference entity, string methodName, ArgumentDictionary arguments);
        IFullContext CreateCallbackContext();
    }

    public interface IWriteLockContainer
    {
        IDisposable ContainerWriteLock(DataContainerReference container);
        IDisposable ContainerReadLock(DataContainerReference container);
    }

    /// <summary>The context in which every command of the host runs.</summary>
    public class FullContext : IFullContext, Melmedex.Core.IExecutionContext
    {
        private readonly CommandManager _manager;
        public FullContext(CommandManager manager, Project project) { _manager = manager; Project = project; }
        public Project Project { get; private set; }
        IReadDataModel IQueryContext.Project { get { return Project; } }
        public IQueryContext QueryContext { get { return this; } }
        public IFullContext CommandContext { get { return this; } }
        public CommandManager CommandManager { get { return _manager; } }
        public Melmedex.Core.Addins.AddinManager AddinManager { get { return _manager.AddinManager; } }
        public IFullContext CreateCallbackContext() { return this; }
        public T GetProperty<T>(DataReference entity, string name) { return (T)Project.GetProperty(entity, name); }

        /// <summary>The host keeps no journal, so a command that is only to be journaled is not run.</summary>
        public void PretendToInvoke(ICommandBase command) { }

        /// <summary>Runs a method of the entity's object, its parameters bound by name from the arguments.</summary>
        public void InvokeMethodAndWait(DataReference entity, string methodName, ArgumentDictionary arguments)
        {
            var target = Project.GetObject(entity);
            var method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().All(p => p.ParameterType == typeof(IFullContext) || arguments.ContainsKey(p.Name)));
            if (method == null)
                throw new CommandException("The entity '" + entity + "' has no method '" + methodName + "' that takes these arguments.");
            var values = method.GetParameters().Select(p => p.ParameterType == typeof(IFullContext) ? this : CommandManager.ConvertArgument(arguments[p.Name], p.ParameterType)).ToArray();
            try { method.Invoke(target, values); }
            catch (TargetInvocationException ex) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
        }

        public CommandAsyncResult InvokeAsync(string name, ArgumentDictionary args)
        {
            ICommandBase command;
            try { command = _manager.Create(name, args); }
            catch (Exception ex) { return new CommandAsyncResult(ex); }
            return InvokeAsync(command);
        }
        public CommandAsyncResult InvokeAsync(InvokeConfiguration configuration, ICommandBase command) { return InvokeAsync(command); }
        public CommandAsyncResult InvokeAsync(IProgressMonitor progressMonitor, ICommandBase command) { return InvokeAsync(command); }
        public CommandAsyncResult InvokeAsync(ICommandBase command)
        {
            var previous = CurrentContext.Current;
            CurrentContext.Current = this;
            Project.CommandStarted();
            try
            {
                if (command is ICommand)
                    ((ICommand)command).Execute(this);
                else
                    ((IQuery)command).Execute(this);
                return new CommandAsyncResult(null);
            }
            catch (Exception ex) { return new CommandAsyncResult(ex); }
            finally
            {
                CurrentContext.Current = previous;
                Project.CommandEnded();
            }
        }
        public IDisposable ContainerWriteLock(DataContainerReference container) { return Project.Lock(container); }
        public IDisposable ContainerReadLock(DataContainerReference container) { return Project.Lock(container); }
    }

    /// <summary>The context of the command that runs now, else the root context.</summary>
    public static class CurrentContext
    {
        internal static FullContext Current;
        public static IFullContext AsCommandContext { get { return Current ?? CommandManager.Root; } }
        public static IQueryContext AsQueryContext { get { return AsCommandContext; } }
        public static IFullContext AsWriteContext { get { return AsCommandContext; } }
    }

    /// <summary>Registers commands and queries under their names and creates them from named arguments.</summary>
    public class CommandManager
    {
        private readonly Dictionary<string, Type> _commands = new Dictionary<string, Type>();
        internal static FullContext Root;

        public CommandManager(Project project)
        {
            RootContext = new FullContext(this, project);
            Root = (FullContext)RootContext;
        }

        public IFullContext RootContext { get; private set; }
        public IEnumerable<string> Names { get { return _commands.Keys; } }
        public Melmedex.Core.Addins.AddinManager AddinManager { get; set; }

        public void Register(Type type)
        {
            var attribute = type.GetCustomAttribute<CommandAttribute>();
            _commands[attribute.Name ?? type.Name] = type;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void RegisterAllFromExecutingAssembly()
        {
            foreach (var type in CommandTypes(Assembly.GetCallingAssembly()))
                Register(type);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UnregisterAllFromExecutingAssembly()
        {
            foreach (var type in CommandTypes(Assembly.GetCallingAssembly()))
                _commands.Remove(type.GetCustomAttribute<CommandAttribute>().Name ?? type.Name);
        }

        public bool IsRegistered(string name) { return _commands.ContainsKey(name); }

        private static IEnumerable<Type> CommandTypes(Assembly assembly)
        {
            return assembly.GetTypes().Where(t => !t.IsAbstract && typeof(ICommandBase).IsAssignableFrom(t) && t.GetCustomAttribute<CommandAttribute>() != null);
        }

        /// <summary>Creates the command registered under the name, its parameters bound from the arguments.</summary>
        public ICommandBase Create(string name, ArgumentDictionary args)
        {
            Type type;
            if (!_commands.TryGetValue(name, out type))
                throw new CommandException("No command or query is registered under the name '" + name + "'.");
            var command = (ICommandBase)Activator.CreateInstance(type);
            foreach (var member in type.GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                var parameter = member.GetCustomAttribute<ParameterAttribute>();
                if (parameter == null || !(member is FieldInfo || member is PropertyInfo))
                    continue;
                Type memberType = member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;
                object value;
                if (args != null && args.TryGetValue(member.Name, out value))
                    value = ConvertArgument(value, memberType);
                else if (parameter.IsReturnValue || IsOutput(memberType))
                    value = IsOutput(memberType) ? Activator.CreateInstance(memberType) : null;
                else if (parameter.IsOptional || parameter.Default != null)
                {
                    if (parameter.Default == null)
                        continue;
                    value = ConvertArgument(parameter.Default, memberType);
                }
                else
                    throw new CommandException("The command '" + name + "' requires the parameter '" + member.Name + "'.");
                if (member is FieldInfo)
                    ((FieldInfo)member).SetValue(command, value);
                else
                    ((PropertyInfo)member).SetValue(command, value);
            }
            return command;
        }

        private static bool IsOutput(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Output<>);
        }

        internal static object ConvertArgument(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            if (IsOutput(type))
            {
                var output = Activator.CreateInstance(type);
                type.GetMethod("Set").Invoke(output, new[] { ConvertArgument(value, type.GetGenericArguments()[0]) });
                return output;
            }
            if (type.IsEnum)
                return Enum.Parse(type, value.ToString());
            return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

namespace Melmedex.Core.ProgressMonitoring
{
    public interface IProgressMonitor { }
}

namespace Melmedex.Core
{
    /// <summary>A context that commands execute in.</summary>
    public interface IExecutionContext
    {
        Project Project { get; }
    }
}

namespace Melmedex.Core.Components.Validation
{
    /// <summary>The framework's licence check. The stand-in has no licence to give, so every check is refused.</summary>
    public static class Validator
    {
        public static bool Check(int code) { return false; }
    }
}
