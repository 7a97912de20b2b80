// Stand-in for the docking desktop host's plug-in interface (PluginInterface), which cannot be had
// here: the members that the plug-in overrides and reads, and the host object that it listens to.
using System;
using System.Collections.Generic;
using WeifenLuo.WinFormsUI.Docking;

namespace PluginInterface
{
    public enum UIPluginCategory
    {
        General,
    }

    public class PluginEventArgs : EventArgs
    {
    }

    /// <summary>Raised by the host when another alias (connection) was selected.</summary>
    public class SelectedConnectionChangedEvent : PluginEventArgs
    {
    }

    /// <summary>The host's shared services, one instance per type.</summary>
    public class PluginServices
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void Add(object service)
        {
            services[service.GetType()] = service;
        }

        public object GetInstance(Type type)
        {
            object service;
            services.TryGetValue(type, out service);
            return service;
        }
    }

    public class PluginHost
    {
        private readonly PluginServices pluginServices = new PluginServices();

        public event EventHandler<PluginEventArgs> PluginEvent;

        public PluginServices PluginServices
        {
            get { return pluginServices; }
        }

        public void RaisePluginEvent(object sender, PluginEventArgs e)
        {
            EventHandler<PluginEventArgs> handler = PluginEvent;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }

    public abstract class UIPluginBase : IDisposable
    {
        public abstract string Name { get; }
        public abstract string Description { get; }
        public abstract string Author { get; }
        public abstract string Caption { get; }
        public abstract UIPluginCategory Category { get; }
        public abstract DockContent MainInterface { get; }

        /// <summary>Set by the host before Initialize.</summary>
        public PluginHost Host { get; set; }

        public DockPanel DockPanel { get; set; }

        public bool IsInPluginEnvironment
        {
            get { return Host != null; }
        }

        public abstract void Initialize();

        public abstract void Dispose();

        public abstract void Show(DockState dockState);

        public abstract IDockContent GetInstanceFromPersistentString(string persistentString);
    }
}
