/*
 * Fetches the server clock by sending a PrinterService request with operationtype 4, falling back
 * to the local clock.
 */
using System;
using Models.Requests;
using Models.Returns;
using DbEngine.Service;
namespace WinPrintSrv
{
    public class Api
    {
        public static DateTime GetServerDateTime()
        {
            DbforprinterServiceClass clsrequest = new DbforprinterServiceClass();
            clsrequest.operationtype = 4;
            DbforprinterServiceFour return_data = new PrinterService().GetDbforprinter<DbforprinterServiceFour>(clsrequest);
            // A null response or any code other than "0" returns DateTime.Now, so callers always
            // get a value.
            if (return_data != null)
            {
                if (return_data.code == "0")
                {
                    return return_data.mysqldate;
                }
                else
                {
                    return DateTime.Now;
                }
            }
            else
            {
                return DateTime.Now;
            }
        }
    }
}
