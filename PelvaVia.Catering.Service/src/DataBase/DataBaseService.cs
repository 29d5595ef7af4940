/*
 * Declares DataBaseService, a class with no members.
 */
namespace PelvaVia.Catering.Service.DataBase
{
    public class DataBaseService
    {
    }
}
