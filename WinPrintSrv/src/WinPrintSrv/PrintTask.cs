/*
 * Holds one print job in memory: its primary printer, an alternate transfer printer, serial
 * counters, status flags, the header and order strings, and the raw byte payload. The public
 * constructor sets the identifying fields once and starts every transfer-printer field equal to
 * its primary counterpart, so a new task points its transfer fields at its own printer until they
 * are reassigned. The properties with private setters can be written after construction only
 * inside the class, as Clone does. HasTran reads TranMachineName and TargetPrinterID to decide
 * whether a backup target is set. Clone gives an independent task object whose PrintData list is
 * new but whose byte arrays are shared with the source.
 */
using System;
using System.Collections.Generic;


namespace WinPrintSrv
{
    /// <summary>
    /// None of the fields is marked NonSerialized, so all of them, including the auto-property
    /// backing fields and the PrintData byte arrays, take part when a runtime serializer writes a
    /// task.
    /// </summary>
    [Serializable]
    public class PrintTask
    {
        /// <summary>
        /// Outside code can still write the field directly even though the printbrand setter is
        /// private.
        /// </summary>
        public int _printbrand = 0;
        public int printbrand
        {
            get
            {
                return _printbrand;
            }
            private set
            {
                _printbrand = value;
            }
        }
        private string _PrinterIP = "";
        public string PrinterIP
        {
            get
            {
                return _PrinterIP;
            }
            private set
            {
                _PrinterIP = value;
            }
        }
        /// <summary>
        /// After the constructor runs this holds the printer number in square brackets, for example
        /// 3 becomes "[3]". The public setter stores whatever it is given without adding brackets.
        /// </summary>
        private string _PrinterNo = "";
        public string PrinterNo
        {
            get
            {
                return _PrinterNo;
            }
            set
            {
                _PrinterNo = value;
            }
        }
        /// <summary>
        /// The constructor stores the name wrapped in brackets, for example "Bar" becomes "[Bar]".
        /// Clone copies the already formatted string, so a clone is not wrapped a second time.
        /// </summary>
        private string _PrinterName = "";
        public string PrinterName
        {
            get
            {
                return _PrinterName;
            }
            set
            {
                _PrinterName = value;
            }
        }

        /// <summary>
        /// Stays Guid.Empty until the public constructor or Clone assigns it.
        /// </summary>
        private Guid _PrinterID = Guid.Empty;
        public Guid PrinterID
        {
            get
            {
                return _PrinterID;
            }
            private set
            {
                _PrinterID = value;
            }
        }

        /// <summary>
        /// 转移打印机ID
        /// </summary>
        private Guid _TranPrinterID = Guid.Empty;
        /// <summary>
        /// The constructor sets this to the same Guid as PrinterID, so it equals the primary
        /// printer until someone reassigns it.
        /// </summary>
        public Guid TranPrinterID
        {
            get
            {
                return _TranPrinterID;
            }
            set
            {
                _TranPrinterID = value;
            }
        }

        /// <summary>
        /// 转移打印机IP
        /// </summary>
        private string _TranPrinterIP = "";
        public string TranPrinterIP
        {
            get
            {
                return _TranPrinterIP;
            }
            set
            {
                _TranPrinterIP = value;
            }
        }

        /// <summary>
        /// 转移打印机No
        /// </summary>
        private string _TranPrinterNo = "";
        public string TranPrinterNo
        {
            get
            {
                return _TranPrinterNo;
            }
            set
            {
                _TranPrinterNo = value;
            }
        }

        /// <summary>
        /// 转移打印机名
        /// </summary>
        private string _TranPrinterName = "";
        public string TranPrinterName
        {
            get
            {
                return _TranPrinterName;
            }
            set
            {
                _TranPrinterName = value;
            }
        }

        /// <summary>
        /// 转移机器名
        /// </summary>
        private string _TranMachineName = "";
        /// <summary>
        /// The constructor never sets this, so it stays empty and HasTran stays false for a new
        /// task until a caller assigns it.
        /// </summary>
        public string TranMachineName
        {
            get
            {
                return _TranMachineName;
            }
            set
            {
                _TranMachineName = value;
            }
        }

        /// <summary>
        /// 目标打印机ID
        /// </summary>
        private Guid _TargetPrinterID = Guid.Empty;
        /// <summary>
        /// Unlike the other transfer fields, the constructor leaves this at Guid.Empty. It must be
        /// set to a real Guid before HasTran can become true.
        /// </summary>
        public Guid TargetPrinterID
        {
            get
            {
                return _TargetPrinterID;
            }
            set
            {
                _TargetPrinterID = value;
            }
        }

