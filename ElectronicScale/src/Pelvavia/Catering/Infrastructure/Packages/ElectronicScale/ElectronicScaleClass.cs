/*
 * Polls a scale every 300 ms on a background task and reports results through
 * DoGetWeightWorkEvent. The constructor starts polling only while Public.ElectronicScaleDev is 0.
 * Each tick rereads that flag, calling ElectronicScaleInit while it is 0 and GetWeight otherwise.
 * A read that returns error text resets the flag to 0 and calls destoryComm, so the next tick
 * initialises again.
 */
using PelvaVia.Catering.Commons;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelvavia.Catering.Infrastructure.Packages.ElectronicScale
{
    public class ElectronicScaleClass
    {
        public event _DoGetWeightWorkEvent DoGetWeightWorkEvent;

        public PelvaVia.Catering.Commons.ElectronicScaleClass ElectronicScaleCls = new PelvaVia.Catering.Commons.ElectronicScaleClass();

        /// <summary>
        /// Handlers receive { status, text, band flag }: status "0" carries message text from init
        /// or a failed read, and "1" carries the weight string from GetWeight.
        /// </summary>
        public delegate void _DoGetWeightWorkEvent(string[] data);

        public ElectronicScaleClass()
        {

            GetWeightTimerVoid();
        }

        private void GetWeightTimerVoid()
        {
            if (Public.ElectronicScaleDev == 0)
            {
                WebUtils.WriteLog("GetWeightTimerVoid-Public.IsOpenElectronicScale", "OK");

                WeakReference self = new WeakReference(this);
                Task.Factory.StartNew(
                    () =>
                    {
                        // The loop ends once this instance is no longer referenced elsewhere.
                        while (true)
                        {
                            //按频率读取
                            Thread.Sleep(300);
                            ElectronicScaleClass cls = self.Target as ElectronicScaleClass;
                            if (cls == null)
                                break;
                            cls.GetWeightTimerTick();
                            // Dropping the strong reference before the next sleep lets the
                            // instance be collected, which ends the loop on a later tick.
                            cls = null;
                        }
                    }
                );
            }
        }

        private void GetWeightTimerTick()
        {
            // Any exception is swallowed, so one bad tick does not end the polling loop.
            try
            {
                string eText = "";
                bool bBandStatus = false;
                if (Public.ElectronicScaleDev == 0)
                {
                    eText = ElectronicScaleCls.ElectronicScaleInit(Public.gElectronicScaleCls[0]);
                    // The event fires only when init returned non-empty text, and bBandStatus is
                    // always False on this path.
                    if (DoGetWeightWorkEvent != null && !String.IsNullOrEmpty(eText))
                        DoGetWeightWorkEvent(new[] { "0", eText, bBandStatus.ToString() });
                }
                else
                {
                    if (DoGetWeightWorkEvent != null)
                    {
                        eText = "";
                        string rkg = ElectronicScaleCls.GetWeight(Public.gElectronicScaleCls[0], out eText, out bBandStatus);

                        if (!String.IsNullOrEmpty(eText))
                        {
                            // Non-empty eText marks a failed read. The flag goes back to 0 so
                            // later ticks re-run initialisation, and an exception from destoryComm
                            // is ignored so the event still fires.
                            Public.ElectronicScaleDev = 0;
                            try
                            {
                                ElectronicScaleCls.destoryComm(Public.gElectronicScaleCls[0], out eText);
                            }
                            catch (Exception)
                            {
                            }
                            DoGetWeightWorkEvent(new[] { "0", eText, bBandStatus.ToString() });
                        }
                        else
                            DoGetWeightWorkEvent(new[] { "1", rkg, bBandStatus.ToString() });
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
