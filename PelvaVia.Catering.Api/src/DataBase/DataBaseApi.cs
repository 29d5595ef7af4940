/*
 * Declares an API class with no members of its own, so everything it offers comes from BaseApi.
 */
using Newtonsoft.Json;
using PelvaVia.Catering.Commons;
using PelvaVia.Catering.Models;
using PelvaVia.Catering.Models.Common;
using PelvaVia.Catering.Models.Requests;
using PelvaVia.Catering.Models.Returns;
using System.Windows;
using PelvaVia.Catering.Api;
namespace Pelvavia.Catering.Api.DataBase
{
    public class DataBaseApi : BaseApi
    {
    }
}