        /// <summary>
        /// 备用打印机是否设置
        /// </summary>
        public bool HasTran
        {
            get
            {
                // Both parts must hold. With TranMachineName "PC1" and TargetPrinterID still
                // Guid.Empty the result is false. The setter accepts null, and a null
                // TranMachineName makes the Length read throw NullReferenceException.
                return TranMachineName.Length > 0 && TargetPrinterID != Guid.Empty;
            }
        }
        private bool _isTraned = false;
        public bool isTraned
        {
            get
            {
                return _isTraned;
            }
            set
            {
                _isTraned = value;
            }
        }

        /// <summary>
        /// 是否可以转移
        /// </summary>
        private bool _bCanTran = false;

        private int _taskID = 0;
        public int TaskID
        {
            get
            {
                return _taskID;
            }
            private set
            {
                _taskID = value;
            }
        }

        private string _PrintInfoTypeID = string.Empty;
        public string PrintInfoTypeID
        {
            get
            {
                return _PrintInfoTypeID;
            }
            private set
            {
                _PrintInfoTypeID = value;
            }
        }

        /// <summary>
        /// The constructor always overwrites this default with aRepeatCount. The value 1 only
        /// survives on the private constructor path, and Clone copies over it there as well.
        /// </summary>
        private int _RepeatCount = 1;
        public int RepeatCount
        {
            get
            {
                return _RepeatCount;
            }
            private set
            {
                _RepeatCount = value;
            }
        }

        private int _infoCount = 0;
        public int InfoCount
        {
            get
            {
                return _infoCount;
            }
            set
            {
                _infoCount = value;
            }
        }

        /// <summary>
        /// 打印流水号(大计数器)
        /// </summary>
        private int _PrintSerialNo = 0;
        public int PrintSerialNo
        {
            get
            {
                return _PrintSerialNo;
            }
            set
            {
                _PrintSerialNo = value;
            }
        }

        /// <summary>
        /// 同一SN号结账打印标识
        /// </summary>
        private int _PrintListSerialNo = 0;
        public int PrintListSerialNo
        {
            get
            {
                return _PrintListSerialNo;
            }
            set
            {
                _PrintListSerialNo = value;
            }
        }

        private DateTime _CreateDate;
        public DateTime CreateDate
        {
            get
            {
                return _CreateDate;
            }
            set
            {
                _CreateDate = value;
            }
        }

        /// <summary>
        /// The constructor does not set this, so it is null until a caller assigns a list. Clone
        /// guards against that null.
        /// </summary>
        private List<byte[]> _PrintData;
        public List<byte[]> PrintData
        {
            get
            {
                return _PrintData;
            }
            set
            {
                _PrintData = value;
            }
        }
        /// <summary>
        /// 打印头
        /// </summary>
        public string sHeadData { get; set;}
        /// <summary>
        /// 点菜单ID
        /// </summary>
        public string sDishData { get; set; }
        /// <summary>
        /// 切单方式
        /// </summary>
        public int iCutType { get; set; }

        /// <summary>
        /// 点菜时间
        /// </summary>
        private DateTime _DishTime = DateTime.Now;
        /// <summary>
        /// The backing field takes DateTime.Now when the object is created, not the order time. The
        /// real value has to be assigned afterwards, and Clone copies it from the source.
        /// </summary>
        public DateTime DishTime
        {
            get
            {
                return _DishTime;
            }
            set
            {
                _DishTime = value;
            }
        }

        private bool _isSended = false;
        public bool isSended
        {
            get
            {
                return _isSended;
            }
            set
            {
                _isSended = value;
            }
        }

        private bool _isUpdate = false;
        public bool isUpdate
        {
            get
            {
                return _isUpdate;
            }
            set
            {
                _isUpdate = value;
            }
        }

        private DateTime _UpDateTime = DateTime.Now;
        /// <summary>
        /// Like DishTime, the default is the moment the object was built until it is set.
        /// </summary>
        public DateTime UpDateTime
        {
            get
            {
                return _UpDateTime;
            }
            set
            {
                _UpDateTime = value;
            }
        }

        private PrintStatus _isFinished = PrintStatus.等待;
        /// <summary>
        /// A new task starts in the 等待 state. The name reads as a bool, but the type is the
        /// PrintStatus enum.
        /// </summary>
        public PrintStatus isFinished
        {
            get
            {
                return _isFinished;
            }
            set
            {
                _isFinished = value;
            }
        }

