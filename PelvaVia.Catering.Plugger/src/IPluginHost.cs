namespace PelvaVia.Catering.Plugger
{
    /// <summary>
    /// The host a plug-in is registered with (the POS windows). Plug-ins keep it and call back
    /// into it by reflection on its type, so it declares no members of its own.
    /// </summary>
    public interface IPluginHost
    {
    }
}
