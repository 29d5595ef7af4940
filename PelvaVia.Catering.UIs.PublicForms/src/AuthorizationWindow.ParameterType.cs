namespace PelvaVia.Catering.UIs.PublicForms
{
    public partial class AuthorizationWindow
    {
        /// <summary>
        /// accreditTypeFlag of the constructor: 1 is the plain authorization every caller passes
        /// (2 is the takeaway / per-bill one, see iAccreditType).
        /// </summary>
        public enum AuthorizationParameterType
        {
            Authorization = 1
        }
    }
}
