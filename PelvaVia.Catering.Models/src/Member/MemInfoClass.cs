/*
 * Holds a member's name, number, phone and grade as strings, with memberGrideId kept as a long.
 */
namespace PelvaVia.Catering.Models.Member
{
    public class MemInfoClass
    {
        public string memberName { get; set; }
        public string memberNo { get; set; }
        public string memberPhone { get; set; }
        public string memberGrade { get; set; }
        public long memberGrideId { get; set; }
    }
}
