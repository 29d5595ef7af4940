
/*
 * Names the two HTTP verbs, POST and GET, an API call can use.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Api
{
    public enum DoApiMethodType
    {
        POST,
        GET,
    }
}
