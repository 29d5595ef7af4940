/*
 * Plain settable record describing one plug-in command: plug-in name, command text, version and
 * plugin type.
 */
using System;

namespace PelvaVia.Catering.Plugger
{
    public class PluginCommand
    {
        public string PluginName { get; set; }
        public string Command { get; set; }
        public string Version { get; set; }
        public string PluginType { get; set; }
    }
}
