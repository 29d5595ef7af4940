/*
 * Plain property bags with no behaviour or checks, whose values stay null until set. Each holds an
 * Id. PosUser adds one key, PosEnt, PosBrand and PosOperator each add a key and a token, and
 * PosPrinter has nothing more.
 */
namespace PelvaVia.Catering.Commons
{
    // The current user, business, brand, operator and printer the marketing settings are asked
    // for (Public.CurrentUser … Public.CurrentPrinter).

    public class PosUser
    {
        public string Id { get; set; }
        public string _Key { get; set; }
    }

    public class PosEnt
    {
        public string Id { get; set; }
        public string Ent_Key { get; set; }
        public string Ent_Token { get; set; }
    }

    public class PosBrand
    {
        public string Id { get; set; }
        public string Brand_Key { get; set; }
        public string Brand_Token { get; set; }
    }

    public class PosOperator
    {
        public string Id { get; set; }
        public string Op_Key { get; set; }
        public string Op_Token { get; set; }
    }

    public class PosPrinter
    {
        public string Id { get; set; }
    }
}
