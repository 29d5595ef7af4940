/*
 * Declares PrintInfo, an internal class with only an empty constructor.
 */
namespace PrintFormat
{
    class PrintInfo
    {
        public PrintInfo()
        {
            
        }
    }
}
