/*
 * Exec opens the AlrenexSerial it receives as input. When Conf.SerialCom is 0 or less, it tries
 * each system port name in order and returns the first one that opens. Otherwise it tries only COM
 * followed by that number. Cancellation is checked once, before any attempt. A null serial or a
 * failed attempt gives ERROR with no object.
 */
using ElnoBex.Config;
using ElnoBex.Serial;
using System.IO.Ports;
using System.Threading;

namespace ElnoBex.Worker
{
    /// <summary>
    /// This worker opens the serial connection, on the configured port or on the first available one.
    /// </summary>
    class StartSerialWorker : BaseWorker
    {


        #region Overrides

        protected override Output Exec(CancellationToken token, Input input)
        {
            AlrenexSerial serial = (AlrenexSerial)input.GetObject();

            if (token.IsCancellationRequested)
                return new Output(Output.Stats.CANCEL, null);
            if(Conf.SerialCom <= 0)
            {
                string[] ports = SerialPort.GetPortNames();
                foreach (string p in ports)
                {
                    if (serial != null && serial.TryOpen(p))
                        return new Output(Output.Stats.SUCCESS, serial);
                }
            }
            else
            {
                if (serial != null && serial.TryOpen($"COM{Conf.SerialCom}"))
                    return new Output(Output.Stats.SUCCESS, serial);
            }
            return new Output(Output.Stats.ERROR, null);
        }
        #endregion


        #region Constructors
        /// <summary>
        /// Passes null to the base constructor; the serial object comes through the Input given to
        /// Exec.
        /// </summary>
        public StartSerialWorker() : base(null)
        {
           
        }
        #endregion

    }
}