        private bool _isTranCircle = false;
        /// <summary>
        /// 是否已进行转移循环
        /// </summary>
        public bool IsTranCircle
        {
            get
            {
                return _isTranCircle;
            }
            set
            {
                _isTranCircle = value;
            }
        }

        /// <summary>
        /// The parameter PrintListSerialNo has the same name as the property. Inside the body the
        /// property is reached only through the this._PrintListSerialNo field. The integer
        /// aPrinterNo is turned into a bracketed string here.
        /// </summary>
        public PrintTask(
            int aTaskID,
            Guid aPrinterID,
            string aPrinterIP,
            int aPrinterNo,
            DateTime aCreateTime,
            int aPrintSerialNo,
            string aPrinterInfoTypeID,
            int aRepeatCount,
            string aHeadData,
            string aDishData,
            int aCutType,
            string aPrinterName,
            string aTranPrinterName,
            int PrintListSerialNo,
            int printbrand)
        {
            this._printbrand = printbrand;
            this._taskID = aTaskID;
            // The chained assignment writes the same value to the primary field and the transfer
            // field, and the next two lines do the same for IP and number.
            this._TranPrinterID = this._PrinterID = aPrinterID;
            this._TranPrinterIP = this._PrinterIP = aPrinterIP;
            this._TranPrinterNo = this._PrinterNo = string.Format("[{0}]", aPrinterNo);
            // This goes through the property setter and the following line writes the field
            // directly. Both store the same bracketed text, because the setter adds no formatting.
            this.PrinterName = string.Format("[{0}]", aPrinterName);
            this._TranPrinterName = string.Format("[{0}]", aPrinterName);
            this._CreateDate = aCreateTime;
            this._PrintSerialNo = aPrintSerialNo;
            this._PrintListSerialNo = PrintListSerialNo;
            this._PrintInfoTypeID = aPrinterInfoTypeID;
            this._RepeatCount = aRepeatCount;
            this.sHeadData = aHeadData;
            this.sDishData = aDishData;
            this.iCutType = aCutType;
        }

        /// <summary>
        /// Used by Clone. It leaves every field at its initializer default, so Clone has to copy
        /// each member itself.
        /// </summary>
        private PrintTask()
        {
        }

        /// <summary>
        /// Clone runs inside the class, so it can write the properties whose setters are private,
        /// such as PrinterID, TaskID and RepeatCount. It assigns them one by one instead of calling
        /// the public constructor, so the bracket formatting is not applied again.
        /// </summary>
        public PrintTask Clone()
        {
            PrintTask ret = new PrintTask();
            ret.CreateDate = this.CreateDate;
            ret.DishTime = this.DishTime;
            ret.InfoCount = this.InfoCount;
            ret.isFinished = this.isFinished;
            ret.isSended = this.isSended;
            ret.IsTranCircle = this.IsTranCircle;
            ret.isTraned = this.isTraned;
            ret.isUpdate = this.isUpdate;
            ret.PrinterID = this.PrinterID;
            ret.PrinterIP = this.PrinterIP;
            ret.PrinterNo = this.PrinterNo;
            ret.PrinterName = this.PrinterName;
            ret.PrintInfoTypeID = this.PrintInfoTypeID;
            ret.PrintSerialNo = this.PrintSerialNo;
            ret.PrintListSerialNo = this.PrintListSerialNo;
            ret.printbrand = this.printbrand;
            ret.RepeatCount = this.RepeatCount;
            ret.TargetPrinterID = this.TargetPrinterID;
            ret.TaskID = this.TaskID;
            ret.TranMachineName = this.TranMachineName;
            ret.TranPrinterID = this.TranPrinterID;
            ret.TranPrinterIP = this.TranPrinterIP;
            ret.TranPrinterNo = this.TranPrinterNo;
            ret.TranPrinterName = this.TranPrinterName;
            ret.UpDateTime = this.UpDateTime;
            ret.sHeadData = this.sHeadData;
            ret.sDishData = this.sDishData;
            ret.iCutType = this.iCutType;
            // The clone always gets its own list, and a null source list becomes an empty list
            // rather than null. Adding or removing entries on one task does not affect the other.
            // Changing the bytes inside a shared array does show up in both, because AddRange
            // copies the array references, not their contents.
            ret.PrintData = new List<byte[]>();
            if (this.PrintData != null)
                ret.PrintData.AddRange(this.PrintData);
            return ret;

        }


    }
}
