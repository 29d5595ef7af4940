/*
 * Saves a user mode and a language id for one employee number.
 */
namespace PelvaVia.Catering.Models.Requests
{
    public class userModeSettingClass
    {
        public string epno { get; set; }
        public int usermode { get; set; }
        public int languageid { get; set; }
    }
}
