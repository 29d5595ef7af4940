namespace PrintFormat
{
   /// <summary>
   /// Has no members.
   /// </summary>
   internal class PrintInfo
    {
        public   PrintInfo()
	    {
		   
	    }

    }
}
