/*
 * Carries one string property, businessno, and no behaviour.
 */
namespace PelvaVia.Catering.UIs.WpfPos.member
{
    public class cancelMemberLv
    {
        public string businessno { get; set; }
    }
}
