/*
 * Contract for plug-ins that supply a WPF ContentControl, run named commands, and attach to or
 * detach from a host.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace PelvaVia.Catering.Plugger
{
    /// <summary>
    /// Implementing classes become MEF exports of IPlugger without needing their own Export
    /// attribute.
    /// </summary>
    [InheritedExport(typeof(IPlugger))]
    public interface IPlugger
    {
        string PluginType { get; set; }

        string PluggerName { get; set; }

        ContentControl GetContentControl();

        string Command { get; set; }

        List<PluginCommand> Commands { get; }

        void Execute(string cmd);

        void Register(IPluginHost host);

        void Register(params object[] obj);

        void Unregister();
    }
}
